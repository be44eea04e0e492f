/*
 * Runs the options menu: BGM and SE volume through on/off buttons and sliders, language cycling, a
 * privacy-policy web view and a link to help, with 0.3 second fades on entry and exit.
 * UpdateStatus pushes the sound manager's volumes and the current language back into the sliders
 * and labels after each change. Slider drags start in OnButtonPressed and are applied every frame
 * in Update while the slider is sampling. While mWebViewObject exists it captures input: only the
 * close button and back act, and Update skips all volume work.
 */
using System;
using System.Collections;
using UnityEngine;
using Object=UnityEngine.Object;

//==================================================
/*!
 * メニュー：オプション
 */
public class Menu_Option : STEZ_Menu
{
	public Transform[] AnchorTops;											//!<アンカートップ
	public Transform[] AnchorCenters;										//!<アンカー中央
	public STEZ_Slider BGMSlider;											//!<BGMスライダー
	public STEZ_Slider SESlider;											//!<SEスライダー
	public GameObject BackButton;											//!<戻るボタン
	public GameObject Back;									//!<戻るオブジェクト
	/// <summary>
	/// Indexed by the language's integer value; only the entry matching the current language is
	/// drawn.
	/// </summary>
	public SpriteText[] Languages;											//!<スプライトテキスト
	public GameObject CloseWabView;						//!<WebViewを閉じる
	public GameObject PrivacyPolicy;					//!<プライバシーポリシー
	
	/// <summary>
	/// Set when an SE slider drag starts; Update plays one tap sound after sampling ends so the
	/// final level can be heard, then clears it.
	/// </summary>
	private bool           mIsSamplingSE;									//!<SEのサンプリングを行っているか？
	private bool           mIsPressedInFrame;								//!<フレーム内でボタンを押したか？
	/// <summary>
	/// Non-null only while the privacy page is open; created by the PrivacyPolicy button and
	/// destroyed in DoCloseWebView.
	/// </summary>
	private WebViewObject  mWebViewObject;									//!<WebView
	
	//------------------------------------------------------
	/*!
	 * 終了
	 */
	public override void Terminate()
	{
		// Closes through the base class, then fades OnUpdateAlpha from 1 to 0 over 0.3 seconds.
		base.Terminate();
		
		//アルファを戻す
		Hashtable _tiHash = iTween.Hash();
		_tiHash.Add("from",1.0f		);				//fromに1.0fで設定
		_tiHash.Add("to",0.0f		);				//toに0.0fで設定
		_tiHash.Add("time", 0.3f	);				//アニメーションにかかる時間
		_tiHash.Add("easetype", iTween.EaseType.linear	);			//アニメーションの種類
		_tiHash.Add("onupdate", "OnUpdateAlpha"			);	//上記で設定したアニメーションが再生される時に呼ばれるメソッド名			
		iTween.ValueTo(gameObject,_tiHash);;		
	}
	
