using UnityEngine;


/// <summary>
/// モバイル用コントロールエリア
/// </summary>
public class STEZ_Area : MonoBehaviour {


	//======================================================================
	//	public 変数宣言
	//======================================================================
	public OriginTypeX OriginX;	//!< エリアの起点指定(X)
	/// <summary>
	/// Point where the area is anchored on the vertical axis; see GetScreenArea for how each value
	/// places Top.
	/// </summary>
	public OriginTypeY OriginY;	//!< エリアの起点指定(Y)
	public Vector2 Size;		//!< エリアの大きさ


	//======================================================================
	//	public 列挙定義
	//======================================================================
	/// <summary>
	/// エリア起点指定(X)
	/// </summary>
	public enum OriginTypeX {
		LEFT,	//!< 左
		CENTER,	//!< 中央
		RIGHT,	//!< 右
	}

	/// <summary>
	/// エリア起点指定(Y)
	/// </summary>
	public enum OriginTypeY {
		TOP,	//!< 上
		CENTER,	//!< 中央
		BOTTOM,	//!< 下
	}


	//======================================================================
	//	public 構造体宣言
	//======================================================================
	/// <summary>
	/// 実画面エリア構造体
	/// </summary>
	public struct ScreenArea {
		public float Left;		//!< 左
		public float Top;		//!< 上
		public float Right;		//!< 右
		public float Bottom;	//!< 下
	}


	//======================================================================
	//	private メソッド
	//======================================================================
	/// <summary>
	/// エリアの起点を取得
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <returns>エリアの起点</returns>
	private Vector3 GetOrigin() {
		return transform.position;
	}

	/// <summary>
	/// エリア大きさを取得
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <returns>エリアの大きさ</returns>
	private Vector2 GetSize() {
		// Only this object's own localScale is applied, not the parents' scale.
		Vector2 lSize = transform.localScale;
		lSize.x *= Size.x;
		lSize.y *= Size.y;
		return lSize;
	}

	/// <summary>
	/// 起点と大きさからエリアを算出
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iOrigin">起点</param>
	/// <param name="iSize">大きさ</param>
	/// <returns>エリア</returns>
	private ScreenArea GetScreenArea(Vector3 iOrigin, Vector2 iSize) {

		// Fields not set by the switches below stay at 0.
		ScreenArea lArea = new ScreenArea();

		switch (OriginX) {
			// Left edge from the anchor. Example: CENTER with origin x 100 and width 40 gives Left
			// 80 and Right 120.
			case OriginTypeX.LEFT:		lArea.Left = iOrigin.x - iSize.x * 0.0f;	break;
			case OriginTypeX.CENTER:	lArea.Left = iOrigin.x - iSize.x * 0.5f;	break;
			case OriginTypeX.RIGHT:		lArea.Left = iOrigin.x - iSize.x * 1.0f;	break;
		}
		switch (OriginY) {
			// Y grows upward, so Top sits at or above the anchor and Bottom is Top minus height.
			// Example: BOTTOM with origin y 0 and height 30 gives Top 30 and Bottom 0.
			case OriginTypeY.TOP:		lArea.Top = iOrigin.y + iSize.y * 0.0f;		break;
			case OriginTypeY.CENTER:	lArea.Top = iOrigin.y + iSize.y * 0.5f;		break;
			case OriginTypeY.BOTTOM:	lArea.Top = iOrigin.y + iSize.y * 1.0f;		break;
		}
		lArea.Right = lArea.Left + iSize.x;
		lArea.Bottom = lArea.Top - iSize.y;

		return lArea;
	}

	/// <summary>
	/// エリアを取得
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <returns>エリア</returns>
	public ScreenArea GetArea() {
		return GetScreenArea(GetOrigin(), GetSize());
	}

	/// <summary>
	/// 実画面エリアを取得
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <returns>実画面エリア</returns>
	public ScreenArea GetScreenArea() {

		Vector2 lResolution = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters.BasedResolution;

		Vector3 lOrigin = GetOrigin();
		Vector2 lSize = GetSize();

		// Scales from the base resolution to real pixels. Example: base width 640 on a 1280 wide
		// screen doubles the width.
		lSize.x *= (Screen.width / lResolution.x);
		lSize.y *= (Screen.height / lResolution.y);
		
		// UI coordinates have 0 at the screen centre, so shift by half the base resolution before
		// scaling. Example: x 0 with base width 640 on a 1280 screen gives 640.
		lOrigin.x = (lOrigin.x + (lResolution.x * 0.5f)) * (Screen.width / lResolution.x);
		lOrigin.y = (lOrigin.y + (lResolution.y * 0.5f)) * (Screen.height / lResolution.y);

		return GetScreenArea(lOrigin, lSize);
	}

	/// <summary>
	/// 実画面エリア内かを判定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iArea">対象エリア</param>
	/// <param name="iPoint">判定ポイント</param>
	/// <returns>実画面エリア内ならTrue、そうでなければFalse</returns>
	private bool IsScreenArea(ScreenArea iArea, Vector2 iPoint) {

		// Edges are inclusive, so a point exactly on a border counts as inside.
		if (iPoint.x < iArea.Left) {
			return false;
		}
		if (iPoint.x > iArea.Right) {
			return false;
		}
		if (iPoint.y > iArea.Top) {
			return false;
		}
		if (iPoint.y < iArea.Bottom) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// エリア内かを判定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iPoint">判定ポイント</param>
	/// <returns>エリア内ならTrue、そうでなければFalse</returns>
	public bool IsArea(Vector2 iPoint) {
		// Uses the unconverted area, so the point must be in the same space as transform.position,
		// not screen pixels.
		return IsScreenArea(GetArea(), iPoint);
	}

	/// <summary>
	/// 実画面エリア内かを判定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iPoint">判定ポイント</param>
	/// <returns>実画面エリア内ならTrue、そうでなければFalse</returns>
	public bool IsScreenArea(Vector2 iPoint) {
		return IsScreenArea(GetScreenArea(), iPoint);
	}

}
