/*
 * Runs the title screen: it fades in and out, places its anchors around the ad banner, shows
 * Facebook and game-service sign-in or sign-out buttons to match their state, and sends button
 * presses to start the game, achievements, credits, options or sign-in requests. BringIn
 * subscribes to the game-service sign-in events and Terminate unsubscribes from them; those events
 * and the Facebook callback both end in UpdateStatus. Three question flags record which yes/no
 * dialog is open, so OnDialogFinish can tell quit, restore and tutorial answers apart. Update
 * offers the tutorial dialog until its phase is finished, and LateUpdate clears mIsPressedInFrame
 * each frame.
 */
using System.Collections;
using UnityEngine;

public class Menu_Title : STEZ_Menu
{
	/// <summary>
	/// アンカーリスト(上)です
	/// </summary>
	public Transform[] AnchorTops = null;

	/// <summary>
	/// アンカーリスト(中央)です
	/// </summary>
	public Transform[] AnchorCenters = null;

	public GameObject GameGroup = null;

	public GameObject GameService = null;

	public GameObject GameCenter = null;

	public GameObject GameCenter_iOS7 = null;

	public GameObject Facebook = null;

	public GameObject FacebookLogIn = null;

	public GameObject FacebookLogOut = null;

	public GameObject FacebookMessage = null;

	public GameObject Google = null;

	public GameObject GoogleSignIn = null;

	public GameObject GoogleSignOut = null;

	public GameObject GoogleMessage = null;

	public GameObject Credit = null;

	public GameObject Option = null;

	public Transform StartButton = null;

	/// <summary>
	/// タイトルロゴです。
	/// </summary>
	public Transform Logo = null;

	/// <summary>
	/// 著作権表記ラベルです
	/// </summary>
	public SpriteText Copyright = null;

	/// <summary>
	/// 今フレーム中に押されたかどうかです。
	/// </summary>
	private bool mIsPressedInFrame;

	/// <summary>
	/// Each question flag is true while its yes/no dialog is open; OnDialogFinish checks restore,
	/// then quit, then tutorial, and handles only the first one that is set.
	/// </summary>
	private bool mIsRestoreQuestion;

	private bool mIsQuitQuestion;

	private bool mIsTutorialQuestion;

	/// <summary>
	/// The login and logout flags record which Facebook request is pending, so
	/// OnFacebookStateChanged handles the right result.
	/// </summary>
	private bool mIsFacebookLogIn;

	private bool mIsFacebookLogOut;

	/// <summary>
	/// The login request is kept so that its callback can check the outcome and cancel it.
	/// </summary>
	private FacebookAPIs.Login mFacebookLogin;

	/// <summary>
	/// Each Set method passes one button group and the flag on to TutorialManager.SetButtons.
	/// </summary>
	public void SetFacebook(bool iIs)
	{
		TutorialManager.SetButtons(Facebook, iIs);
	}

	public void SetGoogle(bool iIs)
	{
		TutorialManager.SetButtons(Google, iIs);
	}

	public void SetGame(bool iIs)
	{
		TutorialManager.SetButtons(GameGroup, iIs);
	}

	public void SetCredit(bool iIs)
	{
		TutorialManager.SetButtons(Credit, iIs);
	}

	public void SetOption(bool iIs)
	{
		TutorialManager.SetButtons(Option, iIs);
	}

	public Vector3 GetStartPosition()
	{
		return StartButton.position;
	}

	/// <summary>
	/// Clears the logo children so that OnBootFinish builds a fresh logo, turns ads back on after
	/// an achievements view, removes the sign-in handlers added in BringIn, and fades the alpha
	/// from 1 to 0 over 0.3 seconds.
	/// </summary>
	public override void Terminate()
	{
		base.Terminate();

		// ロゴを削除
		ST_Unity.DestroyChildren(Logo);

		ST_Singleton<Game>.GetInstance().SetHideAds(false);

		ST_GameCenter.SignInSucceededEvent -= OnSignInSucceeded;
		ST_GameCenter.SignInFailedEvent -= OnSignInFailed;

		Hashtable hash = iTween.Hash();
		hash.Add("from",		1.0f);
		hash.Add("to",			0.0f);
		hash.Add("time",		0.3f);
		hash.Add("easetype",	iTween.EaseType.linear);
		hash.Add("onupdate",	"OnUpdateAlpha");
		iTween.ValueTo(gameObject, hash);
	}

