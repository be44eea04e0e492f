// Engine internals: builds a prefab asset from its XML form (the prefab XML format: see README / the Resources files):
// <GameObject name tag layer active> with component elements (attributes set fields or settable properties),
// <Transform .../> for the object's own Transform, child <GameObject> elements, [Serializable] fields and
// arrays of them as child elements, engine assets (AudioClip...) as child elements named after the field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		private const BindingFlags kMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
		private static bool sAssembliesLoaded;

		#region Types
		// By name in the game (Assembly-CSharp), the plug-ins (Assembly-CSharp-firstpass) and the engine; "A.B" may name a nested type.
		internal static Type FindType(string iName)
		{
			Type aType;
			if (sTypes.TryGetValue(iName, out aType)) { return aType; }
			if (!sAssembliesLoaded)
			{
				sAssembliesLoaded = true;
				foreach (string aAssembly in new string[] { "Assembly-CSharp", "Assembly-CSharp-firstpass" })
				{
					try { Assembly.Load(aAssembly); } catch (Exception) { }
				}
			}
			List<Assembly> aAssemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			aAssemblies.Sort((iA, iB) => Rank(iA).CompareTo(Rank(iB)));
			foreach (Assembly aAssembly in aAssemblies)
			{
				if (Rank(aAssembly) > 2) { break; }
				foreach (string aName in new string[] { iName, iName.Replace('.', '+'), "UnityEngine." + iName })
				{
					aType = aAssembly.GetType(aName);
					if (aType != null) { sTypes[iName] = aType; return aType; }
				}
			}
			sTypes[iName] = null;
			return null;
		}

		private static int Rank(Assembly iAssembly)
		{
			switch (iAssembly.GetName().Name)
			{
				case "Assembly-CSharp": return 0;
				case "Assembly-CSharp-firstpass": return 1;
				case "UnityEngine": return 2;
				default: return 3;
			}
		}
		#endregion

		#region Build
		internal static GameObject Load(string iFile)
		{
			XDocument aDocument = XDocument.Load(iFile);
			EngineLoop.sAssetBuild++;
			try
			{
				List<KeyValuePair<object, XElement>> aPending = new List<KeyValuePair<object, XElement>>();
				GameObject aRoot = BuildObject(aDocument.Root, null, aPending);
				foreach (KeyValuePair<object, XElement> aEntry in aPending) { Apply(aEntry.Key, aEntry.Value, aRoot); }
				foreach (Component aComponent in aRoot.GetComponentsInChildren<Component>(true))
				{
					if (!Serialization.IsEngineType(aComponent.GetType())) { Serialization.InitDefaults(aComponent, true); }
				}
				return aRoot;
			}
			finally
			{
				EngineLoop.sAssetBuild--;
			}
		}

		private static GameObject BuildObject(XElement iElement, Transform iParent, List<KeyValuePair<object, XElement>> oPending)
		{
			GameObject aObject = new GameObject((string)iElement.Attribute("name") ?? "GameObject");
			if (iElement.Attribute("tag") != null) { aObject.tag = (string)iElement.Attribute("tag"); }
			if (iElement.Attribute("layer") != null) { aObject.layer = int.Parse((string)iElement.Attribute("layer"), CultureInfo.InvariantCulture); }
			if (iElement.Attribute("active") != null) { aObject.mActiveSelf = ParseBool((string)iElement.Attribute("active")); }
			if (iParent != null)
			{
				aObject.transform.mParent = iParent;
				iParent.mChildren.Add(aObject.transform);
			}
			HashSet<Component> aClaimed = new HashSet<Component>();
			foreach (XElement aChild in iElement.Elements())
			{
				string aName = aChild.Name.LocalName;
				if (aName == "GameObject") { BuildObject(aChild, aObject.transform, oPending); continue; }
				if (aName == "Transform") { oPending.Add(new KeyValuePair<object, XElement>(aObject.transform, aChild)); continue; }
				Type aType = FindType(aName);
				if (aType == null || !typeof(Component).IsAssignableFrom(aType))
				{
					Debug.LogWarning("Prefab " + aObject.name + ": no component type " + aName);
					continue;
				}
				// A component that RequireComponent already added is configured rather than added twice.
				Component aComponent = null;
				foreach (Component aExisting in aObject.mComponents)
				{
					if (aExisting.GetType() == aType && !aClaimed.Contains(aExisting)) { aComponent = aExisting; break; }
				}
				if (aComponent == null) { aComponent = aObject.AddComponent(aType); }
				if (aComponent == null) { continue; }
				aClaimed.Add(aComponent);
				oPending.Add(new KeyValuePair<object, XElement>(aComponent, aChild));
			}
			return aObject;
		}

		// Attributes set members; child elements are [Serializable] fields, arrays of them, or engine assets.
		private static void Apply(object iTarget, XElement iElement, GameObject iRoot)
		{
			foreach (XAttribute aAttribute in iElement.Attributes())
			{
				MemberInfo aMember = FindMember(iTarget.GetType(), aAttribute.Name.LocalName);
				if (aMember == null) { Warn(iTarget, "no member " + aAttribute.Name.LocalName); continue; }
				try
				{
					SetMember(iTarget, aMember, Parse(MemberType(aMember), aAttribute.Value, iRoot));
				}
				catch (Exception aException)
				{
					Warn(iTarget, aAttribute.Name.LocalName + "=\"" + aAttribute.Value + "\": " + aException.Message);
				}
			}
			foreach (XElement aChild in iElement.Elements())
			{
				MemberInfo aMember = FindMember(iTarget.GetType(), aChild.Name.LocalName);
				if (aMember == null) { Warn(iTarget, "no member " + aChild.Name.LocalName); continue; }
				Type aType = MemberType(aMember);
				Type aItemType = ItemType(aType);
				if (aItemType != null)
				{
					List<object> aItems = new List<object>();
					foreach (XElement aItem in aChild.Elements()) { aItems.Add(BuildItem(aItemType, aItem, iRoot)); }
					SetMember(iTarget, aMember, MakeCollection(aType, aItems));
				}
				else
				{
					object aValue = typeof(Object).IsAssignableFrom(aType) ? null : GetMember(iTarget, aMember);
					SetMember(iTarget, aMember, BuildItem(aType, aChild, iRoot, aValue));
				}
			}
		}

		private static object BuildItem(Type iType, XElement iElement, GameObject iRoot, object iExisting = null)
		{
			Type aType = iType;
			Type aNamed = FindType(iElement.Name.LocalName);
			if (aNamed != null && aNamed != iType && iType.IsAssignableFrom(aNamed) && !aNamed.IsAbstract) { aType = aNamed; }
			if (IsSimple(aType) && !iElement.HasAttributes && !iElement.HasElements) { return Parse(aType, iElement.Value, iRoot); }
			object aValue = iExisting ?? Serialization.NewInstance(aType);
			Apply(aValue, iElement, iRoot);
			if (Serialization.IsSerializableClass(aType) && !aType.IsValueType) { Serialization.InitDefaults(aValue, true); }
			return aValue;
		}
		#endregion

		#region Members
		private static MemberInfo FindMember(Type iType, string iName)
		{
			foreach (bool aExact in new bool[] { true, false })
			{
				for (Type aType = iType; aType != null; aType = aType.BaseType)
				{
					StringComparison aComparison = aExact ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
					foreach (FieldInfo aField in aType.GetFields(kMembers))
					{
						if (string.Equals(aField.Name, iName, aComparison) && !aField.IsLiteral && !aField.IsInitOnly) { return aField; }
					}
					foreach (PropertyInfo aProperty in aType.GetProperties(kMembers))
					{
						if (string.Equals(aProperty.Name, iName, aComparison) && aProperty.GetSetMethod(true) != null && aProperty.GetIndexParameters().Length == 0) { return aProperty; }
					}
				}
			}
			return null;
		}

		private static Type MemberType(MemberInfo iMember)
		{
			return iMember is FieldInfo ? ((FieldInfo)iMember).FieldType : ((PropertyInfo)iMember).PropertyType;
		}

		private static object GetMember(object iTarget, MemberInfo iMember)
		{
			if (iMember is FieldInfo) { return ((FieldInfo)iMember).GetValue(iTarget); }
			PropertyInfo aProperty = (PropertyInfo)iMember;
			return aProperty.GetGetMethod(true) != null ? aProperty.GetValue(iTarget) : null;
		}

		private static void SetMember(object iTarget, MemberInfo iMember, object iValue)
		{
			if (iMember is FieldInfo) { ((FieldInfo)iMember).SetValue(iTarget, iValue); }
			else { ((PropertyInfo)iMember).SetValue(iTarget, iValue); }
		}

		private static void Warn(object iTarget, string iMessage)
		{
			Debug.LogWarning("Prefab " + iTarget.GetType().Name + ": " + iMessage);
		}
		#endregion

		#region Values
		private static Type ItemType(Type iType)
		{
			if (iType.IsArray) { return iType.GetElementType(); }
			if (iType.IsGenericType && iType.GetGenericTypeDefinition() == typeof(List<>)) { return iType.GetGenericArguments()[0]; }
			return null;
		}

		private static object MakeCollection(Type iType, List<object> iItems)
		{
			Type aItemType = ItemType(iType);
			if (iType.IsArray)
			{
				Array aArray = Array.CreateInstance(aItemType, iItems.Count);
				for (int i = 0; i < iItems.Count; ++i) { aArray.SetValue(iItems[i], i); }
				return aArray;
			}
			IList aList = (IList)Activator.CreateInstance(iType);
			foreach (object aItem in iItems) { aList.Add(aItem); }
			return aList;
		}

		private static bool IsSimple(Type iType)
		{
			return iType.IsPrimitive || iType.IsEnum || iType == typeof(string) || (iType.IsValueType && Serialization.IsEngineType(iType))
				|| typeof(GameObject) == iType || typeof(Component).IsAssignableFrom(iType);
		}

		private static bool ParseBool(string iText)
		{
			string aText = iText.Trim();
			return aText == "1" || string.Equals(aText, "true", StringComparison.OrdinalIgnoreCase);
		}

		private static float[] ParseFloats(string iText)
		{
			string[] aParts = iText.Split(',');
			float[] aResult = new float[aParts.Length];
			for (int i = 0; i < aParts.Length; ++i) { aResult[i] = float.Parse(aParts[i].Trim().TrimEnd('f', 'F'), CultureInfo.InvariantCulture); }
			return aResult;
		}

		internal static object Parse(Type iType, string iText, GameObject iRoot)
		{
			if (iType == typeof(string)) { return iText; }
			if (iType == typeof(bool)) { return ParseBool(iText); }
			if (iType.IsEnum)
			{
				string aText = iText.Trim();
				long aNumber;
				if (long.TryParse(aText, NumberStyles.Integer, CultureInfo.InvariantCulture, out aNumber)) { return Enum.ToObject(iType, aNumber); }
				return Enum.Parse(iType, aText.Replace('|', ','), true);
			}
			if (iType == typeof(char)) { return iText.Length > 0 ? iText[0] : '\0'; }
			if (iType.IsPrimitive) { return Convert.ChangeType(iText.Trim().TrimEnd('f', 'F'), iType, CultureInfo.InvariantCulture); }
			Type aItemType = ItemType(iType);
			if (aItemType != null)
			{
				List<object> aItems = new List<object>();
				if (iText.Trim().Length > 0)
				{
					foreach (string aPart in iText.Split(';')) { aItems.Add(Parse(aItemType, aItemType == typeof(string) ? aPart : aPart.Trim(), iRoot)); }
				}
				return MakeCollection(iType, aItems);
			}
			if (iType == typeof(GameObject) || typeof(Component).IsAssignableFrom(iType))
			{
				string aPath = iText.Trim();
				if (aPath.Length == 0) { return null; }
				Transform aFound = aPath == "." ? iRoot.transform : iRoot.transform.Find(aPath);
				if (aFound == null) { Debug.LogWarning("Prefab " + iRoot.name + ": no object at " + aPath); return null; }
				if (iType == typeof(GameObject)) { return aFound.gameObject; }
				Component aComponent = aFound.gameObject.GetComponent(iType);
				if (aComponent == null) { Debug.LogWarning("Prefab " + iRoot.name + ": no " + iType.Name + " at " + aPath); }
				return aComponent;
			}
			if (iType == typeof(Quaternion))
			{
				float[] aValues = ParseFloats(iText);
				return aValues.Length == 4 ? new Quaternion(aValues[0], aValues[1], aValues[2], aValues[3]) : Quaternion.Euler(aValues[0], aValues[1], aValues[2]);
			}
			if (iType.IsValueType && Serialization.IsEngineType(iType))
			{
				float[] aValues = ParseFloats(iText);
				if (aValues.Length == 1)
				{
					MethodInfo aImplicit = iType.GetMethod("op_Implicit", new Type[] { typeof(int) });
					if (aImplicit != null) { return aImplicit.Invoke(null, new object[] { (int)aValues[0] }); }
				}
				foreach (ConstructorInfo aConstructor in iType.GetConstructors())
				{
					ParameterInfo[] aParameters = aConstructor.GetParameters();
					if (aParameters.Length != aValues.Length) { continue; }
					object[] aArguments = new object[aValues.Length];
					for (int i = 0; i < aValues.Length; ++i) { aArguments[i] = Convert.ChangeType(aValues[i], aParameters[i].ParameterType, CultureInfo.InvariantCulture); }
					return aConstructor.Invoke(aArguments);
				}
				throw new FormatException("cannot read " + iType.Name);
			}
			if (typeof(Object).IsAssignableFrom(iType))
			{
				// An asset given by its Resources path.
				return Resources.Load(iText.Trim(), iType);
			}
			throw new FormatException("cannot read " + iType.Name);
		}
		#endregion
	}
}
