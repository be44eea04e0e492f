/*
 * Store menu that handles purchasing being unavailable and screens purchase requests before they
 * reach the purchase manager. When booting finishes, it shows an OK dialog if purchasing is
 * unavailable, and when a dialog finishes it terminates the menu if purchasing is still
 * unavailable. RequestPurchase checks availability, an in-progress purchase, and whether the
 * product would push coins or stars past their limits. On any failed check it shows a message and
 * returns false.
 */
using UnityEngine;

public class Menu_Purchase : Menu_Shared
{
    ///////////////////////////////////////////////////////////////////
    // Protected
    ///////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////
    // 開始が終わった
    /////////////////////////////////////////////////

    protected override void OnBootFinish()
    {
        base.OnBootFinish();

        ST_PurchaseManager aPurchaseManager = ST_Singleton<ST_PurchaseManager>.GetInstance();

        // Only the notice is shown here; the menu stays open until OnDialogFinish checks
        // availability again.
        if (aPurchaseManager.IsPurchase() == false)
        {
            ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
            string aText = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Store_PurchaseLimited");

            aUIManager.BootCommonDialogOK(gameObject, aText);
        }
    }

    /////////////////////////////////////////////////
    // ダイアログが終わったとき
    /////////////////////////////////////////////////

    protected virtual void OnDialogFinish(STEZ_Dialog iDialog)
    {
        // Availability is checked again rather than assumed, so the menu stays open if purchasing
        // has become possible in the meantime.
        ST_PurchaseManager aPurchaseManager = ST_Singleton<ST_PurchaseManager>.GetInstance();

        if (aPurchaseManager.IsPurchase() == false)
        {
            Terminate();
        }
    }

    /////////////////////////////////////////////////
    // 購入リクエスト
    /////////////////////////////////////////////////

    protected bool RequestPurchase(string iProductID, bool iIsRequestPurchase)
    {
        // When iIsRequestPurchase is false, every check still runs and true is returned without
        // buying, so a caller can validate a product on its own.
        ST_PurchaseManager aPurchaseManager = ST_Singleton<ST_PurchaseManager>.GetInstance();
        ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
        ST_GameStrings aGameStrings = ST_Singleton<ST_GameStrings>.GetInstance();

        // 購入処理が出来ない場合
        
        if (aPurchaseManager.IsPurchase() == false)
        {
            aUIManager.BootCommonDialogOK(gameObject, aGameStrings.GetString("Store_PurchaseLimited"));

            return false;
        }

        // 購入中

        if (aPurchaseManager.IsPurchasingProcess() == true)
        {
            aUIManager.BootCommonDialogOK(gameObject, aGameStrings.GetString("Store_PurchaseProcess"));
            return false;
        }

        Product aProduct = ST_Singleton<Products>.GetInstance().GetProduct(iProductID);

        // コイン

        if (aProduct.Type == ProductType.COIN)
        {
            // A coin product is refused when the resulting total would exceed 99,999,999; for
            // example, holding 99,999,000 and buying 1,000 gives 100,000,000, which is refused.
            int aCoin = ST_Singleton<Coins>.GetInstance().GetPossessCount() + aProduct.Count;

            if (aCoin > 99999999)
            {
                aUIManager.BootCommonDialogOK(gameObject, aGameStrings.GetString("Store_TooManyPocket"));
                return false;
            }
        }
        else if (aProduct.Type == ProductType.STAR)
        {
            Stages aStages = ST_Singleton<Stages>.GetInstance();

            // The last entry in the stage array is taken as the star goal; if that stage is
            // already unlocked, no more stars can be bought.
            Stage aLastStage = aStages.GetStages()[aStages.GetStages().Length - 1];

            if (aLastStage.IsUnlocked() == true)
            {
                aUIManager.BootCommonDialogOK(gameObject, aGameStrings.GetString("Store_TooManyPocket"));
                return false;
            }

            int aMissionStar = aStages.GetMissionClearCountAll() + ST_Singleton<Game>.GetInstance().GetPurchasedStar();
            int aPurchaseStar = aProduct.Count;
            // Stars from cleared missions, plus stars already bought, plus this product must not
            // exceed the last stage's StarCount; for example, 40 + 10 + 20 = 70 against 60 is
            // refused, while a total of exactly 60 passes.
            int aTotal = aMissionStar + aPurchaseStar;

            if (aTotal > aLastStage.StarCount)
            {
                aUIManager.BootCommonDialogOK(gameObject, aGameStrings.GetString("Store_TooManyPocket"));
                return false;
            }
        }

        // The purchase manager's result is returned as it is.
        bool aSuccess = iIsRequestPurchase ? aPurchaseManager.RequestPurchase(iProductID) : true;

        return aSuccess;
    }
}
