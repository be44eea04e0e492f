using UnityEngine;

/// <summary>
/// Holds a camera locator for the start camera.
/// </summary>
public class StartCameraAnimation : MonoBehaviour
{
	public Transform CameraLocator;
}
