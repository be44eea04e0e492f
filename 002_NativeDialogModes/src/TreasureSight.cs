using System;
using UnityEngine;

public class TreasureSight : MonoBehaviour
{
    public float SmoothTime;

    private Vector3 mTarget;

    public void SetTarget(Vector3 iTarget)
    {
        this.mTarget = iTarget;
    }
    private void Update()
    {
        // The sight destroys itself once it is within 1 unit of the target.
        if ((this.mTarget - this.transform.position).magnitude < 1.0f)
        {
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }

        // Velocity restarts at zero every frame, so the damping state does not carry over between
        // frames. Speed is capped at 80.
        Vector3 lVelocity = Vector3.zero;
        this.transform.position = Vector3.SmoothDamp(this.transform.position
            , this.mTarget
            , ref lVelocity
            , this.SmoothTime
            , 80.0f
            , ST_Singleton<ST_Time>.GetInstance().GetDeltaTime());
    }
}
