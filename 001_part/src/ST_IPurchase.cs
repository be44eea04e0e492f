/// <summary>
/// Platform billing used by ST_PurchaseManager; every call returns whether it succeeded.
/// </summary>
public interface ST_IPurchase
{
	bool RegisterProductBegin();
	bool RegisterProductEnd();
	bool RegisterProduct_Consumable(string iProductID);
	bool RegisterProduct_NonConsumable(string iProductID);
	bool RegisterProduct_Subscription(string iProductID);
	bool IsPurchase();
	bool IsPurchasingProcess();
	bool RequestPurchase(string iProductID);
	bool RestoreTransactions();
}
