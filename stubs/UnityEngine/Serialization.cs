// Engine internals: Unity's serialization rules, used by Instantiate (copy of a GameObject tree), AddComponent and
// prefab loading (defaults of serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		private const BindingFlags kFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		/// <summary>
		/// Nested [Serializable] classes stop at depth 7 here, while Unity's own serialization
		/// stops at ten levels.
		/// </summary>
		private const int kMaxDepth = 7;

		#region Rules
		internal static bool IsEngineType(Type iType) { return iType.Assembly == typeof(Object).Assembly; }

		private static bool IsSystemType(Type iType)
		{
			string aNamespace = iType.Namespace ?? "";
			return aNamespace == "System" || aNamespace.StartsWith("System.") || aNamespace.StartsWith("Microsoft.");
		}

		// A [Serializable] class or struct of the project's own (not generic, not abstract, not a delegate).
		internal static bool IsSerializableClass(Type iType)
		{
			return !iType.IsPrimitive && !iType.IsEnum && !iType.IsAbstract && !iType.IsGenericType && !IsSystemType(iType)
				&& !typeof(Object).IsAssignableFrom(iType) && !typeof(Delegate).IsAssignableFrom(iType) && !IsEngineType(iType)
				&& iType.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static bool IsSerializableType(Type iType, bool iAllowCollection)
		{
			if (iType == typeof(IntPtr) || iType == typeof(UIntPtr)) { return false; }
			if (iType.IsPrimitive || iType.IsEnum || iType == typeof(string)) { return true; }
			if (typeof(Object).IsAssignableFrom(iType)) { return true; }
			if (iType.IsArray) { return iAllowCollection && iType.GetArrayRank() == 1 && IsSerializableType(iType.GetElementType(), false); }
			if (iType.IsGenericType && iType.GetGenericTypeDefinition() == typeof(List<>))
			{
				return iAllowCollection && IsSerializableType(iType.GetGenericArguments()[0], false);
			}
			if (iType.IsValueType && IsEngineType(iType)) { return true; }
			return IsSerializableClass(iType);
		}

		internal static bool IsSerialized(FieldInfo iField)
		{
			if (iField.IsStatic || iField.IsInitOnly || iField.IsLiteral || iField.IsDefined(typeof(NonSerializedAttribute), false)) { return false; }
			if (!iField.IsPublic && !iField.IsDefined(typeof(SerializeField), false)) { return false; }
			return IsSerializableType(iField.FieldType, true);
		}

		// Serialized fields of the project's own classes, base classes included.
		internal static IEnumerable<FieldInfo> SerializedFields(Type iType)
		{
			for (Type aType = iType; aType != null && !IsEngineType(aType) && !IsSystemType(aType); aType = aType.BaseType)
			{
				foreach (FieldInfo aField in aType.GetFields(kFields))
				{
					if (IsSerialized(aField)) { yield return aField; }
				}
			}
		}

		internal static object NewInstance(Type iType)
		{
			if (iType.IsValueType || iType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(iType, true);
			}
			return RuntimeHelpers.GetUninitializedObject(iType);
		}

		/// <summary>Null serialized arrays/lists become empty, null [Serializable] classes new instances (and null strings "" if asked).</summary>
		internal static void InitDefaults(object iTarget, bool iStrings = false, int iDepth = 0)
		{
			foreach (FieldInfo aField in SerializedFields(iTarget.GetType()))
			{
				Type aType = aField.FieldType;
				object aValue = aField.GetValue(iTarget);
				if (aValue != null)
				{
					if (!aType.IsValueType && IsSerializableClass(aType) && iDepth < kMaxDepth) { InitDefaults(aValue, iStrings, iDepth + 1); }
					continue;
				}
				if (aType.IsArray) { aValue = Array.CreateInstance(aType.GetElementType(), 0); }
				else if (aType.IsGenericType) { aValue = Activator.CreateInstance(aType); }
				else if (aType == typeof(string) && iStrings) { aValue = ""; }
				else if (IsSerializableClass(aType) && iDepth < kMaxDepth)
				{
					aValue = NewInstance(aType);
					InitDefaults(aValue, iStrings, iDepth + 1);
				}
				if (aValue != null) { aField.SetValue(iTarget, aValue); }
			}
		}
		#endregion

		#region Instantiate
		internal static Object Instantiate(Object iOriginal, Vector3? iPosition, Quaternion? iRotation)
		{
			if (iOriginal == null) { throw new ArgumentException("The Object you want to instantiate is null."); }
			GameObject aSource = iOriginal as GameObject;
			if (aSource == null && iOriginal is Component) { aSource = ((Component)iOriginal).gameObject; }
			if (aSource == null)
			{
				Object aCopy = iOriginal.CloneObject();
				aCopy.name = iOriginal.name + "(Clone)";
				if (aCopy is ScriptableObject) { EngineLoop.sScriptableObjects.Add((ScriptableObject)aCopy); }
				return aCopy;
			}

			Dictionary<object, object> aMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> aSources = new List<Component>();
			GameObject aRoot = CloneTree(aSource.transform, aMap, aSources);
			aRoot.name = aSource.name + "(Clone)";
			foreach (Component aComponent in aSources) { CopyComponent(aComponent, (Component)aMap[aComponent], aMap); }

			Transform aTransform = aRoot.transform;
			aTransform.localPosition = iPosition ?? aSource.transform.position;
			aTransform.localRotation = iRotation ?? aSource.transform.rotation;

			if (aRoot.activeInHierarchy)
			{
				List<Component> aComponents = new List<Component>();
				foreach (Component aComponent in aSources) { aComponents.Add((Component)aMap[aComponent]); }
				EngineLoop.Activate(aComponents);
			}
			return (Object)aMap[iOriginal];
		}

		private static GameObject CloneTree(Transform iSource, Dictionary<object, object> oMap, List<Component> oSources)
		{
			GameObject aSource = iSource.gameObject;
			GameObject aCopy = new GameObject(aSource.name);
			aCopy.mActiveSelf = aSource.mActiveSelf;
			aCopy.tag = aSource.tag;
			aCopy.layer = aSource.layer;
			aCopy.hideFlags = aSource.hideFlags;
			Transform aTransform = aCopy.transform;
			aTransform.localPosition = iSource.localPosition;
			aTransform.localRotation = iSource.localRotation;
			aTransform.localScale = iSource.localScale;
			oMap[aSource] = aCopy;
			oMap[iSource] = aTransform;
			foreach (Component aComponent in aSource.mComponents)
			{
				if (aComponent is Transform || aComponent.mDestroyed) { continue; }
				Component aNew = (Component)NewInstance(aComponent.GetType());
				aCopy.Attach(aNew);
				oMap[aComponent] = aNew;
				oSources.Add(aComponent);
			}
			foreach (Transform aChild in iSource.mChildren)
			{
				Transform aChildCopy = CloneTree(aChild, oMap, oSources).transform;
				aChildCopy.mParent = aTransform;
				aTransform.mChildren.Add(aChildCopy);
			}
			return aCopy;
		}

		// Engine components keep all their state; scripts their serialized fields.
		private static void CopyComponent(Component iSource, Component iCopy, Dictionary<object, object> iMap)
		{
			iCopy.hideFlags = iSource.hideFlags;
			if (iSource is Behaviour) { ((Behaviour)iCopy).mBehaviourEnabled = ((Behaviour)iSource).mBehaviourEnabled; }
			if (IsEngineType(iSource.GetType()))
			{
				for (Type aType = iSource.GetType(); aType != typeof(Behaviour) && aType != typeof(Component); aType = aType.BaseType)
				{
					foreach (FieldInfo aField in aType.GetFields(kFields))
					{
						if (aField.IsStatic || aField.IsLiteral) { continue; }
						aField.SetValue(iCopy, CopyValue(aField.GetValue(iSource), true, iMap));
					}
				}
				return;
			}
			foreach (FieldInfo aField in SerializedFields(iSource.GetType()))
			{
				aField.SetValue(iCopy, CopyValue(aField.GetValue(iSource), false, iMap));
			}
			InitDefaults(iCopy);
		}

		// Unity objects inside the copied tree are pointed at their copies; others are kept.
		private static object CopyValue(object iValue, bool iEngine, Dictionary<object, object> iMap)
		{
			if (iValue == null) { return null; }
			object aMapped;
			if (iValue is Object) { return iMap.TryGetValue(iValue, out aMapped) ? aMapped : iValue; }
			Type aType = iValue.GetType();
			if (aType.IsPrimitive || aType.IsEnum || iValue is string || iValue is Delegate || aType.IsPointer) { return iValue; }
			if (aType.IsValueType && IsEngineType(aType)) { return iValue; }
			if (!aType.IsValueType && iMap.TryGetValue(iValue, out aMapped)) { return aMapped; }
			if (aType.IsArray)
			{
				Array aSource = (Array)iValue;
				Array aArray = (Array)aSource.Clone();
				if (!aType.GetElementType().IsPrimitive)
				{
					for (int i = 0; i < aSource.Length; ++i) { aArray.SetValue(CopyValue(aSource.GetValue(i), iEngine, iMap), i); }
				}
				return aArray;
			}
			if (iValue is IList && aType.IsGenericType)
			{
				IList aList = (IList)Activator.CreateInstance(aType);
				foreach (object aItem in (IList)iValue) { aList.Add(CopyValue(aItem, iEngine, iMap)); }
				return aList;
			}
			if (!iEngine)
			{
				object aNew = NewInstance(aType);
				foreach (FieldInfo aField in SerializedFields(aType)) { aField.SetValue(aNew, CopyValue(aField.GetValue(iValue), false, iMap)); }
				return aNew;
			}
			if (iValue is IDictionary && aType.IsGenericType)
			{
				IDictionary aDictionary = (IDictionary)Activator.CreateInstance(aType);
				foreach (DictionaryEntry aEntry in (IDictionary)iValue) { aDictionary[aEntry.Key] = CopyValue(aEntry.Value, true, iMap); }
				return aDictionary;
			}
			if (IsSystemType(aType)) { return iValue; }
			object aCopy = RuntimeHelpers.GetUninitializedObject(aType);
			if (!aType.IsValueType) { iMap[iValue] = aCopy; }
			for (Type aLevel = aType; aLevel != null && aLevel != typeof(object) && aLevel != typeof(ValueType); aLevel = aLevel.BaseType)
			{
				foreach (FieldInfo aField in aLevel.GetFields(kFields))
				{
					if (!aField.IsStatic) { aField.SetValue(aCopy, CopyValue(aField.GetValue(iValue), true, iMap)); }
				}
			}
			return aCopy;
		}
		#endregion
	}
}
