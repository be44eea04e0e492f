/*
 * Draws a four-point status graph. Each frame, every dot rises up to MoveRange along its local y
 * by its status row's fill rate. Each of the four lines is then centred between two neighbouring
 * dots, turned from the x axis to point along them, and stretched to their distance. The last line
 * runs from dot 3 back to dot 0, which closes the shape. StatusDots and Lines need at least four
 * entries, and StatusDots at least as many as StatusUIs.
 */
using UnityEngine;

public class UI_StatusGraph : MonoBehaviour
{
	public Transform[]		StatusDots	= null;
	public Transform[]		Lines		= null;
	public UI_Status[]		StatusUIs	= null;
	public float			MoveRange	= 200.0f;

	void Update()
	{
		for( int i = 0; i < StatusUIs.Length; ++i ) {
			// For example, a rate of 0.5 with MoveRange 200 puts the dot 100 units up.
			StatusDots[i].localPosition = Vector3.up * ( this.MoveRange * StatusUIs[i].GetPointRate01() );
		}

		// Each line sits 3 units along -z from the midpoint of its two dots.
		Lines[0].position		= Vector3.Lerp( StatusDots[0].position, StatusDots[1].position, 0.5f ) + Vector3.back * 3.0f;
		Lines[1].position		= Vector3.Lerp( StatusDots[1].position, StatusDots[2].position, 0.5f ) + Vector3.back * 3.0f;
		Lines[2].position		= Vector3.Lerp( StatusDots[2].position, StatusDots[3].position, 0.5f ) + Vector3.back * 3.0f;
		Lines[3].position		= Vector3.Lerp( StatusDots[3].position, StatusDots[0].position, 0.5f ) + Vector3.back * 3.0f;

		Lines[0].rotation		= Quaternion.FromToRotation( Vector3.right, (StatusDots[1].position - StatusDots[0].position).normalized );
		Lines[1].rotation		= Quaternion.FromToRotation( Vector3.right, (StatusDots[2].position - StatusDots[1].position).normalized );
		Lines[2].rotation		= Quaternion.FromToRotation( Vector3.right, (StatusDots[3].position - StatusDots[2].position).normalized );
		Lines[3].rotation		= Quaternion.FromToRotation( Vector3.right, (StatusDots[0].position - StatusDots[3].position).normalized );

		Lines[0].GetComponent<UIButton>().SetSize( (StatusDots[1].position - StatusDots[0].position).magnitude, 5.0f );
		Lines[1].GetComponent<UIButton>().SetSize( (StatusDots[2].position - StatusDots[1].position).magnitude, 5.0f );
		Lines[2].GetComponent<UIButton>().SetSize( (StatusDots[3].position - StatusDots[2].position).magnitude, 5.0f );
		Lines[3].GetComponent<UIButton>().SetSize( (StatusDots[0].position - StatusDots[3].position).magnitude, 5.0f );
	}
}
