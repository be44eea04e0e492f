/*
 * Runs the title scene. SceneInitialize loads the title map, starts the menu camera's Menu
 * animation, and creates the title, language and option menus without showing them, plus the
 * gender-pick menu when no gender has been picked yet. On event 5 Interrupt plays the Title
 * animation state and the BGM. On event 6, TitleProduction waits for that state to finish, boots
 * Menu_Title and possibly the language menu, and only then allows dialogs. SceneTerminate shuts
 * down every menu the scene may have opened, destroys the camera binder and releases the map.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// タイトルシーン管理クラス.
/// </summary>
public class Scene_Title : ST_Scene
{
	/// <summary>
	/// メニュー名：タイトル.
	/// </summary>
	private const string MENU_NAME_TITLE = "Menu_Title";

	/// <summary>
	/// メニュー名：言語.
	/// </summary>
	private const string MENU_NAME_LANGUAGE = "Menu_Language";

	/// <summary>
	/// メニュー名：オプション.
	/// </summary>
	private const string MENU_NAME_OPTION = "Menu_Option";

	/// <summary>
	/// メニュー名：男女選択.
	/// </summary>
	private const string MENU_NAME_GENDER_PICK = "Menu_GenderPick";

	/// <summary>
	/// メニュー名：ヘルプトップ
	/// </summary>
	private const string MENU_NAME_HELP_TOP = "Menu_Help_Top";

	/// <summary>
	/// メニュー名：ヘルプ001
	/// </summary>
	private const string MENU_NAME_HELP_001 = "Menu_Help_001";

	/// <summary>
	/// メニュー名：ヘルプ002
	/// </summary>
	private const string MENU_NAME_HELP_002 = "Menu_Help_002";

	/// <summary>
	/// メニュー名：ヘルプ003
	/// </summary>
	private const string MENU_NAME_HELP_003 = "Menu_Help_003";


	/// <summary>
	/// カメラ回転の軸.
	/// </summary>
	public Vector3 CameraRotationAxis = Vector3.up;

	/// <summary>
	/// カメラ回転の速さ.
	/// </summary>
	public float CameraRotationSpeed = 3.0f;

	/// <summary>
	/// カメラホルダー.
	/// これはオブジェクトバインドだけでカメラ座標は０なので考慮が不要.
	/// </summary>
	Transform mCameraBinder;

	/// <summary>
	/// Accumulated rotation in degrees around CameraRotationAxis; Awake resets it to zero and
	/// Update adds to it each frame.
	/// </summary>
	float mAngle;


	// **************************************************
	// ST_Sceneの実装
	// **************************************************

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override IEnumerator SceneInitialize()
	{
		// UIマネージャ
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		// カメラを無効化する.
		ST_Singleton<CameraController>.GetInstance().GetCamera().gameObject.SetActive( false );

		// マップをロードする.
		yield return MapManager.Load( 999 );
		yield return null;

		// The menu camera is found by its MenuAnimation tag. Interrupt and TitleProduction look up
		// its Animator the same way to play and watch the Title state.
		GameObject aMenuCamera = GameObject.FindWithTag("MenuAnimation");
		Animator aAnimator = aMenuCamera.GetComponent<Animator>();
		aAnimator.Play( "Menu" );
		yield return null;

		// メニューを初期化のみ実行させる.
		aUIManager.GetMenu<STEZ_Menu>( MENU_NAME_TITLE, true );
		yield return null;

		aUIManager.GetMenu<STEZ_Menu>( MENU_NAME_LANGUAGE, true );
		yield return null;

		aUIManager.GetMenu<STEZ_Menu>( MENU_NAME_OPTION, true );
		yield return null;

		// 性別が未選択の場合のみ.
		if ( ! ST_Singleton< Game >.GetInstance().IsGenderPicked() )
		{
			// Created only while Game reports that no gender has been picked; otherwise no
			// instance is made here.
			aUIManager.GetMenu<STEZ_Menu>( MENU_NAME_GENDER_PICK, true );
			yield return null;
		}

		// SDロードに向けて待つ.
		yield return new WaitForSeconds( 0.1f );
		// Assets are unloaded before the forced collection, with short waits on either side before
		// the BGM step.
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();	// 強制メモリ解放.
		yield return null;

		yield return new WaitForSeconds( 0.1f );

		// BGMを再生する.
		ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
		// The BGM is played and stopped at once here; Interrupt plays it again on event 5.
		aSoundManager.PlayBGM( BGM.TITLE );

		// フェードインがないので一旦止めて後で再開できるようにしておく.
		aSoundManager.StopBGM();

		yield return null;

		// 全画面広告の起動を待つ.
		while ( ST_Singleton< Native >.GetInstance().IsFullScreenAds() ) yield return null;
	}

	/// <summary>
	/// 終了処理.
	/// </summary>
	/// <returns>The terminate.</returns>
	protected override IEnumerator SceneTerminate()
	{
		// UIマネージャ
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		// 描画破棄.
		yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_HELP_001 );
		yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_HELP_002 );
		yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_HELP_003 );
		yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_HELP_TOP );

		// オプションはタイトルのなかに内包されているが、念のため.
		yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_OPTION );
		yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_OPTION );

		yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_LANGUAGE );

		// Menu_Title is terminated after the language menu, which TitleProduction boots with the
		// title menu as its second argument.
		yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_TITLE );

		yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_GENDER_PICK );

		// 参照切り.
		ST_Unity.DestroyGameObject( ref mCameraBinder );

		// マップを解放する.
		yield return MapManager.Release();

		// 不要なメニュー破棄.
		aUIManager.DestroyUnusedMenus();
		yield return null;
	}

	/// <summary>
	/// シーンの割り込み事象.
	/// </summary>
	/// <param name="iParameter">Parameter.</param>
	public override int Interrupt( int iParameter )
	{
		// シーンマネージャ.
		ST_SceneManager aSceneManager = ST_Singleton< ST_SceneManager >.GetInstance();

		// サウンドマネージャ.
		ST_SoundManager aSoundManager = ST_Singleton< ST_SoundManager >.GetInstance();

		// 起動.
		if ( iParameter == 5 )
		{
			// スクリーントラッキング
			ST_Singleton<Native>.GetInstance().ScreenTracking( this.GetID() );

			// BGM is replayed on every event 5. The credit check sits on the leaving side, in
			// event 2, where BGM keeps playing when the requested scene is the credits.
			aSoundManager.PlayBGM( BGM.TITLE );

			// タイトル画面起動タイミングで開始できるチュートリアルを開始する.
			ST_Singleton< TutorialManager >.GetInstance().BootTutorial();

			// タイトル演出開始.
			GameObject aMenuCamera = GameObject.FindWithTag("MenuAnimation");
			Animator aAnimator = aMenuCamera.GetComponent<Animator>();
			// Starting the Title state here is what TitleProduction waits for after event 6.
			aAnimator.Play( "Title" );
		}
		// 起動完了.
		else if ( iParameter == 6 )
		{
			// The title menu is not booted here; the coroutine boots it only after the Title
			// animation has finished.
			StartCoroutine( TitleProduction() );
		}
		// 復帰.
		else if ( iParameter == 1 )
		{
			// テレコ防止
			ST_Singleton< Products >.GetInstance().SetOpenableDialog( false );
		}
		// 退避.
		// 遷移先がクレジットの場合はBGMを止めない.
		else if ( iParameter == 2 && ! aSceneManager.IsRequestScene( Scene.CREDIT ) )
		{
			// BGM停止.
			aSoundManager.StopBGM( 1.0f );
		}

		return base.Interrupt( iParameter );
	}

	/// <summary>
	/// タイトル演出終了.
	/// </summary>
	IEnumerator TitleProduction ()
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		GameObject aMenuCamera = GameObject.FindWithTag("MenuAnimation");
		// The first loop waits until layer 0 is actually in the Title state, so frames still in
		// the Menu state don't end the wait early. The second loop waits for normalizedTime to
		// reach 1.0, one full play of the clip: 0.97 keeps waiting and 1.0 moves on.
		Animator aAnimator = aMenuCamera.GetComponent<Animator>();
		while ( ! aAnimator.GetCurrentAnimatorStateInfo( 0 ).IsName( "Base Layer.Title" ) ) yield return null;
		while ( aAnimator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1.0f ) yield return null;
		
		// 演出終了後、タイトルを表示する.
		aUIManager.BootMenu( MENU_NAME_TITLE );

		// 言語が選択されていない場合.
		if ( ! ST_Singleton< Game >.GetInstance().IsLanguageQuestion() )
		{
			// ウエイト.
			yield return new WaitForSeconds( 1.0f );

			// 言語クエスチョン.
			Menu_Title aTitleMenu = aUIManager.GetMenu< Menu_Title >( MENU_NAME_TITLE, false );
			// Reached only when Game reports the language question not yet asked, one second after
			// the title appears. The title menu instance is passed as BootMenu's second argument.
			aUIManager.BootMenu( MENU_NAME_LANGUAGE, aTitleMenu );
		}

	    // Dialogs become openable only after the title and any language menu have been booted, not
	    // on event 5; event 1 turns them off again.
	    ST_Singleton< Products >.GetInstance().SetOpenableDialog( true );
	}

	void Awake()
	{
		// Update does nothing while the binder is null; SceneTerminate destroys it through
		// ST_Unity.DestroyGameObject by reference.
		mCameraBinder = null;
		mAngle = 0.0f;
	}

	void Update()
	{
		if ( mCameraBinder == null ) return;

		// 回す.
		mAngle += CameraRotationSpeed * ST_Singleton< ST_Time >.GetInstance().GetDeltaTime();
		// The rotation is rebuilt from the total angle each frame instead of applied step by step.
		// For example, speed 3 with a 0.5 s delta adds 1.5 degrees to mAngle.
		mCameraBinder.localRotation = Quaternion.AngleAxis( mAngle, CameraRotationAxis );
	}
}
