// Stand-in for the Unity engine's player loop: the life cycle of behaviours, frame steps and scene
// loads. The host registers the builder that creates what a scene holds, and steps the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Action> posted = new List<Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int building;
		static string pendingScene;

		/// <summary>Creates what the named scene holds; the host registers it.</summary>
		public static Action<string> SceneBuilder;

		public static string SceneName { get; private set; }

		/// <summary>Set by Application.Quit: the host's loop ends.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>The objects not destroyed, in creation order.</summary>
		public static List<GameObject> Live { get { return objects.Where(g => !g.destroyed).ToList(); } }

		static List<MonoBehaviour> Behaviours { get { return Live.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList(); } }

		internal static void Register(GameObject go) { objects.Add(go); }

		/// <summary>Runs a scene's creation: Awake and OnEnable wait until it is complete, then run for
		/// the whole of it in creation order.</summary>
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0)
				Behaviours.ForEach(Sync);
		}

		/// <summary>Unloads everything not kept by DontDestroyOnLoad and builds the named scene.</summary>
		public static void LoadScene(string name)
		{
			pendingScene = null;
			foreach (GameObject go in Live.Where(g => g.transform.parent == null && !g.keep))
				Destroy(go);
			objects.RemoveAll(g => g.destroyed);
			SceneName = name;
			Build(() => SceneBuilder(name));
		}

		internal static void LoadSceneBeforeNextFrame(string name) { pendingScene = name; }

		/// <summary>Steps one frame of the given length: a pending scene load, the plug-ins' callbacks,
		/// then Start, Update, LateUpdate and OnGUI.</summary>
		public static void Frame(float seconds)
		{
			if (pendingScene != null)
				LoadScene(pendingScene);
			Time.deltaTime = seconds * Time.timeScale;
			List<Action> callbacks = posted.ToList();
			posted.Clear();
			callbacks.ForEach(c => c());
			List<MonoBehaviour> list = Behaviours;
			foreach (MonoBehaviour b in list.Where(b => b.live && !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			GUI.BeginFrame();
			foreach (string phase in new[] { "Update", "LateUpdate", "OnGUI" })
			{
				foreach (MonoBehaviour b in list.Where(b => b.live && b.started))
					Call(b, phase);
			}
			Input.EndFrame();
		}

		/// <summary>A plug-in's callback, delivered at the start of the next frame as the real plug-ins
		/// deliver theirs.</summary>
		internal static void Post(Action callback) { posted.Add(callback); }

		/// <summary>Sends a message such as OnApplicationPause to every behaviour that runs.</summary>
		public static void Broadcast(string methodName, object value = null)
		{
			foreach (MonoBehaviour b in Behaviours.Where(b => b.live))
				Call(b, methodName, value);
		}

		/// <summary>Destroys every object and puts the engine and the plug-in stand-ins back to their
		/// start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Live.Where(g => g.transform.parent == null))
				Destroy(go);
			objects.Clear();
			posted.Clear();
			pendingScene = SceneName = null;
			QuitRequested = false;
			Time.timeScale = 1;
			Screen.width = 1024;
			Screen.height = 768;
			QualitySettings.SetQualityLevel(0, true);
			Application.platform = RuntimePlatform.LinuxPlayer;
			Input.Reset();
			GUI.skin = new GUISkin();
			UICamera.hoveredObject = null;
			NGUITools.soundVolume = 1;
			AdTapsy.Reset();
			TapjoyPlugin.Reset();
			Prime31.GoogleIAB.Reset();
			IABAndroid.Reset();
		}

		internal static void Sync(Component component)
		{
			if (component is MonoBehaviour b)
				Sync(b);
		}

		internal static void Sync(GameObject go)
		{
			if (building == 0)
				go.Tree().SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().ToList().ForEach(Sync);
		}

		/// <summary>Awake once the behaviour is first active in the hierarchy, then OnEnable or OnDisable
		/// as it starts or stops running.</summary>
		static void Sync(MonoBehaviour b)
		{
			if (building > 0 || b.destroyed)
				return;
			if (!b.awoken && b.gameObject.activeInHierarchy)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			bool live = b.awoken && b.enabled && b.gameObject.activeInHierarchy;
			if (live != b.live)
			{
				b.live = live;
				Call(b, live ? "OnEnable" : "OnDisable");
			}
		}

		internal static void Destroy(GameObject root)
		{
			foreach (GameObject go in root.Tree().ToList())
			{
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
				{
					if (b.live)
					{
						b.live = false;
						Call(b, "OnDisable");
					}
					if (b.awoken)
						Call(b, "OnDestroy");
				}
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
		}

		/// <summary>Calls the behaviour's method of that name that takes none or one parameter, logging
		/// what it throws; false when it has none.</summary>
		internal static bool Call(MonoBehaviour b, string name, object value = null)
		{
			MethodInfo method = Method(b.GetType(), name);
			if (method == null)
				return false;
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = parameters.Length == 0 ? new object[0] : new[] { value ?? Default(parameters[0].ParameterType) };
			try
			{
				method.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		static object Default(Type type) { return type.IsValueType ? Activator.CreateInstance(type) : null; }

		static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo found))
			{
				for (Type t = type; found == null && t != null; t = t.BaseType)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				methods[(type, name)] = found;
			}
			return found;
		}

		/// <summary>Copies a game object with its children and components; references into the original
		/// point into the copy. An active copy wakes at once.</summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy;
			building++;
			try
			{
				copy = CopyTree(original, null, map);
				foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			finally { building--; }
			Sync(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			foreach (Component component in original.components.Where(c => !(c is Transform)))
			{
				Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
				go.Attach(copy);
				map[component] = copy;
			}
			foreach (Transform child in original.transform.children)
				CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour behaviour)
				((Behaviour)to).mEnabled = behaviour.mEnabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(field.FieldType))
						field.SetValue(to, Remap(field.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj)
				return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is System.Collections.IList list && value.GetType().IsGenericType)
			{
				System.Collections.IList copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
