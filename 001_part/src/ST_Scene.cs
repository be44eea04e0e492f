/*
 * Base component for one scene, driven by ST_SceneFSM on behalf of ST_SceneManager. Enter starts a
 * coroutine on the manager that runs SceneInitialize, tells the loading UI to finish, waits for
 * that animation to end, and then calls SceneStart on the manager. An INTERRUPT_LOADING_START
 * interrupt starts the exit path. That path runs SceneTerminate, clears the scene root's children
 * through DestroyScene, and calls SceneFinish, which makes the FSM switch to the requested scene.
 * Subclasses customise behaviour by overriding the virtual hooks.
 */
using UnityEngine;
using System.Collections;

public class ST_Scene : MonoBehaviour
{
    // インタラプトパラメータIDコード
    public const int INTERRUPT_FADE_OUT_START = 1;
    /// <summary>
    /// Codes passed by ST_SceneManager to the current scene at each stage of a scene change,
    /// numbered in the order the stages occur.
    /// </summary>
    public const int INTERRUPT_FADE_OUT_FINISH = 2;
    public const int INTERRUPT_LOADING_START = 3;
    public const int INTERRUPT_LOADING_FINISH = 4;
    public const int INTERRUPT_FADE_IN_START = 5;
    public const int INTERRUPT_FADE_IN_FINISH = 6;

    private string mID = null;
    private ST_SceneFSM mFSM = null;

    #region プロパティ
    //-------------------
    // 取得
    //-------------------
    public string GetID()
    {
        return mID;
    }

    public ST_SceneFSM GetFSM()
    {
        return mFSM;
    }

    public ST_SceneManager GetThis()
    {
        return mFSM.GetThis();
    }
    #endregion

    // 初期化
    public virtual ST_Scene Initialize(string iID, ST_SceneFSM iFSM)
    {
        mID = iID;
        mFSM = iFSM;
        return this;
    }

    // 終了
    public virtual void Terminate()
    {
        mID = null;
        mFSM = null;
    }

    // シーンを初期化時
    protected virtual IEnumerator SceneInitialize()
    {
        ST_Debug.LogDebug("Initialize scene is {0}", GetID());

        yield return null;
    }

    // シーンを終了時
    protected virtual IEnumerator SceneTerminate()
    {
        ST_Debug.LogDebug("Terminate scene is {0}", GetID());

        yield return null;
    }

    // シーン進入時
    public void Enter()
    {
        ST_Debug.LogDebug("Enter scene is {0}", GetID());

        // The coroutine runs on the manager's MonoBehaviour, so it stops if the manager is
        // disabled or destroyed rather than this component.
        GetThis().StartCoroutine(EnterProcess());
    }

    // シーン更新時
    public virtual void UpdateScene()
    {

    }

    // 遅延シーン更新時
    public virtual void LateUpdateScene()
    {

    }

    // 固定シーン更新時
    public virtual void FixedUpdateScene()
    {

    }

    // シーン脱出時
    public void Exit()
    {
        ST_Debug.LogDebug("Exit scene is {0}", GetID());
    }

    // シーン進入プロセス
    public IEnumerator EnterProcess()
    {
        // Yielding the returned Coroutine waits until SceneInitialize has completed.
        yield return GetThis().StartCoroutine(SceneInitialize());

        // ロード完了
        var tLoadingUI = ST_Singleton<ST_UIManager>.GetInstance().GetLoading();
        tLoadingUI.SetFinish();
        while (tLoadingUI.IsFinishAnimation() == false)
        {
            yield return null;
        }

        GetThis().SceneStart();
    }

    // シーン退出プロセス
    private IEnumerator ExitProcess()
    {
        yield return GetThis().StartCoroutine(SceneTerminate());
        // Scene children are destroyed only after SceneTerminate has finished.
        yield return GetThis().StartCoroutine(GetThis().DestroyScene(GetID()));

        GetThis().SceneFinish();
    }

    // インタラプト
    public virtual int Interrupt(int iParameter)
    {
        ST_Debug.LogDebug("Interrupt ({0}) scene is {1}", iParameter, GetID());

        // ロード開始
        if (iParameter == INTERRUPT_LOADING_START)
        {
            GetThis().StartCoroutine(ExitProcess());
        }
        // Every code returns 1; ST_SceneManager.StartLoadingProcess calls ChangeScene itself only
        // when the result is 0, so a nonzero result means the scene drives its own exit.
        return 1;
    }
}
