// Stand-in for the Unity engine: the inspector attributes the scripts carry.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type requiredType;

		/// <summary>
		/// This takes one type only; Unity's also has two- and three-type constructors.
		/// </summary>
		public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
