/*
 * Runs the main menu: tab buttons open one sub-menu at a time (Status, Costume or Skill), Stage
 * and Title request scene changes, and Store and Option boot separate menus. mActiveMenu holds the
 * open sub-menu and mDeactiveMenu the one still closing, and OnButtonPressed refuses input until
 * both have settled. UpdateStatus repositions the top anchors, refreshes the coin count, rebuilds
 * the character model and places the highlight cursor on the pressed tab, while LateUpdate eases
 * the model toward the position each tab chose. A yes/no review prompt may open on entry and
 * blocks taps until OnDialogFinish clears it.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;


/*!
 * メインメニュー
 */
public class Menu_Main : STEZ_Menu
{
	public Transform[] AnchorTops;											//!<アンカー
	public Transform ModelLocator;											//!<モデルロケーター
	public Transform Costume;												//!<コスチューム
	public Transform Skill;													//!<スキル
	public Transform Status;												//!<ステータス
	public Transform Option;												//!<オプション
	public Transform Stage;													//!<ステージ
	public Transform Title;													//!<タイトル
	public Transform[] Stores;												//!<ストア
	
	public STEZ_String CoinCount;											//!<ジャッカのカウント
	private Player mCurrentPlayer;											//!<現在のプレイヤー
	/// <summary>
	/// Sub-menu opened by the last successful tab; BootSubMenu sets it only when the booted menu
	/// reports IsBoot, otherwise null.
	/// </summary>
	private STEZ_Menu mActiveMenu;											//!<アクティブメニュー
	/// <summary>
	/// Previous sub-menu after it was told to terminate; taps are refused while it is still booted
	/// or not yet terminated.
	/// </summary>
	private STEZ_Menu mDeactiveMenu;										//!<非アクティブメニュー
	private int mCurrentSkinID;												//!<現在のスキンID	
	/// <summary>
	/// Target local position for ModelLocator that LateUpdate eases toward: 120 units left for
	/// Status, zero for Costume and Skill.
	/// </summary>
	private Vector3 mCharacterPosition;										//!<キャラクターポジション
	/// <summary>
	/// Highlight object created on first need in UpdateStatus and destroyed in Terminate.
	/// </summary>
	private Transform mCursor;												//!<カーソル
	private Transform mPressedTab;											//!<押した先
	private bool mIsPressedInFrame;											//!<フレーム内でボタンを押したか？
	private Transform mModel;												//!<モデル
	
	/// <summary>
	/// True while the review yes/no dialog booted in BringIn is open; blocks all taps until
	/// OnDialogFinish resets it.
	/// </summary>
	private bool mIsReviewQuestion = false;							//!<はいいいえダイアログの質問
	
	/*!
	 * コスチュームのセットアクティブ
	 */
	public void SetCostum( bool iIs )
	{
		// Each Set method forwards one tab's Transform (Store passes the whole array) with the
		// given flag to TutorialManager.SetButtons.
		TutorialManager.SetButtons(Costume, iIs );
	}
	
	/*!
	 * スキルのセットアクティブ
	 */
	public void SetSkill( bool iIs )
	{
		TutorialManager.SetButtons(Skill, iIs );
	}
	
	/*!
	 * ステータスのセットアクティブ
	 */
	public void SetStatus( bool iIs )
	{
		TutorialManager.SetButtons(Status, iIs );
	}
	
	/*!
	 * オプションのセットアクティブ
	 */
	public void SetOption( bool iIs )
	{
		TutorialManager.SetButtons(Option, iIs );
	}
	
	/*!
	 * ステージのセットアクティブ
	 */
	public void SetStage( bool iIs )
	{
		TutorialManager.SetButtons(Stage, iIs );
	}
	
	/*!
	 * タイトルのセットアクティブ
	 */
	public void SetTitle( bool iIs )
	{
		TutorialManager.SetButtons(Title, iIs );
	}
	
	/*!
	 * ストアのセットアクティブ
	 */
	public void SetStore( bool iIs )
	{
		TutorialManager.SetButtons(Stores, iIs );
	}
	
