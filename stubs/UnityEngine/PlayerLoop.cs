// Stand-in for Unity (UnityEngine): plain replacement so the game's code runs without the engine; renders nothing.
// The player loop: what Unity's player does each frame. The host (the example, the tests) calls Step.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The frames: Start, Update, then the Destroys of the frame</summary>
	public static class PlayerLoop
	{
		// scene objects and behaviours, in creation order
		internal static readonly List<GameObject> f_scene = new List<GameObject>();
		internal static readonly List<Behaviour> f_behaviours = new List<Behaviour>();
		// destroyed at the end of the frame
		private static readonly List<Object> f_pending = new List<Object>();
		// message methods by type and name (null = none)
		private static readonly Dictionary<(Type, string), MethodInfo> f_messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Set by Application.Quit</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>One frame</summary>
		public static void Step()
		{
			// components added during this frame start next frame
			Behaviour[] frame = f_behaviours.ToArray();
			foreach (Behaviour b in frame) {
				if (!b.f_started && _IsLive(b)) {
					b.f_started = true;
					Send(b, "Start");
				}
			}
			foreach (Behaviour b in frame) {
				if (b.f_started && _IsLive(b)) {
					Send(b, "Update");
				}
			}
			_DestroyPending();
			Input.Clear();
			Time.frameCount++;
		}

		/// <summary>A fresh world: every scene object destroyed at once (OnDestroy called), input cleared, one scene, no quit</summary>
		public static void Reset()
		{
			// an OnDestroy may make new objects: a few rounds at most
			for (int round = 0; round < 10 && f_scene.Count > 0; round++) {
				foreach (GameObject go in f_scene.ToArray()) {
					_DestroyNow(go);
				}
				_DestroyPending();
			}
			f_pending.Clear();
			f_behaviours.Clear();
			Input.Clear();
			SceneManagement.SceneManager.Reset();
			QuitRequested = false;
		}

		internal static void Awake(Component c)
		{
			c.f_awoken = true;
			Send(c, "Awake");
		}

		internal static void DestroyLater(Object obj)
		{
			if (!obj.f_destroyed && !f_pending.Contains(obj)) {
				f_pending.Add(obj);
			}
		}

		/// <summary>Calls the message method (public or private, no parameters) if the type or a base has one</summary>
		internal static void Send(Component c, string message)
		{
			MethodInfo method = _FindMessage(c.GetType(), message);
			if (method == null) {
				return;
			}
			method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		private static MethodInfo _FindMessage(Type type, string message)
		{
			MethodInfo method;
			if (f_messages.TryGetValue((type, message), out method)) {
				return method;
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && method == null; t = t.BaseType) {
				method = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
			}
			f_messages[(type, message)] = method;
			return method;
		}

		private static bool _IsLive(Behaviour b)
		{
			return !b.f_destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		// until none are left: an OnDestroy may destroy more
		private static void _DestroyPending()
		{
			while (f_pending.Count > 0) {
				Object[] list = f_pending.ToArray();
				f_pending.Clear();
				foreach (Object obj in list) {
					_DestroyNow(obj);
				}
			}
		}

		private static void _DestroyNow(Object obj)
		{
			if (obj.f_destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null) {
				// the whole tree is gone before the first OnDestroy
				List<GameObject> tree = new List<GameObject>();
				_Collect(go.transform, tree);
				foreach (GameObject g in tree) {
					g.f_destroyed = true;
					f_scene.Remove(g);
					foreach (Component c in g.f_components) c.f_destroyed = true;
				}
				foreach (GameObject g in tree) {
					foreach (Component c in g.f_components.ToArray()) _SendOnDestroy(c);
				}
				go.transform.SetParent(null);
			}
			else if (component != null) {
				if (component is Transform) {
					return;
				}
				component.f_destroyed = true;
				component.gameObject.f_components.Remove(component);
				_SendOnDestroy(component);
			}
			else {
				obj.f_destroyed = true;
			}
			f_behaviours.RemoveAll(b => b.f_destroyed);
		}

		private static void _Collect(Transform t, List<GameObject> tree)
		{
			tree.Add(t.gameObject);
			foreach (Transform child in t.f_children) {
				_Collect(child, tree);
			}
		}

		private static void _SendOnDestroy(Component c)
		{
			if (c.f_awoken) {
				Send(c, "OnDestroy");
			}
		}
	}
}
