// Stand-in for UnityEngine.RequireComponent: AddComponent adds the named component first.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type iRequiredComponent) { m_Type0 = iRequiredComponent; }
	}
}
