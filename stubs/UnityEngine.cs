// Stand-in for the Unity engine (Unity does not run here): the members that src/ calls, and the
// host's part in Engine (scene roots, frames, keys, quit) that player/ and the tests drive.
// It draws nothing; widgets say what they show in ToString.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// Detaches the object; OnDestroy runs on the woken behaviours in it and its children.
		public static void Destroy(Object obj)
		{
			// Takes a GameObject only, so a component fails the cast, and the object goes at once;
			// Unity removes a destroyed component and destroys at the end of the frame.
			var go = (GameObject)obj;
			go.transform.SetParent(null);
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => b.awake)) b.Call("OnDestroy");
			foreach (Transform child in go.transform.children.ToList()) Destroy(child.gameObject);
		}

		/// <summary>
		/// Does nothing here, unlike Unity, which keeps the object through a scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object FindObjectOfType(Type type)
		{
			return Engine.Objects().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		}

		// Clones the hierarchy and its components' public fields; references to parts of the original
		// point at the clone's own parts.
		public static GameObject Instantiate(GameObject original, Transform parent)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = original.Copy(map);
			foreach (var pair in map)
				foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					// Only public fields are copied, unlike Unity, which also copies private
					// fields marked SerializeField.
					if (f.DeclaringType.IsAssignableFrom(typeof(Component))) continue;
					object value = f.GetValue(pair.Key);
					f.SetValue(pair.Value, value != null && map.TryGetValue(value, out object mapped) ? mapped : value);
				}
			copy.transform.SetParent(parent);
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public Transform transform { get; }

		public GameObject(string name) : this(name, true) { }

		GameObject(string name, bool root)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			if (root) Engine.roots.Add(this);
		}

		public bool activeSelf => active;

		internal bool activeInHierarchy => active &&
			(transform.parent == null ? Engine.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			active = value;
			Wake();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Add(typeof(T));
		}

		Component Add(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) Engine.Awake(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default;
		}

		public static GameObject Find(string name)
		{
			return Engine.Objects().FirstOrDefault(g => g.name == name);
		}

		// Awake for every component that is now active in the hierarchy and has not woken yet.
		internal void Wake()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToList()) Engine.Awake(c);
			foreach (Transform child in transform.children.ToList()) child.gameObject.Wake();
		}

		internal GameObject Copy(Dictionary<object, object> map)
		{
			var go = new GameObject(name, false) { active = active };
			map[this] = go;
			map[transform] = go.transform;
			foreach (Component c in components.Skip(1)) map[c] = go.Add(c.GetType());
			foreach (Transform child in transform.children) child.gameObject.Copy(map).transform.SetParent(go.transform);
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

		public override string ToString() => "";
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 eulerAngles;
		internal Transform parent;
		internal List<Transform> children = new List<Transform>();

		public void SetParent(Transform p)
		{
			parent?.children.Remove(this);
			// Any new parent, null included, drops the object from the roots, so a detached object
			// is never active in the hierarchy; in Unity, SetParent(null) makes it a scene root.
			Engine.roots.Remove(gameObject);
			parent = p;
			p?.children.Add(this);
			gameObject.Wake();
		}

		public void Rotate(Vector3 eulers)
		{
			// Adds the angles as plain numbers without wrapping into 0 to 360, unlike Unity, which
			// applies a rotation.
			eulerAngles = eulerAngles + eulers;
		}

		public override string ToString() =>
			((position != default ? "position " + position : "") + (eulerAngles != default ? " rotation " + eulerAngles : "")).Trim();
	}

	public class MonoBehaviour : Component
	{
		internal bool awake, started;

		public void StartCoroutine(string methodName)
		{
			var routine = (IEnumerator)Call(methodName);
			// A routine advances one step per frame whatever it yields, unlike Unity, which
			// honours yield instructions such as WaitForSeconds.
			if (routine.MoveNext()) Engine.coroutines.Add((this, routine));
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add((this, methodName, Engine.time + time));
		}

		// Calls a lifecycle or named method, private or public, as Unity does.
		internal object Call(string method)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			return m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public class Animator : Component
	{
		Dictionary<string, bool> flags = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) => flags[name] = value;
		public bool GetBool(string name) => flags.TryGetValue(name, out bool value) && value;

		public override string ToString() => string.Join(", ", flags.Select(f => f.Key + "=" + f.Value));
	}

	public class Camera : Component
	{
		public float aspect;

		public override string ToString() => "aspect " + aspect.ToString("0.###");
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up => new Vector3(0, 1, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		/// <summary>
		/// Exact comparison, where Unity's Vector3 == treats nearly equal vectors as equal.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Rect
	{
		public Rect(float x, float y, float width, float height) { }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		byte[] png;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// Keeps the PNG and takes its size from the IHDR header.
		public bool LoadImage(byte[] data)
		{
			png = data;
			// Decodes nothing and always returns true; fewer than 24 bytes throws, where Unity
			// returns false for data it cannot read.
			width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
			height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
			return true;
		}

		// The loaded PNG, or a blank (transparent) one of the texture's size.
		public byte[] EncodeToPNG()
		{
			if (png != null) return png;
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal))
				z.Write(new byte[(width * 4 + 1) * height]);
			var header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 6;
			var file = new MemoryStream();
			file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(file, "IHDR", header);
			Chunk(file, "IDAT", pixels.ToArray());
			Chunk(file, "IEND", new byte[0]);
			return file.ToArray();
		}

		static void Chunk(Stream file, string type, byte[] data)
		{
			var b = new byte[data.Length + 12];
			BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
			Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < b.Length - 4; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
			}
			BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(b.Length - 4), ~crc);
			file.Write(b);
		}
	}

	// Loads from the Resources folder beside the program: name.bytes is a TextAsset, name.png a Texture2D.
	public static class Resources
	{
		static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			string file = Path.Combine(Folder, path);
			string name = Path.GetFileName(path);
			if (File.Exists(file + ".bytes")) return new TextAsset { name = name, bytes = File.ReadAllBytes(file + ".bytes") };
			if (!File.Exists(file + ".png")) return null;
			var texture = new Texture2D(0, 0) { name = name };
			texture.LoadImage(File.ReadAllBytes(file + ".png"));
			return texture;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			// A missing folder throws here, unlike Unity, which returns an empty array.
			return Directory.GetFiles(Path.Combine(Folder, path))
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).OfType<T>().ToArray();
		}
	}

	public static class Application
	{
		static string data;

		// A data folder under the user's local data folder; tests point it elsewhere.
		public static string persistentDataPath
		{
			get
			{
				data ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "server-list");
				Directory.CreateDirectory(data);
				return data;
			}
			internal set { data = value; }
		}

		public static int targetFrameRate;

		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.quit = true;
		}
	}

	public static class Screen
	{
		public static int width = 720, height = 1280;

		public static void SetResolution(int w, int h, bool fullscreen)
		{
			// fullscreen is ignored here, unlike Unity, which switches into or out of full screen.
			width = w;
			height = h;
		}
	}

	public static class GUI
	{
		public static string TextArea(Rect position, string text, int maxLength)
		{
			// Only records the text for this frame, ignoring position and maxLength, unlike Unity,
			// which draws an editable box limited to maxLength.
			Engine.drawn.Add(text);
			return text;
		}
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Engine.key == key;
	}

	public static class Time
	{
		public static float deltaTime => 1f / 60;
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	// The host's part: the scene's roots and one frame at a time, as the engine runs them.
	internal static class Engine
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
		internal static List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static List<string> drawn = new List<string>();
		internal static KeyCode key;
		internal static float time;
		internal static bool quit;

		internal static void Reset()
		{
			roots.Clear();
			coroutines.Clear();
			invokes.Clear();
			drawn.Clear();
			key = KeyCode.None;
			quit = false;
		}

		// Every object active in the hierarchy, parents before children.
		internal static IEnumerable<GameObject> Objects()
		{
			var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
			while (stack.Count > 0)
			{
				GameObject g = stack.Pop();
				if (!g.active) continue;
				yield return g;
				for (int i = g.transform.children.Count - 1; i >= 0; i--) stack.Push(g.transform.children[i].gameObject);
			}
		}

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour b && !b.awake)
			{
				b.awake = true;
				b.Call("Awake");
			}
		}

		// Start and Update, the coroutines started before this frame, due Invokes, then OnGUI.
		internal static void Frame()
		{
			time += Time.deltaTime;
			var running = coroutines.ToList();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.gameObject.activeInHierarchy) continue;
				if (!b.started)
				{
					b.started = true;
					b.Call("Start");
				}
				b.Call("Update");
			}
			foreach (var c in running)
				if (!c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext()) coroutines.Remove(c);
			foreach (var i in invokes.Where(i => i.due <= time).ToList())
			{
				invokes.Remove(i);
				if (i.owner.gameObject.activeInHierarchy) i.owner.Call(i.method);
			}
			drawn.Clear();
			foreach (MonoBehaviour b in Behaviours()) b.Call("OnGUI");
			key = KeyCode.None;
		}

		static List<MonoBehaviour> Behaviours() => Objects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
	}
}
