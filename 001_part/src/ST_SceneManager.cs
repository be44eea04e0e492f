/*
 * Singleton entry point for switching scenes. Each scene is an ST_Scene component on a child
 * GameObject named after its ID, and scene-local objects are created under the current scene's
 * root. RequestScene fades the screen out, and its callback OnSceneFadeOut starts loading, which
 * shows the loading UI, fades in and sends INTERRUPT_LOADING_START. That interrupt makes the
 * current scene clear its root and call SceneFinish, which forces the FSM to the requested scene.
 * The entered scene later calls SceneStart, which fades out, hides the loading UI and fades in
 * again, and OnSceneFadeIn clears mIsChangeScene to end the change. Interrupt codes reach the
 * current scene at each stage, and Update drives the FSM every frame.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class ST_SceneManager : ST_Singleton<ST_SceneManager>
{
    [Serializable]
    public class Parameters
    {
    }

    /// <summary>
    /// Added to this GameObject in Initialize, so scene roots created as children are inside the
    /// subtree the FSM searches.
    /// </summary>
    private ST_SceneFSM mFSM = null;

    /// <summary>
    /// ID of the last accepted request; it keeps that value after the change completes.
    /// </summary>
    private string mRequestScene = null;

    /// <summary>
    /// True from an accepted RequestScene until OnSceneFadeIn; new requests are refused while it is
    /// set.
    /// </summary>
    private bool mIsChangeScene = false;

    #region プロパティ
    //------------------
    // 取得
    //------------------
    public bool IsPreviousScene(object iScene)
    {
        // The object overloads compare by ToString, so an enum value Title matches the scene ID
        // "Title".
        return IsPreviousScene(iScene.ToString());
    }

    public bool IsPreviousScene(string iScene)
    {
        return (iScene == GetPreviousScene());
    }

    public bool IsRequestScene(object iScene)
    {
        return IsRequestScene(iScene.ToString());
    }

    public bool IsRequestScene(string iScene)
    {
        return (iScene == GetRequestScene());
    }

    public bool IsCurrentScene(object iScene)
    {
        return IsCurrentScene(iScene.ToString());
    }

    public bool IsCurrentScene(string iScene)
    {
        return (iScene == GetCurrentScene());
    }


    public string GetPreviousScene()
    {
        return mFSM.GetPreviousScene();
    }

    public string GetRequestScene()
    {
        return mRequestScene;
    }

    public string GetCurrentScene()
    {
        return mFSM.GetCurrentScene();
    }

    public bool IsChangeScene()
    {
        return mIsChangeScene;
    }
    #endregion

    #region シーン系
    //------------------
    // シーン系
    //------------------
    // シーン登録
    public void RegisterScene<T_SCENE>(object iScene) where T_SCENE : ST_Scene
    {
        RegisterScene<T_SCENE>(iScene.ToString());
    }

    // シーン登録
    public void RegisterScene<T_SCENE>(string iScene) where T_SCENE : ST_Scene
    {
        // A first registration creates a child root named after the ID at identity local
        // transform; re-registering an existing ID replaces its component on the existing root
        // through SwapScene.
        if (mFSM.IsAvailableScene(iScene) == false)
        {
            var tObject = new GameObject(iScene).transform;
            tObject.parent = transform;
            tObject.localPosition = Vector3.zero;
            tObject.localRotation = Quaternion.identity;
            tObject.localScale = Vector3.one;

            mFSM.AddScene<T_SCENE>(iScene, tObject);
        }
        else
        {
            mFSM.SwapScene<T_SCENE>(iScene, GetSceneRoot(iScene));
        }
    }

    // シーン要求
    public bool RequestScene<T_TYPE>(T_TYPE iScene, bool iIsReload = false)
    {
        return RequestScene(iScene.ToString(), iIsReload);
    }

    // シーン要求
    public bool RequestScene(string iScene, bool iIsReload)
    {
        if (IsChangeScene())
        {
            return false;
        }
        // Because mRequestScene keeps the last target, asking again for the scene that was just
        // loaded is refused unless iIsReload is true.
        if ((iIsReload == false) && (GetRequestScene() == iScene))
        {
            return false;
        }

        mRequestScene = iScene;
        mIsChangeScene = true;

        // フェードアウト
        ST_Singleton<ST_ScreenFade>.GetInstance().Fade(false, gameObject, "OnSceneFadeOut");
        mFSM.Interrupt(ST_Scene.INTERRUPT_FADE_OUT_START);

        return true;
    }
    #endregion

    #region ドキュメント系
    //------------------
    // ドキュメント系
    //------------------
    // ルートドキュメント
    public Transform GetSceneRoot()
    {
        // Returns null when there is no current scene, and every helper below that uses it then
        // places objects at the top level or fails.
        return GetSceneRoot(GetCurrentScene());
    }

    // ルートドキュメント
    public Transform GetSceneRoot(string iScene)
    {
        ST_Scene[] tScenes = GetComponentsInChildren<ST_Scene>();
        foreach (ST_Scene tScene in tScenes)
        {
            if (tScene.GetID() == iScene)
            {
                return tScene.transform;
            }
        }
        return null;
    }
    #endregion

    #region メッセージ系
    //------------------
    // メッセージ系
    //------------------
    // 名指し
    public void Broadcast(string iMessage, object iParameter)
    {
        // Requires a current scene, since GetSceneRoot() returns null otherwise.
        var tGameObject = GetSceneRoot().gameObject;
        tGameObject.BroadcastMessage(iMessage, iParameter, SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    #region インスタンス系
    //------------------
    // インスタンス系
    //------------------
    // ゲームオブジェクト作成
    public GameObject CreateGameObject()
    {
        return CreateGameObject("Empty");
    }

    // ゲームオブジェクト作成
    public GameObject CreateGameObject(string iName)
    {
        // The object initializer sets the parent of the new GameObject's transform to the current
        // scene root.
        return new GameObject(iName) { transform = { parent = GetSceneRoot() } };
    }

    // インスタンス化
    public T_TYPE Instantiate<T_TYPE>(T_TYPE iResource) where T_TYPE : Component
    {
        return Instantiate(iResource, Vector3.zero, Quaternion.identity);
    }

    // インスタンス化
    public T_TYPE Instantiate<T_TYPE>(T_TYPE iResource, Vector3 iPosition, Quaternion iRotation) where T_TYPE : Component
    {
        return ST_Unity.Instantiate(iResource, GetSceneRoot(), iPosition, iRotation);
    }

    // インスタンス化
    public GameObject Instantiate(GameObject iResource)
    {
        return Instantiate(iResource, Vector3.zero, Quaternion.identity);
    }

    // インスタンス化
    public GameObject Instantiate(GameObject iResource, Vector3 iPosition, Quaternion iRotation)
    {
        return ST_Unity.Instantiate(iResource, GetSceneRoot(), iPosition, iRotation);
    }
    #endregion

    #region ロード系
    //------------------
    // ロード系
    //------------------
    // シーン終了
    public void SceneFinish()
    {
        // Forced so that the requested scene is entered even when its ID matches the one just
        // exited, which is how a reload works.
        mFSM.ChangeScene(GetRequestScene(), true);
    }

    // シーン開始
    public void SceneStart()
    {
        FinishLoading();
    }

    // シーン破棄
    public IEnumerator DestroyScene(string iScene)
    {
        Transform tRoot = GetSceneRoot(iScene);

        // Destruction is spread over frames: each pass destroys children until about 1/60 s
        // (roughly 16.7 ms) of wall-clock time has elapsed, and at least one child is destroyed
        // per pass. Destroy takes effect at frame end, so childCount drops only after the yield.
        while ((tRoot != null) && (tRoot.childCount > 0))
        {
            DateTime tStart = DateTime.Now;

            foreach (Transform tChild in tRoot)
            {
                Destroy(tChild.gameObject);
                TimeSpan tSpan = DateTime.Now - tStart;
                if (tSpan.TotalSeconds >= (1.0f / 60.0f))
                {
                    break;
                }
            }

            yield return null;
        }
    }
    #endregion

    #region イベント系
    //------------------
    // イベント系
    //------------------
    // シーンフェードアウト
    private void OnSceneFadeOut()
    {
        mFSM.Interrupt(ST_Scene.INTERRUPT_FADE_OUT_FINISH);

        // Loading starts only after the screen is fully covered.
        StartLoading();
    }

    // シーンフェードイン
    private void OnSceneFadeIn()
    {
        mIsChangeScene = false;
        mFSM.Interrupt(ST_Scene.INTERRUPT_FADE_IN_FINISH);
    }
    #endregion

    #region ローディング系
    //----------------
    // ローディング系
    //----------------
    // ローディング開始
    private void StartLoading()
    {
        StartCoroutine(StartLoadingProcess());
    }

    // ローディング開始プロセス
    private IEnumerator StartLoadingProcess()
    {
        var tScreenFade = ST_Singleton<ST_ScreenFade>.GetInstance();

        // Waits out any fade still running before starting the next one.
        while (tScreenFade.IsFading())
        {
            yield return null;
        }

        // ロード開始
        ST_Singleton<ST_UIManager>.GetInstance().StartLoading();

        // フェードイン
        tScreenFade.Fade(true);
        while (tScreenFade.IsFading())
        {
            yield return null;
        }

        // A result of 0 means there is no current scene, as on the first request, so the manager
        // changes scene directly; ST_Scene returns 1 and reaches SceneFinish through its own exit
        // process instead.
        if (mFSM.Interrupt(ST_Scene.INTERRUPT_LOADING_START) == 0)
        {
            mFSM.ChangeScene(GetRequestScene(), false);
        }
    }

    // ローディング終了
    private void FinishLoading()
    {
        mFSM.Interrupt(ST_Scene.INTERRUPT_LOADING_FINISH);

        StartCoroutine(FinishLoadingProcess());
    }

    // ローディング終了プロセス
    private IEnumerator FinishLoadingProcess()
    {
        var tScreenFade = ST_Singleton<ST_ScreenFade>.GetInstance();

        while (tScreenFade.IsFading())
        {
            yield return null;
        }

        // フェードアウト
        tScreenFade.Fade(false);
        while (tScreenFade.IsFading())
        {
            yield return null;
        }

        // ロード完了
        ST_Singleton<ST_UIManager>.GetInstance().FinishLoading();

        // フェードイン
        tScreenFade.Fade(true, gameObject, "OnSceneFadeIn");
        mFSM.Interrupt(ST_Scene.INTERRUPT_FADE_IN_START);
    }
    #endregion

    protected override void Initialize()
    {
        mFSM = gameObject.AddComponent<ST_SceneFSM>();
        mRequestScene = null;
        mIsChangeScene = false;

        mFSM.Initialize(this);
    }

    private void Update()
    {
        mFSM.UpdateScene();
    }
}
