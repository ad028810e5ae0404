// Stand-in for the Unity engine: the built-in components the scripts use. Their state is kept
// and read back; nothing is rendered, simulated or played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>The camera on the active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.CompareTag("MainCamera"))
					{
						return camera;
					}
				}
				return null;
			}
		}
	}

	public class Light : Behaviour
	{
	}

	public class Material : Object
	{
		public Material(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;

		[SerializeField]
		private Material[] materials = new Material[0];

		/// <summary>Get returns a copy, as in Unity.</summary>
		public Material[] sharedMaterials
		{
			get { return (Material[])materials.Clone(); }
			set { materials = (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public static class RenderSettings
	{
		public static Material skybox;
		public static Color fogColor;
		public static float ambientIntensity = 1f;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
	}

	public class CapsuleCollider : Collider
	{
	}

	public class SphereCollider : Collider
	{
	}

	/// <summary>The host makes one for each contact it delivers.</summary>
	public class Collision
	{
		public readonly Collider collider;

		public Collision(Collider collider) { this.collider = collider; }

		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class AudioSource : Behaviour
	{
		public void Play()
		{
		}
	}

	/// <summary>Keeps its parameters and the current state's name; no clips are played.</summary>
	public class Animator : Behaviour
	{
		public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		private string state = "";

		public bool applyRootMotion;

		public void SetBool(string name, bool value) { bools[name] = value; }

		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

		public void SetFloat(string name, float value) { floats[name] = value; }

		public void Play(string stateName) { state = stateName; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }
	}

	public struct AnimatorStateInfo
	{
		private readonly string stateName;

		public AnimatorStateInfo(string stateName) { this.stateName = stateName; }

		public bool IsName(string name) { return name == stateName; }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color;
	}
}
