/*
 * Builds a string from per-character prefabs loaded from Resources under ResourcePath, placing one
 * instance per Locator. Characters are filled from the end of the string, so index 0 holds the
 * last character, and each one is placed leftward from an origin set by StringOrigin. Released
 * instances are parked, inactive, under hidden "Pool_<name>" children and reused by GetInstance.
 * Capacity equals the locator count, and any extra characters are logged and dropped. Awake must
 * run first, since it sizes every array.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("ST Framework (EZ)/Controls/String")]
public class STEZ_String : MonoBehaviour {

	/// <summary>
	/// Characters listed here are loaded under the paired name instead of the character itself, so
	/// "." loads ResourcePath/Dot.
	/// </summary>
	static readonly string[,] SPECIALS = {
		{ ".", "Dot" },
		{ ":", "Colon" },
	};

	#region Types

	[System.Serializable]
	private class PoolList : List<Transform> {}

	public enum Origin
	{
		LEFT,
		CENTER,
		RIGHT,
	}

	#endregion

	#region Properties

	public Origin		StringOrigin; //座標の基準点　左・中心・右
	public bool			IsAutoPosition; //自動配置するかどうか
	public float		FixedWidth; //もし、固定幅が存在するならば、ここに入力する。
	public string		ResourcePath;

	public Transform[]	Locators;

	#endregion

	#region Members

	private int						mCharacterCount;
	private Color 					mColor;
	private Transform[]				mCharacters;
	private float[]					mWidths;
	private string					mString;
	private float					mWidth;
	private PoolList				mPools;
	private Dictionary<string, Transform>	mPoolMap;

	#endregion

	#region Static

	static Dictionary<char, string>	sSpecialMap			= null;

	#endregion
	
	#region Public Methods

	/// ストリングをクリアする。
	public void Clear()
	{
		// Returns each live instance to its pool and resets its width, so the slots can be reused.
		for(int index = 0; index < mCharacterCount; ++index) {
			if (mCharacters[index] != null) {
				ReleaseInstance(mCharacters[index]);
				mCharacters[index]						= null;
			}
			mWidths[index]							= 0;
		}
		mString											= null;
		mWidth											= 0;
	}
	
	public void SetString(string iString)
	{
		// An identical string, including null after null, leaves everything as it is.
		if (iString == mString) return;

		//前回のカラーを記憶して、後で適用する
		mColor = (mCharacters[0] != null) ? mCharacters[0].GetComponent<UIButton>().Color : Color.gray;
		//取り合えず、今の文字列をクリア
		Clear();

		mString						= iString;
		if (mString == null) return;

		int	maxCount				= iString.Length;
		for(int index = 0; index < maxCount; ++index) {
			// Extra characters are dropped with a warning instead of growing the arrays.
			if (index >= mCharacterCount) {
				Debug.LogWarning("UIString[" + ResourcePath + "]: string length is overflow.");
				break;
			}
			// Example: "12.5" fills slot 0 with '5', slot 1 with '.' (loaded as Dot), slot 2 with
			// '2' and slot 3 with '1'.
			char chr				= iString[maxCount - 1 - index];
			string path				= ResourcePath + "/" 
				+ ((GetSpecialMap().ContainsKey(chr)) ? GetSpecialMap()[chr] : chr.ToString());
			// At this point the slot holds the loaded prefab; it is replaced with a scene instance
			// during placement.
			mCharacters[index]		= Resources.Load(path, typeof(Transform)) as Transform;

			//キャラクターを取得し、情報を設定しておく。
			UIButton button			= (mCharacters[index] != null) ? mCharacters[index].GetComponent<UIButton>() : null;
			// A missing prefab, or one without a UIButton, leaves the slot null with width 0, so
			// it is skipped during layout.
			if (mCharacters[index] == null || button == null) {
				Debug.LogWarning("UIString[" + ResourcePath + "]: character \"" + chr + "\" is not found.");
				mCharacters[index]	= null;
				continue;
			}

			//色をつたえていく
			button.SetColor(mColor);

			mWidths[index]			= FixedWidth > 0 ? FixedWidth : button.width;
			mWidth					+= mWidths[index];
		}
		
		//必要なキャラクターの情報を取得する配置する場合は、それを計算する
		Vector3 locator  = Vector3.zero;
		// Example with three characters 10 wide each: LEFT starts at 30 and places them at 25, 15
		// and 5; CENTER starts at 15 and gives 10, 0 and -10; RIGHT starts at 0 and gives -5, -15
		// and -25, each relative to its own locator.
		switch(StringOrigin)
		{
		case Origin.LEFT:
			locator += new Vector3(mWidth, 0f, 0f);
			break;
		case Origin.CENTER:
			locator += new Vector3(mWidth * 0.5f, 0f, 0f);
			break;
		case Origin.RIGHT:
			//特になし
			break;
		}
		
		//文字列オブジェクトにあるLocatorに対しての文字オブジェクトを配置する
		for (int index = 0; index < mCharacterCount; ++index) {
			if (mCharacters[index] == null) continue;

			Vector3 pos			= locator;
			pos.x				-= mWidths[index] * 0.5f;

			Transform char_mesh = GetInstance(mCharacters[index]);
			char_mesh.parent	= Locators[index];
			// Without auto positioning, each character sits at its locator's origin and takes no
			// computed offset.
			char_mesh.localPosition		= IsAutoPosition ? pos : Vector3.zero;
			char_mesh.localRotation		= Quaternion.identity;
			// The scale is copied from the prefab, and the slot then holds the instance so Clear
			// can release it.
			char_mesh.localScale		= mCharacters[index].localScale;
			mCharacters[index]			= char_mesh;
			
			//進める
			locator.x			-= mWidths[index];
			
		}
	}

	#endregion

	#region Implementation
	
	Transform GetInstance(Transform iResource)
	{
		Transform instance = null;

		Dictionary<string, Transform> poolMap = GetPoolMap();

		// Pools are keyed by name; instance names are set to the resource name, so release and
		// reuse match.
		if (poolMap.ContainsKey(iResource.name)) {
			Transform pool = poolMap[iResource.name];

			if (pool.childCount > 0) {
				instance = pool.GetChild(0);
				instance.gameObject.SetActive(true);
			}
		}

		if (instance == null) {
			instance       = Instantiate(iResource) as Transform;
			instance.name  = iResource.name;

			// New instances take this object's tag and layer.
			instance.gameObject.tag   = gameObject.tag;
			instance.gameObject.layer = gameObject.layer;
		}

		return instance;
	}

	void ReleaseInstance(Transform iInstance)
	{
		Transform pool = null;

		Dictionary<string, Transform> poolMap = GetPoolMap();
		if (poolMap.ContainsKey(iInstance.name)) {
			pool = poolMap[iInstance.name];
		} else {
			// A pool is created the first time an instance with that name is released, hidden from
			// the hierarchy and parented under this object.
			pool = new GameObject(string.Format("Pool_{0}", iInstance.name)).transform;
			pool.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSave | HideFlags.NotEditable;
			pool.parent    = transform;
			mPools.Add(pool);
			
			poolMap.Add(iInstance.name, pool);
		}

		iInstance.parent = pool;
		iInstance.gameObject.SetActive(false);
	}

	Dictionary<string, Transform> GetPoolMap()
	{
		if (mPoolMap == null) {
			mPoolMap = new Dictionary<string, Transform>();
			foreach (Transform pool in mPools) {
				// Rebuilds the map from mPools by removing the "Pool_" prefix from each name.
				mPoolMap.Add(pool.name.Substring("Pool_".Length), pool);
			}
		}
		return mPoolMap;
	}

	static Dictionary<char, string> GetSpecialMap()
	{
		if (sSpecialMap == null) {
			sSpecialMap = new Dictionary<char, string>();
			for (int i = 0; i < SPECIALS.GetLength(0); i++) {
				sSpecialMap.Add(SPECIALS[i, 0][0], SPECIALS[i, 1]);
			}
		}
		return sSpecialMap;
	}
	
	void Awake()
	{
		// With auto positioning and no locators given, 16 locators are created at this object's
		// origin.
		if (IsAutoPosition && Locators.Length == 0) {
			//ここで作る。その数は16に設定
			Locators					= new Transform[16];
			for (int index = 0; index < Locators.Length; ++index) {
				Transform loc			= new GameObject(string.Format("Locator_{0:000}", index)).transform;
				loc.parent				= transform;
				loc.localPosition		= Vector3.zero;
				loc.localRotation		= Quaternion.identity;
				loc.localScale			= Vector3.one;
				Locators[index]			= loc;
			}
		}
		// The locator count sets the maximum string length.
		mCharacterCount					= Locators.Length;
		mColor							=	Color.gray;
		mCharacters						=	new Transform[mCharacterCount];
		mWidths							=	new float[mCharacterCount];
		mString							=	null;
		mWidth							=	0;
		mPools							=	new PoolList();
		mPoolMap						=	null;
	}
	
	#endregion

}