	/*!
	 * カーソルの取得
	 */
	public Transform GetCursor()
	{
		return mCursor;
	}
	
	/*!
	 * ステージ位置の取得
	 */
	public Vector3 GetStagePosition()
	{
		// These getters return the tabs' world positions as read at call time.
		return Stage.position;
	}
	
	/*!
	 * コスチューム位置の取得
	 */
	public Vector3 GetCostumePosition()
	{
		return Costume.position;
	}
	
	/*!
	 * ステータス位置の取得
	 */
	public Vector3 GetStatusPosition()
	{
		return Status.position;
	}
	
	/*!
	 * スキル位置の取得
	 */
	public Vector3 GetSkillPosition()
	{
		return Skill.position;
	}
	
	/*!
	 * オプション位置の取得
	 */
	public Vector3 GetOptionPosition()
	{
		return Option.position;
	}
	
	//------------------------------------------------------
	/*!
	 * 終了
	 */
	public override void Terminate()
	{
		base.Terminate();
		
		//カーソルを削除
		if (mCursor != null)
		{
			// The cursor created in UpdateStatus is destroyed here so it does not outlive the
			// menu.
			Destroy(mCursor.gameObject);
		}
		
		//開いているメニュー群を閉じる
		if (mActiveMenu != null)
		{
			// The active sub-menu is only told to terminate while it is booted and not yet
			// terminated, so one that is already closing is not told again.
			if(mActiveMenu.IsTerminate() == false)
			{
				if(mActiveMenu.IsBoot() == true)
				{
					mActiveMenu.Terminate();
				}
			}
		}
	}
	