	public override void UpdateStatus()
	{
		// Does nothing until the menu has booted, so early sign-in events or callbacks cannot
		// change the layout.
		if (!IsBoot()) { return; }

		ST_UIManager.Parameters param = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool isDisableAds = ST_Singleton<Game>.GetInstance().IsDisableAds();

		// アンカー(上)
		{
			// Uses the same anchor math as the store: a base height of 960 with a 100-unit banner
			// puts top anchors at 380 and center anchors at -50.
			float top = param.BasedResolution.y * 0.5f;
			top -= isDisableAds ? 0.0f : param.AdViewSize.y;
			foreach (Transform transform in AnchorTops)
			{
				Vector3 position = transform.localPosition;
				position.y = top;
				transform.localPosition = position;
			}
		}
		// アンカー(中央)
		{
			float center = (isDisableAds ? 0.0f : param.AdViewSize.y) * -0.5f;
			foreach (Transform transform in AnchorCenters)
			{
				Vector3 position = transform.localPosition;
				position.y = center;
				transform.localPosition = position;
			}
		}

		ST_GameStrings gameStrings = ST_Singleton<ST_GameStrings>.GetInstance();

		FacebookManager facebook = ST_Singleton<FacebookManager>.GetInstance();
		// The Facebook group is visible only when facebook.Is() is true; log in and log out are
		// shown as opposites based on IsConnected, and the message matches the button that is
		// shown.
		Facebook.SetActive(facebook.Is());
		FacebookLogIn.SetActive(!facebook.IsConnected());
		FacebookLogOut.SetActive( facebook.IsConnected());
		if (facebook.Is() && !facebook.IsConnected())
		{
			FacebookMessage.GetComponentInChildren<SpriteText>().Text = gameStrings.GetString("LogInMessage");
		}
		if (facebook.Is() && facebook.IsConnected())
		{
			FacebookMessage.GetComponentInChildren<SpriteText>().Text = gameStrings.GetString("LogOutMessage");
		}

		// The game-service group is always active, and its buttons and message follow the login
		// state; both GameCenter objects are always hidden.
		bool isLogin = ST_Singleton<ST_GameCenter>.GetInstance().IsLogin();

		GoogleSignIn.SetActive(!isLogin);
		GoogleSignOut.SetActive(isLogin);
		Google.SetActive(true);
		GameService.SetActive(true);
		TutorialManager.SetButtons(GameService, isLogin);
		if (!isLogin)
		{
			GoogleMessage.GetComponentInChildren<SpriteText>().Text	= gameStrings.GetString("SignInMessage");
		}
		if (isLogin)
		{
			GoogleMessage.GetComponentInChildren<SpriteText>().Text	= gameStrings.GetString("SignOutMessage");
		}

		GameCenter.SetActive(false);
		GameCenter_iOS7.SetActive(false);

		Copyright.Text = gameStrings.GetString("Copyright");
	}

	/// <summary>
	/// Uses the same guards as other menus, and also refuses input while the Facebook manager is
	/// handling a request.
	/// </summary>
	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		FacebookManager facebook = ST_Singleton<FacebookManager>.GetInstance();
		ST_UIManager uiManager = ST_Singleton<ST_UIManager>.GetInstance();

		// シーン遷移中なら操作を受け付けない
		if (sceneManager.IsChangeScene()) { return false; }

		// 終了状態なら操作を受け付けない
		if (IsTerminate()) { return false; }

		// 有効状態でないなら操作を受け付けない
		if (!IsEnable()) { return false; }

		// フレーム中に押してたら押させない
		if (mIsPressedInFrame) { return false; }

