using System;
using UnityEngine;

/// <summary>
/// ストア商品一覧シングルトン. 商品を課金マネージャーに登録し、購入の通知でコインや星を付与する.
/// </summary>
public class Products : ST_XMLSingleton<Products>
{
	#region プロパティとフィールド

	[Serializable]
	private class ProductDictionary : ST_IdentifiableMap<string, Product>
	{
		public ProductDictionary(Product[] iList, string iInvalidID) : base(iList, iInvalidID) { }
	}

	private const string MESSAGE_SUCCEEDED = "Store_PurchaseSucceeded";
	private const string MESSAGE_REFUNDED = "Store_PurchaseRefunded";
	private const string MESSAGE_CANCELLED = "Store_PurchaseCancelled";
	private const string MESSAGE_FAILED = "Store_PurchaseFailed";

	/// <summary>商品リスト.</summary>
	public Product[] List;

	/// <summary>商品マップ.</summary>
	private ProductDictionary mProductMap;

	/// <summary>購入結果のダイアログを開いてよいか.</summary>
	private bool mIsOpenableDialog;

	#endregion

	#region Public メソッド

	/// <summary>商品リスト取得.</summary>
	public Product[] GetProducts()
	{
		return this.List;
	}

	/// <summary>商品取得. Unknown IDs give null.</summary>
	public Product GetProduct(string iID)
	{
		return (iID != null) ? this.mProductMap.Get(iID) : null;
	}

	/// <summary>
	/// 購入結果のダイアログを開いてよいか設定. Scenes allow it while a menu can take the dialog and
	/// forbid it around scene changes and during play.
	/// </summary>
	public void SetOpenableDialog(bool iIs)
	{
		this.mIsOpenableDialog = iIs;
	}

	/// <summary>購入をリクエスト. Billing answers through the purchase manager's events.</summary>
	public static void RequestPurchase(string iProductID)
	{
		ST_Singleton<ST_PurchaseManager>.GetInstance().RequestPurchase(iProductID);
	}

	#endregion

	#region 内部メソッド

	/// <summary>商品の中身を付与する. iSign が -1 なら返金で取り消す.</summary>
	private void Grant(Product iProduct, int iSign)
	{
		switch (iProduct.Type)
		{
		case ProductType.COIN:
			ST_Singleton<Coins>.GetInstance().AddPossessCount(iSign * iProduct.Count);
			break;
		case ProductType.STAR:
			ST_Singleton<Game>.GetInstance().AddPurchasedStar(iSign * iProduct.Count);
			// Bought stars count toward the stage unlock at once.
			ST_Singleton<Stages>.GetInstance().CheckStageUnlock();
			break;
		}

		// A grant is saved at once, so it is never lost nor given twice.
		ST_Singleton<ST_GameData>.GetInstance().Save();
		ST_Singleton<ST_UIManager>.GetInstance().UpdateStatusAll();
	}

	/// <summary>購入結果を表示する（表示できる間だけ）.</summary>
	private void OpenDialog(string iMessageID)
	{
		if (!this.mIsOpenableDialog)
		{
			return;
		}
		string aMessage = ST_Singleton<ST_GameStrings>.GetInstance().GetString(iMessageID);
		ST_Singleton<ST_UIManager>.GetInstance().BootPurchaseDialog(gameObject, aMessage);
	}

	private void OnPurchaseSucceeded(string iProductID)
	{
		Product aProduct = this.GetProduct(iProductID);
		if (aProduct == null)
		{
			ST_Debug.LogWarning("Products : unknown product {0}", iProductID);
			return;
		}
		this.Grant(aProduct, 1);
		this.OpenDialog(MESSAGE_SUCCEEDED);
	}

	private void OnPurchaseRefunded(string iProductID)
	{
		Product aProduct = this.GetProduct(iProductID);
		if (aProduct == null)
		{
			ST_Debug.LogWarning("Products : unknown product {0}", iProductID);
			return;
		}
		this.Grant(aProduct, -1);
		this.OpenDialog(MESSAGE_REFUNDED);
	}

	private void OnPurchaseCancelled(string iProductID)
	{
		this.OpenDialog(MESSAGE_CANCELLED);
	}

	private void OnPurchaseFailed(string iProductID)
	{
		this.OpenDialog(MESSAGE_FAILED);
	}

	#endregion

	#region 初期化

	protected override void Initialize()
	{
		// A null invalid ID means entries with a null ID are logged and skipped.
		this.mProductMap = new ProductDictionary(this.List, null);
		this.mIsOpenableDialog = false;

		// Every product is a consumable pack. Purchasing is enabled only after the registration;
		// without a billing implementation the manager still answers that nothing can be bought.
		ST_PurchaseManager aPurchaseManager = ST_Singleton<ST_PurchaseManager>.GetInstance();
		aPurchaseManager.RegisterProductBegin();
		foreach (Product aProduct in this.List)
		{
			aPurchaseManager.RegisterProduct_Consumable(aProduct.ID);
		}
		aPurchaseManager.RegisterProductEnd();
		aPurchaseManager.SetEnabled(true);

		ST_PurchaseManager.PurchaseSucceededEvent += OnPurchaseSucceeded;
		ST_PurchaseManager.PurchaseRefundedEvent += OnPurchaseRefunded;
		ST_PurchaseManager.PurchaseCancelledEvent += OnPurchaseCancelled;
		ST_PurchaseManager.PurchaseFailedEvent += OnPurchaseFailed;
	}

	void OnDestroy()
	{
		// The events are static, so they must not keep calling into a destroyed object.
		ST_PurchaseManager.PurchaseSucceededEvent -= OnPurchaseSucceeded;
		ST_PurchaseManager.PurchaseRefundedEvent -= OnPurchaseRefunded;
		ST_PurchaseManager.PurchaseCancelledEvent -= OnPurchaseCancelled;
		ST_PurchaseManager.PurchaseFailedEvent -= OnPurchaseFailed;
	}

	#endregion
}
