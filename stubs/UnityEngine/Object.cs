// Stand-in for Unity (UnityEngine): plain replacement so the game's code runs without the engine; renders nothing.
// The object model: Object, Component, Behaviour, MonoBehaviour, GameObject, Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of everything the engine owns: a name, Destroy and Instantiate</summary>
	public class Object
	{
		private string f_name;

		// really destroyed (set at the end of the frame)
		internal bool f_destroyed;

		/// <summary>A component's name is its GameObject's name, as in Unity</summary>
		public string name
		{
			get { Component c = this as Component; return (c != null && c.gameObject != null) ? c.gameObject.name : f_name; }
			set { Component c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else f_name = value; }
		}

		/// <summary>Destroyed at the end of the frame (a GameObject with its children; OnDestroy on each component)</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null) {
				PlayerLoop.DestroyLater(obj);
			}
		}

		/// <summary>A new scene tree built from the view a GameObject was loaded from, its components awoken</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject go = original as GameObject;
			if (go == null || go.f_view == null) {
				throw new NotSupportedException("stand-in: only GameObjects loaded from a view can be instantiated");
			}
			return Resources.Build(go.f_view, go.name + "(Clone)", true) as T;
		}

		/// <summary>Components (or GameObjects) of type T on active scene objects, in creation order (the example host uses it)</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in PlayerLoop.f_scene) {
				if (!go.activeInHierarchy) continue;
				if (go is T) found.Add(go as T);
				foreach (Component c in go.f_components) {
					if (c is T) found.Add(c as T);
				}
			}
			return found.ToArray();
		}
	}

	/// <summary>A part of a GameObject</summary>
	public class Component : Object
	{
		// player loop state
		internal bool f_awoken;
		internal bool f_started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
	}

	/// <summary>A component that can be switched off (no Start/Update while disabled)</summary>
	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	/// <summary>An object of the scene (or of an asset loaded from a view: not in the scene)</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> f_components = new List<Component>();
		internal readonly bool f_inScene;
		// the view it was built from (roots of views only)
		internal Resources.ViewNode f_view;
		private bool f_activeSelf = true;

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) : this(name, true) {}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			f_inScene = inScene;
			transform = new Transform();
			transform.gameObject = this;
			f_components.Add(transform);
			if (inScene) {
				PlayerLoop.f_scene.Add(this);
			}
		}

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return f_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return f_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			f_activeSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds the component; Awake runs at once (scene objects only)</summary>
		public Component AddComponent(Type type)
		{
			Component c = AddComponentQuietly(type);
			if (f_inScene) {
				PlayerLoop.Awake(c);
			}
			return c;
		}

		// adds without Awake (views awake their components once the tree is built)
		internal Component AddComponentQuietly(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform)) {
				throw new ArgumentException("stand-in: cannot add component " + type);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			f_components.Add(c);
			if (f_inScene && c is Behaviour) {
				PlayerLoop.f_behaviours.Add((Behaviour)c);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in f_components) {
				if (c is T) return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in f_components) {
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in f_components) {
				if (c is T) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		/// <summary>The first active scene object of that name, any depth</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in PlayerLoop.f_scene) {
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		/// <summary>Every active scene object with that tag</summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in PlayerLoop.f_scene) {
				if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			}
			return found.ToArray();
		}
	}

	/// <summary>Position and place in the hierarchy</summary>
	public class Transform : Component
	{
		private Transform f_parent;
		internal readonly List<Transform> f_children = new List<Transform>();

		internal Transform() {}

		public Vector3 localPosition { get; set; }
		public Transform parent { get { return f_parent; } }
		public int childCount { get { return f_children.Count; } }

		/// <summary>null = root</summary>
		public void SetParent(Transform parent)
		{
			if (f_parent != null) {
				f_parent.f_children.Remove(this);
			}
			f_parent = parent;
			if (parent != null) {
				parent.f_children.Add(this);
			}
		}

		public Transform GetChild(int index)
		{
			return f_children[index];
		}

		/// <summary>A direct child by name (inactive ones too)</summary>
		public Transform Find(string name)
		{
			foreach (Transform child in f_children) {
				if (child.gameObject.name == name) return child;
			}
			return null;
		}
	}
}
