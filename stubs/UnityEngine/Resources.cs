// Stand-in for UnityEngine.Resources: prefabs from <EngineLoop.ResourcesRoot>/<path>.xml, built once as assets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static Dictionary<string, GameObject> sCache = new Dictionary<string, GameObject>();

		internal static void Reset()
		{
			foreach (GameObject aAsset in sCache.Values)
			{
				if (aAsset != null) { EngineLoop.DestroyNow(aAsset); }
			}
			sCache.Clear();
		}

		public static T Load<T>(string iPath) where T : Object { return Load(iPath, typeof(T)) as T; }

		public static Object Load(string iPath, Type iType)
		{
			GameObject aAsset;
			if (!sCache.TryGetValue(iPath, out aAsset))
			{
				string aRoot = EngineLoop.ResourcesRoot;
				string aFile = aRoot != null ? Path.Combine(aRoot, iPath + ".xml") : null;
				aAsset = aFile != null && File.Exists(aFile) ? PrefabLoader.Load(aFile) : null;
				sCache[iPath] = aAsset;
			}
			if (aAsset == null) { return null; }
			if (iType == null || iType.IsAssignableFrom(typeof(GameObject))) { return aAsset; }
			if (typeof(Component).IsAssignableFrom(iType)) { return aAsset.GetComponent(iType); }
			// Only prefabs load here, and other asset types give null, while Unity also loads
			// textures, text and other assets.
			return null;
		}

		/// <summary>
		/// Unloads nothing, unlike Unity.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(Time.frameCount); }
	}
}
