/*
 * Drives Android in-app billing through a Java activity over JNI and reports outcomes through
 * ST_PurchaseManager's static events. Awake registers with ST_GameData, resolves the activity
 * instance and method IDs, and then loads the purchase history. The private On methods take JSON
 * strings, update state, and raise events. mIsPurchasingProcess lets only one request run at a
 * time: a successful purchase request or inventory query sets it, and the matching callback clears
 * it. History is a ring of up to 64 records keyed by developer payload and saved after each
 * change, so repeated state notifications can be recognised.
 */
using UnityEngine;
using System;

public class ST_Purchase_Android :
    MonoBehaviour,
    ST_ISaveLoad,
    ST_IPurchase
{
    #region Member variable

    // Process

    private const string ACTIVITY_PACKAGE =
        "com/summer/time/studio/STFramework/Unity";

    /// <summary>
    /// Initialize joins this with ACTIVITY_PACKAGE to look up the Java class.
    /// </summary>
    private const string ACTIVITY_CLASS_NAME =
        "UnityPurchaseActivity";

    // Save load

    private const int INFORMATION_MAX = 0x40;

    /// <summary>
    /// LoadInformations and SaveInformations pass this key to ST_GameData, which reaches this
    /// object's ST_ISaveLoad methods.
    /// </summary>
    private const string KEY = "STPA";
    private const string KEY_PAYLOAD = "Payload";
    private const string KEY_INFORMATION_COUNT = "InformationCount";
    private const string KEY_INFORMATION_INDEX = "InformationIndex";

    /// <summary>
    /// Per-record prefix padded to three digits; index 5 gives "Information_005_", which is
    /// combined with each field key below.
    /// </summary>
    private const string KEY_INFORMATION_FORMAT = "Information_{0:000}_";

    /// <summary>
    /// Saved records store the payload under "OrderID", while incoming JSON carries it as
    /// "DeveloperPayload".
    /// </summary>
    private const string KEY_DEVELOPER_PAYLOAD = "OrderID";
    private const string KEY_PRODUCT_ID = "ProductID";
    private const string KEY_PURCHASE_STATE = "PurchaseState";

    // Product

    // 구매 성공.
    private const string PURCHASE_STATE_PURCHASED = "PURCHASED";

    // 구매 취소.
    private const string PURCHASE_STATE_CANCELED = "CANCELED";

    // 환불.
    private const string PURCHASE_STATE_REFUNDED = "REFUNDED";

    #endregion

    #region Member variable

    // Process

    private bool mIsInitialize;     //!< 초기화 여부.

    /// <summary>
    /// The activity global reference and the method IDs are filled in Initialize and zeroed in
    /// Terminate.
    /// </summary>
    private System.IntPtr mReference_Activity;
    private System.IntPtr mFunction_ClearProducts;
    private System.IntPtr mFunction_RegisterProduct_InApp;
    private System.IntPtr mFunction_CheckBillingSupported_InApp;
    private System.IntPtr mFunction_RequestPurchase_InApp;
    private System.IntPtr mFunction_QueryInventory;

    /// <summary>
    /// One instance serves every callback; each SetParameters replaces its whole contents.
    /// </summary>
    private ST_JSONParameters mJSONParameters;

    // Product

    private bool mIsPurchase;       //!< 구매 여부.
    /// <summary>
    /// True from an accepted purchase request or inventory query until OnRequestPurchaseResponse or
    /// OnQueryInventoryFinished clears it.
    /// </summary>
    private bool mIsPurchasingProcess;      //!< 구입중인 상태.
    /// <summary>
    /// Marks an inventory query started by RestoreTransactions, so purchased states reported during
    /// it raise the restored event instead of the succeeded event.
    /// </summary>
    private bool mIsRestoreTransactions;        //!< 구매 복구 작업 중인 상태.

    // Save load

    private int mPayload;
    /// <summary>
    /// Count is the number of valid records, capped at 64. Index is the next slot to write and
    /// wraps to 0.
    /// </summary>
    private int mInformationCount;
    private int mInformationIndex;

    /// <summary>
    /// A fixed ring of purchase records that is allocated only in Load.
    /// </summary>
    private PurchaseInformation[] mInformations;

    #endregion

    #region ST_ISaveLoad implementation

    //! 데이터를 로드한다.
    void ST_ISaveLoad.Load(ST_GameData iGameData)
    {
        // Missing keys give 0, which means an empty history and a payload counter starting at 0.
        mPayload = iGameData.GetInt(KEY_PAYLOAD, 0);
        mInformationCount = iGameData.GetInt(KEY_INFORMATION_COUNT, 0);
        mInformationIndex = iGameData.GetInt(KEY_INFORMATION_INDEX, 0);
        // Allocated fresh with 64 slots on every load. Slots past the count stay default structs
        // with null strings.
        mInformations = new PurchaseInformation[INFORMATION_MAX];

        // AddInformation fills slots from 0 up until the count reaches 64, so the first count
        // slots are exactly the used ones.
        for (int i = 0; i < mInformationCount; ++i)
        {
            // For example, i = 0 gives the prefix "Information_000_".
            string buffer =
                string.Format(KEY_INFORMATION_FORMAT, i);

            mInformations[i].DeveloperPayload =
                iGameData.GetString(buffer, KEY_DEVELOPER_PAYLOAD, null);

            mInformations[i].ProductID =
                iGameData.GetString(buffer, KEY_PRODUCT_ID, null);

            mInformations[i].PurchaseState =
                iGameData.GetString(buffer, KEY_PURCHASE_STATE, null);
        }
    }

    //! 데이터를 저장한다.
    void ST_ISaveLoad.Save(ST_GameData iGameData)
    {
        // The counter persists, so payloads issued after a restart continue from the last number
        // instead of repeating earlier ones.
        iGameData.SetInt(KEY_PAYLOAD, mPayload);
        iGameData.SetInt(KEY_INFORMATION_COUNT, mInformationCount);
        iGameData.SetInt(KEY_INFORMATION_INDEX, mInformationIndex);

        // Writes the same slots and keys that Load reads back.
        for (int i = 0; i < mInformationCount; ++i)
        {
            string buffer =
                string.Format(KEY_INFORMATION_FORMAT, i);

            iGameData.SetString(buffer,
                KEY_DEVELOPER_PAYLOAD, mInformations[i].DeveloperPayload);

            iGameData.SetString(buffer,
                KEY_PRODUCT_ID, mInformations[i].ProductID);

            iGameData.SetString(buffer,
                KEY_PURCHASE_STATE, mInformations[i].PurchaseState);
        }
    }

    //! 데이터를 초기화를 시작한다.
    void ST_ISaveLoad.ResetBegin(ST_GameData iGameData)
    {
    }

    //! 데이터를 초기화를 끝낸다.
    void ST_ISaveLoad.ResetEnd(ST_GameData iGameData)
    {
    }

    #endregion

    #region ST_IPurchase implementation

    //! 초기화됬는지 반환함.
    /*!
    *	\return 초기화됬는지.
    */
    public bool IsInitialize()
    {
        return mIsInitialize;
    }

    //! 상품등록 시작.
    /*!
    *	\return 성공 유무를 반환 합니다.
    */
    public bool RegisterProductBegin()
    {
        // Before Initialize succeeds, or after Terminate, every billing call returns false without
        // touching JNI.
        if (IsInitialize() == false)
        {
            return false;
        }

        // MIAB 2.1.1
        // 상품 목록 초기화.
        AndroidJNI.CallBooleanMethod(
            mReference_Activity,
            mFunction_ClearProducts,
            ST_JNIUtility.NO_PARAMS);

        // Returns true whatever the Java method returned.
        return true;
    }

    //! 상품등록 끝.
    /*!
    *	\return 성공 유무를 반환 합니다.
    */
    public bool RegisterProductEnd()
    {
        // Nothing is needed on this side to finish registration.
        return true;
    }

    //! 소모성 상품등록.
    /*!
    *	\param	iProductID	등록 할 상품 ID.
    *	\return 성공 유무를 반환 합니다.
    */
    public bool RegisterProduct_Consumable(
        string iProductID)
    {
        if (IsInitialize() == false)
        {
            return false;
        }

        // MIAB 2.1.2
        // 상품 등록.
        AndroidJNI.CallBooleanMethod(
            mReference_Activity,
            mFunction_RegisterProduct_InApp,
            ST_JNIUtility.MakeParams(iProductID, true));

        // The trailing true marks the product as consumable; the non-consumable variant passes
        // false.
        return true;
    }

    //! 비소모성 상품등록.
    /*!
    *	\param	iProductID	등록 할 상품 ID.
    *	\return 성공 유무를 반환 합니다.
    */
    public bool RegisterProduct_NonConsumable(
        string iProductID)
    {
        if (IsInitialize() == false)
        {
            return false;
        }

        // MIAB 2.1.2
        // 상품 등록.
        AndroidJNI.CallBooleanMethod(
            mReference_Activity,
            mFunction_RegisterProduct_InApp,
            ST_JNIUtility.MakeParams(iProductID, false));

        return true;
    }

    //! 구독 상품등록.
    /*!
    *	\param	iProductID	등록 할 상품 ID.
    *	\return 성공 유무를 반환 합니다.
    */
    public bool RegisterProduct_Subscription(string iProductID)
    {
        // Subscriptions always report false here.
        return false;
    }

    //! 구매 여부를 반환함.
    /*!
    *	\return 구매 여부.
    */
    public bool IsPurchase()
    {
        if (IsInitialize() == false)
        {
            return false;
        }

        // Becomes true only when OnBillingSupported receives a true "Supported" value.
        return mIsPurchase;
    }

    //! 구매중인 상태인지를 반환함.
    /*!
    *	\return 구매중인 상태 인지.
    */
    public bool IsPurchasingProcess()
    {
        if (IsInitialize() == false)
        {
            return false;
        }

        return mIsPurchasingProcess;
    }

    //! 구매 요청함.
    /*!
    *	\param	iProductID	상품 ID.
    *	\return 구매 요청 성공 여부.
    */
    public bool RequestPurchase(string iProductID)
    {
        if (IsInitialize() == false)
        {
            return false;
        }

        // Requires billing support reported by the Java side.
        if (IsPurchase() == false)
        {
            return false;
        }

        // Refuses while another purchase or query is still outstanding.
        if (IsPurchasingProcess() == true)
        {
            return false;
        }

        // Sends the current counter as the developer payload, so the later state change can be
        // matched to its stored record.
        string payload = mPayload.ToString();

        // MIAB 2.1.5
        // 구매 요청.
        mIsPurchasingProcess =
            AndroidJNI.CallBooleanMethod(
            mReference_Activity,
            mFunction_RequestPurchase_InApp,
            ST_JNIUtility.MakeParams(iProductID, payload));

        // The counter advances only when Java accepts the request, and the immediate save persists
        // the new value.
        if (mIsPurchasingProcess == true)
        {
            // 구매 요청자 변수 증가시킴.
            ++mPayload;

            // 구매 세이브파일 저장함.
            SaveInformations();
        }

        // True means the request was accepted; the final outcome arrives in
        // OnRequestPurchaseResponse.
        return mIsPurchasingProcess;
    }

    //! 구매 복구..
    /*!
    *	\return 성공 유무를 반환 합니다.
    */
    public bool RestoreTransactions()
    {
        // A restore is an inventory query; the flag is set only when the query was accepted.
        bool result = QueryInventory();

        if (result == true)
        {
            mIsRestoreTransactions = true;
        }

        return result;
    }

    //! 상품 정보 쿼리를 수행함.
    /*!
    *	\return 성공 유무를 반환 합니다.
    */
    public bool QueryInventory()
    {
        // Applies the same three gates as RequestPurchase.
        if (IsInitialize() == false)
        {
            return false;
        }

        if (IsPurchase() == false)
        {
            return false;
        }

        if (IsPurchasingProcess() == true)
        {
            return false;
        }

        // MIAB 2.1.5
        // 상품 정보 쿼리.
        mIsPurchasingProcess =
            AndroidJNI.CallBooleanMethod(
            mReference_Activity,
            mFunction_QueryInventory,
            ST_JNIUtility.NO_PARAMS);

        // Stays true until OnQueryInventoryFinished runs.
        return mIsPurchasingProcess;
    }

    #endregion

    #region Receive methods

    /// <summary>
    /// Expects JSON with a boolean "Supported"; GetBool casts the value and throws when the key is
    /// missing or of another type.
    /// </summary>
    private void OnBillingSupported(
            string iJSONParameters)
    {
        mJSONParameters.SetParameters(iJSONParameters);
        mIsPurchase = mJSONParameters.GetBool("Supported");
    }

    private void OnPurchaseStateChange(
        string iJSONParameters)
    {
        // While the manager is disabled, notifications are dropped and nothing is recorded or
        // saved.
        if (ST_PurchaseManager.GetInstance().Is() == false)
        {
            return;
        }

        mJSONParameters.SetParameters(iJSONParameters);

        // 구매 상태 획득함.
        string purchaseState =
            mJSONParameters.GetString(KEY_PURCHASE_STATE);

        // 상품 ID 획득함.
        string productID =
            mJSONParameters.GetString(KEY_PRODUCT_ID);

        // 개발자에서 전송한 문자 획득함.
        string developerPayload =
            mJSONParameters.GetString("DeveloperPayload");

        ST_Debug.LogDebug("ProductID = " + productID);
        ST_Debug.LogDebug("PurchaseState = " + purchaseState);
        ST_Debug.LogDebug("DeveloperPayload = " + developerPayload);

        // GetInformation always assigns this out value, either as the stored record or as an empty
        // new one.
        PurchaseInformation purchaseInformation;

        // 구매 정보를 획득함.
        if (GetInformation(out purchaseInformation, developerPayload) == true)
        {
            // 해당 상품을 정상적으로 구매한 상품이라...
            if (purchaseInformation.ProductID ==
                productID)
            {
                // 구매 상태가 동일하다면, 확인 구매 트랜잭션임.
                if (purchaseInformation.PurchaseState ==
                    purchaseState)
                {
                    // Same product and same state means a repeated notification, which returns
                    // before anything is saved.
                    return;
                }

                // 구매 한 상품이라면...
                if (purchaseInformation.PurchaseState ==
                    PURCHASE_STATE_PURCHASED)
                {
                    // 구매 취소...
                    if (purchaseState ==
                        PURCHASE_STATE_CANCELED)
                    {
                        // A product recorded as purchased and now reported canceled raises the
                        // refunded event, the same as the refunded state does.
                        ST_PurchaseManager.PurchaseRefundedEvent.Invoke(
                            productID);
                    }
                    // 환불...
                    else if (purchaseState ==
                        PURCHASE_STATE_REFUNDED)
                    {
                        ST_PurchaseManager.PurchaseRefundedEvent.Invoke(
                            productID);
                    }
                }
            }
        }
        // 구매 정보를 획득하지 못했다면...
        else
        {
            // An unknown payload in the purchased state is a new purchase, or a restored one while
            // a restore query runs.
            if (purchaseState ==
                PURCHASE_STATE_PURCHASED)
            {
                if (mIsRestoreTransactions == false)
                {
                    ST_PurchaseManager.PurchaseSucceededEvent.Invoke(
                        productID);
                }
                else
                {
                    ST_PurchaseManager.PurchaseRestoredEvent.Invoke(
                        productID);
                }
            }
        }

        // 구매 정보 설정함.
        purchaseInformation.DeveloperPayload = developerPayload;
        // Every path that reaches here updates or appends the record and saves it. For example,
        // payload "3" recorded as PURCHASED and now REFUNDED fires the event and then overwrites
        // its entry.
        purchaseInformation.ProductID = productID;
        purchaseInformation.PurchaseState = purchaseState;
        AddInformation(purchaseInformation);

        // 구매 세이브파일 저장합니다.
        SaveInformations();
    }

    /// <summary>
    /// Receives the outcome of a purchase request; the response code picks which of three events
    /// fires.
    /// </summary>
    private void OnRequestPurchaseResponse(
        string iJSONParameters)
    {
        mJSONParameters.SetParameters(iJSONParameters);

        string productID =
            mJSONParameters.GetString(KEY_PRODUCT_ID);

        string responseCode =
            mJSONParameters.GetString("ResponseCode");

        if (responseCode ==
            "RESULT_OK")
        {
            ST_PurchaseManager.RequestSucceededEvent.Invoke(productID);
        }
        else if (responseCode ==
            "RESULT_USER_CANCELED")
        {
            ST_PurchaseManager.PurchaseCancelledEvent.Invoke(productID);
        }
        else
        {
            ST_PurchaseManager.PurchaseFailedEvent.Invoke(productID);
        }

        // Cleared after every response, so a new request can start.
        mIsPurchasingProcess = false;
    }

    private void OnQueryInventoryFinished(string iParameter)
    {
        // Ends the query; for a restore it reports success and clears the restore flag.
        mIsPurchasingProcess = false;

        if (mIsRestoreTransactions == true)
        {
            ST_PurchaseManager.RestoreTransactionSucceededEvent.Invoke();
            mIsRestoreTransactions = false;
        }
    }

    #endregion

    #region Private method

    private void Initialize()
    {
        // Resets all handles first, so a failed lookup leaves the object uninitialized.
        Terminate();

        // 플러그인을 초기화함... ST 18.1.3
        string activityClassName = ACTIVITY_CLASS_NAME;

        string activityPackageClassName =
            ST_JNIUtility.CombinePackage(ACTIVITY_PACKAGE, activityClassName);

        IntPtr nativeClass =
            ST_JNIUtility.GetClass(activityPackageClassName);

        // When the class is not found, mIsInitialize stays false and every billing call returns
        // false.
        if (IntPtr.Zero.Equals(nativeClass))
        {
            return;
        }

        // Reads the class's static sInstance field, which has the activity's own type.
        IntPtr nativeStaticFieldInstance = AndroidJNI.GetStaticFieldID(
            nativeClass, "sInstance",
            ST_JNISignature.Class(activityPackageClassName));

        IntPtr nativeStaticInstance = AndroidJNI.GetStaticObjectField(
            nativeClass, nativeStaticFieldInstance);

        // The global reference keeps the activity object usable in JNI calls after this method
        // returns.
        mReference_Activity = AndroidJNI.NewGlobalRef(
            nativeStaticInstance);

        // Each signature lists the return type first (Z is boolean), followed by the argument
        // types.
        mFunction_ClearProducts = AndroidJNI.GetMethodID(
            nativeClass, "ClearProducts", ST_JNISignature.Function("Z"));

        mFunction_RegisterProduct_InApp = AndroidJNI.GetMethodID(
            nativeClass, "RegisterProduct_InApp",
            ST_JNISignature.Function("Z", "Ljava/lang/String;", "Z"));

        mFunction_CheckBillingSupported_InApp = AndroidJNI.GetMethodID(
            nativeClass, "CheckBillingSupported_InApp",
            ST_JNISignature.Function("Z"));

        mFunction_RequestPurchase_InApp =
            AndroidJNI.GetMethodID(
            nativeClass,
            "RequestPurchase_InApp",
            ST_JNISignature.Function(
            "Z",
            "Ljava/lang/String;",
            "Ljava/lang/String;"));

        mFunction_QueryInventory = AndroidJNI.GetMethodID(
            nativeClass, "QueryInventory",
            ST_JNISignature.Function("Z"));

        mJSONParameters = new ST_JSONParameters();

        // Set before billing support is known; IsPurchase stays false until OnBillingSupported
        // arrives.
        mIsInitialize = true;

        // MIAB 2.1.3
        // 구매 확인 요청.
        AndroidJNI.CallBooleanMethod(
            mReference_Activity,
            mFunction_CheckBillingSupported_InApp,
            ST_JNIUtility.NO_PARAMS);
    }

    /// <summary>
    /// Only drops the stored handles and flags. Clearing mIsPurchasingProcess keeps a lost pending
    /// request from blocking a later Initialize.
    /// </summary>
    private void Terminate()
    {
        mIsInitialize = false;

        mReference_Activity = IntPtr.Zero;
        mFunction_ClearProducts = IntPtr.Zero;
        mFunction_RegisterProduct_InApp = IntPtr.Zero;
        mFunction_CheckBillingSupported_InApp = IntPtr.Zero;
        mFunction_RequestPurchase_InApp = IntPtr.Zero;
        mFunction_QueryInventory = IntPtr.Zero;

        mJSONParameters = null;

        mIsPurchase = false;
        mIsPurchasingProcess = false;
        mIsRestoreTransactions = false;
    }

    #endregion

    #region Monobehaviour methods

    /// <summary>
    /// Registering first lets LoadInformations reach this object's Load. That load allocates
    /// mInformations, which the callbacks index.
    /// </summary>
    private void Awake()
    {
        // 세이브 로드 등록.
        ST_GameData.GetInstance().Register(KEY, this);
        Initialize();
        LoadInformations();
    }

    private void OnDestroy()
    {
        Terminate();
    }

    #endregion

    #region Unity event

    /// <summary>
    /// Activity setup and teardown rerun Initialize and Terminate. The history survives because
    /// neither method touches it.
    /// </summary>
    private void OnSetupActivity()
    {
        Initialize();
    }

    private void OnDestroyActivity()
    {
        Terminate();
    }

    #endregion

    #region Save load

    private void LoadInformations()
    {
        ST_GameData.GetInstance().Load(KEY);
    }

    private void SaveInformations()
    {
        ST_GameData.GetInstance().Save(KEY);
    }

    /// <summary>
    /// Searches the valid records in order for a matching payload. On a miss it outputs an empty
    /// record for the caller to fill.
    /// </summary>
    private bool GetInformation(
        out PurchaseInformation oInfo,
        string iDeveloperPayload)
    {
        for (int i = 0;
            i < mInformationCount;
            ++i)
        {
            if (mInformations[i].DeveloperPayload ==
                iDeveloperPayload)
            {
                oInfo = mInformations[i];
                return true;
            }
        }

        oInfo = new PurchaseInformation();

        return false;
    }

    /// <summary>
    /// Replaces the first record with the same payload in place.
    /// </summary>
    private bool UpdateInformation(
        PurchaseInformation iInfo)
    {
        for (int i = 0;
            i < mInformationCount;
            ++i)
        {
            if (mInformations[i].DeveloperPayload ==
                iInfo.DeveloperPayload)
            {
                mInformations[i] = iInfo;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends only payloads that are not yet stored. Example: with count 63 and index 63, it
    /// writes slot 63, count becomes 64, and index wraps to 0, so the next new record overwrites
    /// slot 0.
    /// </summary>
    private void AddInformation(
        PurchaseInformation iInfo)
    {
        if (UpdateInformation(iInfo) == true)
        {
            return;
        }

        mInformations[mInformationIndex] = iInfo;

        // The count grows by one and stays at 64 once full.
        mInformationCount =
            Mathf.Min(++mInformationCount, INFORMATION_MAX);

        mInformationIndex =
            (++mInformationIndex) % INFORMATION_MAX;
    }

    #endregion

    #region Internal type

    /// <summary>
    /// A struct, so GetInformation hands out a copy; changes reach the array only through
    /// UpdateInformation or AddInformation.
    /// </summary>
    private struct PurchaseInformation
    {
        public string DeveloperPayload;
        public string ProductID;
        public string PurchaseState;
    }

    #endregion
}
