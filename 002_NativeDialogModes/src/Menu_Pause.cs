/*
 * Drives the pause menu: it fades itself in with iTween when brought in, shows the current stage's
 * missions, and handles the Resume/Back, Restart and Quit presses. Resume starts a fade-out, and
 * the climb is resumed later in OnTerminateFinish, not at the moment of the press. Restart and
 * Quit open a yes/no dialog and record which question is open, so that OnDialogFinish can act on
 * the answer. A per-frame flag is set by each handled press and cleared in LateUpdate, so only one
 * press is accepted per frame.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Required because OnUpdateAlpha fetches STEZ_Color from this GameObject on every fade step.
/// </summary>
[RequireComponent(typeof(STEZ_Color))]
public class Menu_Pause : STEZ_Menu
{
    //
    // パブリック変数
    //
    public Transform[] AnchorCenters = null;    // 中央 (下)　アンカー配列
    public GameObject Quit = null;              // やめるボタン
    public GameObject Resume = null;            // つづけるボタン
    /// <summary>
    /// Parent for the UI_Missions instance; its children are destroyed and rebuilt on every
    /// BringIn.
    /// </summary>
    public Transform MissionsLocator = null;    // ミッション表示ロケータ

    //
    // プライベート変数
    //
    private UI_Missions mUIMissions = null;         // ミッション UI
    /// <summary>
    /// Set by every handled press and cleared in LateUpdate, so a second press in the same frame is
    /// refused.
    /// </summary>
    private bool mIsPressedInFrame = false;         // フレーム中にボタンを押したか
    /// <summary>
    /// Marks that the menu is closing to resume play; OnTerminateFinish reads it once and then
    /// clears it.
    /// </summary>
    private bool mIsResume = false;                 // つづける
    /// <summary>
    /// Holds what BootCommonDialogYesNo returned for the restart question, and tells OnDialogFinish
    /// which question was answered.
    /// </summary>
    private bool mIsRestartQuestion = false;        // リスタートダイアログ
    private bool mIsQuitQuestion = false;           // クイットダイアログ

    ///////////////////////////////////////////////////////////////////
    // Public
    ///////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////
    // 終了
    /////////////////////////////////////////////////

    public override void Terminate()
    {
        base.Terminate();

        Hashtable aHashtable = iTween.Hash();
        aHashtable.Add("from", 1.0f);
        aHashtable.Add("to", 0.0f);
        aHashtable.Add("time", 0.3f);
        aHashtable.Add("easetype", iTween.EaseType.linear);
        // iTween calls the method of this name on this GameObject with each tweened value, from 1
        // down to 0 over 0.3 seconds, so renaming OnUpdateAlpha stops the fade.
        aHashtable.Add("onupdate", "OnUpdateAlpha");
        iTween.ValueTo(gameObject, aHashtable);
    }

    /////////////////////////////////////////////////
    // 状態を更新する
    /////////////////////////////////////////////////

    public override void UpdateStatus()
    {
        ST_UIManager.Parameters aUIManagerParameters = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;

        bool aIsDisableAds = ST_Singleton<Game>.GetInstance().IsDisableAds();

        // 下

        float aOffset = (aIsDisableAds ? 0.0f : aUIManagerParameters.AdViewSize.y) * -0.5f;

        // The offset is half the ad view height, negated, or 0 when ads are disabled; for example,
        // an AdViewSize.y of 100 puts every anchor at y = -50.
        foreach (Transform aAnchor in AnchorCenters)
        {
            // localPosition returns a Vector3 struct, so y is changed on a copy and the copy is
            // assigned back.
            Vector3 aPosition = aAnchor.localPosition;
            aPosition.y = aOffset;
            aAnchor.localPosition = aPosition;
        }
    }

    /////////////////////////////////////////////////
    // ボタンを押した
    /////////////////////////////////////////////////

    public override bool OnButtonPressed(STEZ_ButtonAction iButton)
    {
        // シーン管理
        ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();

        // A press is refused during a scene change, after termination, while the menu is disabled,
        // or when a press was already handled this frame; returning false leaves the press
        // unhandled.
        if (aSceneManager.IsChangeScene() == true) { return false; }

        // 終了しているか
        if (IsTerminate() == true) { return false; }

        // 有効か
        if (IsEnable() == false) { return false; }

        // フレーム中にボタンを押したか
        if (mIsPressedInFrame == true) { return false; }

        // 再開
        if (iButton.name == "Resume" || iButton.name == "Back")
        {
            // Resume and Back share this path: the press only sets the flag and starts the fade,
            // and the game resumes in OnTerminateFinish.
            mIsResume = true;

            // 終了

            Terminate();

            mIsPressedInFrame = true;

            return true;
        }

        // リスタート
        if (iButton.name == "Restart")
        {
            string aString = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Pause_RestartQuestion");
            // The dialog is booted with this GameObject, and the flag records that the open dialog
            // is the restart question.
            mIsRestartQuestion = ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogYesNo(gameObject, aString);

            mIsPressedInFrame = true;

            return true;
        }

        // クイット
        if (iButton.name == "Quit")
        {
            // Same flow as Restart, using the quit question string and the quit flag.
            string aString = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Pause_QuitQuestion");
            mIsQuitQuestion = ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogYesNo(gameObject, aString);

            mIsPressedInFrame = true;

            return true;
        }

        // Any other button name is passed on to the base menu handling.
        return base.OnButtonPressed(iButton);
    }

    ///////////////////////////////////////////////////////////////////
    // Protected
    ///////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////
    // やめるボタンを押した
    /////////////////////////////////////////////////

    protected override void OnBack()
    {
        // The back action takes the same path as the Resume button: set the flag, fade out and
        // lock presses.
        mIsResume = true;

        // 終了

        Terminate();

        mIsPressedInFrame = true;
    }

    /////////////////////////////////////////////////
    // 終了が完了した
    /////////////////////////////////////////////////

    protected override void OnTerminateFinish()
    {
        base.OnTerminateFinish();

        // Only a close that came from Resume or Back resumes the climb; the flag is cleared so
        // that a later close does not resume again.
        if (mIsResume == true)
        {
            ST_Singleton<ClimbDownManager>.GetInstance().Resume();
            mIsResume = false;
        }

        // Removes the mission-complete text that BringIn may have created under the completion
        // locator.
        if (mUIMissions != null)
        {
            ST_Unity.DestroyChildren(mUIMissions.ComleteLocator);
        }
    } 

    /////////////////////////////////////////////////
    // スタートした
    /////////////////////////////////////////////////

    protected override void BringIn(GameObject iResumeObject)
    {
        base.BringIn(iResumeObject);

        // All flags are reset so nothing from an earlier showing of the menu carries over.
        mIsPressedInFrame = false;
        mIsResume = false;
        mIsRestartQuestion = false;
        mIsQuitQuestion = false;

        // ミッションを表示

        Stage aStage = ST_Singleton<Stages>.GetInstance().GetCurrent();
        MissionController aMissionController = ST_Singleton<ClimbDownManager>.GetInstance().missionController;

        // Clears the missions UI of any earlier showing before a new one is created from the
        // current stage and mission controller.
        ST_Unity.DestroyChildren(MissionsLocator);

        mUIMissions = ST_Singleton<ST_UIManager>.GetInstance().Create<UI_Missions>("UI_Missions", MissionsLocator);
        mUIMissions.SetUp(aStage, aMissionController.GetMissions());
        mUIMissions.UpdateStatus(false);

        ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
        Stages aStages = ST_Singleton<Stages>.GetInstance();

        // When the current stage's missions are all complete, the completion text is created and
        // its animation is stopped right after creation.
        if (aStages.GetCurrent().IsCompleteMissions() == true)
        {
            Animation aComleteAnimation = aUIManager.Create<Animation>("UI_Production_MissionCompleteText", mUIMissions.ComleteLocator);
            aComleteAnimation.Stop();
        }

        // Alpha is forced to 0 before the 0.3 second fade-in, so the fade always starts from fully
        // transparent.
        OnUpdateAlpha(0.0f);

        Hashtable aHashtable = iTween.Hash();
        aHashtable.Add("from", 0.0f);
        aHashtable.Add("to", 1.0f);
        aHashtable.Add("time", 0.3f);
        aHashtable.Add("easetype", iTween.EaseType.linear);
        aHashtable.Add("onupdate", "OnUpdateAlpha");
        iTween.ValueTo(gameObject, aHashtable);
    }

    /////////////////////////////////////////////////
    // 開始した
    /////////////////////////////////////////////////

    protected override void Start()
    {
        base.Start();

        // The menu starts invisible; BringIn is what fades it in.
        OnUpdateAlpha(0.0f);
    }

    ///////////////////////////////////////////////////////////////////
    // Private
    ///////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////
    // のさりになったとき
    /////////////////////////////////////////////////

    void LateUpdate()
    {
        // Runs after all Update calls each frame, so the one-press lock lasts only for the frame
        // in which the press was handled.
        mIsPressedInFrame = false;
    }

    /////////////////////////////////////////////////
    // ダイアログが終了した
    /////////////////////////////////////////////////

    private void OnDialogFinish(STEZ_Dialog iDialog)
    {
        // リスタートダイアログ

        if (mIsRestartQuestion == true)
        {
            // Only YES restarts the climb; any other result just clears the flag.
            if (iDialog.GetResult() == STEZ_Dialog.Button.YES)
            {
                ST_Singleton<ClimbDownManager>.GetInstance().Restart();
            }

            mIsRestartQuestion = false;
        }
        else if (mIsQuitQuestion == true)
        {
            // YES ends the climb by passing Scene.STAGE to Finish; any other answer only clears
            // the flag.
            if (iDialog.GetResult() == STEZ_Dialog.Button.YES)
            {
                ST_Singleton<ClimbDownManager>.GetInstance().Finish(Scene.STAGE);
            }

            mIsQuitQuestion = false;
        }
    }

    /////////////////////////////////////////////////
    // アルファを更新
    /////////////////////////////////////////////////

    private void OnUpdateAlpha(float iAlpha)
    {
        STEZ_Color aColor = GetComponent<STEZ_Color>();
        aColor.SetAlpha(iAlpha);
    }
}
