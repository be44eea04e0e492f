/*
 * Runs the store menu: it fades in and out by tweening its alpha, places its anchors around the ad
 * banner, shows the coin count and asks the player to confirm each purchase. A product press goes
 * through the base class's RequestPurchase and then a yes/no dialog, and mRequestProductID carries
 * the product ID until OnDialogFinish buys it on YES. mIsPressedInFrame is set by each accepted
 * press and cleared in LateUpdate, so at most one press is taken per frame. BringIn resets all
 * state, and it sets mCoinCount to 0 so the coin effect does not play when the store opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu_Store : Menu_Purchase
{
	/// <summary>
	/// 商品のPrefixです。
	/// </summary>
	private const string PRODUCT_PREFIX = "Product_";

	/// <summary>
	/// アンカーリスト(上)です
	/// </summary>
	public Transform[] AnchorTops = null;

	/// <summary>
	/// アンカーリスト(中央)です
	/// </summary>
	public Transform[] AnchorCenters = null;

	/// <summary>
	/// コイン枚数テキスト
	/// </summary>
	public STEZ_String CoinCount = null;

	/// <summary>
	/// 商品リストです。
	/// </summary>
	public UI_Product[] ProductArray = null;

    /// <summary>
    /// エフェクトの表示位置
    /// </summary>
    public Transform EffectLocator = null;

	/// <summary>
	/// 今フレーム中に押されたかどうかです。
	/// </summary>
	private bool mIsPressedInFrame;

	/// <summary>
	/// 購入リクエスト中の商品IDです。
	/// </summary>
	private string mRequestProductID;

    /// <summary>
	/// 総コイン数です
	/// </summary>
    private int mCoinCount;

	/// <summary>
	/// 復元リクエスト中かどうかです。
	/// </summary>
	private bool mRestoreRequest;

	/// <summary>
	/// 戻るメニュー
	/// </summary>
	private string mResumeMenuName;

	/// <summary>
	/// Calls the base class first, then lets iTween fade the alpha from 1 to 0 over 0.3 seconds by
	/// calling OnUpdateAlpha on this GameObject at each step.
	/// </summary>
	public override void Terminate()
	{
		base.Terminate();

		Hashtable hash = iTween.Hash();
		hash.Add("from",		1.0f);
		hash.Add("to",			0.0f);
		hash.Add("time",		0.3f);
		hash.Add("easetype",	iTween.EaseType.linear);
		hash.Add("onupdate",	"OnUpdateAlpha");
		iTween.ValueTo(gameObject, hash);
	}

	/// <summary>
	/// Refreshes the layout, the product rows and the coin label, and is safe to call repeatedly.
	/// </summary>
	public override void UpdateStatus()
	{
		ST_UIManager.Parameters param = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool isDisableAds = ST_Singleton<Game>.GetInstance().IsDisableAds();

		// アンカー(上)
		{
			// Example: with BasedResolution.y 960 and a banner AdViewSize.y of 100, top anchors go
			// to 480 - 100 = 380 and center anchors to -50, which keeps the middle clear of the
			// banner; with ads disabled they go to 480 and 0.
			float top = param.BasedResolution.y * 0.5f;
			top -= isDisableAds ? 0.0f : param.AdViewSize.y;
			foreach (Transform transform in AnchorTops)
			{
				Vector3 position = transform.localPosition;
				position.y = top;
				transform.localPosition = position;
			}
		}
		// アンカー(中央)
		{
			float center = (isDisableAds ? 0.0f : param.AdViewSize.y) * -0.5f;
			foreach (Transform transform in AnchorCenters)
			{
				Vector3 position = transform.localPosition;
				position.y = center;
				transform.localPosition = position;
			}
		}

		// 購入可能数表示が変わる可能性があるので更新する
		foreach (UI_Product product in ProductArray)
		{
			if (product != null)
			{
				product.UpdateStatus();
			}
		}

        // 表示の総数を更新
        if (mCoinCount != 0 && mCoinCount < ST_Singleton<Coins>.GetInstance().GetPossessCount())
        {
            // The effect plays only when a count was already recorded and the owned coins have
            // risen since then. Old effect children are removed first so only one runs, and the
            // new one is destroyed after 3 seconds.
            ST_Unity.DestroyChildren(EffectLocator);

            ST_UIManager uiManager = ST_Singleton<ST_UIManager>.GetInstance();
            Transform effect = uiManager.Create<Transform>("UI_Production_CoinGet", EffectLocator);
            Destroy(effect.gameObject, 3.0f);
        }
        // The count is stored for the next comparison; "{0:#,0}" groups thousands, so 12345 shows
        // as "12,345" in a culture that uses commas, and 0 still shows as "0".
        mCoinCount = ST_Singleton<Coins>.GetInstance().GetPossessCount();
        CoinCount.SetString(string.Format("{0:#,0}", mCoinCount));
    }

	/// <summary>
	/// Input is refused during a scene change, after Terminate, while disabled, after a press in
	/// the same frame, or while a purchase dialog is open; otherwise non-product buttons go to the
	/// base class.
	/// </summary>
	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_GameStrings gameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
		ST_UIManager uiManager = ST_Singleton<ST_UIManager>.GetInstance();

		if (sceneManager.IsChangeScene()) { return false; }

		// 終了状態なら操作を受け付けない
		if (IsTerminate()) { return false; }

		// 有効状態でないなら操作を受け付けない
		if (!IsEnable()) { return false; }

		// フレーム中に押してたら押させない
		if (mIsPressedInFrame) { return false; }

		// 復元リクエスト中なら操作を受け付けない
		if (uiManager.IsBootPurchaseDialog()) { return false; }

		///////////////////////////////////////////////
		if (iButton.IsParameter<Product>())
		{
			Product product = iButton.GetParameter<Product>();

			// The confirmation dialog is built only if the base class's RequestPurchase accepts
			// this product ID.
			if (product != null && RequestPurchase(product.ID, false))
			{
				string description = string.Empty;
				if (product.Type == ProductType.STAR)
				{
					// For STAR products the first locked stage in list order is found, and the
					// text gets locked.StarCount minus the missions cleared: for example, 30 - 22
					// = 8. If every stage is unlocked, the description stays empty.
					Stage locked = null;
					foreach (Stage stage in ST_Singleton<Stages>.GetInstance().List)
					{
						if (!stage.IsUnlocked())
						{
							locked = stage;
							break;
						}
					}

					if (locked != null)
					{
						int count = ST_Singleton<Stages>.GetInstance().GetMissionClearCountAll();
						description = gameStrings.GetString("Product_Description_" + product.ID, (locked.StarCount - count));
					}
				}
				string message = gameStrings.GetString("Store_PurchaseQuestion", product.GetName(), description);
				uiManager.BootCommonDialogYesNo(gameObject, message);
				// Remembered so that OnDialogFinish knows which product the YES answer refers to.
				mRequestProductID = product.ID;
			}

			// The press is used up even when the product is null or the request was refused.
			mIsPressedInFrame = true;
			return true;
		}
		else if (base.OnButtonPressed(iButton))
		{
			mIsPressedInFrame = true;
			return true;
		}

		return false;
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		// Starts true so that a press in the opening frame is ignored until LateUpdate clears it.
		mIsPressedInFrame = true;
		mRequestProductID = null;
		mRestoreRequest = false;
        mCoinCount = 0;
		mResumeMenuName = string.Empty;
        // The resuming menu's name is kept so OnBack can return to it.
        if (iResumeObject != null && iResumeObject.GetComponent<STEZ_Menu>())
        {
            mResumeMenuName = iResumeObject.GetComponent<STEZ_Menu>().name;
        }

		Product[] products = ST_Singleton<Products>.GetInstance().GetProducts();
		// Slots are paired with products by index, and a null slot skips its product.
		for (int i = 0; i < ProductArray.Length; i++)
		{
			if (ProductArray[i] == null) { continue; }
			ProductArray[i].SetUp(products[i]);
		}

		UpdateStatus();
		// Starts fully transparent before the 0.3 second fade-in to alpha 1.
		OnUpdateAlpha(0.0f);

		Hashtable hash = iTween.Hash();
		hash.Add("from",		0.0f);
		hash.Add("to",			1.0f);
		hash.Add("time",		0.3f);
		hash.Add("easetype",	iTween.EaseType.linear);
		hash.Add("onupdate",	"OnUpdateAlpha");
		iTween.ValueTo(gameObject, hash);
	}

	/// <summary>
	/// Does nothing while a purchase dialog is open. base.OnBack runs only if the remembered menu
	/// boots again, so with no remembered name, back just uses up the press.
	/// </summary>
	protected override void OnBack()
	{
		ST_UIManager uiManager = ST_Singleton<ST_UIManager>.GetInstance();
		if (uiManager.IsBootPurchaseDialog()) { return; }

		if (mResumeMenuName != string.Empty && ST_Singleton<ST_UIManager>.GetInstance().BootMenu(mResumeMenuName))
		{
			base.OnBack();
		}

		mIsPressedInFrame = true;
	}

	protected override void Awake()
	{
		base.Awake();

		mIsPressedInFrame = true;
		mRequestProductID = null;
		mRestoreRequest = false;
	}

	protected override void Start()
	{
		base.Start();

		OnUpdateAlpha(0.0f);
	}

	/// <summary>
	/// Runs after the frame's input handling, which makes the store accept input again on the next
	/// frame.
	/// </summary>
	void LateUpdate()
	{
		mIsPressedInFrame = false;
	}

	/// <summary>
	/// Reacts only to the common dialog. A pending restore is checked before a pending purchase,
	/// and each flag is cleared whatever the answer.
	/// </summary>
	protected override void OnDialogFinish(STEZ_Dialog iDialog)
	{
		ST_UIManager.Parameters param = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;

		if (iDialog.name == param.Name_CommonDialog)
		{
			if (mRestoreRequest)
			{
				if (iDialog.GetResult() == STEZ_Dialog.Button.YES)
				{
					ST_Singleton<ST_PurchaseManager>.GetInstance().RestoreTransactions();
				}
				mRestoreRequest = false;
			}
			else if (mRequestProductID != null)
			{
				if (iDialog.GetResult() == STEZ_Dialog.Button.YES)
				{
					Products.RequestPurchase(mRequestProductID);
				}
				mRequestProductID = null;
			}
		}
	}

	/// <summary>
	/// アルファ変更時
	/// </summary>
	private void OnUpdateAlpha(float iAlpha)
	{
		STEZ_Color color = GetComponent<STEZ_Color>();
		color.SetAlpha(iAlpha);
	}
}