	//------------------------------------------------------
	/*!
	 * 状態更新
	 */
	public override void UpdateStatus()
	{
		ST_UIManager.Parameters _kUIManagerParameters = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool _bIsDisableAds = ST_Singleton<Game>.GetInstance().IsDisableAds();
		
		// Top anchors use half the base height minus the ad height and centers minus half the ad
		// height, ignoring ads when disabled; e.g. height 960 and ad 100 give 380 and -50.
		float _fY = _kUIManagerParameters.BasedResolution.y * 0.5f;
		_fY -= (_bIsDisableAds) ? 0.0f : _kUIManagerParameters.AdViewSize.y;
		foreach (var tmp in AnchorTops)
		{
			Vector3 _Position = tmp.localPosition;
			_Position.y = _fY;
			tmp.localPosition = _Position;
		}
		
		_fY = (_bIsDisableAds) ? 0.0f : _kUIManagerParameters.AdViewSize.y;
		_fY *= -0.5f;
		foreach (var tmp in AnchorCenters)
		{
			Vector3 _Position = tmp.localPosition;
			_Position.y = _fY;
			tmp.localPosition = _Position;
		}
		
		ST_SoundManager _SoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
		// Sliders are set from the stored volumes so they match after on/off presses.
		BGMSlider.SetValue(_SoundManager.GetVolumeBGM());
		SESlider.SetValue(_SoundManager.GetVolumeSE());
		
		ST_GameStrings _GameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
		// Labels are filled by fixed index 0 to 2, so the array needs at least three entries.
		Languages[0].text = _GameStrings.GetString("Option_English");
		Languages[1].text = _GameStrings.GetString("Option_Japanese");
		Languages[2].text = _GameStrings.GetString("Option_Korean");
		int _IDLanguage = (int)ST_Singleton<ST_Localize>.GetInstance().GetLanguage();
		for (int _IDFor = 0; _IDFor < Languages.Length; ++_IDFor)
		{
			// Only drawing is toggled; the other labels stay active.
			Languages[_IDFor].renderer.enabled = (_IDFor == _IDLanguage);
		}
		
		// The privacy label is optional; without a SpriteText child it is left alone.
		SpriteText _PrivacyPolicy = PrivacyPolicy.GetComponentInChildren<SpriteText>();
		if (_PrivacyPolicy != null)
		{
			_PrivacyPolicy.Text = _GameStrings.GetString("PrivacyPolicy");
		}
		
	}
	
