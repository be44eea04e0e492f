// Stand-in for the Standard Assets image effect ColorCorrectionCurves: keeps its saturation; no image is drawn.
using UnityEngine;

public class ColorCorrectionCurves : MonoBehaviour
{
	public float saturation = 1.0f;
}
