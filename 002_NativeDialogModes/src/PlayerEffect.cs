/*
 * Effect prefab component whose Duration seeds the controller's countdown timer.
 */
using UnityEngine;

public class PlayerEffect : MonoBehaviour {

	public float Duration; //消えるまでの時間
};
