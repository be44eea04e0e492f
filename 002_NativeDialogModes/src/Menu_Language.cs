/*
 * Shows a language picker that fades in, lets the player switch among English, Japanese and
 * Korean, and fades out when confirmed with OK. Each language press stores the choice in the
 * localization singleton and reruns UpdateStatus, so labels and enabled or disabled markers change
 * at once. mIsPressedInFrame is set after each handled press and on Awake and BringIn, and cleared
 * in LateUpdate, so at most one press is handled per frame. Both fades drive OnUpdateAlpha through
 * iTween by method name.
 */
using System;
using System.Collections;
using UnityEngine;
using Object=UnityEngine.Object;

//==================================================
/*!
 * メニュー：言語設定
 */
public class Menu_Language : STEZ_Menu
{
	public Transform[] AnchorCenters;						//!<アンカー中央
	public SpriteText EnglishLabel;							//!<英語ラベル
	public SpriteText JapaneseLabel;						//!<日本語ラベル
	public SpriteText KoreanLabel;							//!<韓国語ラベル
	public GameObject EnglishEnabled;						//!<英語有効
	public GameObject EnglishDisabled;						//!<英語無効
	public GameObject JapaneseEnabled;						//!<日本語有効
	public GameObject JapaneseDisabled;						//!<日本語無効
	public GameObject KoreanEnabled;						//!<韓国語有効
	public GameObject KoreanDisabled;						//!<韓国語無効
	
	/// <summary>
	/// Set after every handled press and on Awake and BringIn, and cleared in LateUpdate; while it
	/// is set OnButtonPressed rejects input, so a second press in the same frame, or one arriving
	/// in the frame the menu appears, is ignored.
	/// </summary>
	private bool           mIsPressedInFrame;				//!<フレーム内でボタンを押したか？
	
	//------------------------------------------------------
	/*!
	 * 終了
	 */
	public override void Terminate()
	{
		// The base class shuts the menu down first; the fade below only hides it, stepping
		// OnUpdateAlpha from 1 to 0 over 0.3 seconds.
		base.Terminate();
		
		//アルファを戻す
		Hashtable _tiHash = iTween.Hash();
		_tiHash.Add("from",1.0f		);				//fromに1.0fで設定
		_tiHash.Add("to",0.0f		);				//toに0.0fで設定
		_tiHash.Add("time", 0.3f	);				//アニメーションにかかる時間
		_tiHash.Add("easetype", iTween.EaseType.linear);	//アニメーションの種類
		_tiHash.Add("onupdate", "OnUpdateAlpha"		);	//上記で設定したアニメーションが再生される時に呼ばれるメソッド名			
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
		
		// Centers move down by half the ad banner height when ads are shown, e.g. an ad height of
		// 100 gives y = -50; with ads disabled they sit at 0.
		float _fY = (_bIsDisableAds) ? 0.0f : _kUIManagerParameters.AdViewSize.y;
		_fY *= -0.5f;
		foreach (var tmp in AnchorCenters)
		{
			Vector3 _Position = tmp.localPosition;
			_Position.y = _fY;
			tmp.localPosition = _Position;
		}
		
		ST_Language _LanguageData = ST_Singleton<ST_Localize>.GetInstance().GetLanguage();
		ST_GameStrings _GameString = ST_Singleton<ST_GameStrings>.GetInstance();
		
		// Labels are read from the string table on every refresh, so after a language change they
		// appear in the newly chosen language.
		EnglishLabel.Text = _GameString.GetString("Language_English");
		JapaneseLabel.Text = _GameString.GetString("Language_Japanese");
		KoreanLabel.Text = _GameString.GetString("Language_Korean");
		
		// Each language shows its Enabled object when it is the current language and its Disabled
		// object otherwise.
		EnglishEnabled.SetActive(_LanguageData == ST_Language.ENGLISH);
		EnglishDisabled.SetActive(!(_LanguageData == ST_Language.ENGLISH));
		
		JapaneseEnabled.SetActive(_LanguageData == ST_Language.JAPANESE);
		JapaneseDisabled.SetActive(!(_LanguageData == ST_Language.JAPANESE));
		
		KoreanEnabled.SetActive(_LanguageData == ST_Language.KOREAN);
		KoreanDisabled.SetActive(!(_LanguageData == ST_Language.KOREAN));
		
	}
	
