// Stand-in for the Unity engine (namespace UnityEngine): only the types and members that the game's
// scripts and the example call, doing plainly what the scripts rely on. It draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Copies the object with its components and children into the scene, places it and calls Awake.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copy = ((GameObject)original).Copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var g in copy.Family().ToList())
				g.SendMessage("Awake");
			return copy;
		}

		/// <summary>
		/// The object leaves the scene at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj != null) Engine.doomed.Add((GameObject)obj);
		}

		public static T[] FindObjectsOfType<T>()
		{
			return GameObject.scene.SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool inScene = true;
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find(string name)
		{
			return scene.Find(g => g.name == name);
		}

		/// <summary>
		/// Calls the method on every MonoBehaviour of this object, with arg where the method takes one.
		/// </summary>
		public void SendMessage(string method, object arg = null)
		{
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				Engine.Call(b, method, arg);
		}

		public void BroadcastMessage(string method, object arg = null)
		{
			foreach (var g in Family().ToList())
				g.SendMessage(method, arg);
		}

		internal IEnumerable<GameObject> Family()
		{
			return transform.children.SelectMany(t => t.gameObject.Family()).Prepend(this);
		}

		internal GameObject Copy(Transform parent)
		{
			var g = new GameObject(name) { tag = tag, layer = layer };
			foreach (var c in components)
			{
				var k = (Component)c.Copy();
				k.gameObject = g;
				g.components.Add(k);
			}
			g.transform.parent = parent;
			g.transform.localPosition = transform.localPosition;
			g.transform.localRotation = transform.localRotation;
			g.transform.localScale = transform.localScale;
			foreach (var child in transform.children)
				child.gameObject.Copy(g.transform);
			return g;
		}

		internal void Leave()
		{
			foreach (var g in Family())
			{
				g.inScene = false;
				scene.Remove(g);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public void BroadcastMessage(string method, object arg = null)
		{
			gameObject.BroadcastMessage(method, arg);
		}

		internal object Copy()
		{
			return MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void Invoke(string method, float seconds)
		{
			Engine.invokes.Add((this, method, Time.time + seconds));
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform up;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the world position and rotation.
		/// </summary>
		public Transform parent
		{
			get { return up; }
			set
			{
				var p = position;
				var r = rotation;
				up?.children.Remove(this);
				up = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get { return up == null ? localPosition : up.position + up.rotation * localPosition; }
			set { localPosition = up == null ? value : Quaternion.Inverse(up.rotation) * (value - up.position); }
		}

		public Quaternion rotation
		{
			get { return up == null ? localRotation : up.rotation * localRotation; }
			set { localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value; }
		}

		public Transform root => up == null ? this : up.root;
		public Vector3 forward => rotation * Vector3.forward;

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void Rotate(float x, float y, float z)
		{
			localRotation = localRotation * Quaternion.Euler(x, y, z);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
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

		public static Vector3 zero => default;
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => (float)Math.Sqrt(Dot(this, this));
		public Vector3 normalized => this * (1 / magnitude);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
		public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && v == this;
		public override int GetHashCode() => (x, y, z).GetHashCode();

		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion AngleAxis(float degrees, Vector3 axis)
		{
			var s = (float)Math.Sin(degrees * Math.PI / 360);
			axis = axis.normalized;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(degrees * Math.PI / 360));
		}

		/// <summary>
		/// Turns z degrees about z, then x about x, then y about y.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			from = from.normalized;
			to = to.normalized;
			var dot = Vector3.Dot(from, to);
			if (dot < -0.9999f)
				return AngleAxis(180, Vector3.Cross(from, Math.Abs(from.x) < 0.9f ? new Vector3(1, 0, 0) : Vector3.up));
			var c = Vector3.Cross(from, to);
			var q = new Quaternion(c.x, c.y, c.z, 1 + dot);
			var n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color grey => new Color(0.5f, 0.5f, 0.5f);
		public static Color white => new Color(1, 1, 1);
		public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public Transform transform;
	}

	/// <summary>
	/// A sphere around its object's position.
	/// </summary>
	public class SphereCollider : Component
	{
		public float radius = 0.5f;
	}

	public static class Physics
	{
		/// <summary>
		/// Finds the nearest sphere along the ray within distance, on an object whose layer is in the mask.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int mask)
		{
			hit = default;
			foreach (var c in Object.FindObjectsOfType<SphereCollider>())
			{
				var o = ray.origin - c.transform.position;
				float b = Vector3.Dot(o, ray.direction), d = b * b - Vector3.Dot(o, o) + c.radius * c.radius;
				var t = -b - (float)Math.Sqrt(d);
				if ((mask & 1 << c.gameObject.layer) == 0 || d < 0 || t < 0 || t > distance) continue;
				distance = t;
				hit.point = ray.origin + ray.direction * t;
				hit.normal = (hit.point - c.transform.position).normalized;
				hit.transform = c.transform;
			}
			return hit.transform != null;
		}
	}

	public class Camera : Component
	{
		public static Camera main => GameObject.scene.Find(g => g.tag == "MainCamera")?.GetComponent<Camera>();

		/// <summary>
		/// A ray from the camera through a screen point, with a vertical field of view of 60 degrees.
		/// </summary>
		public Ray ScreenPointToRay(Vector2 point)
		{
			var k = 0.577f / (Screen.height / 2f);
			return new Ray(transform.position, transform.rotation * new Vector3((point.x - Screen.width / 2f) * k, (point.y - Screen.height / 2f) * k, 1));
		}
	}

	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		Material own;
		public Material material => own ??= new Material();
	}

	/// <summary>
	/// Event, in this stand-in, names the method that playing the clip calls on the animation's object.
	/// </summary>
	public class AnimationClip : Object
	{
		public string Event;
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	/// <summary>
	/// Records the clip playing; states are made when first asked for.
	/// </summary>
	public class Animation : Component
	{
		public List<AnimationClip> clips = new List<AnimationClip>();
		public string playing;
		Dictionary<string, AnimationState> states;

		public AnimationState this[string name]
		{
			get
			{
				states ??= new Dictionary<string, AnimationState>();
				if (!states.ContainsKey(name)) states[name] = new AnimationState();
				return states[name];
			}
		}

		public void Play(string name)
		{
			playing = name;
			var e = clips.Find(c => c.name == name)?.Event;
			if (e != null) gameObject.SendMessage(e);
		}

		public void CrossFade(string name)
		{
			Play(name);
		}

		public void Stop()
		{
			playing = null;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public void AddForce(Vector3 force)
		{
			velocity = velocity + force;
		}
	}

	public class NavMeshPath
	{
	}

	/// <summary>
	/// Agents don't walk here; the path is never null unless a caller clears it.
	/// </summary>
	public class NavMeshAgent : Component
	{
		public float speed = 3.5f;
		public Vector3 destination;
		public NavMeshPath path = new NavMeshPath();
	}

	public class GUISkin : Object
	{
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static List<string> drawn = new List<string>();

		public static void Label(Rect position, string text)
		{
			drawn.Add(text);
		}
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Simple;
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool fullScreen, lockCursor;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class Time
	{
		public static float timeScale = 1, time;
	}

	public static class Mathf
	{
		public static float Round(float f) => (float)Math.Round(f);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		public static int Range(int min, int max) => rng.Next(min, max);
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}

	/// <summary>
	/// Keys, buttons and axes by name; the host presses and releases them.
	/// </summary>
	public static class Input
	{
		static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(), tapped = new HashSet<string>();

		/// <summary>
		/// A tapped key is let go at the end of the frame, so it is up on the next one.
		/// </summary>
		public static void Press(string name, bool tap = false)
		{
			held.Add(name);
			down.Add(name);
			if (tap) tapped.Add(name);
		}

		public static void Release(string name)
		{
			if (held.Remove(name)) up.Add(name);
		}

		internal static void Edge()
		{
			down.Clear();
			up.Clear();
			foreach (var k in tapped) Release(k);
			tapped.Clear();
		}

		public static bool GetKeyDown(string name) => down.Contains(name);
		public static bool GetKeyUp(string name) => up.Contains(name);
		public static bool GetButton(string name) => held.Contains(name);
		public static bool GetButtonDown(string name) => down.Contains(name);
		public static bool GetButtonUp(string name) => up.Contains(name);
		public static float GetAxis(string name) => held.Contains(name) ? 1 : 0;
	}

	public static class Application
	{
		/// <summary>
		/// The host's scene list: levels[n] builds level n.
		/// </summary>
		public static Action[] levels;
		public static int loadedLevel;
		public static bool quit;

		public static void LoadLevel(int index)
		{
			foreach (var g in GameObject.scene.ToList()) g.Leave();
			Engine.invokes.Clear();
			loadedLevel = index;
			levels[index]();
			foreach (var g in GameObject.scene.ToList()) g.SendMessage("Awake");
		}

		public static void Quit()
		{
			quit = true;
		}
	}

	/// <summary>
	/// The engine's part that the host drives: one call of Frame is one frame.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> doomed = new List<GameObject>();
		internal static List<(MonoBehaviour b, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();

		/// <summary>
		/// Takes a prefab out of the scene: it is only copied, never run.
		/// </summary>
		public static GameObject MakeAsset(GameObject prefab)
		{
			prefab.Leave();
			return prefab;
		}

		/// <summary>
		/// Start for new behaviours, Update, one fixed step of 0.02 s while time runs, due Invoke calls,
		/// OnGUI, then destroys and the input's frame edge.
		/// </summary>
		public static void Frame()
		{
			GUI.drawn.Clear();
			var all = GameObject.scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in all.Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			all.ForEach(b => Call(b, "Update"));
			if (Time.timeScale > 0) all.ForEach(b => Call(b, "FixedUpdate"));
			Time.time += 0.02f * Time.timeScale;
			foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
			{
				invokes.Remove(i);
				Call(i.b, i.method);
			}
			all.ForEach(b => Call(b, "OnGUI"));
			doomed.ForEach(g => { g.transform.parent = null; g.Leave(); });
			doomed.Clear();
			Input.Edge();
		}

		/// <summary>
		/// Calls a script's method by name, as the engine does; what it throws is printed and play goes on.
		/// </summary>
		internal static void Call(MonoBehaviour b, string method, object arg = null)
		{
			var m = b.GetType().GetMethod(method, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			if (m == null || !b.gameObject.inScene) return;
			try
			{
				m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}
	}
}
