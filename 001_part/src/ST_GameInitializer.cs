/*
 * Abstract MonoBehaviour whose subclasses supply a single parameterless Initialize step.
 */
using UnityEngine;

public abstract class ST_GameInitializer : MonoBehaviour
{
	public abstract void Initialize ();
}
