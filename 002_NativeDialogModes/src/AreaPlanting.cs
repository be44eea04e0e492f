/*
 * Each LateUpdate casts a ray along -GroundNomal from a point RayOffset above the object. If the
 * ray hits GroundLayer, the object snaps to the hit point, lifted by GroundOffset along the
 * normal.
 */
using UnityEngine;

//	土に埋もれている床みたいなやつ
public class AreaPlanting : MonoBehaviour 
{
	public Vector3	GroundNomal;		//	地面の垂直方向

	public LayerMask GroundLayer;		//	Rayを出す対象のレイヤー
	public float	GroundOffset;		//	地面から少し持ち上げる量

	public float	RayOffset;			//	ぶつかり判定を起こすのに必要なオフセット

	void LateUpdate()
	{		
		// Starting the ray above the object lets it still hit the surface when the object already
		// sits on or slightly inside the ground. GroundNomal is not normalized here, so both
		// offsets scale with its length.
		Ray tRay = new Ray(transform.position + GroundNomal * RayOffset,-GroundNomal);

		RaycastHit tHit;
		if(Physics.Raycast(tRay,out tHit,float.PositiveInfinity,(int)GroundLayer))
		{
			transform.position = tHit.point + GroundOffset * GroundNomal;
		}
	}
}
