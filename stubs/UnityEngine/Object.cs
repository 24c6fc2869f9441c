// Stand-in for the Unity engine, not the engine itself: objects, components and the messages that
// the scripts rely on, run in plain .NET so that the scripts can run outside Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Alive(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object x, Object y)
		{
			return Alive(x) || Alive(y) ? ReferenceEquals(x, y) : true;
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			// Only a GameObject is queued here; a component passed in is ignored, whereas Unity
			// removes that component from its object.
			if (obj is GameObject)
				Engine.destroys[(GameObject)obj] = Time.time + t;
		}

		public static Object Instantiate(Object original)
		{
			// The cast makes a component passed as original throw here, whereas Unity clones that
			// component's whole object and returns the copied component.
			Transform source = ((GameObject)original).transform;
			return Instantiate(original, source.position, source.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = Copy((GameObject)original, null, map);
			// Every instance field of each copied component, public or private, is carried over,
			// whereas Unity copies only serialized fields and leaves the rest at their defaults.
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
						foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							field.SetValue(pair.Value, Map(field.GetValue(pair.Key), map));
			clone.name = original.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			if (clone.activeSelf)
				clone.Activate(true);
			return clone;
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.active = source.active;
			copy.transform.parentTransform = parent;
			if (parent != null)
				parent.children.Add(copy.transform);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.rotation = source.transform.rotation;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component component in source.components)
				if (!(component is Transform))
				{
					Component added = (Component)Activator.CreateInstance(component.GetType());
					added.gameObject = copy;
					copy.components.Add(added);
					map[component] = added;
				}
			foreach (Transform child in source.transform.children)
				Copy(child.gameObject, copy.transform, map);
			return copy;
		}

		// A reference into the original hierarchy points into the clone's; arrays and animation
		// states are copied, as Unity copies serialized data.
		static object Map(object value, Dictionary<Object, Object> map)
		{
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null) && map.ContainsKey(obj))
				return map[obj];
			AnimationState state = value as AnimationState;
			if (state != null)
				return new AnimationState { length = state.length, speed = state.speed };
			Array array = value as Array;
			if (array == null)
				return value;
			array = (Array)array.Clone();
			for (int i = 0; i < array.Length; i++)
				array.SetValue(Map(array.GetValue(i), map), i);
			return array;
		}
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity throws when a tag that is not
		/// defined is assigned.
		/// </summary>
		public string tag = "Untagged";
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			all.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (activeInHierarchy != was)
				Activate(!was);
		}

		// Sends Awake (once) and OnEnable, or OnDisable, to the object and its active children.
		internal void Activate(bool on)
		{
			foreach (Component component in components.ToArray())
				component.Switch(on);
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.active)
					child.gameObject.Activate(on);
		}

		internal void Remove()
		{
			if (activeInHierarchy)
				foreach (Component component in components.ToArray())
					component.Switch(false);
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.Remove();
			if (transform.parent != null)
				transform.parent.children.Remove(transform);
			destroyed = true;
			foreach (Component component in components)
				component.destroyed = true;
			all.Remove(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(require.type) == null)
					AddComponent(require.type);
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (activeInHierarchy)
				component.Switch(true);
			return component;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
				if (type.IsInstanceOfType(component))
					return component;
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(list);
			return list.ToArray();
		}

		void Collect<T>(List<T> list)
		{
			if (!activeInHierarchy)
				return;
			foreach (Component component in components)
				if (component is T)
					list.Add((T)(object)component);
			foreach (Transform child in transform.children)
				child.gameObject.Collect(list);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SendMessage(string methodName, object value)
		{
			if (activeInHierarchy)
				foreach (Component component in components.ToArray())
					Engine.Send(component, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;

		public Transform transform { get { return gameObject.transform; } }

		internal bool isEnabled { get { return !(this is Behaviour) || ((Behaviour)this).enabled; } }

		internal void Switch(bool on)
		{
			if (on && !awoken)
			{
				awoken = true;
				Engine.Send(this, "Awake", null);
			}
			if (isEnabled)
				Engine.Send(this, on ? "OnEnable" : "OnDisable", null);
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>();
		}

		public bool CompareTag(string tag)
		{
			return gameObject.CompareTag(tag);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs to the first yield now; the rest runs in later frames.
		public void StartCoroutine(IEnumerator routine)
		{
			// Returns nothing here, whereas Unity's StartCoroutine returns a Coroutine handle.
			Engine.Resume(this, routine);
		}

		public void StopAllCoroutines()
		{
			Engine.Stop(this);
		}
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			// Only the parent's position is added, so a parent's rotation never turns a child's
			// offset, unlike Unity.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		// Keeps the world position, as Unity does.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				bool was = gameObject.activeInHierarchy;
				Vector3 world = position;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = world;
				if (gameObject.activeInHierarchy != was)
					gameObject.Activate(!was);
			}
		}

		public void Rotate(Vector3 axis, float angle)
		{
			rotation = rotation * Quaternion.AngleAxis(angle, axis);
		}
	}
}
