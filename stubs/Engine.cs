// Stand-in for the Unity player loop: the part of the engine that a host program drives. It keeps the scenes and
// their root objects, calls the script messages in Unity's order (Awake and OnEnable on activation, Start before the
// first Update, OnDisable), runs coroutines, and builds scenes through builders the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.Hosting
{
	public static class Engine
	{
		/// <summary>Game time added each frame.</summary>
		public const float FrameStep = 0.05f;

		static readonly List<Scene.Data> s_scenes = new List<Scene.Data>();
		static readonly List<KeyValuePair<string, Action>> s_builders = new List<KeyValuePair<string, Action>>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<CoroutineState> s_coroutines = new List<CoroutineState>();
		static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
		static Scene.Data s_activeScene;
		static Scene.Data s_buildingScene;
		static int s_suspend;
		static int s_pendingLoad = -1;

		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_nextKeys = new HashSet<KeyCode>();

		public static TextWriter log = Console.Out;
		public static string resourcesRoot;
		internal static int frameCount { get; private set; }
		public static bool quitRequested { get; internal set; }

		/// <summary>Clears every object, scene, builder and setting, as a new process would start.</summary>
		public static void Reset(string persistentDataPath, string resources = null)
		{
			s_scenes.Clear();
			s_builders.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_activeScene = null;
			s_buildingScene = null;
			s_suspend = 0;
			s_pendingLoad = -1;
			keysUp.Clear();
			s_nextKeys.Clear();
			frameCount = 0;
			Time.time = 0f;
			quitRequested = false;
			resourcesRoot = resources ?? Path.Combine(AppContext.BaseDirectory, "Resources");
			Application.persistentDataPath = persistentDataPath;
			Directory.CreateDirectory(persistentDataPath);
			Resources.ClearCache();
			PlayerPrefs.Unload();
			SceneManager.ResetEvents();
			Social.ResetUser();
			Purchasing.UnityPurchasing.Reset();
			Advertisements.Advertisement.Reset();
			VoxelBusters.NativePlugins.NPBinding.Reset();
		}

		public static void RegisterScene(string name, Action build)
		{
			s_builders.Add(new KeyValuePair<string, Action>(name, build));
		}

		/// <summary>Asks for the scene at this build index to replace every object at the start of the next frame.</summary>
		public static void LoadScene(int buildIndex)
		{
			s_pendingLoad = buildIndex;
		}

		public static bool isLoadPending { get { return s_pendingLoad >= 0; } }

		/// <summary>A key release seen during the next frame only.</summary>
		public static void PressKey(KeyCode key) { s_nextKeys.Add(key); }

		public static void Frame()
		{
			if (s_pendingLoad >= 0)
			{
				var index = s_pendingLoad;
				s_pendingLoad = -1;
				UnloadAll();
				var scene = Build(index);
				s_activeScene = scene;
				SceneManager.RaiseLoaded(new Scene(scene), LoadSceneMode.Single);
			}
			frameCount++;
			// Game time moves by FrameStep each frame however long the frame really took, unlike
			// Unity, where Time.time follows the real clock.
			Time.time = frameCount * FrameStep;
			keysUp.Clear();
			keysUp.UnionWith(s_nextKeys);
			s_nextKeys.Clear();

			var behaviours = s_behaviours.ToArray();
			foreach (var b in behaviours)
			{
				if (b.m_live && !b.m_started && !b.m_destroyed)
				{
					b.m_started = true;
					Send(b, "Start");
				}
			}
			foreach (var b in behaviours)
			{
				if (b.m_live && b.m_started && !b.m_destroyed)
					Send(b, "Update");
			}
			foreach (var routine in s_coroutines.ToArray())
			{
				if (routine.owner.m_destroyed || !routine.owner.gameObject.activeInHierarchy)
					s_coroutines.Remove(routine);
				else if (routine.IsReady())
					Step(routine);
			}
			keysUp.Clear();
		}

		// ---- scenes and roots

		internal static Scene.Data Build(int index)
		{
			var pair = s_builders[index];
			var scene = new Scene.Data { name = pair.Key, buildIndex = index };
			s_scenes.Add(scene);
			if (s_activeScene == null)
				s_activeScene = scene;
			var previous = s_buildingScene;
			s_buildingScene = scene;
			s_suspend++;
			try
			{
				pair.Value();
			}
			finally
			{
				s_suspend--;
				s_buildingScene = previous;
			}
			foreach (var root in scene.roots.ToArray())
				SyncActivation(root);
			return scene;
		}

		internal static Scene.Data Build(string name)
		{
			var index = s_builders.FindIndex(p => p.Key == name);
			if (index < 0)
				throw new ArgumentException("Scene '" + name + "' is not registered");
			return Build(index);
		}

		internal static Scene.Data activeScene { get { return s_activeScene; } }

		internal static void Merge(Scene.Data source, Scene.Data destination)
		{
			foreach (var root in source.roots)
				root.m_scene = destination;
			destination.roots.AddRange(source.roots);
			source.roots.Clear();
			s_scenes.Remove(source);
		}

		internal static void AddRoot(GameObject go)
		{
			var scene = s_buildingScene ?? s_activeScene;
			if (scene == null)
			{
				scene = new Scene.Data { name = "Untitled" };
				s_scenes.Add(scene);
				s_activeScene = scene;
			}
			go.m_scene = scene;
			scene.roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			if (go.m_scene != null)
				go.m_scene.roots.Remove(go);
			go.m_scene = null;
		}

		public static IEnumerable<GameObject> Roots()
		{
			return s_scenes.SelectMany(s => s.roots).ToArray();
		}

		/// <summary>Every object of every scene, depth first in sibling order, inactive ones included.</summary>
		public static IEnumerable<GameObject> AllObjects()
		{
			foreach (var root in Roots())
			{
				foreach (var go in Walk(root.transform))
					yield return go;
			}
		}

		static IEnumerable<GameObject> Walk(Transform t)
		{
			yield return t.gameObject;
			foreach (var child in t.m_children.ToArray())
			{
				foreach (var go in Walk(child))
					yield return go;
			}
		}

		static void UnloadAll()
		{
			foreach (var root in Roots())
				Destroy(root);
			s_scenes.Clear();
			s_activeScene = null;
			s_coroutines.Clear();
		}

		// ---- lifecycle

		internal static void Register(Behaviour behaviour)
		{
			s_behaviours.Add(behaviour);
		}

		/// <summary>
		/// Brings every behaviour under this object in line with its activation: Awake on first activation, then
		/// OnEnable or OnDisable when being live changes.
		/// </summary>
		internal static void SyncActivation(GameObject go)
		{
			if (s_suspend > 0 || go == null)
				return;
			foreach (var obj in Walk(go.transform).ToArray())
			{
				var active = obj.activeInHierarchy;
				foreach (var component in obj.m_components.ToArray())
				{
					var b = component as Behaviour;
					if (b == null || b.m_destroyed)
						continue;
					if (active && !b.m_awoken)
					{
						b.m_awoken = true;
						Send(b, "Awake");
					}
					var live = active && b.enabled && obj.activeInHierarchy;
					if (live == b.m_live)
						continue;
					b.m_live = live;
					Send(b, live ? "OnEnable" : "OnDisable");
				}
			}
		}

		static void Send(Behaviour b, string message)
		{
			var type = b.GetType();
			if (!s_messages.TryGetValue((type, message), out var method))
			{
				for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				s_messages[(type, message)] = method;
			}
			if (method == null)
				return;
			try
			{
				method.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		// ---- objects

		internal static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			var sourceObject = original is Component c ? c.gameObject : original as GameObject;
			if (sourceObject == null)
				throw new ArgumentException("Only a GameObject or a Component can be instantiated");
			var map = new Dictionary<Object, Object>();
			GameObject clone;
			s_suspend++;
			try
			{
				clone = CloneTree(sourceObject, map);
				clone.name = sourceObject.name + "(Clone)";
				foreach (var pair in map.ToArray())
				{
					if (pair.Key is Component from)
						CopyFields(from, (Component)pair.Value, map);
				}
				if (parent != null)
					clone.transform.SetParent(parent, false);
			}
			finally
			{
				s_suspend--;
			}
			SyncActivation(clone);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name);
			clone.m_activeSelf = source.m_activeSelf;
			clone.tag = source.tag;
			map[source] = clone;
			foreach (var component in source.m_components)
			{
				Component copy;
				if (component is Transform)
					copy = component is RectTransform ? clone.ReplaceTransform() : clone.transform;
				else
					copy = clone.AddComponent(component.GetType());
				map[component] = copy;
			}
			foreach (var child in source.transform.m_children)
				CloneTree(child.gameObject, map).transform.SetParent(clone.transform, false);
			return clone;
		}

		/// <summary>Copies serialized field values; references into the copied tree point at the copies, and
		/// events start with no runtime listeners.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsNotSerialized || field.IsInitOnly)
						continue;
					var value = field.GetValue(from);
					if (value is Events.UnityEventBase)
						continue;
					if (value is Object reference && !ReferenceEquals(reference, null) && map.TryGetValue(reference, out var mapped))
						value = mapped;
					field.SetValue(to, value);
				}
			}
		}

		/// <summary>
		/// Takes effect at once: the object is detached and marked destroyed before the call
		/// returns, whereas Unity's Destroy waits until the end of the current frame. No OnDestroy
		/// message is sent here, unlike Unity.
		/// </summary>
		internal static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_destroyed)
				return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
				{
					go.m_activeSelf = false;
					SyncActivation(go);
				}
				if (go.transform.m_parent != null)
					go.transform.m_parent.m_children.Remove(go.transform);
				else
					RemoveRoot(go);
				foreach (var child in Walk(go.transform).ToArray())
				{
					child.m_destroyed = true;
					foreach (var component in child.m_components)
						Forget(component);
				}
			}
			else if (obj is Component component && !(component is Transform))
			{
				if (component is Behaviour b && b.m_live)
				{
					b.m_live = false;
					Send(b, "OnDisable");
				}
				component.gameObject.m_components.Remove(component);
				Forget(component);
			}
			else
				obj.m_destroyed = true;
		}

		static void Forget(Component component)
		{
			component.m_destroyed = true;
			if (component is Behaviour b)
				s_behaviours.Remove(b);
		}

		// ---- coroutines

		sealed class CoroutineState
		{
			public MonoBehaviour owner;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait;
			public float waitUntil;
			public Coroutine handle;
			public int lastFrame;

			public bool IsReady()
			{
				if (lastFrame >= frameCount)
					return false;
				switch (wait)
				{
					case WaitForSeconds _: return Time.time >= waitUntil;
					case AsyncOperation op: return op.isDone;
					case WWW www: return www.isDone;
					case Coroutine other: return other.done;
					default: return true;
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var state = new CoroutineState { owner = owner, handle = new Coroutine() };
			state.stack.Push(routine);
			s_coroutines.Add(state);
			Step(state);
			return state.handle;
		}

		static void Step(CoroutineState state)
		{
			state.wait = null;
			state.lastFrame = frameCount;
			while (state.stack.Count > 0)
			{
				var top = state.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					state.stack.Clear();
					break;
				}
				if (!more)
				{
					state.stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					state.stack.Push(nested);
					continue;
				}
				state.wait = top.Current;
				if (top.Current is WaitForSeconds seconds)
					state.waitUntil = Time.time + seconds.seconds;
				return;
			}
			state.handle.done = true;
			s_coroutines.Remove(state);
		}

		internal static void Write(string line)
		{
			log.WriteLine(line);
			log.Flush();
		}
	}
}
