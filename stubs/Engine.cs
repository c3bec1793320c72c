// Stand-in for the Unity engine's scripting API: objects, hierarchy, time, input, screen,
// application, saved settings, resources and sound, with only the members the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }

		/// <summary>
		/// This is true for any non-null reference; Unity's operator also gives false for a
		/// destroyed object.
		/// </summary>
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }

		/// <summary>
		/// Copies the original's whole GameObject subtree; references that point inside the
		/// subtree point at the copies. The copy joins the scene.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = source.CloneTree(copies);
			foreach (Object made in copies.Values) {
				if (made is Component && !(made is Transform)) {
					Relink(made, copies);
				}
			}
			// Only the position is applied and the rotation argument is ignored, unlike Unity,
			// which also sets the copy's rotation.
			copy.transform.position = position;
			Host.Join(copy);
			return copies[original];
		}

		internal Object CloneFields() { return (Object)MemberwiseClone(); }

		static void Relink(Object made, Dictionary<Object, Object> copies)
		{
			for (Type t = made.GetType(); t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(made);
					if (value is Object && copies.ContainsKey((Object)value)) {
						f.SetValue(made, copies[(Object)value]);
					} else if (value is Array && typeof(Object).IsAssignableFrom(value.GetType().GetElementType())) {
						Array items = (Array)((Array)value).Clone();
						for (int i = 0; i < items.Length; i++) {
							object item = items.GetValue(i);
							if (item != null && copies.ContainsKey((Object)item)) {
								items.SetValue(copies[(Object)item], i);
							}
						}
						f.SetValue(made, items);
					}
				}
			}
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components) {
				if (c is T) return (T)c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			foreach (GameObject go in Tree()) {
				foreach (Component c in go.components) {
					if (c is T) return (T)c;
				}
			}
			return null;
		}

		/// <summary>This object first, then its children depth-first in the order they were added.</summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var found = new List<T>();
			foreach (GameObject go in Tree()) {
				foreach (Component c in go.components) {
					if (c is T) found.Add((T)c);
				}
			}
			return found.ToArray();
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray()) {
				foreach (GameObject go in child.gameObject.Tree()) yield return go;
			}
		}

		internal GameObject CloneTree(Dictionary<Object, Object> copies)
		{
			var copy = new GameObject(name);
			copies[this] = copy;
			copies[transform] = copy.transform;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components) {
				if (c is Transform) continue;
				var made = (Component)c.CloneFields();
				made.gameObject = copy;
				copy.components.Add(made);
				copies[c] = made;
			}
			foreach (Transform child in transform.children) {
				Transform made = child.gameObject.CloneTree(copies).transform;
				made.parentTransform = copy.transform;
				copy.transform.children.Add(made);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
	}

	/// <summary>Position is kept relative to the parent, so moving a parent moves its children.</summary>
	public class Transform : Component
	{
		internal Vector3 localPosition;
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		public Vector3 position {
			// World position here only adds the parents' positions; Unity's also applies parent
			// rotation and scale.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>Keeps the world position and moves the object to the end of the new parent's children.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				} else {
					Host.roots.Remove(gameObject);
				}
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) { Host.Log(message.ToString()); }
	}

	public class BoxCollider : Behaviour
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponentAttribute : Attribute
	{
		/// <summary>
		/// The required type is ignored, so AddComponent adds nothing extra, unlike Unity, which
		/// adds the required component as well.
		/// </summary>
		public RequireComponentAttribute(Type requiredComponent) { }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }

		public static float Sin(float f) { return (float)Math.Sin(f); }

		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	}

	public static class Random
	{
		static System.Random s_random = new System.Random();

		public static void InitState(int seed) { s_random = new System.Random(seed); }

		/// <summary>The upper bound is exclusive.</summary>
		public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }

		/// <summary>The fixed 1/60 s step, scaled by timeScale.</summary>
		public static float deltaTime { get { return Host.STEP * timeScale; } }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		/// <summary>The keys held down; the host and tests set it.</summary>
		public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size can be written here, whereas Unity's Screen.width and Screen.height are
		/// read-only.
		/// </summary>
		public static int width = 640;
		public static int height = 960;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum RuntimePlatform { WindowsEditor, Android }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>Set by the start to run with the network unreachable.</summary>
		public static bool offline;
		public static int targetFrameRate;

		/// <summary>
		/// This is always Android, unlike Unity, which reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static NetworkReachability internetReachability {
			get { return offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static void Quit()
		{
			// Quit only logs and sets Host.quit for the command loop; in a Unity player it ends
			// the application.
			Host.Log("[app] quit");
			Host.quit = true;
		}

		/// <summary>
		/// This only logs the address, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Host.Log("[app] open " + url); }
	}

	/// <summary>Saved ints, kept as key=value lines in the file at path.</summary>
	public static class PlayerPrefs
	{
		public static string path = "playerprefs.txt";

		public static int GetInt(string key)
		{
			int value;
			return Read().TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> prefs = Read();
			prefs[key] = value;
			var lines = new List<string>();
			foreach (KeyValuePair<string, int> p in prefs) lines.Add(p.Key + "=" + p.Value);
			File.WriteAllLines(path, lines);
		}

		static Dictionary<string, int> Read()
		{
			var prefs = new Dictionary<string, int>();
			if (File.Exists(path)) {
				foreach (string line in File.ReadAllLines(path)) {
					int at = line.IndexOf('=');
					if (at > 0) prefs[line.Substring(0, at)] = int.Parse(line.Substring(at + 1));
				}
			}
			return prefs;
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>Reads Resources/&lt;path&gt;.* beside the program as a TextAsset; null when missing.</summary>
		public static Object Load(string path)
		{
			// Load reads loose files beside the program and always returns a TextAsset. Unity
			// loads assets packed into the build, of whatever type they are.
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (Directory.Exists(folder)) {
				foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*")) {
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
				}
			}
			return null;
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Prints what it plays, with its volume.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;

		public void Play() { Host.Log("[music] " + clip.name + " volume " + volume); }

		/// <summary>
		/// Stop does nothing in this stub, while Unity stops the playing clip.
		/// </summary>
		public void Stop() { }

		public void PlayOneShot(AudioClip one_shot) { Host.Log("[sound] " + one_shot.name + " volume " + volume); }
	}
}
