/*
 * Holds a Transform reference for the goal camera.
 */
using UnityEngine;

public class GoalCameraAnimation : MonoBehaviour
{
	public Transform CameraLocator;
}
