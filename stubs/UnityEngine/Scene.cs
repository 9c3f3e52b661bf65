// Stand-in for the Unity engine (UnityEngine): not the engine, only the members that the game's
// code calls, each doing its plain work. This file holds the scene's objects and components, the
// coroutines and Host, the one class beyond the engine's surface, with which a host program runs
// the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		private static int lastId;
		internal int id = ++lastId;
		internal bool destroyed;
		private string _name;

		public virtual string name { get { return _name; } set { _name = value; } }

		public int GetInstanceID () { return id; }

		/// <summary>A copy of a GameObject in the scene: each component a new instance with its fields copied.</summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject (source.name + "(Clone)");
			copy.tag = source.tag;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.position = position;
			foreach (Component component in source.components) {
				Component clone = (Component)component.MemberwiseClone ();
				clone.id = ++lastId;
				clone.gameObject = copy;
				copy.components.Add (clone);
			}
			foreach (MonoBehaviour behaviour in copy.components.OfType<MonoBehaviour> ().ToArray ()) {
				Host.Call (behaviour, "Awake", null);
			}
			return copy;
		}

		/// <summary>
		/// A game object leaves the scene at once, OnDestroy runs and its coroutines end; anything
		/// else, such as a mesh, is only marked destroyed.
		/// </summary>
		public static void Destroy (Object obj)
		{
			GameObject go = obj as GameObject;
			if ((object)go == null) {
				if ((object)obj != null) {
					obj.destroyed = true;
				}
				return;
			}
			Host.scene.Remove (go);
			go.destroyed = true;
			foreach (Component component in go.components) {
				component.destroyed = true;
				Host.Call (component, "OnDestroy", null);
			}
			Host.routines.RemoveAll (r => r.owner.destroyed);
		}

		/// <summary>As in the engine, a destroyed object compares equal to null.</summary>
		public static bool operator == (Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public override bool Equals (object other) { return ReferenceEquals (this, other); }

		public override int GetHashCode () { return id; }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		public string tag = "Untagged";

		public Transform transform { get; private set; }

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform ();
			transform.gameObject = this;
			Host.scene.Add (this);
		}

		public static GameObject Find (string name)
		{
			return Host.scene.FirstOrDefault (go => go.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			return Host.scene.Where (go => go.tag == tag).ToArray ();
		}

		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		/// <summary>Also adds the components that the class's RequireComponent attributes name.</summary>
		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		private Component AddComponent (Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes (typeof(RequireComponent), true)) {
				if (!components.Any (c => required.type.IsInstanceOfType (c))) {
					AddComponent (required.type);
				}
			}
			Component component = (Component)Activator.CreateInstance (type);
			component.gameObject = this;
			components.Add (component);
			if (Host.started && Host.scene.Contains (this)) {
				Host.Call (component, "Awake", null);
			}
			return component;
		}

		/// <summary>Calls the method of that name, taking no argument or the value, on each behaviour.</summary>
		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour> ().ToArray ()) {
				Host.Call (behaviour, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}
	}

	/// <summary>Nothing rotates: a child's world position follows its parent's position and scale.</summary>
	public class Transform : Component
	{
		private Transform _parent;
		private List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public Transform parent {
			get { return _parent; }
			set {
				if ((object)_parent != null) {
					_parent.children.Remove (this);
				}
				_parent = value;
				value.children.Add (this);
			}
		}

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + Scale (_parent.lossyScale, localPosition, false); }
			set { localPosition = _parent == null ? value : Scale (_parent.lossyScale, value - _parent.position, true); }
		}

		internal Vector3 lossyScale {
			get { return _parent == null ? localScale : Scale (_parent.lossyScale, localScale, false); }
		}

		public Transform Find (string name)
		{
			return children.FirstOrDefault (child => child.name == name);
		}

		private static Vector3 Scale (Vector3 scale, Vector3 v, bool divide)
		{
			return divide ? new Vector3 (v.x / scale.x, v.y / scale.y, v.z / scale.z) : new Vector3 (v.x * scale.x, v.y * scale.y, v.z * scale.z);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return Host.Run (this, routine, null);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine (methodName, null);
		}

		public Coroutine StartCoroutine (string methodName, object value)
		{
			return Host.Run (this, (IEnumerator)Host.Call (this, methodName, value), methodName);
		}

		/// <summary>Stops only the coroutines that were started by this name.</summary>
		public void StopCoroutine (string methodName)
		{
			Host.routines.RemoveAll (r => ReferenceEquals (r.owner, this) && r.name == methodName);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal double wake;
		internal int frame;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float deltaTime { get { return Host.Step; } }
	}

	/// <summary>
	/// The host's side of the stand-in (not engine surface): the scene, the frame loop at a fixed
	/// step, touches and keys.
	/// </summary>
	public static class Host
	{
		/// <summary>The loop's fixed step: 1/64 s, exact in binary so that time sums without drift.</summary>
		public const float Step = 1f / 64f;
		/// <summary>Set by Application.Quit: the host should end.</summary>
		public static bool QuitRequested;

		internal static List<GameObject> scene = new List<GameObject> ();
		internal static List<Coroutine> routines = new List<Coroutine> ();
		internal static bool started;
		private static int frame;
		private static double time;
		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

		/// <summary>Takes an object out of the scene, as an asset that Instantiate copies.</summary>
		public static void Prefab (GameObject go)
		{
			scene.Remove (go);
		}

		/// <summary>The scene is loaded: Awake runs on every behaviour.</summary>
		public static void Start ()
		{
			started = true;
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				Call (behaviour, "Awake", null);
			}
		}

		/// <summary>One frame: Start where it has not run, Update, then every coroutine steps.</summary>
		public static void Frame ()
		{
			frame++;
			time += Step;
			MonoBehaviour[] behaviours = Behaviours ();
			foreach (MonoBehaviour behaviour in behaviours) {
				if (!behaviour.started && !behaviour.destroyed) {
					behaviour.started = true;
					Call (behaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				if (!behaviour.destroyed) {
					Call (behaviour, "Update", null);
				}
			}
			foreach (Coroutine routine in routines.ToArray ()) {
				if (routines.Contains (routine) && routine.frame != frame && time >= routine.wake - 1e-9) {
					Resume (routine);
				}
			}
		}

		public static void Play (float seconds)
		{
			for (int i = 0; i < Math.Round (seconds / Step) && !QuitRequested; i++) {
				Frame ();
			}
		}

		/// <summary>A touch pressed at a screen point (pixels, origin bottom left), for one frame.</summary>
		public static void Press (float x, float y)
		{
			Input.mousePosition = new Vector3 (x, y, 0);
			Input.down = true;
			Frame ();
			Input.down = false;
		}

		public static void Release (float x, float y)
		{
			Input.mousePosition = new Vector3 (x, y, 0);
			Input.up = true;
			Frame ();
			Input.up = false;
		}

		/// <summary>A key pressed and released: GetKeyUp is true for one frame.</summary>
		public static void Key (KeyCode key)
		{
			Input.keyUp = key;
			Frame ();
			Input.keyUp = KeyCode.None;
		}

		/// <summary>Empties the scene (for tests).</summary>
		public static void Clear ()
		{
			foreach (GameObject go in scene.ToArray ()) {
				Object.Destroy (go);
			}
			routines.Clear ();
			started = QuitRequested = false;
			frame = 0;
			time = 0;
		}

		internal static Coroutine Run (MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine, name = name };
			routines.Add (coroutine);
			Resume (coroutine);
			return coroutine;
		}

		private static void Resume (Coroutine coroutine)
		{
			coroutine.frame = frame;
			if (!coroutine.routine.MoveNext ()) {
				routines.Remove (coroutine);
				return;
			}
			WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
			coroutine.wake = wait == null ? 0 : time + wait.seconds;
		}

		private static MonoBehaviour[] Behaviours ()
		{
			return scene.SelectMany (go => go.components.OfType<MonoBehaviour> ()).ToArray ();
		}

		/// <summary>Calls a method, public or private, taking no argument or the value; null when there is none.</summary>
		internal static object Call (object target, string name, object value)
		{
			string key = target.GetType ().FullName + "." + name;
			MethodInfo method;
			if (!methods.TryGetValue (key, out method)) {
				method = target.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length <= 1);
				methods[key] = method;
			}
			if (method == null) {
				return null;
			}
			try {
				return method.Invoke (target, method.GetParameters ().Length == 0 ? null : new object[] { value });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				throw;
			}
		}
	}
}
