/*
 * Eases the Zoom child toward a point mZoomValue units along local forward every frame; SetZoom
 * sets that target and the speed.
 */
using UnityEngine;

public class CameraMotor : MonoBehaviour {
    public Transform Zoom;

    private float mZoomValue;
    private float mZoomSpeed;

    public void SetZoom(float iZoom , float iSpeed) {
        mZoomValue = iZoom;
        mZoomSpeed = iSpeed;
    }

    public float GetZoom() {
        return mZoomValue;
    }

    private void Update() {
        float dt = ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();

        // Speed times delta is the fraction of the remaining gap closed each frame; for example,
        // speed 5 and delta 0.02 close 10%.
        Zoom.localPosition = Vector3.Lerp(Zoom.localPosition, Vector3.forward * mZoomValue, mZoomSpeed * dt);
    }

    private void Start() {
        mZoomValue = 0;
    }
}
