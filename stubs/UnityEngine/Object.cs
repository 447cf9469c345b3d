// Stand-in for Unity: Object with Unity's null semantics, GameObject, Component, Behaviour.
// Objects live in one global scene kept by Host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 13 }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		// A destroyed object, and a component made with new and never added to a GameObject, are null.
		static bool IsNull(Object o) { return (object)o == null || o.destroyed || (o is Component c && c.owner == null); }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o == null ? destroyed : ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) Host.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) Host.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Host.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position, rotation); }

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Host.FindAll<T>().ToArray(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		readonly Transform transformValue;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transformValue = new Transform();
			transformValue.owner = this;
			components.Add(transformValue);
			Host.objects.Add(this);
		}

		/// <summary>
		/// Accepts any string, while Unity throws when a tag is set that is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && !destroyed && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy) Host.ActivationChanged(this, !was);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		IEnumerable<Component> Live { get { return components.Where(c => !c.destroyed); } }

		public T GetComponent<T>() { return Live.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return Live.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() { return Live.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return transformValue.Subtree(includeInactive).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transformValue; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() != null) return t.gameObject.GetComponent<T>();
			return default(T);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			c.OnAdded();
			Host.ComponentAdded(c);
			return c;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var b in GetComponents<MonoBehaviour>())
				received |= Host.Send(b, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Matches the whole name only. Unity's Find also takes a path with slashes that walks down
		/// the hierarchy, but here such a path matches only an object whose name is literally that
		/// string.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Host.objects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws a
		/// UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		// Called once when the component joins its GameObject, before any message.
		internal virtual void OnAdded() { }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public Renderer renderer { get { return owner.renderer; } }
		public Collider2D collider2D { get { return owner.collider2D; } }
		public Camera camera { get { return owner.camera; } }
		public Rigidbody2D rigidbody2D { get { return owner.rigidbody2D; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				Host.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && owner.activeInHierarchy; } }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public class ScriptableObject : Object { }
}
