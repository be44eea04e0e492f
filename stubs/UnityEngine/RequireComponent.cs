// Stand-in for UnityEngine.RequireComponent: AddComponent adds the named components first.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type iRequiredComponent) { m_Type0 = iRequiredComponent; }
		public RequireComponent(Type iRequiredComponent, Type iRequiredComponent2) : this(iRequiredComponent) { m_Type1 = iRequiredComponent2; }
		public RequireComponent(Type iRequiredComponent, Type iRequiredComponent2, Type iRequiredComponent3) : this(iRequiredComponent, iRequiredComponent2) { m_Type2 = iRequiredComponent3; }
	}
}
