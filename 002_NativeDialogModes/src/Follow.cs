/*
 * Eases this object's position toward a target transform. When the target has a non-kinematic
 * rigidbody, FixedUpdate moves it using the fixed delta time; otherwise LateUpdate moves it using
 * the frame delta. The two guards are opposites, so exactly one path moves the object for any
 * given target. SetUp can also snap to the target at once.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    #region メンバ変数

    Transform mTarget;
    float     mSpeed;

    #endregion

    #region パブリック

    public void SetUp(Transform iTarget, float iSpeed, bool iForce)
    {
        mTarget  = iTarget;

        SetSpeed(iSpeed);

        if (iForce == true)
        {
            // With iForce, the follower jumps straight to the target instead of easing in over
            // several frames.
            this.transform.position = mTarget.position;
        }
    }

    public void SetSpeed(float iSpeed)
    {
        mSpeed = iSpeed;
    }

    #endregion

    #region イベント

    /*
     *  @brief  更新後処理
     *  @param  なし
     *  @retval なし
     */
    void LateUpdate()
    {
        if (mTarget == null)
        {
            return;
        }
        if (mTarget.rigidbody && mTarget.rigidbody.isKinematic == false)
        {
            // 物理演算を行っている場合は、 FixedUpdate にて距離計算する
            return;
        }

        // 毎フレームターゲットとの距離を更新
        Vector3 aPosition = this.transform.position;
        // The lerp fraction is speed times delta: speed 5 at a 0.02 s frame moves 10% of the
        // remaining gap, so the follower slows as it closes in.
        aPosition = Vector3.Lerp(aPosition, mTarget.position, mSpeed * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime());
        this.transform.position = aPosition;
    }

    /*
     *  @brief  更新（固定）
     *  @param  なし
     *  @retval なし
     */
    void FixedUpdate()
    {
        if (mTarget == null)
        {
            return;
        }
        if (mTarget.rigidbody == null || mTarget.rigidbody.isKinematic == true)
        {
            // 物理演算を行っていない場合は、 LateUpdate にて距離計算する
            return;
        }

        // プレイヤーと距離調整
        Vector3 aPosition = this.transform.position;
        // Same easing as LateUpdate, but stepped with the fixed delta so it stays in step with the
        // target's physics movement.
        aPosition = Vector3.Lerp(aPosition, mTarget.position, mSpeed * ST_Singleton<ST_Time>.GetInstance().GetFixedDeltaTime());
        this.transform.position = aPosition;
    }

    #endregion
}
