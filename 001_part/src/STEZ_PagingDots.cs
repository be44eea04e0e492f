/*
 * Builds a row of switch dots, one per page, spaced DotSpan apart and centered on this transform,
 * and lights the dot for the current page. SetUp replaces any earlier dots, and SetIndex acts only
 * when the index changes.
 */
using UnityEngine;

/// <summary>
/// ドットステータスの表示。
/// </summary>
public class STEZ_PagingDots : MonoBehaviour
{
	//----- params -----

	public string UIName;
	public float DotSpan;

	//----- field -----

	private STEZ_Switch[] mDots;
	private int mIndex;

	//----- method -----

	/// <summary>
	/// 登録。
	/// </summary>
	public void SetUp(int iCount)
	{
		// ドットを削除する。
		if(mDots != null)
		{
			foreach(STEZ_Switch rDot in mDots)
			{
				if(rDot != null)
				{
					Destroy(rDot.gameObject);
				}
			}
		}
		mDots = null;
		mIndex = -1;

		// ドットがない。
		if(iCount == 0)
		{
			return;
		}

		// ドットのオブジェクトを生成する。
		mDots = new STEZ_Switch[iCount];
		ST_UIManager rUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		// Offset of the first dot that centers the row: 3 dots with DotSpan 10 sit at -10, 0 and
		// 10.
		float rCenter = -(DotSpan *(iCount -1) *0.5f);
		for(int i=0; i<iCount; ++i)
		{
			mDots[i] = rUIManager.Create<STEZ_Switch>(UIName, transform);
			mDots[i].transform.localPosition = Vector3.right *(rCenter +DotSpan *i);
		}
		// mIndex becomes 0 while -1 is passed, so SetIndex gets past its equality check and hides
		// every new dot until a valid page is set.
		int tmpIndex = mIndex++;
		SetIndex(tmpIndex);
	}
	/// <summary>
	/// 設定。
	/// </summary>
	/// <param name="iIndex">ページ番号。</param>
	public void SetIndex(int iIndex)
	{
		// ドットがない。
		if(mDots == null)
		{
			return;
		}

		// ページ番号が同じために無視する。
		if(iIndex == mIndex)
		{
			return;
		}

		// ドットの状態を更新する。
		mIndex = iIndex;
		if((mIndex < 0) ||
		   (mIndex >= mDots.Length))
		{
			for(int i=0; i<mDots.Length; ++i)
			{
				mDots[i].gameObject.SetActive(false);
			}
		}
		else
		{
			for(int i=0; i<mDots.Length; ++i)
			{
				mDots[i].gameObject.SetActive(true);
				mDots[i].SetValue(i == mIndex);
			}
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// ドットの情報を初期化する。
		mDots = null;
		mIndex = -1;
	}
}
