/*
 * Boot component that builds the core singletons and instantiates the configured prefabs under
 * itself. It then totals the status point maximum over every player's statuses and registers each
 * scene type with the scene manager. After startup on Android, its Start coroutine waits until the
 * main expansion (OBB) file is available, or quits when no expansion path exists. Only then does
 * it request StartScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameInitializer : ST_GameInitializer
{
    public Scene StartScene;        //!< 開始するシーン

    public GameObject[] Objects;

    #region 継承メソッド

    /*
     *  @brief  初期化
     *  @param  なし
     *  @retval なし
     */
    public override void Initialize()
    {
        // Each singleton becomes a child object of this initializer, in this order.
        InitializeSingleton<Game>();
        InitializeSingleton<Native>();
        InitializeSingleton<MapManager>();
        InitializeSingleton<TutorialManager>();

        Application.targetFrameRate = 600;

        foreach (GameObject aObject in Objects)
        {
            // Prefabs are instantiated before the status totals below, which read the Players
            // singleton.
            ST_Unity.Instantiate(aObject, transform);
        }

        int aTotalStatusPointMax = 0;
        foreach (Player aPlayer in ST_Singleton<Players>.GetInstance().GetPlayers())
        {
            foreach (Player.Status aStatus in aPlayer.Statuses)
            {
                // The total is the sum of PointMax over every status of every player; for example,
                // statuses of 10, 10 and 5 give 25.
                aTotalStatusPointMax += aStatus.PointMax;
            }
        }
        ST_Singleton<StatusPoints>.GetInstance().SetPointMax(aTotalStatusPointMax);

        // ----------=====  シーン登録開始  =====----------
        ST_SceneManager anSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
        anSceneManager.RegisterScene<Scene_Title>(Scene.TITLE);
        anSceneManager.RegisterScene<Scene_Credit>(Scene.CREDIT);
        anSceneManager.RegisterScene<Scene_Home>(Scene.HOME);
        anSceneManager.RegisterScene<Scene_Stage>(Scene.STAGE);
        anSceneManager.RegisterScene<Scene_ClimbDown>(Scene.CLIMB_DOWN);
        // ----------=====  シーン登録終了  =====----------
    }

    IEnumerator Start()
    {
        if (GooglePlayDownloader.RunningOnAndroid())
        {
            string anExpansionPath = GooglePlayDownloader.GetExpansionFilePath();
            ST_Debug.LogDebug("aExpansionPath  = " + anExpansionPath);
            
            // With no expansion path available, the app quits instead of loading the first scene.
            if (anExpansionPath == null)
            {
                Application.Quit();
                yield break;
            }
            
            string anMainPath = GooglePlayDownloader.GetMainOBBPath(anExpansionPath);
            
            // Polls once per second, requesting a fetch each time, until the main OBB path exists;
            // the start scene is not requested until then.
            while (anMainPath == null)
            {
                ST_Debug.LogDebug("MainPath  = " + anMainPath);
                GooglePlayDownloader.FetchOBB();
                yield return new WaitForSeconds(1.0f);
                anMainPath = GooglePlayDownloader.GetMainOBBPath(anExpansionPath);
            }
        }
        ST_Singleton<ST_SceneManager>.GetInstance().RequestScene<Scene>(StartScene, false);
    }

    #endregion

    #region 内部メソッド

    void InitializeSingleton<T_TYPE>() where T_TYPE : ST_Singleton<T_TYPE>
    {
        // The object is named after the singleton type and parented to this initializer through
        // the object initializer.
        GameObject aGameObject = new GameObject(typeof(T_TYPE).ToString()){transform = {parent = transform}};
        aGameObject.AddComponent<T_TYPE>();
    }

    #endregion
}