		// Facebookマネージャ処理中なら操作を受け付けない
		if (facebook.IsRunning()) { return false; }

		// 復元リクエスト中なら操作を受け付けない
		if (uiManager.IsBootPurchaseDialog()) { return false; }

		///////////////////////////////////////////////
		if (iButton.name == "GameStart")
		{
			// Without a picked gender the title hands over to Menu_GenderPick and terminates only
			// if that menu booted; otherwise it requests the HOME scene.
			if (!ST_Singleton<Game>.GetInstance().IsGenderPicked())
			{
				if (ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_GenderPick"))
				{
					Terminate();
				}
			}
			else
			{
				sceneManager.RequestScene<Scene>(Scene.HOME);
				ST_Singleton<TutorialManager>.GetInstance().Feedback();
			}

			ST_Singleton<TutorialManager>.GetInstance().Feedback();
            ST_Singleton<ST_SoundManager>.GetInstance().PlaySE((int)SE.CANCEL);
            // スタートボタンのフィードバックを独自に制御させる
            // 画面向きの変化やAndroidの戻るボタンで遷移が中断されるともどっちゃうから
            StartButton.GetComponentInChildren<Animation>().Play("UI_StartButtonTapFeedBack");
			mIsPressedInFrame = true;

			return true;
		}
		else if (iButton.name == "Game")
		{
			// When logged in, this shows achievements and hides ads until Terminate turns them
			// back on; otherwise it starts a login whose result comes back through the sign-in
			// events.
			ST_GameCenter gameCenter = ST_Singleton<ST_GameCenter>.GetInstance();
			if (gameCenter.IsLogin())
			{
				gameCenter.ShowAchievements();

				ST_Singleton<Game>.GetInstance().SetHideAds(true);
			}
			else
			{
				gameCenter.Login();
			}

			mIsPressedInFrame = true;

			return true;
		}
		else if (iButton.name == "Credit")
		{
			sceneManager.RequestScene<Scene>(Scene.CREDIT);

			mIsPressedInFrame = true;

			return true;
		}
		else if (iButton.name == "Option")
		{
			// Option is booted with this object as its resume object, and the result is not used.
			if (ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_Option", gameObject))
			{
			}

			mIsPressedInFrame = true;

			return true;
		}

		// Grouped buttons report the child that was pressed through GetCaller.
		STEZ_ButtonGroup group = iButton as STEZ_ButtonGroup;
		if (group != null)
		{
			if (group.name == "Google+")
			{
				STEZ_ButtonAction action = group.GetCaller();
				if (action.name == "SignIn")
				{
					ST_GameCenter gameCenter = ST_Singleton<ST_GameCenter>.GetInstance();
					if (!gameCenter.IsLogin())
					{
						gameCenter.Login();
					}
				}
				else if (action.name == "SignOut")
				{
					ST_GameCenter gameCenter = ST_Singleton<ST_GameCenter>.GetInstance();
					if (gameCenter.IsLogin())
					{
						gameCenter.Logout();
					}
				}
				// Refreshes at once, and the sign-in events refresh again when the login finishes.
				UpdateStatus();
				mIsPressedInFrame = true;

				return true;
			}
			else if (group.name == "Facebook")
			{
				// Login runs only when not connected: a Login request is created with the
				// manager's permissions, sent, passed to the dialog, and the dialog is booted.
				Dialog_Facebook dialog	= uiManager.GetMenu<Dialog_Facebook>("Dialog_Facebook", true);
				FacebookManager facebookManager	= ST_Singleton<FacebookManager>.GetInstance();

				STEZ_ButtonAction action = group.GetCaller();
				if (action.name == "LogIn")
				{
					if (!facebookManager.IsConnected())
					{
						// リクエスト開始
						mIsFacebookLogIn	= true;
						mFacebookLogin		= new FacebookAPIs.Login(facebookManager.Permissions,  OnFacebookStateChanged);
						facebookManager.Request(mFacebookLogin);
						dialog.SetUp(mFacebookLogin);
						uiManager.BootMenu(dialog.name);
					}
				}
				else if (action.name == "LogOut")
				{
					// リクエスト開始
					mIsFacebookLogOut	= true;
					// Logout sends its request without a dialog, and the result comes back through
					// OnFacebookStateChanged.
					FacebookAPIs.Logout logout = new FacebookAPIs.Logout(OnFacebookStateChanged);
					facebookManager.Request(logout);
				}

				UpdateStatus();
				mIsPressedInFrame = true;

				return true;
			}
		}

		// Any button not handled here goes to the base menu.
		return base.OnButtonPressed(iButton);
	}

	/// <summary>
	/// Back does nothing while a common or purchase dialog is open. Otherwise it asks whether to
	/// quit, and mIsQuitQuestion records whether that dialog booted.
	/// </summary>
	protected override void OnBack()
	{
		ST_UIManager uiManager = ST_Singleton<ST_UIManager>.GetInstance();
		if (uiManager.IsBootCommonDialog()) { return; }

		if (uiManager.IsBootPurchaseDialog()) { return; }

		string message = ST_Singleton<ST_GameStrings>.GetInstance().GetString("System_QuitMessage");
		mIsQuitQuestion = uiManager.BootCommonDialogYesNo(gameObject, message);
		mIsPressedInFrame = true;
	}

	/// <summary>
	/// 起動
	/// </summary>
	protected override void BringIn(GameObject iResumeObject)
	{
		// The sign-in handlers added here are removed in Terminate. Unlike the store, the press
		// flag starts false, so the first frame takes input.
		base.BringIn(iResumeObject);

		ST_GameCenter.SignInSucceededEvent += OnSignInSucceeded;
		ST_GameCenter.SignInFailedEvent += OnSignInFailed;

		mIsPressedInFrame		= false;
		mIsRestoreQuestion		= false;
		mIsQuitQuestion			= false;
		mIsTutorialQuestion		= false;

		UpdateStatus();

		Hashtable hash = iTween.Hash();
		hash.Add("from",		0.0f);
		hash.Add("to",			1.0f);
		hash.Add("time",		0.3f);
		hash.Add("easetype",	iTween.EaseType.linear);
		hash.Add("onupdate",	"OnUpdateAlpha");
		iTween.ValueTo(gameObject, hash);

		// Invoke with a tiny delay plays the logo sound on a later Invoke check instead of inside
		// BringIn.
		Invoke("PlaySE_TitleLogo", 0.00001f);
	}

	void PlaySE_TitleLogo()
	{
		ST_Singleton<ST_SoundManager>.GetInstance().PlaySE((int)SE.TITLE_LOGO);
	}

	/// <summary>
	/// 起動完了時
	/// </summary>
	protected override void OnBootFinish()
	{
		// The logo is created only when Logo has no children, so booting again does not duplicate
		// it; Terminate removes it.
		base.OnBootFinish();

		// ロゴ生成
		if (Logo.childCount == 0)
		{
			ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_TitleLogo", Logo);
		}
	}

	protected override void Awake()
	{
		base.Awake();

		mIsPressedInFrame		= false;
		mIsRestoreQuestion		= false;
		mIsQuitQuestion			= false;
		mIsTutorialQuestion		= false;
	}

	protected override void Start()
	{
		base.Start();

		OnUpdateAlpha(0.0f);
	}

	/// <summary>
	/// Nothing is asked during a scene change, while disabled, or until Game reports
	/// IsLanguageQuestion as true.
	/// </summary>
	void Update()
	{
		ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();

		// シーン遷移中なら何もしない
		if (sceneManager.IsChangeScene()) { return; }

		// 無効状態なら何もしない
		if (!IsEnable()) { return; }

		if (!ST_Singleton<Game>.GetInstance().IsLanguageQuestion()) { return; }

		TutorialManager tutorialManager = ST_Singleton<TutorialManager>.GetInstance();

		// チュートリアル誘導ダイアログを一度も出してないなら出す
		if (!mIsTutorialQuestion && !tutorialManager.IsFinish(TutorialPhase.START_QUESTION))
		{
			// 出てなければ出す
			string message = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Tutorial_Question");
			// If the dialog fails to boot, the flag stays false and the question is tried again
			// next frame. Once answered, START_QUESTION is finished, so it is never asked again.
			mIsTutorialQuestion = ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogYesNo(gameObject, message);
		}
	}

	/// <summary>
	/// Cleared after each frame's input so the next frame can accept a press.
	/// </summary>
	void LateUpdate()
	{
		mIsPressedInFrame = false;
	}

	/// <summary>
	/// A coroutine that waits one frame and then refreshes the status.
	/// </summary>
	IEnumerator UpdateStatusWaitFrame()
	{
		yield return null;
		UpdateStatus();
	}

	/// <summary>
	/// The login flag is checked before the logout flag, each is cleared before it is handled, and
	/// the status is refreshed at the end. A failed login cancels its request, a successful one
	/// marks Facebook as connected, and logout marks it disconnected unless the API reports an
	/// error.
	/// </summary>
	private void OnFacebookStateChanged(FacebookAPI iAPI)
	{
		if (mIsFacebookLogIn)
		{
			mIsFacebookLogIn = false;

			FacebookManager facebook = ST_Singleton<FacebookManager>.GetInstance();

			// ログイン失敗ならキャンセルして終了
			if (!mFacebookLogin.IsLoggedIn())
			{
				mFacebookLogin.Cancel();
			}
			else
			{
				facebook.SetConnected(true);
			}

			mFacebookLogin = null;
		}

		if (mIsFacebookLogOut)
		{
			mIsFacebookLogOut = false;

			FacebookManager facebook = ST_Singleton<FacebookManager>.GetInstance();

			// ログアウト成功ならフラグ切り替え
			if (iAPI.IsError())
			{
				iAPI.Cancel();
			}
			else
			{
				facebook.SetConnected(false);
			}
		}

		UpdateStatus();
	}


	/// <summary>
	/// ダイアログ終了
	/// </summary>
	private void OnDialogFinish(STEZ_Dialog iDialog)
	{
		// The tutorial phase is marked finished whatever the answer; YES boots the tutorial, while
		// NO skips the main tutorial and turns tutorials off.
		if (mIsRestoreQuestion)
		{
			// はいを選択したら購入情報復元
			if (iDialog.GetResult() == STEZ_Dialog.Button.YES)
			{
				ST_Singleton<ST_PurchaseManager>.GetInstance().RestoreTransactions();
			}

			mIsRestoreQuestion = false;
		}
		else if (mIsQuitQuestion)
		{
			// はいを選択したら終了
			if (iDialog.GetResult() == STEZ_Dialog.Button.YES)
			{
				Application.Quit();
			}

			mIsQuitQuestion = false;
		}
		else if (mIsTutorialQuestion)
		{
			TutorialManager tutorialManager = ST_Singleton<TutorialManager>.GetInstance();

			// チュートリアル完了
			tutorialManager.SetFinish(TutorialPhase.START_QUESTION, true);

			// はいを選択したらチュートリアル開始
			if (iDialog.GetResult() == STEZ_Dialog.Button.YES)
			{
				tutorialManager.BootTutorial();
			}
            // いいえを選択したらメインチュートリアルをスキップ
			else
			{
				tutorialManager.SkipMainTutorial();
				tutorialManager.SetEnabled(false);
			}

			mIsTutorialQuestion = false;
		}
	}

	/// <summary>
	/// アルファ変更時
	/// </summary>
	private void OnUpdateAlpha(float iAlpha)
	{
		// Called by the alpha tweens with values between 0 and 1, and needs an STEZ_Color
		// component on the same object.
		STEZ_Color color = GetComponent<STEZ_Color>();
		color.SetAlpha(iAlpha);
	}

	/// <summary>
	/// Both sign-in results refresh the button layout and messages.
	/// </summary>
	private void OnSignInSucceeded()
	{
		UpdateStatus();
	}

	private void OnSignInFailed()
	{
		UpdateStatus();
	}
}
