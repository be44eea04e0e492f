/*
 * Shows the failed-run result as a staged reveal: a failure animation, then a coin panel that
 * fades in while its total counts up, then the navigation buttons, and finally it stops any active
 * Everyplay recording. BringIn resets the panel, loads the message and icon picked by the
 * ClimbDownManager's failure index, and starts a fade tween. OnBootFinish starts the reveal
 * coroutine only if BringIn has run since the last Boot. While the reveal runs, mIsProduction
 * refuses button input and Update repaints the coin text every frame. mIsPressedInFrame is set by
 * OnBack or a handled button and cleared in LateUpdate, so only one press acts per frame.
 */
using UnityEngine;
using System.Collections;

public class Menu_Result_Failed : STEZ_Menu
{
	public Transform[] AnchorCenters;
	public Transform Anchor_CC;
	public GameObject AnimCoin;
	public STEZ_String CoinCounts;
	public GameObject Retry;
	public GameObject Home;
	public GameObject Movie;
	public SpriteText MovieMessage;
	public GameObject StageSelect;
	public Transform FailedLocator;
	public Transform RetryLocator;
	public SpriteText Message;
	public Transform IconLocator;

	/// <summary>
	/// True from StartProduction until the reveal coroutine's last step; while it is true,
	/// OnButtonPressed returns false and Update keeps calling UpdateStatus.
	/// </summary>
	private bool mIsProduction = false;

	/// <summary>
	/// Set by BringIn and cleared by Boot; OnBootFinish reads it to decide whether to start the
	/// reveal.
	/// </summary>
	private bool mIsBringIn = false;

	private bool mIsPressedInFrame = false;

	/// <summary>
	/// Coin total currently on screen; AnimationCoin raises it from 0 to the run's coin count.
	/// </summary>
	private int mCoin;

	private int mCoinAdd;

	private int mCoinTarget;

	public bool IsProduction()
	{
		return mIsProduction;
	}

	public override void UpdateStatus()
	{
		ST_UIManager.Parameters aParameters = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool aIsDisableAds = ST_Singleton<Game>.GetInstance().IsDisableAds();
		// Anchors move down by half the ad view height when ads are shown, or sit at y = 0 when
		// ads are disabled; for example, an AdViewSize.y of 100 gives y = -50.
		float y = 0f - ((!aIsDisableAds) ? aParameters.AdViewSize.y : 0) * 0.5f;
		foreach (Transform anchor in AnchorCenters)
		{
			Vector3 localPosition = anchor.localPosition;
			localPosition.y = y;
			anchor.localPosition = localPosition;
		}
		// The coin text is written only while the coin panel is active; "#,0" groups thousands, so
		// 12345 shows as "12,345" under a comma-grouping culture.
		if (AnimCoin.activeSelf)
		{
			CoinCounts.SetString($"{mCoin:#,0}");
		}
	}

	public override void Boot(GameObject iResumeObject)
	{
		base.Boot(iResumeObject);
		mIsProduction = false;
		mIsBringIn = false;
		mIsPressedInFrame = false;
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		mIsBringIn = true;
		// Every reveal element starts hidden, and ProductionProcess turns each one on in order.
		HideAnimation();
		UpdateStatus();
		// Clears instances left from an earlier showing so that repeated entries don't stack
		// failure animations, buttons or icons.
		ST_Unity.DestroyChildren(RetryLocator);
		ST_Unity.DestroyChildren(FailedLocator);
		ST_Unity.DestroyChildren(IconLocator);
		ClimbDownManager aClimbDownManager = ST_Singleton<ClimbDownManager>.GetInstance();
		// The failure index is padded to three digits, so a GetFailed value of 3 yields
		// "Result_Faild_003"; the icon path below uses the same number.
		string aMessageID = $"Result_Faild_{(int)aClimbDownManager.GetFailed():000}";
		Message.Text = ST_Singleton<ST_GameStrings>.GetInstance().GetString(aMessageID);
		MovieMessage.Text = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Result_Movie_Play");
		string aIconPath = $"FailedIcons/UI_FaildIcon_{(int)aClimbDownManager.GetFailed():000}";
		ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>(aIconPath, IconLocator);
		// Tweens a value from 0 to 1 over 0.3 s, and iTween reports each step to OnUpdateAlpha on
		// this GameObject.
		Hashtable args = iTween.Hash();
		args.Add("from", 0f);
		args.Add("to", 1f);
		args.Add("time", 0.3f);
		args.Add("easetype", iTween.EaseType.linear);
		args.Add("onupdate", "OnUpdateAlpha");
		iTween.ValueTo(base.gameObject, args);
	}

	protected override void OnBootFinish()
	{
		base.OnBootFinish();
		if (mIsBringIn)
		{
			StartProduction();
		}
	}

	protected override void OnBack()
	{
		mIsPressedInFrame = true;
	}

	private void HideAnimation()
	{
		AnimCoin.SetActive(value: false);
		Retry.SetActive(value: false);
		Home.SetActive(value: false);
		StageSelect.SetActive(value: false);
		Movie.SetActive(value: false);
		MovieMessage.gameObject.SetActive(value: false);
	}

	private void StartProduction()
	{
		// Guards against a second concurrent reveal if OnBootFinish fires again during one.
		if (!mIsProduction)
		{
			mIsProduction = true;
			StartCoroutine(ProductionProcess());
		}
	}

