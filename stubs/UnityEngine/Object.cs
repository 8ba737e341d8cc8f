// Stand-in for Unity's engine (UnityEngine): objects, components and transforms of the one open scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objName;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return id; }

		static bool Dead(Object o) { return o is null || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name; }

		/// <summary>
		/// This stub casts the original to GameObject, so passing a component throws, and it
		/// ignores the rotation; Unity accepts a component, cloning its whole object, and applies
		/// the rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Clone(null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			Host.WakeTree(copy);
			return copy;
		}

		public static void Destroy(Object obj) { Host.destroyQueue.Add(obj); }

		public static Object[] FindObjectsOfType(Type type)
		{
			return Host.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).Where(type.IsInstanceOfType).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			components.Add(new Transform { go = this });
			if (inScene)
				Host.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }
		public bool CompareTag(string value) { return tag == value; }

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			List<Component> live = Tree().Where(go => go.activeInHierarchy).SelectMany(go => go.components).ToList();
			active = value;
			if (was && !activeInHierarchy)
				Host.Disable(live);
			else if (!was && activeInHierarchy)
				Host.WakeTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(need.type) is null)
					AddComponent(need.type);
			var c = (Component)Activator.CreateInstance(type);
			c.go = this;
			if (c is Transform)
			{
				((Transform)c).local = transform.local;
				components[0] = c;
			}
			else
				components.Add(c);
			if (Host.objects.Contains(this))
				Host.Wake(c);
			return c;
		}

		internal Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		internal IEnumerable<GameObject> Tree()
		{
			return new[] { this }.Concat(transform.kids.ToList().SelectMany(k => k.gameObject.Tree()));
		}

		internal GameObject Clone(Transform parent)
		{
			var copy = new GameObject(name) { tag = tag, layer = layer, active = active };
			copy.transform.local = transform.local;
			copy.transform.localScale = transform.localScale;
			copy.transform.eulerAngles = transform.eulerAngles;
			if (parent)
			{
				copy.transform.p = parent;
				parent.kids.Add(copy.transform);
			}
			foreach (Component c in components.Skip(1))
				copy.components.Add(c.Copy(copy));
			foreach (Transform kid in transform.kids)
				kid.gameObject.Clone(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public bool CompareTag(string tag) { return go.CompareTag(tag); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return go.components.OfType<T>().ToArray(); }
		/// <summary>
		/// Inactive objects in the tree are searched too, unlike Unity, whose
		/// GetComponentInChildren skips inactive children by default.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			return go.Tree().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		// Instantiate copies the engine's own components whole and a script's public fields only.
		internal Component Copy(GameObject owner)
		{
			var c = (Component)Activator.CreateInstance(GetType());
			for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || t.Namespace == "UnityEngine")
						f.SetValue(c, f.GetValue(this));
			c.go = owner;
			c.Cloned();
			return c;
		}

		internal virtual void Cloned() { }
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value)
					return;
				on = value;
				if (awoken && gameObject.activeInHierarchy)
					Host.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component, IEnumerable
	{
		internal Transform p;
		internal readonly List<Transform> kids = new List<Transform>();
		internal Vector3 local;

		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		/// <summary>
		/// World position here is the parent's position plus the local offset; unlike Unity, parent
		/// rotation and scale are not applied, and eulerAngles and localScale move nothing.
		/// </summary>
		public Vector3 position
		{
			get { return p is null ? local : p.position + local; }
			set { local = p is null ? value : value - p.position; }
		}

		public Transform parent
		{
			get { return p; }
			set
			{
				Vector3 world = position;
				if (p is not null)
					p.kids.Remove(this);
				p = value;
				if (value is not null)
					value.kids.Add(this);
				position = world;
			}
		}

		/// <summary>
		/// Only a direct child with exactly this name is found, while Unity also follows a
		/// slash-separated path.
		/// </summary>
		public Transform FindChild(string name) { return kids.FirstOrDefault(k => k.name == name); }
		public IEnumerator GetEnumerator() { return kids.ToList().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class ExecuteInEditMode : Attribute { }
	public class HideInInspector : Attribute { }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
