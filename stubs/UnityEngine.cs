// A plain stand-in for the Unity engine, not Unity: only the members that the scripts, the example and the
// iTween replacement call. Engine is the host's side: levels, frames and the objects. What a player would see
// or hear (logs, sounds, URLs, the quit, each level loaded) is printed as one line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static Action[] levels;
		public static List<GameObject> objects = new List<GameObject>();
		public static bool quit;
		internal static int next = -1;
		internal static List<(MonoBehaviour b, IEnumerator e, float at)> routines = new();
		internal static List<(MonoBehaviour b, string m, float at)> invokes = new();
		static HashSet<(Collider, Collider)> touching = new();

		// fresh: as the editor's Play opens a level, also without the objects kept by DontDestroyOnLoad
		public static void Load(int n, bool fresh = false) {
			foreach (var g in objects.ToList()) if (g.transform.parent == null && (fresh || !g.keep)) Object.Destroy(g);
			Application.loadedLevel = n;
			next = -1;
			quit = false;
			Console.WriteLine("Loaded level " + n);
			levels[n]();
		}

		public static void Frame() {
			Time.deltaTime = 1 / 60f;
			Time.time += Time.deltaTime;
			var all = Components<MonoBehaviour>().ToList();
			foreach (var b in all) if (!b.started && Live(b)) { b.started = true; Call(b, "Start"); }
			foreach (var b in all) if (b.started && Live(b)) Call(b, "Update");
			foreach (var i in invokes.ToList()) if (i.at <= Time.time && invokes.Remove(i)) Call(i.b, i.m);
			foreach (var r in routines.ToList()) if (r.at <= Time.time && routines.Remove(r)) Step(r.b, r.e);
			iTween.Run();
			foreach (var r in Components<Rigidbody2D>()) {
				r.velocity.y -= 9.81f * Time.deltaTime;
				r.transform.position += (Vector3)(r.velocity * Time.deltaTime);
			}
			var colliders = Components<Collider>().Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var a in colliders) foreach (var b in colliders) if (a != b && a.Overlaps(b) && now.Add((a, b)) && !touching.Contains((a, b))) a.gameObject.Message("OnTriggerEnter", b);
			touching = now;
			if (next >= 0) Load(next);
			Input.down = Input.up = false;
			Input.pressed = null;
		}

		static bool Live(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy && !b.dead;
		static IEnumerable<T> Components<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());

		internal static void Step(MonoBehaviour b, IEnumerator e) {
			if (e.MoveNext()) routines.Add((b, e, Time.time + (e.Current is WaitForSeconds w ? w.seconds : 0)));
		}

		internal static bool Call(object o, string m, object arg = null) {
			var f = o.GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			f?.Invoke(o, f.GetParameters().Length > 0 ? new[] { arg } : null);
			return f != null;
		}
	}

	public class Object {
		public string name;
		internal bool dead;

		/// <summary>
		/// This takes effect at once and casts to GameObject, so it throws when given a component,
		/// unlike Unity, which destroys any object at the end of the frame.
		/// </summary>
		public static void Destroy(Object o) {
			var g = (GameObject)o;
			foreach (var k in g.transform.kids.ToList()) Destroy(k.gameObject);
			g.dead = true;
			g.components.ForEach(c => c.dead = true);
			Engine.objects.Remove(g);
			Engine.routines.RemoveAll(r => r.b.dead);
			Engine.invokes.RemoveAll(i => i.b.dead);
		}

		public static void DontDestroyOnLoad(Object o) { ((GameObject)o).keep = true; }
		public static Object FindObjectOfType(Type t) => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(t.IsInstanceOfType);
		// as in Unity, a destroyed object equals null
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.dead) && (b is null || b.dead);
		public static bool operator !=(Object a, Object b) => !(a == b);
	}

	public class GameObject : Object {
		public List<Component> components = new List<Component>();
		internal bool active = true, keep;
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes here, and no OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { active = value; }
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// Inactive objects are searched too, unlike Unity's default, which skips them.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component => GetComponent<T>() ?? transform.kids.Select(k => k.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			Engine.Call(c, "Awake");
			return c;
		}

		public void SendMessage(string message, object arg = null) {
			if (!Message(message, arg)) Debug.Log("SendMessage " + message + " has no receiver!");
		}

		internal bool Message(string message, object arg) => components.OfType<MonoBehaviour>().ToList().Aggregate(false, (got, c) => Engine.Call(c, message, arg) | got);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public bool enabled = true;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component {
		internal bool started;
		/// <summary>
		/// Returns nothing, unlike Unity, which hands back a Coroutine.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) { Engine.Step(this, routine); }
		public void Invoke(string method, float time) { Engine.invokes.Add((this, method, Time.time + time)); }
	}

	// a child's position and angles are its parent's plus its own
	public class Transform : Component {
		public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;
		internal List<Transform> kids = new List<Transform>();
		Transform up;

		public Transform parent { get => up; set => SetParent(value, true); }
		public int childCount => kids.Count;
		public Vector3 position { get => up == null ? localPosition : up.position + localPosition; set => localPosition = up == null ? value : value - up.position; }
		public Vector3 eulerAngles { get => up == null ? localEulerAngles : up.eulerAngles + localEulerAngles; set => localEulerAngles = up == null ? value : value - up.eulerAngles; }
		public Quaternion localRotation { set => localEulerAngles = value.eulerAngles; }

		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 at = position, angles = eulerAngles;
			up?.kids.Remove(this);
			up = p;
			p?.kids.Add(this);
			if (worldPositionStays) {
				position = at;
				eulerAngles = angles;
			}
		}

		/// <summary>
		/// Adds the angle along the given axis to the local angles and ignores relativeTo, unlike
		/// Unity, which turns by a rotation in the chosen space.
		/// </summary>
		public void Rotate(Vector3 axis, float angle, Space relativeTo) { localEulerAngles += axis * angle; }
		public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }
	}

	public class Camera : Component {
		public static Camera main => (Camera)Object.FindObjectOfType(typeof(Camera));
	}

	public class Collider : Component {
		public Vector3 size = Vector3.one;

		internal bool Overlaps(Collider o) {
			Vector3 d = transform.position - o.transform.position, s = (size + o.size) * .5f;
			return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		/// <summary>
		/// The mode and any mass are ignored here, unlike Unity, whose Force mode divides by the
		/// body's mass.
		/// </summary>
		public void AddForce(Vector2 force, ForceMode2D mode) { velocity += force * Time.deltaTime; }
	}

	public class HingeJoint2D : Component {
		public Vector2 connectedAnchor;
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public float emissionRate;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Component {
		public AudioClip clip;
		float level = 1;
		public float volume { get => level; set => level = Math.Clamp(value, 0, 1); }
		public void Play() { PlayClipAtPoint(clip, Vector3.zero); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("Sound: " + clip.name); }
	}

	public class Material {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class SkinnedMeshRenderer : Renderer {
		public float[] blendShapeWeights = new float[1];
		public void SetBlendShapeWeight(int index, float value) { blendShapeWeights[index] = value; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion identity => default;
	}

	public struct Rect {
		public float width, height;
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => default;
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public override string ToString() => $"({x:F2}, {y:F2})";
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => default;
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
		public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Abs(float f) => Math.Abs(f);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
	}

	public enum Space { World, Self }
	public enum KeyCode { Space }
	public enum ForceMode2D { Force }

	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time {
		public static float time, deltaTime;
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 800 by 600, unlike Unity, where these give the current window size.
		/// </summary>
		public const int width = 800, height = 600;
	}

	// the host sets the mouse and the pressed button or key for one frame
	public static class Input {
		public static Vector3 mousePosition;
		public static bool down, up;
		public static string pressed;
		public static bool GetMouseButtonDown(int button) => down;
		public static bool GetMouseButtonUp(int button) => up;
		public static bool GetButtonDown(string buttonName) => pressed == buttonName;
		public static bool GetKeyDown(KeyCode key) => pressed == key.ToString();
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}

	public static class Application {
		public static int loadedLevel;
		public static void LoadLevel(int index) { Engine.next = index; }
		public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }

		public static void Quit() {
			Console.WriteLine("Quit");
			Engine.quit = true;
		}
	}

	// kept in a small file beside the program, so that a setting lasts from one start to the next
	public static class PlayerPrefs {
		static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> Read() => File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]) : new();
		public static int GetInt(string key, int defaultValue) => Read().TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;

		public static void SetInt(string key, int value) {
			var prefs = Read();
			prefs[key] = value.ToString();
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
}

namespace UnityEngine.UI {
	public class Graphic : Component {
		float from = 1, to = 1, start, duration;
		public float alpha => duration > 0 ? from + (to - from) * Math.Clamp((Time.time - start) / duration, 0, 1) : to;

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) {
			from = this.alpha;
			to = alpha;
			start = Time.time;
			this.duration = duration;
		}
	}

	public class Image : Graphic { }
	public class Text : Graphic { public string text; }
	public class Button : Component { }
}

namespace UnityStandardAssets.ImageEffects {
	public class NoiseAndGrain : UnityEngine.MonoBehaviour { }
	public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour { }
}
