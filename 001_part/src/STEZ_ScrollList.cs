/*
 * Lays out child items along the scroll axis by giving each one an offset, and shows or hides
 * arrow indicators to match the scroll range. AddItem, RemoveItem and SetRenderArrows all call
 * UpdateItems, and so does any frame in which the scroll value has changed. UpdateItems gives item
 * n the offset GetScroll() + n * (SizeSeconds + SpanSeconds), can recompute the scroll maximum,
 * and then refreshes the arrows. Awake creates mItems, so it must run before any item method.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 *	パネルを縦、または横に並べ、スクロールさせるオブジェクト
 */
public class STEZ_ScrollList : STEZ_Scroll {

	/// <summary>
	/// Visible extent per axis, subtracted from the total content length when the scroll maximum is
	/// computed automatically.
	/// </summary>
	public Vector2		RenderSeconds;
	public Vector2		SizeSeconds;
	/// <summary>
	/// Gap placed between neighbouring items; it is added between items but not after the last one.
	/// </summary>
	public Vector2		SpanSeconds;

	#region インスペクタ上で設定するProperty

	public						bool	AutoCalculateScrollMax = true;	//最大位置は自動計算をするか？

	public						GameObject				ArrowLeft;
	public						GameObject				ArrowRight;
	public						GameObject				ArrowUp;
	public						GameObject				ArrowDown;

	#endregion

	private List<STEZ_ScrollListItem>		mItems;					//配下のアイテム

	private Vector2							mPreviousScroll;		//前回のスクロール値(Update()で使用)
	private bool							mIsRenderArrows;

	/**
	 *	すべてのアイテムを削除する。
	 *
	 *	@param	iIsDestroy	trueならアイテムを開放する。falseならGameObjectを残して削除のみ行う。
	 */
	public void ClearItems(bool iIsDestroy)
	{
		// With false, the items stay as children of this list but are no longer positioned by it.
		if (iIsDestroy) {
			foreach(STEZ_ScrollListItem item in mItems) {
				Destroy(item.gameObject);
			}
		}
		mItems.Clear();
	}
	
	/**
	 *	アイテムを追加する。
	 *
	 *	@param	iItem	追加するアイテムのGameObject。一度追加したアイテムは二度と追加できない。
	 */
	public void AddItem(STEZ_ScrollListItem iItem)
	{
		Vector3 localScale = iItem.transform.localScale;
		// Setting the parent keeps the world transform, which changes localScale, so the item's
		// own local scale is saved first and then restored.
		iItem.transform.parent = transform;
		iItem.transform.localPosition = Vector3.zero;
		iItem.transform.localRotation = Quaternion.identity;
		iItem.transform.localScale = localScale;

		mItems.Add(iItem);

		UpdateItems();
	}

	/**
	 *	アイテムを削除する。削除したアイテムは自動的には解放されない。
	 *
	 *	@param	iItem	削除するアイテムのGameObject。
	 */
	public void RemoveItem(STEZ_ScrollListItem iItem)
	{
		// The item keeps its parent, and nothing happens if it was not in the list.
		mItems.Remove(iItem);
		
		UpdateItems();
	}

	/**
	 *	配下のアイテム数を取得する。
	 *
	 *	@retval	0以上の整数	アイテム数
	 */
	public int GetItemCount()
	{
		return mItems.Count;
	}

	/**
	 *	配下のアイテムの Enumerator を取得する。
	 *
	 *	@retval	Enumerator
	 */
	public IEnumerable<STEZ_ScrollListItem> GetItems()
	{
		return mItems;
	}
	
	/**
	 *	指定したインデックスのアイテム取得する。範囲外の場合の挙動は不明。
	 *
	 *	@retval	指定した順番の STEZ_ScrollListItem
	 */
	public STEZ_ScrollListItem GetItem(int aIndex)
	{
		return mItems[aIndex];
	}

	public void SetRenderArrows(bool iIs)
	{
		// Returns early when the flag is unchanged, so UpdateItems is not run for nothing.
		if (iIs && mIsRenderArrows) return;
		if (!iIs && !mIsRenderArrows) return;

		mIsRenderArrows = iIs;

		UpdateItems();
	}

	protected override void Awake()
	{
		base.Awake();

		mItems				= new List<STEZ_ScrollListItem>();

		mPreviousScroll		= Vector2.zero;

		mIsRenderArrows		= true;
	}

	protected override void Update()
	{
		base.Update();

		UpdateScrollItems();
	}

	protected void UpdateScrollItems()
	{
		//前回と比較して、スクロール値が異なる場合、更新する。
		Vector2 currentScroll = -GetScroll();

		if (currentScroll != mPreviousScroll) {
			UpdateItems();
		}

		mPreviousScroll = currentScroll;
	}
	
	private void UpdateItems()
	{
		Vector2 setScroll = GetScroll();
		Vector2 seconds = SizeSeconds + SpanSeconds;

		foreach (STEZ_ScrollListItem item in mItems) {
			item.OnScroll(setScroll);
			setScroll += seconds;
		}

		if (AutoCalculateScrollMax) {
			// Example: SizeSeconds.y 100, SpanSeconds.y 20, 3 items and RenderSeconds.y 200 give
			// seconds 120, length 360 - 20 = 340, and a maximum of 140. With one item, 100 - 200
			// is clamped to 0.
			Vector2 scrollMax = seconds * GetItemCount() - SpanSeconds;
			scrollMax.x = Mathf.Max(scrollMax.x - RenderSeconds.x, 0);
			scrollMax.y = Mathf.Max(scrollMax.y - RenderSeconds.y, 0);
			SetScrollMax(scrollMax);
		}

		//スクロール値を最新化
		setScroll = -GetScroll();

		// Left and Up show while the negated scroll is above the minimum, Right and Down while it
		// is below the maximum, and unset arrows are skipped.
		if (ArrowLeft != null) {
			SetArrowRendererEnabled(ArrowLeft, setScroll.x > GetScrollMin().x);
		}
		if (ArrowRight != null) {
			SetArrowRendererEnabled(ArrowRight, setScroll.x < GetScrollMax().x);
		}
		if (ArrowUp != null) {
			SetArrowRendererEnabled(ArrowUp, setScroll.y > GetScrollMin().y);
		}
		if (ArrowDown != null) {
			SetArrowRendererEnabled(ArrowDown, setScroll.y < GetScrollMax().y);
		}
	}

	private void SetArrowRendererEnabled(GameObject iArrow, bool iIsRender)
	{
		// An arrow renders only if arrows are enabled overall and its own condition holds; only
		// the Renderers are toggled, and the GameObject stays active.
		bool isRender = mIsRenderArrows && iIsRender;

		Renderer[] renderers = iArrow.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers) {
			renderer.enabled = isRender;
		}
	}
}
