/*
 * Serves as the UI root. Menus and dialogs are loaded by name from a resource folder, optionally
 * in a localized variant, instantiated under this object and cached in a map keyed by name, then
 * booted, terminated, refreshed or destroyed through that map. The root is scaled horizontally by
 * the ratio of the screen aspect to a base aspect, and that scale is passed to the ST_IUIBase
 * components. Screen points are raycast against UI layers from a tagged UI camera, and
 * DispatchEscape forwards an escape action to the booted, enabled menus and the loading screen.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(STEZ_ButtonAction))]
public class ST_UIManager : ST_Singleton<ST_UIManager>
{
    //================================================================================
    // Parameters ---------------------------------
    //================================================================================
    [System.Serializable]
    public class Parameters
    {
        /// <summary>
        /// This is the reference screen size; ResolutionAdjustment and ConvertPositionByAspect
        /// scale against its 480:800 aspect by default.
        /// </summary>
        public Vector2 BasedResolution    = new Vector2(480, 800);
        public Vector2 AdViewSize         = new Vector2(480, 72);
        /// <summary>
        /// Prefabs are loaded from ResourcePath + "/" + name; the Name_ fields are the names used
        /// for the loading screen and the built-in dialogs.
        /// </summary>
        public string ResourcePath        = "UIs";
        public string Name_Loading        = "UI_Loading";
        public string Name_CommonDialog   = "Dialog_Common";
        public string Name_PurchaseDialog = "Dialog_Purchase";
    }

    /// <summary>
    /// Keys are prefab or GameObject names, and a null value marks a name that was looked up but
    /// whose menu was not created.
    /// </summary>
    [System.Serializable]
    private class MenuDictionary : Dictionary<string, STEZ_Menu> { }

    //================================================================================
    // Private ---------------------------------
    //================================================================================
    private static readonly LayerMask BETWEEN_IGNORE = ST_Unity.GetLayerMask(ST_Layer.UI);
    /// <summary>
    /// IsBetween hits only the UI layer, while IsBetweenDontIgnore also hits UI_IGNORE_RAYCAST
    /// objects.
    /// </summary>
    private static readonly LayerMask BETWEEN_DONT_IGNORE = ST_Unity.GetLayerMask(ST_Layer.UI, ST_Layer.UI_IGNORE_RAYCAST);

    private Camera mCamera;

    private MenuDictionary     mMenuMap;

    private STEZ_Loading       mLoading;

    private STEZ_ButtonAction  mEscapeAction;

    //================================================================================
    // Public Properties ---------------------------------
    //================================================================================
    public Camera GetCamera()
    {
        // Looks the camera up by tag on first use, and again whenever the cached reference is
        // null, including after Unity has destroyed the camera.
        if (mCamera == null)
        {
            mCamera = ST_Unity.FindWithTag<Camera>("ST_UI_Camera");
        }

        return (mCamera);
    }

    //================================================================================
    // Public Functions ---------------------------------
    //================================================================================
    #region Dialog

    public bool BootCommonDialogOK(GameObject iResumeObject, string iMessage)
    {
        // Dialog names are read from ST_Core's parameters on every call rather than cached.
        ST_UIManager.Parameters lParam = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
        return (BootDialogOK(lParam.Name_CommonDialog, iResumeObject, iMessage));
    }

    public bool BootCommonDialogYesNo(GameObject iResumeObject, string iMessage)
    {
        ST_UIManager.Parameters lParam = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
        return (BootDialogYesNo(lParam.Name_CommonDialog, iResumeObject, iMessage));
    }

    public bool IsBootCommonDialog()
    {
        ST_UIManager.Parameters lParam = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
        return (IsBootDialog(lParam.Name_CommonDialog));
    }

    public bool BootPurchaseDialog(GameObject iResumeObject, string iMessage)
    {
        ST_UIManager.Parameters lParam = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
        // The purchase dialog is booted with a single OK button, the same as the common OK dialog.
        return (BootDialogOK(lParam.Name_PurchaseDialog, iResumeObject, iMessage));
    }

    public bool IsBootPurchaseDialog()
    {
        ST_UIManager.Parameters lParam = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
        return (IsBootDialog(lParam.Name_PurchaseDialog));
    }

    public bool BootDialogOK(string iName, GameObject iResumeObject, string iMessage)
    {
        return (BootDialog(iName, iResumeObject, iMessage, STEZ_Dialog.Button.OK));
    }

    public bool BootDialogYesNo(string iName, GameObject iResumeObject, string iMessage)
    {
        // The buttons are passed as NO then YES, and SetUp receives them in that order.
        return (BootDialog(iName, iResumeObject, iMessage, STEZ_Dialog.Button.NO, STEZ_Dialog.Button.YES));
    }

    public bool BootDialog(string iName, GameObject iResumeObject, string iMessage, params STEZ_Dialog.Button[] iButtons)
    {
        // Creates the dialog on first use. Returns false when it cannot be created, is not an
        // STEZ_Dialog, is already booted, or SetUp rejects the message and buttons; returns true
        // only after Boot has been called.
        STEZ_Dialog lMenu = GetMenu<STEZ_Dialog>(iName, true);
        if (lMenu == null)
        {
            return (false);
        }

        if (lMenu.IsBoot())
        {
            return (false);
        }

        if (lMenu.SetUp(iMessage, iButtons) == false)
        {
            return (false);
        }

        lMenu.Boot(iResumeObject);
        return (true);
    }

    public bool IsBootDialog(string iName)
    {
        // Does not create the dialog, but the lookup still leaves a null placeholder for an
        // unknown name.
        STEZ_Dialog lMenu = GetMenu<STEZ_Dialog>(iName, false);
        return ((lMenu != null) && lMenu.IsBoot());
    }

    #endregion

    public bool BootMenu(string iName)
    {
        // The cast selects the GameObject overload, because a bare null would match both this and
        // the STEZ_Menu overload.
        return (BootMenu(iName, (GameObject)null));
    }

    public bool BootMenu(string iName, GameObject iResumeObject)
    {
        STEZ_Menu lMenu = GetMenu<STEZ_Menu>(iName, true);
        if (lMenu == null)
        {
            return (false);
        }

        if (lMenu.IsBoot())
        {
            return (false);
        }

        lMenu.Boot(iResumeObject);
        return (true);
    }

    public bool BootMenu(string iName, STEZ_Menu iParent)
    {
        STEZ_Menu lMenu = GetMenu<STEZ_Menu>(iName, true);
        if (lMenu == null)
        {
            return (false);
        }

        if (lMenu.IsBoot())
        {
            return (false);
        }

        // The menu is booted as a child of iParent instead of directly, and a null iParent throws
        // a NullReferenceException here.
        iParent.BootChild(lMenu);
        return (true);
    }
    
    public T_MENU GetMenu<T_MENU>(string iName, bool iIsCreate = false) where T_MENU : STEZ_Menu
    {
        // あらかじめ枠だけ作る、これは不要なメニューを後から削除する都合でここで作る必要がある
        if (mMenuMap.ContainsKey(iName) == false)
        {
            mMenuMap.Add(iName, null);
        }

        STEZ_Menu lMenu = mMenuMap[iName];
        // If creation fails or the prefab lacks T_MENU, null is stored and the next call with
        // iIsCreate tries again. If the stored menu is of another type, the cast returns null and
        // nothing new is created.
        if ((lMenu == null) && iIsCreate)
        {
            lMenu            = Create<T_MENU>(iName);
            mMenuMap[iName]  = lMenu;
        }

        return (lMenu as T_MENU);
    }

    public void DestroyUnusedMenus()
    {
        // The keys are copied first because removing from a Dictionary while enumerating it throws
        // InvalidOperationException.
        string[] lKeys = new string[mMenuMap.Count];
        mMenuMap.Keys.CopyTo(lKeys, 0);

        foreach (string iKey in lKeys)
        {
            STEZ_Menu lMenu = mMenuMap[iKey];
            // Null placeholders are skipped and kept, so names that were looked up but never
            // created stay in the map.
            if (lMenu == null)
            {
                continue;
            }

            if (lMenu.IsBoot())
            {
                continue;
            }

            // 不要なメニュー削除
            Destroy(lMenu.gameObject);
            // Unity destroys the object at the end of the frame, but the entry is removed at once,
            // so a later GetMenu with creation loads a fresh instance.
            mMenuMap.Remove(iKey);
        }
    }

    public T_TYPE Create<T_TYPE>(string iName) where T_TYPE : Component
    {
        return (Create<T_TYPE>(iName, false));
    }

    public T_TYPE Create<T_TYPE>(string iName, Transform iParent) where T_TYPE : Component
    {
        return (Create<T_TYPE>(iName, iParent, false));
    }

    public T_TYPE Create<T_TYPE>(string iName, bool iIsLocalize) where T_TYPE : Component
    {
        // These overloads default to this object as the parent and to no localization.
        return (Create<T_TYPE>(iName, transform, iIsLocalize));
    }

    public T_TYPE Create<T_TYPE>(string iName, Transform iParent, bool iIsLocalize) where T_TYPE : Component
    {
        ST_Localize lLocalize = ST_Singleton<ST_Localize>.GetInstance();
    	string lResourcePath
                = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters.ResourcePath + "/" + iName;

        ST_Resources lResources = ST_Singleton<ST_Resources>.GetInstance();

        Transform lPrefab = null;
        if (iIsLocalize)
        {
            // The localized path from ST_Localize is tried first and the plain path is the
            // fallback; with defaults, Dialog_Common loads UIs/Dialog_Common when no localized
            // prefab exists.
            string lResourceLocalizePath = lLocalize.GetLocalizeResourcePath(lResourcePath);
            lPrefab = lResources.Get<Transform>(lResourceLocalizePath);
        }

        if (lPrefab == null)
        {
            // 見つからなかったら原本を取得
            lPrefab = lResources.Get<Transform>(lResourcePath);
        }

        // 見つからなかったらエラー
        if (lPrefab == null)
        {
            ST_Debug.LogError("Create is not found. [{0}]", iName);
            return (null);
        }

        //--------------------------------------------------

        // 生成
        Transform lTransform = ST_Unity.Instantiate(lPrefab, iParent);
    	// The instance takes the prefab's name, which is the same kind of key Initialize uses for
    	// menus in the hierarchy, and the prefab's local position, rotation and scale under the
    	// new parent. Every ST_IUIBase in it then receives the current root x scale.
    	lTransform.name = lPrefab.name;

    	lTransform.localPosition = lPrefab.localPosition;
    	lTransform.localRotation = lPrefab.localRotation;
    	lTransform.localScale    = lPrefab.localScale;

        // 解像度補正通知
        CallResolutionAdjustments(lTransform);

        // Component 取得
        return (lTransform.GetComponent<T_TYPE>());
    }

    public void UpdateStatusAll()
    {
        // Refreshes every created menu, booted or not, and skips the placeholders.
        foreach (STEZ_Menu iMenu in mMenuMap.Values)
        {
            if (iMenu != null)
            {
                iMenu.UpdateStatus();
            }
        }
    }

    public bool IsBetweenDontIgnore(Vector2 iPosition)
    {
    	return (IsBetweenDontIgnore(iPosition, null));
    }

    public bool IsBetweenDontIgnore(Vector2 iPosition, Collider iSelf)
    {
        return IsBetween(iPosition, iSelf, BETWEEN_DONT_IGNORE);
    }

    public bool IsBetween(Vector2 iPosition)
    {
        return IsBetween(iPosition, null);
    }

    public bool IsBetween(Vector2 iPosition, Collider iSelf)
    {
        return IsBetween(iPosition, iSelf, BETWEEN_IGNORE);
    }

    private bool IsBetween(Vector2 iPosition, Collider iSelf, LayerMask iMask)
    {
        // Casts from the UI camera through the screen point with no distance limit. Only the
        // nearest hit counts, so if that hit is iSelf the result is false even when other UI lies
        // behind it.
        Ray lRay = GetCamera().ScreenPointToRay(iPosition);
        RaycastHit lHit;

        return (
            Physics.Raycast(lRay, out lHit, float.PositiveInfinity, iMask)
            &&
            (lHit.collider != iSelf));
    }

    public Vector2 ConvertPositionByAspect(Vector2 iPoint)
    {
        // Example: on a 1080 by 1920 screen, point (1080, 1920) becomes (0.5, 0.5) after centring
        // and dividing, then (240, 400) with the default base; the screen centre maps to (0, 0).
        Vector2 lResolution = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters.BasedResolution;

        Vector2 lPosition = iPoint;
        lPosition.x -= Screen.width * 0.5f;
        lPosition.y -= Screen.height * 0.5f;

        lPosition.x /= Screen.width;
        lPosition.y /= Screen.height;

        lPosition.x *= lResolution.x;
        lPosition.y *= lResolution.y;

        return (lPosition);
    }

    public YieldInstruction TerminateAndWaitMenu(string iName)
    {
        // Returns the coroutine so the caller can yield on it. It calls Terminate once and waits
        // frame by frame until IsBoot turns false, and it ends at once when the menu is unknown or
        // not booted.
        return (StartCoroutine(TerminateAndWaitMenuProcess(iName)));
    }

    private IEnumerator TerminateAndWaitMenuProcess(string iName)
    {
        STEZ_Menu lMenu = GetMenu<STEZ_Menu>(iName, false);
        if ((lMenu != null) && lMenu.IsBoot())
        {
            lMenu.Terminate();

            while (lMenu.IsBoot()) { yield return null; }
        }
    }

    public void StartLoading()
    {
        if (mLoading != null)
        {
            // 重複不可
            return;
        }

        ST_UIManager.Parameters lParam = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
        mLoading = Create<STEZ_Loading>(lParam.Name_Loading);

        mLoading.Boot(null);
    }

    public STEZ_Loading GetLoading()
    {
        return (mLoading);
    }

    public void FinishLoading()
    {
        if (mLoading == null)
        {
            return;
        }

        // Destroy follows Terminate in the same call, without waiting for the menu to finish, and
        // clearing mLoading lets StartLoading create a new one.
        mLoading.Terminate();
        Destroy(mLoading.gameObject);
        mLoading = null;
    }

    public void ResolutionAdjustment()
    {
        Vector2   lResolution = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters.BasedResolution;

        Vector3   lScale      = Vector3.one;
        // Only x is scaled, by the screen aspect divided by the base aspect. A 1080 by 1920 screen
        // gives 0.5625 / 0.6 = 0.9375 with the default base, which narrows the UI, while a wider
        // screen gives a value above 1.
        lScale.x              = ((float)Screen.width / (float)Screen.height) / (lResolution.x / lResolution.y);

        Transform lTransform  = this.transform;
        lTransform.localScale = lScale;

        CallResolutionAdjustments(lTransform);
    }

    public void DispatchEscape()
    {
        // Escape を送ったときに Dict の状態が変わる可能性があるので、ここで取得
        STEZ_Menu[] lMenus = new STEZ_Menu[mMenuMap.Count];

        // Slots beyond the number of qualifying menus stay null, which is why the second loop has
        // to skip them.
        int lIndex = 0;
        foreach (STEZ_Menu iMenu in mMenuMap.Values)
        {
            if (iMenu == null)
            {
                continue;
            }

            if (iMenu.IsBoot() == false)
            {
                continue;
            }

            if (iMenu.IsEnable() == false)
            {
                continue;
            }

            lMenus[lIndex++] = iMenu;
        }

        foreach (STEZ_Menu iMenu in lMenus)
        {
            if (iMenu == null)
            {
                // ここ飛ばさないと null チェックに引っかかる
                continue;
            }

            // Every menu collected above receives the escape action, even if an earlier menu's
            // handling has terminated or disabled it.
            iMenu.OnButtonPressed(mEscapeAction);
        }

        // ローディングがあるならそれも送る
        if (mLoading != null)
        {
            // mLoading is created through Create rather than GetMenu, so it is reached here
            // separately.
            mLoading.OnButtonPressed(mEscapeAction);
        }
    }

    //================================================================================
    // Private ---------------------------------
    //================================================================================
    protected override void Initialize()
    {
        // 移動するだけの Rigidbody を用意しておく
        gameObject.AddComponent<Rigidbody>().isKinematic = true;

        // Main Camera - UI_Camera をキャッシュ
        mCamera        = GetCamera();

        mMenuMap     = new MenuDictionary();

        mLoading     = null;

        // A separate STEZ_ButtonAction is added for escape, and its Type is set to ESCAPE once the
        // menus are registered.
        mEscapeAction = gameObject.AddComponent<STEZ_ButtonAction>();

        // 登録
        foreach (STEZ_Menu iMenu in transform.GetComponentsInChildren<STEZ_Menu>())
        {
            // Only active menus already under the root are registered, keyed by GameObject name;
            // when two share a name, the later one wins.
            mMenuMap[iMenu.name] = iMenu;
        }

        mEscapeAction.Type = STEZ_ButtonAction.SystemType.ESCAPE;
    }

    private void Start()
    {
        // Orthographic sorting orders transparent UI by distance along the camera's view axis
        // rather than by distance from the camera's position.
        mCamera.transparencySortMode = TransparencySortMode.Orthographic;

        // Fits the root to the screen once at startup, and nothing else here calls this again.
        ResolutionAdjustment();
    }

    private void CallResolutionAdjustments(Transform iTransform)
    {
        // The rate passed is the root's x scale set by ResolutionAdjustment; the search includes
        // inactive objects and the given transform itself.
        float lRate = transform.localScale.x;
        foreach (Component iComponent in iTransform.GetComponentsInChildren<Component>(true))
        {
            // (iComponent as ST_IUIBase) として取得した変数が null なら、iComponent は ST_IUIBase ではなかったということ
            ST_IUIBase lReceiver = iComponent as ST_IUIBase;
            if (lReceiver != null)
            {
                lReceiver.OnResolutionAdjustment(lRate);
            }
        }
    }
}
