/*
 * Base class for tweens driven by action IDs. SetUp registers this component with the nearest
 * ancestor that has an STEZ_Controller. OnAction calls Execute, which subclasses override to start
 * a tween and report how long it lasts. Update counts that time down, and IsInAction is true while
 * it runs for the matching ID.
 */
using UnityEngine;

/**
 *	直接GameObjectに付けて使う前提のTween。
 */
[AddComponentMenu("ST Framework (EZ)/Tweens/Tween")]
public class STEZ_Tween : MonoBehaviour {

	#region Interface

	/// <summary>
	/// The default starts nothing and reports no tween.
	/// </summary>
	protected virtual bool Execute(out float oSeconds, string iActionID, object iParameter)
	{
		oSeconds = 0.0f;
		return false;
	}

	#endregion

	#region Properties

	public bool						SetupOnAwake = true;
	
	#endregion

	#region Members

	private bool					mIsTween;
	private string					mActionID;

	private float					mTweenSeconds;
	
	#endregion

	#region Public Methods
	
	/**
	 *	このGameObject配下にこのスクリプトがATTACHされている場合は、勝手に行ってくれる。
	 *	Controller および、この関数がATTACHされている場合で、かつ、SetupOnAwakeがtrueの場合は
	 *	Awake() のタイミングで自動的にこの関数が呼ばれます。
	 */
	public virtual void SetUp()
	{
		//もしこのGameObjectに親が居て、それにControllerがATTACHされてたら
		//それに対して、TweenのListに自分を追加するようにせっていする
		for (Transform parent = transform.parent; parent != null; parent = parent.parent) {
			Component[] components = parent.GetComponents<Component>();
			foreach (Component component in components) {
				STEZ_Controller controller	= component as STEZ_Controller;
				if (controller != null) {
					controller.AddTween(this);

					return;
				}
			}
		}

		Debug.LogWarning(this.name + " Action: Controller is Missing");

		return;
	}

	public bool IsInAction(string iActionID)
	{
		if(mIsTween == false) return false;
		if(mActionID == null) return false;

		return iActionID == mActionID;
	}

	public void OnAction(string iActionID, object iParameter)
	{
		mIsTween	= Execute(out mTweenSeconds, iActionID, iParameter);
		// The ID is cleared when Execute starts nothing, so IsInAction is false for every ID.
		mActionID	= (mIsTween) ? iActionID : null;
	}

	#endregion

	#region Implementation

	protected virtual void Awake()
	{
		mIsTween		= false;
		mActionID		= null;

		mTweenSeconds	= 0.0f;

		if (SetupOnAwake) SetUp();
	}

	protected virtual void Update()
	{
		if (mIsTween) {
			// The zero check comes before the decrement, so the tween ends one frame after
			// reaching 0; a 0-second tween stays in action until the next Update.
			if (mTweenSeconds == 0.0f) {
				mIsTween = false;
			};
			// Counted in real time, as the tweens run with ignoretimescale and go on while paused.
			mTweenSeconds = Mathf.Max(mTweenSeconds - Time.unscaledDeltaTime, 0.0f);
		}
	}
	
	#endregion
}
