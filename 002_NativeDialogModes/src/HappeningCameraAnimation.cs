/*
 * Holds a CameraLocator transform assigned in the Inspector.
 */
using UnityEngine;

public class HappeningCameraAnimation : MonoBehaviour
{
    public Transform CameraLocator;
}