	//------------------------------------------------------
	/*!
	 * ボタンアクション
	 */
	public override bool OnButtonPressed( STEZ_ButtonAction iButton )
	{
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
		
		// Language buttons arrive as a button group named after the language; a match stores the
		// new language and refreshes the display without closing the menu.
		STEZ_ButtonGroup _Group = iButton as STEZ_ButtonGroup;
		if (_Group != null)
		{
			ST_Localize _Localize = ST_Singleton<ST_Localize>.GetInstance();
		
			if (_Group.name == "English")
			{
				_Localize.SetLanguage(ST_Language.ENGLISH);
				UpdateStatus();
				mIsPressedInFrame = true;
				return true;
			}
			
			if (_Group.name == "Japanese")
			{
				_Localize.SetLanguage(ST_Language.JAPANESE);
				UpdateStatus();
				mIsPressedInFrame = true;
				return true;
			}
			
			if (_Group.name == "Korean")
			{
				_Localize.SetLanguage(ST_Language.KOREAN);
				UpdateStatus();
				mIsPressedInFrame = true;
				return true;
			}
		}
		
		// OK records that the language question was answered, saves game data, then starts the
		// fade-out through Terminate.
		if (iButton.name == "OK")
		{
			ST_Singleton<Game>.GetInstance().SetLanguageQuestion(true);
			ST_Singleton<ST_GameData>.GetInstance().Save();
			Terminate();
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
	}
	
	//------------------------------------------------------
	/*!
	 * 搬入
	 * @param iResumeObject GameObject 再開用ゲームオブジェクト
	 */
	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn (iResumeObject);
		// Blocks input during the frame the menu is brought in, so the tap that opened it cannot
		// also press a button here.
		mIsPressedInFrame = true;
		
		UpdateStatus();
		
		// Alpha is forced to 0 before the fade-in so the first frame is not drawn at full opacity.
		OnUpdateAlpha(0.0f);
		
		//アルファアニメーション
		Hashtable _tiHash = iTween.Hash();
		_tiHash.Add("from",0.0f		);				//fromに0.0fで設定
		_tiHash.Add("to",1.0f		);				//toに1.0fで設定
		_tiHash.Add("time", 0.3f	);				//アニメーションにかかる時間
		_tiHash.Add("easetype", iTween.EaseType.linear	);			//アニメーションの種類
		_tiHash.Add("onupdate", "OnUpdateAlpha"			);	//上記で設定したアニメーションが再生される時に呼ばれるメソッド名			
		iTween.ValueTo(gameObject,_tiHash);
	}
	
	//------------------------------------------------------
	/*!
	 * ゲームオブジェクト生成直後の処理
	 */
	protected override void Awake()
	{
		base.Awake();
		mIsPressedInFrame = true;
	}
	
	//------------------------------------------------------
	/*!
	 * ゲーム開始時の処理
	 */
	protected override void Start()
	{
		base.Start();
		
		// The menu starts invisible until BringIn fades it in.
		OnUpdateAlpha(0.0f);
	}
	
	//------------------------------------------------------
	/*!
	 * 最終処理後の更新
	 */
	void LateUpdate()
	{
		mIsPressedInFrame = false;
	}
	
	//------------------------------------------------------
	/*!
	 * アルファアップデート
	 * @param iAlpha float アルファ
	 */
	private void OnUpdateAlpha( float iAlpha )
	{
		// Called by iTween through the onupdate name on each animation step and directly with 0;
		// it expects a STEZ_Color component on the same object.
		STEZ_Color _Color = GetComponent<STEZ_Color>();
		_Color.SetAlpha(iAlpha);
	}
}