	//------------------------------------------------------
	/*!
	 * ボタンアクション
	 */
	public override bool OnButtonPressed( STEZ_ButtonAction iButton )
	{
		ST_SceneManager _SceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_UIManager _UIManager = ST_Singleton<ST_UIManager>.GetInstance();
		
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
		
		//レビューを促すダイアログを表示中はタップ出来ない
		if (mIsReviewQuestion == true)
		{
			return false;
		}
		
		//非アクティブメニューがある場合
		if (mDeactiveMenu != null)
		{
			//搬入始まっていたらボタンタップ無効
			if (mDeactiveMenu.IsBoot())
			{
				// A closing sub-menu must have fully finished, no longer booted and terminated,
				// before any tap is accepted.
				return false;
			}
			
			//終了処理が済んでいなかったらボタンタップ無効
			if (!mDeactiveMenu.IsTerminate())
			{
				return false;
			}
		}
		
		if (mActiveMenu != null)
		{
			//搬入していなかったらボタンタップ無効
			if (!mActiveMenu.IsBoot())
			{
				// The active sub-menu must have finished booting and must not be closing.
				return false;
			}
		
			
			//終了処理が済んでいたことだったら無効
			if (mActiveMenu.IsTerminate())
			{
				return false;
			}
		}
		
		// Shared dialogs and the purchase dialog take input ahead of this menu.
		if (_UIManager.IsBootCommonDialog() == true)
		{
			return false;
		}
		
		if (_UIManager.IsBootPurchaseDialog() == true)
		{
			return false;
		}
		
		if (iButton.name == "Title")
		{
			// Title requests the title scene and marks the frame without returning, so the press
			// continues through the checks below and ends in the base handler.
			ST_Singleton<ST_SceneManager>.GetInstance().RequestScene<Scene>(Scene.TITLE,false);
			mIsPressedInFrame = true;
		}
		
		if (iButton.name == "Store")
		{
			//ストアメニュー
			if (_UIManager.BootMenu("Menu_Store",gameObject))
			{
				//このメニューを終了さす
				Terminate();
			}
			// The press is consumed even when BootMenu fails; only a successful boot, with this
			// object passed as the resume object, terminates this menu.
			mIsPressedInFrame = true;
			return true;
		}
		
		STEZ_ButtonGroup _Group = iButton as STEZ_ButtonGroup;
		if (_Group != null)
		{
			if (_Group.name == "Buttons")
			{
				// GetCaller gives the child button inside the Buttons group that was actually
				// tapped.
				STEZ_ButtonAction _Button = _Group.GetCaller();
		
				STEZ_Menu _menu = _UIManager.GetMenu<STEZ_Menu>("Menu_Option", false);
				
				//オプションの表示中ではない
                if ( (_menu == null) || ( (!_menu.IsBoot())  && (_menu.IsTerminate()) ) ) 
				{
					// Stage, Status, Costume and Skill are only handled when the option menu does
					// not exist or is neither booted nor still closing.
					if (_Button.name == "Stage")
					{
						//ゲームシーンへ
						ST_Singleton<ST_SceneManager>.GetInstance().RequestScene<Scene>(Scene.STAGE,false);
						ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(11);
						ST_Singleton<TutorialManager>.GetInstance().Feedback();
						Stage.GetComponentInChildren<Animation>().Play("UI_ButtonTapFeedBack");
						mIsPressedInFrame = true;
						return true;
					}
					
					if (_Button.name == "Status")
					{
						if( BootSubMenu("Menu_Status") )
						{
							// Status shows the model and slides it 120 units left; tab and
							// position change only when BootSubMenu succeeded.
							ModelLocator.gameObject.SetActive(true);
							mPressedTab = _Button.transform;
							mCharacterPosition = Vector3.left * 120.0f;
							UpdateStatus();
						}
						
						mIsPressedInFrame = true;
						return true;
					}
					
					if (_Button.name == "Costume")
					{
						if( BootSubMenu("Menu_Costume") )
						{
							// Costume and Skill hide the model locator and move it back to center.
							ModelLocator.gameObject.SetActive(false);
							mPressedTab = _Button.transform;
							mCharacterPosition = Vector3.zero;
							UpdateStatus();
						}
						
						mIsPressedInFrame = true;
						return true;
					}
					
					if (_Button.name == "Skill")
					{
						if( BootSubMenu("Menu_Skill") )
						{
							ModelLocator.gameObject.SetActive(false);
							mPressedTab = _Button.transform;
							mCharacterPosition = Vector3.zero;
							UpdateStatus();
						}
						mIsPressedInFrame = true;
						return true;
					}
				}
				
				// Option is checked even while the option menu is open; a booted or still-closing
				// option menu makes the press return false but still marks the frame.
				if (_Button.name == "Option")
				{
					if (_menu != null)
					{
						if ((_menu.IsBoot()) || (!_menu.IsTerminate()))
						{
							//終了アニメーション処理が済んでいなかったら
							//ボタンの無効化
							mIsPressedInFrame = true;
							return false;
						}
					}
					
					//オプション
					if ((mActiveMenu != null) ? _UIManager.BootMenu("Menu_Option",mActiveMenu.gameObject) : _UIManager.BootMenu("Menu_Option"))
					{
					}
					// The press counts as handled whether or not the option menu booted; with a
					// sub-menu active, that menu's object was passed as the resume object.
					mIsPressedInFrame = true;
					return true;
				}
			}
		}
		
		return base.OnButtonPressed (iButton);
	}
	
