using UnityEngine;

public class SinMovement_QR2 : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
    {
        // Swings x between -5 and 5 every 4π (about 12.6) seconds.
        this.transform.position = new Vector3( Mathf.Sin( Time.time * 0.5f ) * 5.0f, 0.0f, 0.0f );
	}
}
