// Stand-in for EZ GUI's EZAnimator: the hidden object that drives running transitions each frame,
// whether or not their panels are active.
using System.Collections.Generic;
using UnityEngine;

public class EZAnimator : MonoBehaviour
{
	private static EZAnimator sInstance;

	private List<EZTransition> mTransitions = new List<EZTransition>();

	internal static void Add(EZTransition iTransition)
	{
		if(sInstance == null)
		{
			GameObject aObject = new GameObject("EZAnimator");
			DontDestroyOnLoad(aObject);
			sInstance = aObject.AddComponent<EZAnimator>();
		}
		if(!sInstance.mTransitions.Contains(iTransition))
		{
			sInstance.mTransitions.Add(iTransition);
		}
	}

	private void Update()
	{
		foreach(EZTransition aTransition in mTransitions.ToArray())
		{
			if(!aTransition.Step())
			{
				mTransitions.Remove(aTransition);
			}
		}
	}
}
