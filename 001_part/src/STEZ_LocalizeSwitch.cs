using UnityEngine;

/// <summary>
/// ローカライズスイッチ。
/// </summary>
[AddComponentMenu("ST Framework (EZ)/Controls/Localize Switch")]
public class STEZ_LocalizeSwitch : STEZ_ButtonGroup
{
	//----- inner classes -----

	[System.Serializable]
	public class Resource
	{
		public ST_Language	Language;
		public GameObject	Object;
	}

	//----- params -----

	public Resource[] Resources;

	//----- method -----

	/// <summary>
	/// 状態を更新する。
	/// </summary>
	public void UpdateStatus()
	{
		// 言語の種類。
		ST_Language rLanguage = ST_Language.ENGLISH;
		// Falls back to English when no localize singleton exists.
		ST_Localize rLocalize = ST_Singleton<ST_Localize>.GetInstance();
		if(rLocalize != null)
		{
			rLanguage = rLocalize.GetLanguage();
		}
		// リソースのオブジェクトの表示を言語の種類に従って設定する。
		foreach(Resource resource in Resources)
		{
			// Every entry must have an Object; a null one throws. Entries for other languages are
			// hidden, and several for one language all show.
			resource.Object.SetActive(resource.Language == rLanguage);
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// 状態を更新する。
		UpdateStatus();
	}
}