	//------------------------------------------------------
	/*!
	 * メインメニューの一部表示を開始
	 */
	private bool BootSubMenu( string iTargetName )
	{
		// Refuses when the target is already booted or a press was already handled this frame;
		// returns true only when the UI manager boots the target.
		STEZ_Menu _Target = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<STEZ_Menu>(iTargetName, true);
		if (_Target.IsBoot() == true || mIsPressedInFrame == true)
		{
			return false;
		}
		
		//何かメニューが片方開いている場合は、片方を閉じる
		if (mActiveMenu != null)
		{
			// An open, not-closing sub-menu becomes mDeactiveMenu and is terminated; leaving
			// Costume shows again the model locator that Costume hid.
			if(mActiveMenu.IsTerminate() == false)
			{
				if(mActiveMenu.IsBoot() == true)
				{
					mDeactiveMenu = mActiveMenu;
					mDeactiveMenu.Terminate();
					
					if (mDeactiveMenu.name == "Menu_Costume")
					{
						ModelLocator.gameObject.SetActive(true);
					}
				}
			}
		}
		
		//スクロールを始める前にまだメニュー制御の搬入タイミングにいっていない
		if (ST_Singleton<ST_UIManager>.GetInstance().BootMenu(iTargetName) == true)
		{
			//新しいアクティブメニューを更新する
			STEZ_Menu _Menu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<STEZ_Menu>(iTargetName, false);
			// mActiveMenu is kept only if the menu reports booted right after BootMenu; otherwise
			// it becomes null and UpdateStatus places no cursor.
			mActiveMenu = (_Menu.IsBoot()) ? _Menu : null;
			
			// The Title tab is visible only while Costume is active, and its buttons are enabled
			// only once the BRIEFING2 tutorial phase is finished.
			Title.gameObject.SetActive(mActiveMenu != null && mActiveMenu.name == "Menu_Costume");
			SetTitle(ST_Singleton<TutorialManager>.GetInstance().IsFinish( TutorialPhase.BRIEFING2 ) );
			
			return true;
		}
		return false;
	}
	
	//------------------------------------------------------
	/*!
	 * 状態更新
	 */
	public override void UpdateStatus()
	{
		ST_UIManager.Parameters _kUIMangerParameters = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool _bIsDisableAds = ST_Singleton<Game>.GetInstance().IsDisableAds();
		
		// Top anchors sit at half the base resolution height, less the ad height when ads show;
		// e.g. height 960 with a 100 ad gives 380.
		float _fY = _kUIMangerParameters.BasedResolution.y * 0.5f;
		_fY -= (_bIsDisableAds) ? 0.0f : _kUIMangerParameters.AdViewSize.y;
		foreach (var tmp in AnchorTops)
		{
			Vector3 _Position = tmp.localPosition;
			_Position.y = _fY;
			tmp.localPosition = _Position;
		}
		
		// The coin count is formatted with group separators, so 12345 shows as 12,345 and 0 as 0.
		CoinCount.SetString(string.Format("{0:#,0}",ST_Singleton<Coins>.GetInstance().GetPossessCount()));;
		
		// The model is rebuilt from the current player's current skin on every call.
		UpdateCharacter(ST_Singleton<Players>.GetInstance().GetCurrent().GetCurrentSkin());
		
		//カーソルポジションを目的位置へ補間移動させる
		if ( ( mActiveMenu != null ) && mActiveMenu.IsBoot() )
		{
			// The cursor is created lazily, and only while a sub-menu is booted.
			if (mCursor == null)
			{
				mCursor = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_MenuButtonToShine");
			}
			
			// Placed at the pressed tab offset by -1 on z; mPressedTab is set by BringIn or the
			// tab handlers before they call UpdateStatus.
			mCursor.position = mPressedTab.position + Vector3.back;
		}
	}
	
	//------------------------------------------------------
	/*!
	 * 状態更新
	 */
	private void UpdateCharacter( Player.Skin iSkin )
	{
		ST_Resources _Resources = ST_Singleton<ST_Resources>.GetInstance();
		ST_SceneManager _SceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		
		// Earlier models are destroyed first so only one stays under the locator.
		ST_Unity.DestroyChildren(ModelLocator);
		
		Transform _Model;
		_Model = _Resources.Get<Transform>(iSkin.GetResourcePath());
		mModel = _SceneManager.Instantiate<Transform>(_Model,ModelLocator.position,Quaternion.identity);
		mModel.parent = ModelLocator;
		mModel.localRotation = Quaternion.identity;
		mModel.localScale = Vector3.one;
		// Root motion is off so the idle animation cannot carry the model away from the locator.
		mModel.GetComponent<Animator>().applyRootMotion = false;
		mModel.GetComponent<Animator>().Play("Menu_Idle");
		_Model = null;
		
		// The camera is bound to the new model each time, one unit up and turned 180 degrees about
		// Y, then plays its MainMenu animation and sets zoom.
		ST_Singleton<CameraController>.GetInstance().Bind(mModel, Vector3.up * 1.0f, Quaternion.Euler(0.0f, 180.0f, 0.0f));
		ST_Singleton<CameraController>.GetInstance().GetComponent<Animator>().Play("MainMenu");	
		ST_Singleton<CameraController>.GetInstance().GetComponent<CameraMotor>().SetZoom(-2.0f, 10.0f);
	}
	
