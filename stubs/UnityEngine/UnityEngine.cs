// Stand-in for the Unity engine, not the engine: only the members that the scripts in src/ call, with real
// math, and Engine, the host's side of Unity's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class SerializeField : Attribute {}

	public class Object {
		public virtual string name { get; set; }

		// Carried out at the end of the frame, as Unity does.
		public static void Destroy(Object obj) { Engine.destroyed.Add(obj); }
	}

	public class GameObject : Object {
		public bool active = true;	// an inactive object's scripts get no Update
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component { return (T)components.Find(c => c is T); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		private readonly List<Transform> children = new List<Transform>();
		// Setting it puts this transform after the children that the parent has.
		public Transform parent {
			set { value.children.Add(this); }
		}

		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Material {
		public Color color;
	}

	public class Camera : Component {
		public static Camera main { get { return Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
	}

	public class MonoBehaviour : Component {
		internal bool started;

		// Calls the script's own method of that name, private or not, where it has one.
		internal object Call(string method) {
			MethodInfo found = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return found == null ? null : found.Invoke(this, null);
		}

		// Runs the routine at once up to its first yield, then a step a frame after that frame's Updates.
		public void StartCoroutine(string methodName) {
			IEnumerator routine = (IEnumerator)Call(methodName);
			if (routine.MoveNext()) Engine.coroutines.Add((this, routine));
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1f;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	// The editor's scene view: each line drawn is written to standard output.
	public static class Gizmos {
		public static Color color;

		public static void DrawLine(Vector3 from, Vector3 to) { Console.WriteLine("Gizmo line " + color + " " + from + " " + to); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		// Turns the direction by the part t of the angle between a and b, and moves the length from a's to b's;
		// where either has no direction, or they are parallel or opposite, it goes in a straight line.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			float lengthA = a.magnitude, lengthB = b.magnitude;
			double cos = (a.x * b.x + a.y * b.y + a.z * b.z) / (lengthA * lengthB);
			double angle = Math.Acos(Math.Clamp(cos, -1, 1)), sin = Math.Sin(angle);
			if (double.IsNaN(angle) || sin < 1e-5) return a + (b - a) * t;
			Vector3 direction = a * (float)(Math.Sin((1 - t) * angle) / sin / lengthA) + b * (float)(Math.Sin(t * angle) / sin / lengthB);
			return direction * (lengthA + (lengthB - lengthA) * t);
		}

		// A critically damped spring towards target that settles in about smoothTime, over Time.deltaTime.
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
			float omega = 2f / smoothTime, x = omega * Time.deltaTime;
			float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			Vector3 change = current - target;
			Vector3 pull = (currentVelocity + change * omega) * Time.deltaTime;
			currentVelocity = (currentVelocity - pull * omega) * decay;
			return target + (change + pull) * decay;
		}

		public override string ToString() { return Engine.Format(x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Turns from a towards b along the shorter arc by the part t, held to 0..1.
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			double cos = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, sign = cos < 0 ? -1 : 1;
			double angle = Math.Acos(Math.Min(1, cos * sign)), weightA = 1 - t, weightB = t * sign;
			if (angle > 1e-5) {
				weightA = Math.Sin((1 - t) * angle) / Math.Sin(angle);
				weightB = Math.Sin(t * angle) / Math.Sin(angle) * sign;
			}
			return new Quaternion((float)(a.x * weightA + b.x * weightB), (float)(a.y * weightA + b.y * weightB),
				(float)(a.z * weightA + b.z * weightB), (float)(a.w * weightA + b.w * weightB));
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }

		public static Color Lerp(Color a, Color b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public override string ToString() { return Engine.Format(r, g, b, a); }
	}

	// The host's side of the engine: the scene's objects and Unity's frame loop.
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
		internal static readonly List<Object> destroyed = new List<Object>();

		// Plays one frame: each script of each live, active object gets Start before its first Update, then
		// Update; then the coroutines running before those Updates take a step; then the frame's Destroy calls.
		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			var running = coroutines.ToArray();
			foreach (MonoBehaviour script in Scripts(objects.Where(o => o.active))) {
				if (!script.started) {
					script.started = true;
					script.Call("Start");
				}
				script.Call("Update");
			}
			foreach (var coroutine in running) {
				if (!coroutine.routine.MoveNext()) coroutines.Remove(coroutine);
			}
			foreach (GameObject gone in destroyed) {
				objects.Remove(gone);
				coroutines.RemoveAll(c => c.owner.gameObject == gone);
			}
			destroyed.Clear();
		}

		// The editor's gizmo pass.
		public static void DrawGizmos() {
			foreach (MonoBehaviour script in Scripts(objects)) script.Call("OnDrawGizmos");
		}

		public static void Clear() {
			objects.Clear();
			coroutines.Clear();
			destroyed.Clear();
		}

		private static MonoBehaviour[] Scripts(IEnumerable<GameObject> from) {
			return from.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
		}

		internal static string Format(params float[] values) {
			return "(" + string.Join(", ", values.Select(v => v.ToString("F1", CultureInfo.InvariantCulture))) + ")";
		}
	}
}
