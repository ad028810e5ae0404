// Stand-in for the Unity engine: objects, game objects, components and the transform hierarchy.
// No rendering or physics; Engine.cs runs the messages and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model, in which each GameObject owns a component list whose first
	/// entry is its Transform, and the GameObject constructor registers each object in
	/// Engine.objects. The == operator treats destroyed objects as null. Changing activity, adding
	/// components, re-parenting and toggling enabled all call Engine.Refresh.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		private string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>A destroyed object compares equal to null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Clones the whole tree; references to objects inside it point at their clones. Awake and
		/// OnEnable run here, Start on the next frame.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
			Dictionary<Object, Object> clones = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = Engine.CloneTree(source, null, clones);
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in clones)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					Engine.CopyFields(pair.Key, pair.Value, clones);
				}
			}
			clone.prefab = false;
			Engine.Refresh(clone);
			return (T)clones[original];
		}

		/// <summary>Inside a frame the object goes at the frame's end; between frames, at once.</summary>
		public static void Destroy(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			if (Engine.inFrame)
			{
				Engine.pendingDestroys.Add(obj);
			}
			else
			{
				// Unity's Destroy always waits until after the current update loop, and never
				// removes the object at once as this branch does.
				Engine.DestroyNow(obj);
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		/// <summary>Components of active objects in the scene; prefabs are not found.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.objects.Where(o => !o.destroyed && o.InScene && o.activeInHierarchy)
				.SelectMany(o => o.components).OfType<T>().ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		internal bool active = true;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			Transform t = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			t.owner = this;
			components.Add(t);
			Engine.objects.Add(this);
			foreach (Type type in types.Where(type => !typeof(Transform).IsAssignableFrom(type)))
			{
				AddComponent(type);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool InScene
		{
			get { return transform.parent == null ? !prefab : transform.parent.gameObject.InScene; }
		}

		public void SetActive(bool value)
		{
			if (active != value)
			{
				active = value;
				Engine.Refresh(this);
			}
		}

		public bool CompareTag(string otherTag) { return tag == otherTag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.owner = this;
			components.Add(component);
			Engine.Refresh(this);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		/// <summary>The object itself first, then its children, depth first.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			// Inactive children and their components are included, whereas Unity's default call
			// skips inactive objects.
			return components.OfType<T>()
				.Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		/// <summary>Calls the named method, public or private, on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				Engine.Call(behaviour, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		public override string name { get { return owner.name; } set { owner.name = value; } }

		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public bool CompareTag(string otherTag) { return owner.CompareTag(otherTag); }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField]
		private bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set { enabledValue = value; Engine.Refresh(owner); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, on;

		/// <summary>Runs the routine at once up to its first yield; the frames run the rest.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(coroutine);
			Engine.Step(coroutine);
			return coroutine;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int yieldFrame;
		internal double resumeTime;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate
	{
	}

	/// <summary>World position is the parent's position plus localPosition; rotation is kept as set.</summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		public Vector3 position
		{
			// Parent rotation and scale are ignored here, while Unity rotates and scales the
			// offset by them.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
				Engine.Refresh(owner);
			}
		}

		/// <summary>
		/// Only direct children match, by exact name; Unity's Find also follows slash-separated
		/// paths.
		/// </summary>
		public Transform Find(string childName) { return children.FirstOrDefault(c => c.name == childName); }

		public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }
	}

	public class RectTransform : Transform
	{
	}
}
