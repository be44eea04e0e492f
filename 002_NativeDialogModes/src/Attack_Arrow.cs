/*
 * Arrow fired by a Gimmick_ArrowLauncher. SetUp must come first, because Launch and Update read
 * the move range and speed from the launcher. Launch records the start point and a target
 * MoveRange ahead along forward. Update then interpolates along elapsed time × speed / range: with
 * range 10 and speed 5, the arrow reaches the target after 2 seconds and is hidden once it is
 * within 0.1 of it. A hit forwards the collider to the launcher and hides the arrow, and Reload
 * resets its local pose and shows it again.
 */
using UnityEngine;

//	獣道の矢
public class Attack_Arrow : MonoBehaviour
{
	private Gimmick_ArrowLauncher mBase;

	//	移動処理用
	private bool mIsLaunched;
	private Vector3 mOriginPosition;
	private Vector3 mTargetPosition;
	private float mSeconds;

	//	矢をセットアップ
	public void SetUp(Gimmick_ArrowLauncher iBase)
	{
		mBase = iBase;
	}

	//	移動終了しているか
	public bool IsFinish()
	{
		return !mIsLaunched;
	}

	//	発射
	public void Launch()
	{
		mOriginPosition = transform.position;
		mTargetPosition = transform.position + transform.forward * mBase.GetMoveRange();

		mSeconds = 0.0f;
		mIsLaunched = true;
	}

	//	位置をリセット
	public void Reload()
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		// Reload re-enables the collider and renderers that were turned off by a finish or a hit.
		SetEnabled(true);

		mOriginPosition = transform.position;
		mTargetPosition = mOriginPosition;

		mSeconds = 0.0f;
		mIsLaunched = false;
	}

	//	有効化
	public void SetEnabled(bool iEnabled)
	{
		collider.enabled = iEnabled;

		Renderer[] tRenderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer tRenderer in tRenderers)
		{
			tRenderer.enabled = iEnabled;
		}
	}

	//	更新
	void Update()
	{
		//	移動終了時をチェック
		if(!mIsLaunched)
		{
			return;
		}
		// Checking the distance before moving means the frame that lands on the target is drawn,
		// and the arrow is hidden on the following frame.
		if( (mTargetPosition - transform.position).magnitude <= 0.1f)
		{
			mSeconds = 0.0f;
			mIsLaunched = false;
			SetEnabled(false);
		}
		else
		{
			transform.position = Vector3.Lerp(mOriginPosition,mTargetPosition,Mathf.Clamp01(mSeconds * mBase.GetSpeed() / mBase.GetMoveRange()));
		}

		// Time comes from ST_Time rather than Time.deltaTime, so flight follows the game's own
		// clock.
		mSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
	}

	//	衝突したとき
	void OnTriggerEnter(Collider iCollider)
	{
		if( mBase == null )
		{
			return;
		}
		mBase.OnHit(iCollider);
		// Disabling the collider keeps a hit arrow from triggering again until Reload.
		SetEnabled(false);
		mIsLaunched = false;
	}
}
