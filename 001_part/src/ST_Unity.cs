using UnityEngine;
using System;

/// <summary>
/// Unity helpers shared by the framework and the game.
/// </summary>
public static class ST_Unity
{
	/// <summary>
	/// Builds a mask from layer indices given as enum values or ints, e.g. (Layer.WALL, Layer.GUIDE).
	/// </summary>
	public static LayerMask GetLayerMask(params object[] iLayers)
	{
		int aMask = 0;
		foreach (object aLayer in iLayers)
		{
			aMask |= 1 << Convert.ToInt32(aLayer);
		}
		return aMask;
	}

	/// <summary>
	/// The component of the first object with the tag; null when no object has it.
	/// </summary>
	public static T_TYPE FindWithTag<T_TYPE>(string iTag) where T_TYPE : Component
	{
		GameObject aObject = GameObject.FindWithTag(iTag);
		return (aObject != null) ? aObject.GetComponent<T_TYPE>() : null;
	}

	/// <summary>
	/// Clones a GameObject or Component and parents the clone, keeping its world position.
	/// </summary>
	public static T_TYPE Instantiate<T_TYPE>(T_TYPE iResource, Transform iParent) where T_TYPE : UnityEngine.Object
	{
		T_TYPE aObject = UnityEngine.Object.Instantiate(iResource) as T_TYPE;
		GetTransform(aObject).parent = iParent;
		return aObject;
	}

	public static T_TYPE Instantiate<T_TYPE>(T_TYPE iResource, Transform iParent, Vector3 iPosition, Quaternion iRotation) where T_TYPE : UnityEngine.Object
	{
		T_TYPE aObject = UnityEngine.Object.Instantiate(iResource, iPosition, iRotation) as T_TYPE;
		GetTransform(aObject).parent = iParent;
		return aObject;
	}

	public static void DestroyChildren(Transform iParent)
	{
		foreach (Transform aChild in iParent)
		{
			UnityEngine.Object.Destroy(aChild.gameObject);
		}
	}

	/// <summary>
	/// Destroys the component's object, if any, and clears the reference.
	/// </summary>
	public static void DestroyGameObject<T_TYPE>(ref T_TYPE ioComponent) where T_TYPE : Component
	{
		if (ioComponent != null)
		{
			UnityEngine.Object.Destroy(ioComponent.gameObject);
		}
		ioComponent = null;
	}

	private static Transform GetTransform(UnityEngine.Object iObject)
	{
		GameObject aObject = iObject as GameObject;
		return (aObject != null) ? aObject.transform : ((Component)iObject).transform;
	}
}