	//------------------------------------------------------
	/*!
	 * 搬入
	 * @param iResumeObject GameObject 再開用ゲームオブジェクト
	 */
	protected override void BringIn( GameObject iResumeObject )
	{
		base.BringIn(iResumeObject);
		
		// On first entry Costume opens on the Costume tab with the model hidden and centered; on
		// later entries the previously active sub-menu is booted again by name.
		if(mActiveMenu == null)
		{
			BootSubMenu("Menu_Costume");
			ModelLocator.gameObject.SetActive(false);
			mPressedTab = Costume;
			mCharacterPosition = Vector3.zero;
		}
		else
		{
			BootSubMenu(mActiveMenu.name);
		}
		
		UpdateStatus();
		
		mIsReviewQuestion = false;
		// When the game asks for a review prompt, a yes/no dialog is booted with this object; the
		// boot result is what blocks taps.
		if (ST_Singleton<Game>.GetInstance().IsReviewQuestion() == true) 
		{
			mIsReviewQuestion = ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogYesNo(gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("ReviewMessage"));
		}

	}
	
	//------------------------------------------------------
	/*!
	 * ダイアログ終了時処理
	 * @param iDialog ダイアログ
	 */
	private void OnDialogFinish( STEZ_Dialog iDialog )
	{
		//レビューを促すダイアログが開いている時に
		if( mIsReviewQuestion == true )
		{
			//はいが選択されていたら
			ST_Singleton<Game>.GetInstance().SetReviewQuestion(false);
			// The game's review flag is cleared whatever the answer; only YES opens the review
			// page through Native.
			if (iDialog.GetResult() == STEZ_Dialog.Button.YES)
			{
				ST_Singleton<Native>.GetInstance().OpenReview();
			}
			// Marking the frame keeps the tap that closed the dialog from also pressing a menu
			// button.
			mIsPressedInFrame = true;
			mIsReviewQuestion = false;
		}
	}
	
	//------------------------------------------------------
	/*!
	 * 戻る
	 */
	protected override void OnBack()
	{
		// Back is ignored while a purchase dialog, a common dialog or the option menu is booted;
		// otherwise it requests the title scene.
		ST_UIManager _UIManager = ST_Singleton<ST_UIManager>.GetInstance();
		
		//何かメニューですでに操作されていたら
		if( _UIManager.IsBootPurchaseDialog() )
		{
			return;
		}
		
		//共通ダイアログ
		if( _UIManager.IsBootCommonDialog() )
		{
			return;
		}
		
		//オプションメニューが開かれているのだったら
		STEZ_Menu _menu = _UIManager.GetMenu<STEZ_Menu>("Menu_Option", false);
		if(_menu != null)
		{
			if(_menu.IsBoot())
			{
				return;
			}
		}
		
		ST_Singleton<ST_SceneManager>.GetInstance().RequestScene<Scene>(Scene.TITLE,false);
		mIsPressedInFrame = true;
	}
	
	//------------------------------------------------------
	/*!
	 * 最後の処理の後の更新
	 */
	void LateUpdate()
	{
		mIsPressedInFrame = false;
		
		//ポジションを更新する
		Vector3 _Position = ModelLocator.localPosition;
		// Eases the model by 10 times the frame time, e.g. 0.16 of the remaining distance at 0.016
		// s; Vector3.Lerp clamps the factor at 1, so frames longer than 0.1 s snap to the target.
		_Position = Vector3.Lerp(_Position, mCharacterPosition, 10.0f * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime());
		ModelLocator.localPosition = _Position;
	}
}
