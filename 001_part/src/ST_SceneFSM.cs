/*
 * Tracks the current, previous and requested ST_Scene components for ST_SceneManager, in the same
 * way ST_SOFSM tracks states. Scenes are found by searching child components for a matching string
 * ID rather than by looking them up in a map. ChangeScene and SwapScene only record a request,
 * which takes effect in UpdateScene. UpdateScene exits the old scene, enters the new one, and then
 * calls the current scene's UpdateScene every frame. When a swapped replacement with the same ID
 * becomes current, the superseded component is terminated and destroyed at that point.
 */
using UnityEngine;

public class ST_SceneFSM : MonoBehaviour
{
    /// <summary>
    /// Owner returned to scenes through GetThis.
    /// </summary>
    private ST_SceneManager mThis = null;

    private ST_Scene mCurrentScene = null;
    private ST_Scene mPreviousScene = null;
    private ST_Scene mRequestScene = null;

    /// <summary>
    /// Set by a forced ChangeScene so the next UpdateScene exits and re-enters even an unchanged
    /// scene.
    /// </summary>
    private bool mIsForceChangeScene = false;

    public ST_SceneFSM Initialize(ST_SceneManager iThis)
    {
        mThis = iThis;

        mCurrentScene = null;
        mPreviousScene = null;
        mRequestScene = null;

        mIsForceChangeScene = false;

        return this;
    }

    public void Terminate()
    {
        // Terminates every scene component under this object.
        ST_Scene[] tScenes = GetComponentsInChildren<ST_Scene>();
        foreach (ST_Scene tScene in tScenes)
        {
            tScene.Terminate();
        }

        mThis = null;

        mCurrentScene = null;
        mPreviousScene = null;
        mRequestScene = null;
    }

    public bool IsAvailableScene(string iSceneID)
    {
        return GetScene(iSceneID) != null;
    }

    public void AddScene<T_TYPE>(string iSceneID, Transform iSceneRoot) where T_TYPE : ST_Scene
    {
        // GetScene searches only this object and its children, so iSceneRoot must lie in that
        // subtree for the scene to be found later.
        ST_Scene tScene = iSceneRoot.gameObject.AddComponent<T_TYPE>();
        tScene.Initialize(iSceneID, this);
    }

    public void SwapScene<T_TYPE>(string iSceneID, Transform iSceneRoot) where T_TYPE : ST_Scene
    {
        ST_Scene tOldScene = GetScene(iSceneID);
        if (tOldScene == null)
        {
            AddScene<T_TYPE>(iSceneID, iSceneRoot);
            return;
        }

        // The old scene component is terminated and removed; if it is the current scene, that
        // happens once UpdateScene has exited it.
        ST_Scene tScene = iSceneRoot.gameObject.AddComponent<T_TYPE>();
        tScene.Initialize(iSceneID, this);

        if ((mCurrentScene != null) && (iSceneID == mCurrentScene.GetID()))
        {
            mRequestScene = tScene;
        }
        else
        {
            // Redirects a pending request away from the component about to be destroyed, so
            // UpdateScene enters the replacement instead.
            if (mRequestScene == tOldScene)
            {
                mRequestScene = tScene;
            }
            tOldScene.Terminate();
            Destroy(tOldScene);
        }
    }

    public ST_Scene GetScene(string iSceneID)
    {
        ST_Scene[] tScenes = GetComponentsInChildren<ST_Scene>();
        foreach (ST_Scene tScene in tScenes)
        {
            // Returns the first match; while a swap of the current scene is pending, two
            // components share the ID, and the one returned depends on component order.
            if (iSceneID == tScene.GetID())
            {
                return tScene;
            }
        }
        return null;
    }

    public bool ChangeScene(string iSceneID, bool iIsForce)
    {
        if ((mCurrentScene != null) && (iIsForce == false) && (iSceneID == mCurrentScene.GetID()))
        {
            return false;
        }

        // GetScene returns null for an unknown ID, so the call still returns true and UpdateScene
        // then exits the current scene and leaves none current.
        mRequestScene = GetScene(iSceneID);
        mIsForceChangeScene = iIsForce;

        return true;
    }

    public string GetCurrentScene()
    {
        return ((mCurrentScene != null) ? mCurrentScene.GetID() : null);
    }

    public string GetPreviousScene()
    {
        return ((mPreviousScene != null) ? mPreviousScene.GetID() : null);
    }

    public string GetRequestScene()
    {
        return ((mRequestScene != null) ? mRequestScene.GetID() : null);
    }

    public ST_SceneManager GetThis()
    {
        return mThis;
    }

    public void UpdateScene()
    {
        if (mIsForceChangeScene || (mRequestScene != mCurrentScene))
        {
            mIsForceChangeScene = false;

            if (mCurrentScene != null)
            {
                mCurrentScene.Exit();
            }

            mPreviousScene = mCurrentScene;
            mCurrentScene = mRequestScene;

            // Example: swapping the current scene "Title" exits the old Title, makes the new Title
            // current, destroys the old one, and points mPreviousScene at the live component that
            // carries the same ID.
            if ((mPreviousScene != null) && (mCurrentScene != null) && (mPreviousScene != mCurrentScene) && (mPreviousScene.GetID() == mCurrentScene.GetID()))
            {
                mPreviousScene.Terminate();
                Destroy(mPreviousScene);
                mPreviousScene = mCurrentScene;
            }

            if (mCurrentScene != null)
            {
                mCurrentScene.Enter();
            }
        }

        if (mCurrentScene != null)
        {
            mCurrentScene.UpdateScene();
        }
    }

    public void LateUpdateScene()
    {
        if (mCurrentScene != null)
        {
            mCurrentScene.LateUpdateScene();
        }
    }

    public void FixedUpdateScene()
    {
        if (mCurrentScene != null)
        {
            mCurrentScene.FixedUpdateScene();
        }
    }

    public int Interrupt(int iParameter)
    {
        if (mCurrentScene == null)
        {
            return 0;
        }
        // 0 means there was no current scene; ST_SceneManager relies on this to start the first
        // scene itself.
        return mCurrentScene.Interrupt(iParameter);
    }
}
