using UnityEngine;
using System;

public class ST_PurchaseManager : ST_Singleton<ST_PurchaseManager>
{
    [Serializable]
    public class Parameters
    {
        //! 생성자.
        public Parameters()
        {
        }
    }

    public static ST_Event<string> RequestSucceededEvent =
        new ST_Event<string>((string i) => { });

    public static ST_Event<string> PurchaseSucceededEvent =
        new ST_Event<string>((string i) => { });

    public static ST_Event<string> PurchaseCancelledEvent =
        new ST_Event<string>((string i) => { });

    public static ST_Event<string> PurchaseRefundedEvent =
        new ST_Event<string>((string i) => { });

    public static ST_Event<string> PurchaseFailedEvent =
        new ST_Event<string>((string i) => { });

    public static ST_Event<string> PurchaseRestoredEvent =
         new ST_Event<string>((string i) => { });

    public static ST_Event RestoreTransactionSucceededEvent =
        new ST_Event(() => { });

    public static ST_Event RestoreTransactionFailedEvent =
        new ST_Event(() => { });

    //! Member variable

    private bool mIs;   //!< 구매 동작 여부.
    private ST_IPurchase mPurchase;     //!< 구매 인터페이스.

    //! Public method

    //! 구매 동작 여부를 설정함.
    /*!
    *	\param	iIs	구매 동작 여부.
    */
    public void SetEnabled(bool iIs)
    {
        mIs = iIs;
    }

    //! 구매 동작 여부를 반환함.
    /*!
    *	\return 구매 동작 여부.
    */
    public bool Is()
    {
        return ((mIs == true) &&
                (mPurchase != null));
    }

    //! 상품등록 시작.
    /*!
    *	\return 성공 유무를 반환 합니다.
    */
    public bool RegisterProductBegin()
    {
        return ((mPurchase != null) &&
                (mPurchase.RegisterProductBegin()));
    }

    //! 상품등록 끝.
    /*!
    *	\return 성공 유무를 반환 합니다.
    */
    public bool RegisterProductEnd()
    {
        return ((mPurchase != null) &&
                (mPurchase.RegisterProductEnd()));
    }

    //! 소모성 상품등록.
    /*!
    *	\param	iProductID	등록 할 상품 ID.
    *	\return 성공 유무를 반환 합니다.
    */
    public bool RegisterProduct_Consumable(string iProductID)
    {
        return ((mPurchase != null) &&
                (mPurchase.RegisterProduct_Consumable(iProductID)));
    }

    //! 비소모성 상품등록.
    /*!
    *	\param	iProductID	등록 할 상품 ID.
    *	\return 성공 유무를 반환 합니다.
    */
    public bool RegisterProduct_NonConsumable(string iProductID)
    {
        return ((mPurchase != null) &&
                (mPurchase.RegisterProduct_NonConsumable(iProductID)));
    }

    //! 구독 상품등록.
    /*!
    *	\param	iProductID	등록 할 상품 ID.
    *	\return 성공 유무를 반환 합니다.
    */
    public bool RegisterProduct_Subscription(string iProductID)
    {
        return ((mPurchase != null) &&
                (mPurchase.RegisterProduct_Subscription(iProductID)));
    }

    //! 구매 여부를 반환함.
    /*!
    *	\return 구매 여부.
    */
    public bool IsPurchase()
    {
        return ((Is() == true) &&
                (mPurchase.IsPurchase() == true));
    }

    //! 구매중인 상태인지를 반환함.
    /*!
    *	\return 구매중인 상태 인지.
    */
    public bool IsPurchasingProcess()
    {
        return ((Is() == true) &&
                (mPurchase.IsPurchasingProcess() == true));
    }

    //! 구매 요청함.
    /*!
    *	\param	iProductID	상품 ID.
    *	\return 구매 요청 성공 여부.
    */
    public bool RequestPurchase(string iProductID)
    {
        return ((Is() == true) &&
                (mPurchase.RequestPurchase(iProductID) == true));
    }

    //! 구매 복구..
    /*!
    *	\return 성공 유무를 반환 합니다.
    */
    public bool RestoreTransactions()
    {
        return ((Is() == true) &&
                (mPurchase.RestoreTransactions() == true));
    }

    //! Override methods

    protected override void Initialize()
    {
        mIs = false;
        mPurchase = null;

#if UNITY_ANDROID && !UNITY_EDITOR
        mPurchase = gameObject.AddComponent<ST_Purchase_Android>();
#endif
    }
}
