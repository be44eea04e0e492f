/*
 * Waits at least one frame and until the UI manager exists, then reparents itself under the
 * manager and sits 300 units along local -z.
 */
using UnityEngine;
using System.Collections;

public class UI_WhiteOut : MonoBehaviour
{
	private IEnumerator Start()
	{
		yield return null;

		while( ST_Singleton<ST_UIManager>.GetInstance() == null ) { yield return null; }

		transform.parent = ST_Singleton<ST_UIManager>.GetInstance().transform;
		this.transform.localPosition = Vector3.back * 300.0f;
	}
}
