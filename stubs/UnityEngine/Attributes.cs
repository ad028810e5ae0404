// Stand-in for the Unity engine: the attributes and serialization types the scripts use.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();

		void OnAfterDeserialize();
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
