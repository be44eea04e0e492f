/*
 * A marker glides toward a world position with SmoothDamp, using the game's own delta time, and
 * destroys itself once it is within 1 unit. Until SetTarget is called, the target is the zero
 * vector.
 */
using System;
using UnityEngine;

public class TreasureSight : MonoBehaviour
{
    public float SmoothTime;

    private Vector3 mTarget;

    private Vector3 mVelocity;

    public void SetTarget(Vector3 iTarget)
    {
        this.mTarget = iTarget;
    }
    private void Update()
    {
        // The destroy check runs before the move, so a sight that is created already within 1 unit
        // of its target is removed on its first update.
        if ((this.mTarget - this.transform.position).magnitude < 1.0f)
        {
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }

        // Velocity is kept between frames, so the damping state carries over. Speed is capped at
        // 80.
        this.transform.position = Vector3.SmoothDamp(this.transform.position
            , this.mTarget
            , ref this.mVelocity
            , this.SmoothTime
            , 80.0f
            , ST_Singleton<ST_Time>.GetInstance().GetDeltaTime());
    }
}
