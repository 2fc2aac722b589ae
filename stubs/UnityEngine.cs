// Stand-in for the Unity engine (not rebuilt): the types and members the game's scripts call, with a player loop
// of its own (PlayerLoop) that runs frames on its own clock. Nothing is drawn; scenes are built in code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		/// <summary>
		/// Only a null reference is false here; in Unity, a destroyed object also tests false.
		/// </summary>
		public static implicit operator bool (Object o) => o != null;

		// Copies a GameObject: new components of the same types, their public fields copied, and references to the
		// original's own object or components pointed at the copy's.
		public static T Instantiate<T> (T original) where T : Object
		{
			// Only GameObjects can be copied here: any other original leaves source null and
			// throws, whereas Unity also clones components and assets.
			GameObject source = original as GameObject;
			GameObject copy = new GameObject (source.name + "(Clone)");
			copy.activeSelf = false;
			Dictionary<object, object> map = new Dictionary<object, object> { { source, copy } };
			foreach (Component c in source.components)
				map [c] = copy.AddComponent (c.GetType ());
			foreach (Component c in source.components) {
				foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public)) {
					object value = f.GetValue (c);
					// Only public fields are copied; Unity also copies private fields marked for
					// serialization.
					f.SetValue (map [c], value != null && map.ContainsKey (value) ? map [value] : value);
				}
			}
			copy.transform.position = source.transform.position;
			copy.transform.rotation = source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			copy.SetActive (source.activeSelf);
			return copy as T;
		}

		public static Object FindObjectOfType (System.Type type)
		{
			foreach (GameObject g in PlayerLoop.objects) {
				if (g.activeSelf) {
					foreach (Component c in g.components) {
						if (type.IsInstanceOfType (c))
							return c;
					}
				}
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		public Transform transform { get; }
		public bool activeSelf { get; internal set; } = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			PlayerLoop.objects.Add (this);
		}

		/// <summary>
		/// Activation here only wakes behaviours not yet awoken; Unity also calls OnEnable or
		/// OnDisable, which never run in this stub.
		/// </summary>
		public void SetActive (bool value)
		{
			activeSelf = value;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToArray ())
				b.Wake ();
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));

		public Component AddComponent (System.Type type)
		{
			Component c = (Component)System.Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			(c as MonoBehaviour)?.Wake ();
			return c;
		}

		/// <summary>
		/// A name that no behaviour declares is silently ignored here; Unity's SendMessage logs an
		/// error by default when nothing receives it.
		/// </summary>
		public void SendMessage (string methodName)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToArray ())
				b.Call (methodName);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		/// <summary>
		/// A missing Renderer is added on first access here, whereas Unity's renderer property
		/// gives null.
		/// </summary>
		public Renderer renderer => GetComponent<Renderer> () ?? gameObject.AddComponent<Renderer> ();

		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	// There is no parenting: position and localPosition are one value, as are rotation and localRotation.
	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 localPosition { get => position; set => position = value; }
		public Quaternion localRotation { get => rotation; set => rotation = value; }

		public void Rotate (Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Quaternion turn = Quaternion.AngleAxis (angle, axis);
			rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
		}

		public void Rotate (Vector3 eulers)
		{
			Rotate (Vector3.up, eulers.y);
			Rotate (Vector3.right, eulers.x);
			Rotate (Vector3.forward, eulers.z);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;
		public bool useGUILayout { get; set; } = true;

		internal void Wake ()
		{
			if (!awoken && gameObject.activeSelf) {
				awoken = true;
				Call ("Awake");
			}
		}

		// Finds a method by name at any visibility, the most derived declaration first.
		internal object Call (string methodName, params object[] args)
		{
			for (System.Type t = GetType (); t != null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == methodName && m.GetParameters ().Length == args.Length)
						return m.Invoke (this, BindingFlags.DoNotWrapExceptions, null, args, null);
				}
			}
			return null;
		}

		public void StartCoroutine (IEnumerator routine) => PlayerLoop.Start (this, null, routine);

		public void StartCoroutine (string methodName, object value = null) => PlayerLoop.Start (this, methodName, (IEnumerator)(value == null ? Call (methodName) : Call (methodName, value)));

		public void StopCoroutine (string methodName)
		{
			foreach (PlayerLoop.Routine r in PlayerLoop.routines) {
				if (r.owner == this && r.name == methodName)
					r.done = true;
			}
		}

		public void Invoke (string methodName, float time) => PlayerLoop.Start (this, "Invoke " + methodName, Invoking (methodName, time));

		public void CancelInvoke (string methodName) => StopCoroutine ("Invoke " + methodName);

		IEnumerator Invoking (string methodName, float time)
		{
			yield return new WaitForSeconds (time);
			Call (methodName);
		}
	}

	public class Mesh : Object
	{
		public void MarkDynamic () { }
	}

	public class Texture : Object { }

	public class GUIStyle { }

	public class HideInInspectorAttribute : System.Attribute { }

	public enum Space { World, Self }

	public enum KeyCode { None = 0, Escape = 27 }

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public class AsyncOperation
	{
		public bool isDone => true;
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2 (0f, 0f);
		public float sqrMagnitude => x * x + y * y;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3 (0f, 0f, 0f);
		public static Vector3 one => new Vector3 (1f, 1f, 1f);
		public static Vector3 forward => new Vector3 (0f, 0f, 1f);
		public static Vector3 up => new Vector3 (0f, 1f, 0f);
		public static Vector3 right => new Vector3 (1f, 0f, 0f);
		public float sqrMagnitude => x * x + y * y + z * z;

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => new Vector3 (Mathf.Lerp (a.x, b.x, t), Mathf.Lerp (a.y, b.y, t), Mathf.Lerp (a.z, b.z, t));
		public override string ToString () => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	// Quaternion math through System.Numerics.
	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion (0f, 0f, 0f, 1f);
		System.Numerics.Quaternion N => new System.Numerics.Quaternion (x, y, z, w);
		static Quaternion From (System.Numerics.Quaternion q) => new Quaternion (q.X, q.Y, q.Z, q.W);

		internal static Quaternion AngleAxis (float angle, Vector3 axis) => From (System.Numerics.Quaternion.CreateFromAxisAngle (new System.Numerics.Vector3 (axis.x, axis.y, axis.z), angle * (float)System.Math.PI / 180f));
		public static Quaternion operator * (Quaternion a, Quaternion b) => From (a.N * b.N);
		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) => From (System.Numerics.Quaternion.Lerp (a.N, b.N, Mathf.Clamp (t, 0f, 1f)));
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color (1f, 1f, 1f);
		public static Color clear => new Color (0f, 0f, 0f, 0f);
		public static Color Lerp (Color a, Color b, float t) => new Color (Mathf.Lerp (a.r, b.r, t), Mathf.Lerp (a.g, b.g, t), Mathf.Lerp (a.b, b.b, t), Mathf.Lerp (a.a, b.a, t));
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe (float time, float value) { this.time = time; this.value = value; }
	}

	// Evaluate interpolates linearly between neighbouring keys and holds the end values outside them.
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve (params Keyframe[] keys) { this.keys = keys; }

		/// <summary>
		/// Unity interpolates between keys along their tangents, so its values between keys differ
		/// from this straight-line result.
		/// </summary>
		public float Evaluate (float time)
		{
			if (time <= keys [0].time)
				return keys [0].value;
			for (int i = 1; i < keys.Length; i++) {
				if (time <= keys [i].time)
					return Mathf.Lerp (keys [i - 1].value, keys [i].value, (time - keys [i - 1].time) / (keys [i].time - keys [i - 1].time));
			}
			return keys [keys.Length - 1].value;
		}
	}

	public static class Mathf
	{
		public static float Clamp (float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp (t, 0f, 1f);
	}

	public static class Random
	{
		/// <summary>
		/// The seed is fixed, and PlayerLoop.Reset restores it, so every run draws the same
		/// numbers; Unity seeds its generator differently on each run.
		/// </summary>
		internal static System.Random numbers = new System.Random (0);

		public static float Range (float min, float max) => min + (float)numbers.NextDouble () * (max - min);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// Unity reads the real clock; in this stub it is the sum of the frame lengths run so far.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Screen
	{
		public static int width, height;
	}

	public static class Input
	{
		internal static KeyCode down;

		public static bool GetKeyDown (KeyCode key) => down == key;
	}

	public static class Application
	{
		public static int targetFrameRate;

		/// <summary>
		/// Unity closes the player, but here only the flag is set, and the caller's loop must check
		/// it.
		/// </summary>
		public static void Quit () => PlayerLoop.QuitCalled = true;

		// Scenes are not part of this project: the name is logged and the load is finished at once.
		public static AsyncOperation LoadLevelAdditiveAsync (string levelName)
		{
			Debug.Log ("Scene " + levelName + " is not part of this project");
			return new AsyncOperation ();
		}
	}

	// In memory only.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static int GetInt (string key) => ints.GetValueOrDefault (key);
		public static void SetInt (string key, int value) => ints [key] = value;
		public static void Save () { }
	}

	public static class Debug
	{
		public static void Log (object message) => System.Console.WriteLine (message);
		public static void LogWarning (object message) => System.Console.WriteLine ("Warning: " + message);
	}

	// The engine's part: runs frames of a given length on its own clock (no wall clock, so runs repeat exactly).
	public static class PlayerLoop
	{
		internal class Routine
		{
			internal MonoBehaviour owner;
			internal string name;
			internal IEnumerator body;
			internal object wait;
			internal float until;
			internal int frame;
			internal bool done;
		}

		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<Routine> routines = new List<Routine> ();
		static int frame;
		static KeyCode pressed;

		public static bool QuitCalled { get; internal set; }

		// Presses a key for the next frame.
		public static void PressKey (KeyCode key) => pressed = key;

		// Clears everything for a new run.
		public static void Reset ()
		{
			objects.Clear ();
			routines.Clear ();
			PlayerPrefs.ints.Clear ();
			Random.numbers = new System.Random (0);
			frame = 0;
			pressed = KeyCode.None;
			QuitCalled = false;
			Time.deltaTime = 0f;
			Time.realtimeSinceStartup = 0f;
		}

		// One frame: Start for behaviours new to it, Update, coroutines and invokes, then those waiting for the end of frame.
		public static void Frame (float seconds)
		{
			frame++;
			Time.deltaTime = seconds;
			Time.realtimeSinceStartup += seconds;
			Input.down = pressed;
			pressed = KeyCode.None;
			MonoBehaviour[] live = objects.Where (g => g.activeSelf).SelectMany (g => g.components).OfType<MonoBehaviour> ().ToArray ();
			foreach (MonoBehaviour b in live) {
				if (!b.started) {
					b.started = true;
					b.Call ("Start");
				}
			}
			// Only Start and Update are called here; LateUpdate, FixedUpdate and Unity's other
			// frame callbacks never run.
			foreach (MonoBehaviour b in live) {
				if (b.gameObject.activeSelf)
					b.Call ("Update");
			}
			Resume (false);
			Resume (true);
			routines.RemoveAll (r => r.done);
		}

		internal static void Start (MonoBehaviour owner, string name, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, name = name, body = body };
			routines.Add (r);
			Step (r);
		}

		static void Resume (bool endOfFrame)
		{
			foreach (Routine r in routines.ToArray ()) {
				if (!r.done && (r.wait is WaitForEndOfFrame) == endOfFrame && (endOfFrame || r.frame < frame && Time.realtimeSinceStartup >= r.until && (!(r.wait is AsyncOperation a) || a.isDone)))
					Step (r);
			}
		}

		static void Step (Routine r)
		{
			r.frame = frame;
			r.done = !r.body.MoveNext ();
			r.wait = r.done ? null : r.body.Current;
			r.until = r.wait is WaitForSeconds s ? Time.realtimeSinceStartup + s.seconds : 0f;
		}
	}
}