	private IEnumerator ProductionProcess()
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		// The coroutine waits one frame, then polls until the animation stops playing; a null
		// result skips the wait.
		Animation aFailed = aUIManager.Create<Animation>("UI_Production_Failed", FailedLocator);
		yield return null;
		while (aFailed != null && aFailed.isPlaying)
		{
			yield return null;
		}
		AnimCoin.SetActive(value: true);
		// The fade and the count-up run one after the other, 0.3 s each, before any button
		// appears.
		yield return StartCoroutine(AnimationAlpha(AnimCoin.GetComponent<STEZ_Color>(), 0.3f));
		yield return StartCoroutine(AnimationCoin(0.3f));
		Retry.SetActive(value: true);
		Home.SetActive(value: true);
		StageSelect.SetActive(value: true);
		// The replay button and its message appear only when Everyplay is enabled.
		if (ST_Singleton<Game>.GetInstance().IsEnableEveryplay())
		{
			Movie.SetActive(value: true);
			MovieMessage.gameObject.SetActive(value: true);
		}
		aUIManager.Create<Transform>("UI_Production_ResultFaildButton", RetryLocator);
		yield return new WaitForSeconds(0.3f);
		// Ends the recording session and tags it with the failed result, the current stage ID and
		// a score of 0.
		if (Everyplay.IsRecording())
		{
			Everyplay.FaceCamStopSession();
			Everyplay.StopRecording();
			Everyplay.SetMetadata("result", "Failed");
			Everyplay.SetMetadata("stage", ST_Singleton<Stages>.GetInstance().GetCurrent().ID);
			Everyplay.SetMetadata("score", 0);
		}
		// Clearing the flag is what finally lets OnButtonPressed accept input.
		mIsProduction = false;
	}

	/// <summary>
	/// Ramps alpha linearly using Time.deltaTime; at 60 fps a 0.3 s fade takes about 18 frames. The
	/// final SetAlpha(1) covers the last step, which ends below 1.
	/// </summary>
	private IEnumerator AnimationAlpha(STEZ_Color iColor, float iSeconds)
	{
		float aSeconds = 0f;
		while (aSeconds < iSeconds)
		{
			iColor.SetAlpha(aSeconds / iSeconds);
			aSeconds += Time.deltaTime;
			yield return null;
		}
		iColor.SetAlpha(1f);
		yield return null;
	}

	/// <summary>
	/// Uses ST_Time's delta rather than Time.deltaTime, and the cast truncates; with 500 coins,
	/// 0.15 s into 0.3 s shows 250. After the loop, mCoin is set to the exact total.
	/// </summary>
	private IEnumerator AnimationCoin(float iSeconds)
	{
		int aCoin = ST_Singleton<ClimbDownManager>.GetInstance().GetCoinCount();
		float aSeconds = 0f;
		while (aSeconds < iSeconds)
		{
			mCoin = (int)(aCoin * (aSeconds / iSeconds));
			aSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			yield return null;
		}
		mCoin = aCoin;
	}

	/// <summary>
	/// Refuses input during a scene change, termination, a disabled state, the reveal, or after a
	/// press already handled this frame. Retry, StageSelect and Home all save the result before
	/// they restart or finish, and any other button name goes to the base handler.
	/// </summary>
	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		if (aSceneManager.IsChangeScene())
		{
			return false;
		}
		if (IsTerminate())
		{
			return false;
		}
		if (!IsEnable())
		{
			return false;
		}
		if (mIsProduction)
		{
			return false;
		}
		if (mIsPressedInFrame)
		{
			return false;
		}
		ClimbDownManager aClimbDownManager = ST_Singleton<ClimbDownManager>.GetInstance();
		if (iButton.name == "Retry")
		{
			aClimbDownManager.SaveResult();
			aClimbDownManager.Restart();
			mIsPressedInFrame = true;
			return true;
		}
		if (iButton.name == "StageSelect")
		{
			aClimbDownManager.SaveResult();
			aClimbDownManager.Finish(Scene.STAGE);
			mIsPressedInFrame = true;
			return true;
		}
		if (iButton.name == "Home")
		{
			aClimbDownManager.SaveResult();
			aClimbDownManager.Finish(Scene.HOME);
			mIsPressedInFrame = true;
			return true;
		}
		if (iButton.name == "Movie")
		{
			// Playback hides the banner, and the WasClosed handler restores it and unsubscribes
			// itself, so each replay adds only one pending subscription.
			Everyplay.WasClosed += EveryplayWasClosed;
			ST_Singleton<Native>.GetInstance().TerminateBanner();
			Everyplay.PlayLastRecording();
			mIsPressedInFrame = true;
			return true;
		}
		return base.OnButtonPressed(iButton);
	}

	private void EveryplayWasClosed()
	{
		ST_Singleton<Native>.GetInstance().InitializeBanner();
		Everyplay.WasClosed -= EveryplayWasClosed;
	}

	private void Update()
	{
		if (mIsProduction)
		{
			UpdateStatus();
		}
	}

	/// <summary>
	/// Runs after every Update in the frame, which reopens input for the next frame.
	/// </summary>
	private void LateUpdate()
	{
		mIsPressedInFrame = false;
	}

	/// <summary>
	/// The panel starts hidden with an empty message until BringIn fills it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		HideAnimation();
		Message.Text = string.Empty;
	}
}
