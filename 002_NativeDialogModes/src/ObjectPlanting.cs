/*
 * Snaps the object onto the ground at Start. A ray is cast from RayOffset along GroundNormal back
 * toward the ground against GroundLayer; on a hit the object is placed GroundOffset along the
 * normal, and with no hit it stays where it is.
 */
using UnityEngine;

// -------------------------------------------------
// オブジェクトを地面に植える
// -------------------------------------------------
public class ObjectPlanting : MonoBehaviour
{
	public Vector3	GroundNormal;
	public LayerMask	GroundLayer;
	public float	GroundOffset;
	public float	RayOffset;
	
	// -------------------------------------------------
	// 開始
	// -------------------------------------------------
	void Start()
	{
		Ray			ray = new Ray( transform.position + GroundNormal * RayOffset, -GroundNormal );
		RaycastHit	hit;
		if( Physics.Raycast( ray, out hit, Mathf.Infinity, GroundLayer ) )
		{
			// E.g. normal up, hit at y 0 and offset 0.5 give y 0.5.
			transform.position = hit.point + GroundOffset * GroundNormal;
		}
	}
}