	//------------------------------------------------------
	/*!
	 * ボタンアクション
	 */
	public override bool OnButtonPressed( STEZ_ButtonAction iButton )
	{
		// While the web view is open every button except CloseWebView is rejected, before any of
		// the usual checks.
		if( mWebViewObject != null )
		{
			if (iButton.name == "CloseWebView" && mWebViewObject != null)
			{
				DoCloseWebView();
				mIsPressedInFrame = true;
				return true;
			}
			return false;
		}
		
		ST_SceneManager _SceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		
		//更新中は無効
		if (_SceneManager.IsChangeScene() == true)
		{
			return false;
		}
		
		if (IsTerminate() == true)
		{
			return false;
		}
		
		if (!IsEnable())
		{
			return false;
		}
		
		if (mIsPressedInFrame == true)
		{
			return false;
		}
		
		ST_UIManager _UIManager = ST_Singleton<ST_UIManager>.GetInstance();
		if (_UIManager.IsBootCommonDialog() == true)
		{
			return false;
		}
		
		if (_UIManager.IsBootPurchaseDialog() == true)
		{
			return false;
		}
		
		STEZ_ButtonGroup _Group = iButton as STEZ_ButtonGroup;
		if (_Group != null)
		{
			ST_SoundManager _SoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
				
			if (_Group.name == "BGM")
			{
				STEZ_ButtonAction _Button = _Group.GetCaller();
				
				// On and Off set full and zero BGM volume.
				if (_Button.name == "On")
				{
					_SoundManager.SetVolumeBGM(1.0f);
					UpdateStatus();
				}
				else if (_Button.name == "Off")
				{
					_SoundManager.SetVolumeBGM(0.0f);
					UpdateStatus();
				}
				else if (_Button.name == "Slider")
				{
					// For the slider, the inner caller tells whether the touch hit the child named
					// Cursor; StartSampling receives true when it did not.
					STEZ_ButtonGroup _Slider = _Button as STEZ_ButtonGroup;
					STEZ_ButtonAction _Cursor = _Slider.GetCaller();
					BGMSlider.StartSampling(_Cursor.name != "Cursor");
				}
				
				mIsPressedInFrame = true;
				return true;
			}
			
			
			if (_Group.name == "SE")
			{
				STEZ_ButtonAction _Button = _Group.GetCaller();
				
				if (_Button.name == "On")
				{
					_SoundManager.SetVolumeSE(1.0f);
					// After an SE change the tap sound plays at the new volume as feedback.
					_SoundManager.PlaySE(SE.TAP_BUTTON);
					UpdateStatus();
				}
				else if (_Button.name == "Off")
				{
					_SoundManager.SetVolumeSE(0.0f);
					_SoundManager.PlaySE(SE.TAP_BUTTON);
					UpdateStatus();
				}
				else if (_Button.name == "Slider")
				{
					STEZ_ButtonGroup _Slider = _Button as STEZ_ButtonGroup;
					STEZ_ButtonAction _Cursor = _Slider.GetCaller();
					SESlider.StartSampling(_Cursor.name != "Cursor");
					mIsSamplingSE = true;
				}
				
				mIsPressedInFrame = true;
				return true;
			}
			
			if (_Group.name == "Language")
			{
				ST_Localize _Localize = ST_Singleton<ST_Localize>.GetInstance();
				STEZ_ButtonAction _Button = _Group.GetCaller();
				
				if (_Button.name == "Previous")
				{
					int _IDLanguage = (int)_Localize.GetLanguage();
					int _Count = Languages.Length;
					
					// Previous adds Count - 1 and wraps: with 3 languages, 0 becomes 2; this
					// relies on language values running 0 to Count - 1 in the order of Languages.
					_IDLanguage = (_IDLanguage + (_Count - 1)) % _Count;
					_Localize.SetLanguage ((ST_Language)_IDLanguage);
					UpdateStatus();
				}
				else if (_Button.name == "Next")
				{
					int _IDLanguage = (int)_Localize.GetLanguage();
					int _Count = Languages.Length;
					
					// Next wraps forward: with 3 languages, 2 becomes 0.
					_IDLanguage = (_IDLanguage + 1) % _Count;
					_Localize.SetLanguage ((ST_Language)_IDLanguage);
					UpdateStatus();
				}

				// The press counts as handled even if the caller was neither Previous nor Next.
				mIsPressedInFrame = true;
				return true;
			}
		}
		
		//プライバシーポリシー
		if (iButton.name == "PrivacyPolicy")
		{
			string _str = "http://www.game-maker.example/privacy-policies/";
			// Japanese gets the Japanese page and every other language the English page.
			ST_Language _iLang = ST_Singleton<ST_Localize>.GetInstance().GetLanguage();
			_str += (_iLang == ST_Language.JAPANESE) ? "japanese.html" : "english.html";
			// A new object hosts the web view each time; the close button is shown and the ad view
			// hidden until DoCloseWebView, and this branch does not return.
			mWebViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
			mWebViewObject.Init(null);
			mWebViewObject.LoadURL(_str);
			mWebViewObject.SetMargins(20, 20, 20, 150);
			mWebViewObject.SetVisibility(true);
			
			CloseWabView.SetActive(true);
			
			ST_Singleton<Native>.GetInstance().SetAdViewVisibility(false);
		}
		
		//ヘルプメニューへ移行
		if (iButton.name == "Help")
		{
			// Help boots the help menu with this object as resume object; the press counts as
			// handled whether or not that succeeds.
			if(ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_Help_Top",gameObject))
			{
			}
			mIsPressedInFrame = true;
			return true;
		}	
		
		return base.OnButtonPressed (iButton);
	}
	
	//------------------------------------------------------
	/*!
	 * 戻る
	 */
	protected override void OnBack()
	{
		ST_UIManager _UIManager = ST_Singleton<ST_UIManager>.GetInstance();
		
		//共通ダイアログ
		if( _UIManager.IsBootCommonDialog() )
		{
			return;
		}
		
		//何かメニューですでに操作されていたら
		if( _UIManager.IsBootPurchaseDialog() )
		{
			return;
		}
		
		// With the web view open, back closes it instead of leaving the menu.
		if( mWebViewObject != null )
		{
			DoCloseWebView();
			mIsPressedInFrame = true;
			return;
		}
		
		base.OnBack();
		mIsPressedInFrame = true;
	}
		
	//------------------------------------------------------
	/*!
	 * 搬入
	 * @param iResumeObject GameObject 再開用ゲームオブジェクト
	 */
	protected override void BringIn( GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		mIsSamplingSE = false;
		// Both flags are reset so no drag or press state carries over from an earlier opening.
		mIsPressedInFrame = false;
		
		UpdateStatus();
		//アルファアニメーション
		Hashtable _tiHash = iTween.Hash();
		_tiHash.Add("from",0.0f		);				//fromに0.0fで設定
		_tiHash.Add("to",1.0f		);				//toに1.0fで設定
		_tiHash.Add("time", 0.3f	);				//アニメーションにかかる時間
		_tiHash.Add("easetype",iTween.EaseType.linear	);			//アニメーションの種類
		_tiHash.Add("onupdate", "OnUpdateAlpha"			);	//上記で設定したアニメーションが再生される時に呼ばれるメソッド名			
		iTween.ValueTo(gameObject,_tiHash);;
		
		// Make sure browser is hidden
		CloseWabView.SetActive(false);
	}
	
	//------------------------------------------------------
	/*!
	 * ゲームオブジェクト生成直後の処理
	 */
	protected override void  Awake ()
	{
		base.Awake();
		mIsSamplingSE = false;
		mIsPressedInFrame = false;
	}
	
	//------------------------------------------------------
	/*!
	 * ゲーム開始時の処理
	 */
	protected override void Start()
	{
		base.Start();
		
		// Each STEZ_Gauge child is set up once before first use, and the menu then starts
		// invisible.
		foreach (var tmp in GetComponentsInChildren<STEZ_Gauge>() )
		{
			tmp.SetUp();
		}
		
		OnUpdateAlpha(0.0f);
	}
	
	private void DoCloseWebView()
	{
		// Does nothing if no web view is open, so a second call has no effect.
		if (mWebViewObject != null)
		{
			mWebViewObject.SetVisibility(false);
			Destroy(mWebViewObject.gameObject);
			mWebViewObject = null;
			CloseWabView.SetActive(false);
			
			// Restores the ad view hidden when the page opened, and marks the frame so the closing
			// tap does nothing else.
			ST_Singleton<Native>.GetInstance().SetAdViewVisibility(true);
			mIsPressedInFrame = true;
		}
	}
	
	void Update() 
	{		
		// Volume sampling pauses while the web view, a scene change, a disabled menu or the debug
		// menu is active.
		if(mWebViewObject != null)
		{
			return;
		}
		
		ST_SceneManager _SceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		//更新中は無効
		if (_SceneManager.IsChangeScene() == true)
		{
			return;
		}
		
		if (!IsEnable())
		{
			return;
		}
		
		if (ST_Singleton<ST_DebugManager>.GetInstance().IsDebugMenu())
		{
			return;
		}
		
		ST_SoundManager _SoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
		// While sampling, slider values are copied into the volumes every frame.
		if (BGMSlider.IsSampling())
		{
			_SoundManager.SetVolumeBGM(BGMSlider.GetValue());
		}
		
		if (SESlider.IsSampling())
		{
			_SoundManager.SetVolumeSE(SESlider.GetValue());
		}
		else if (mIsSamplingSE)
		{
			// Once SE sampling stops, a single tap sound plays at the final volume.
			_SoundManager.PlaySE(SE.TAP_BUTTON);
			mIsSamplingSE = false;
		}

	}
	
	//------------------------------------------------------
	/*!
	 * 最終処理後の更新
	 */
	void LateUpdate()
	{
		// Clears the per-frame guard after all input of the frame has been handled.
		mIsPressedInFrame = false;
	}
	
	//------------------------------------------------------
	/*!
	 * アルファアップデート
	 * @param iAlpha float アルファ
	 */
	private void OnUpdateAlpha( float iAlpha )
	{
		// Receives iTween's onupdate messages and the initial 0 from Start; needs a STEZ_Color on
		// the same object.
		STEZ_Color _Color = GetComponent<STEZ_Color>();
		_Color.SetAlpha(iAlpha);
	}
	
}
