// Stand-in for the Unity engine (its 4.x API), which is not rebuilt: the members the game's scripts
// call, and the scene and frame loop the engine runs around them. Player is the host's side that the
// example drives: scenes, frames and keys. Nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		public static Object Instantiate (Object original) {
			// Only a GameObject can be copied here. Unity also accepts a component and returns its
			// copy, but this stub's cast throws on one.
			return ((GameObject)original).Copy (null);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = ((GameObject)original).Copy (null);
			copy.transform.position = position;
			return copy;
		}

		public static void Destroy (Object obj, float t = 0f) {
			// Removal waits until a Player.Frame reaches the time. The cast means a component
			// cannot be destroyed here, where Unity would remove just that component.
			Player.destroys.Add (new KeyValuePair<GameObject, float> ((GameObject)obj, Time.time + t));
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component> ();
		public bool activeSelf { get; private set; }

		public GameObject (string name) {
			this.name = name;
			activeSelf = true;
			AddComponent<Transform> ();
			Player.objects.Add (this);
		}

		public Transform transform { get { return (Transform)components [0]; } }

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component {
			return components.Find (c => c is T) as T;
		}

		public T GetComponentInChildren<T> () where T : Component {
			T[] found = GetComponentsInChildren<T> ();
			return found.Length > 0 ? found [0] : null;
		}

		public T[] GetComponentsInChildren<T> () where T : Component {
			List<T> found = new List<T> ();
			Collect (found);
			return found.ToArray ();
		}

		void Collect<T> (List<T> found) where T : Component {
			foreach (Component c in components)
				if (c is T)
					found.Add ((T)c);
			foreach (Transform child in transform.children)
				child.gameObject.Collect (found);
		}

		// Calls the method of that name, public or not, on each of this object's behaviours.
		public void SendMessage (string methodName) {
			// A behaviour without the method is skipped silently here; Unity logs an error for a
			// message that has no receiver.
			foreach (Component c in components.ToArray ())
				if (c is MonoBehaviour)
					((MonoBehaviour)c).Call (methodName);
		}

		internal GameObject Copy (Transform parent) {
			GameObject copy = new GameObject (parent == null ? name + "(Clone)" : name);
			copy.activeSelf = activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components)
				if (!(c is Transform))
					copy.components.Add (c.CopyTo (copy));
			foreach (Transform child in transform.children)
				child.gameObject.Copy (copy.transform);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> () where T : Component {
			return gameObject.GetComponentInChildren<T> ();
		}

		internal Component CopyTo (GameObject owner) {
			Component copy = (Component)MemberwiseClone ();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1f, 1f, 1f);

		// Keeps localPosition, so a child is placed after it is parented.
		public Transform parent {
			get { return parentTransform; }
			// Unlike Unity's parent setter, which keeps the world position, this one keeps
			// localPosition.
			set {
				if (parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null)
					value.children.Add (this);
			}
		}

		public Vector3 position {
			// World position adds the parents' offsets only; unlike Unity, scale and rotation of
			// the parents are ignored.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		public void StartCoroutine (IEnumerator routine) {
			Player.Resume (this, routine);
		}

		public void Invoke (string methodName, float time) {
			StartCoroutine (CallLater (methodName, time));
		}

		IEnumerator CallLater (string methodName, float time) {
			yield return new WaitForSeconds (time);
			Call (methodName);
		}

		internal void Call (string methodName) {
			MethodInfo method = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke (this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame {
	}

	public class Renderer : Component {
		public Material material = new Material ();
	}

	public class Material : Object {
		public Texture2D mainTexture;
	}

	public class Texture2D : Object {
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play () {
			isPlaying = true;
		}

		public void Stop () {
			isPlaying = false;
		}
	}

	public class ParticleSystem : Component {
	}

	public class Camera : Component {
		public float orthographicSize;
		/// <summary>
		/// Any first camera in the scene is returned; Unity returns the first enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main { get { return Player.Find<Camera> (); } }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
		}
	}

	public struct Quaternion {
		public static Quaternion identity;
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Bounds {
		public Vector3 size;
	}

	public static class Resources {
		static Dictionary<string, Object> prefabs = new Dictionary<string, Object> ();

		// A prefab is kept for Load and stays out of the scene.
		public static void AddPrefab (string path, GameObject prefab) {
			Player.Remove (prefab);
			prefabs [path] = prefab;
		}

		public static Object Load (string path) {
			if (prefabs.ContainsKey (path))
				return prefabs [path];
			if (File.Exists (Path.Combine (AppContext.BaseDirectory, "Resources", path + ".png")))
				return new Texture2D { name = path };
			return null;
		}
	}

	public static class Screen {
		public static int width, height;
	}

	public static class Mathf {
		public static float Abs (float f) {
			return Math.Abs (f);
		}

		public static float Max (float a, float b) {
			return Math.Max (a, b);
		}

		public static float Min (float a, float b) {
			return Math.Min (a, b);
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get { return Player.step; } }
	}

	public enum KeyCode { Escape }

	public static class Input {
		// True only in the frame the key goes down.
		public static bool GetKeyDown (KeyCode key) {
			return Player.keys.Contains (key) && !Player.keysBefore.Contains (key);
		}
	}

	public enum RuntimePlatform { Android }

	public static class Application {
		// The player stands in for a phone.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void LoadLevel (int index) {
			Player.levelToLoad = index;
		}

		public static void Quit () {
			Player.quit = true;
		}
	}

	public enum FullScreenMovieControlMode { CancelOnInput }

	public enum FullScreenMovieScalingMode { AspectFit }

	public static class Handheld {
		public static void PlayFullScreenMovie (string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) {
			// The movie is only logged, not played, and no frames pass while it would run.
			Debug.Log ("movie: " + path);
		}
	}

	public static class Player {
		public static Action[] levels;
		public static int level;
		public static float step = 1f / 32;
		public static bool quit;
		public static HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		internal static HashSet<KeyCode> keysBefore = new HashSet<KeyCode> ();
		internal static int levelToLoad = -1;
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<KeyValuePair<GameObject, float>> destroys = new List<KeyValuePair<GameObject, float>> ();
		static List<Routine> routines = new List<Routine> ();
		static int frameCount;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float at;
			public bool endOfFrame;
		}

		// Builds the level's scene, then wakes its behaviours once their fields are set.
		public static void Load (int index) {
			objects.Clear ();
			destroys.Clear ();
			routines.Clear ();
			levelToLoad = -1;
			level = index;
			levels [index] ();
			Awaken ();
		}

		public static List<T> FindAll<T> () where T : Component {
			List<T> found = new List<T> ();
			foreach (GameObject go in objects.ToArray ())
				foreach (Component c in go.components)
					if (c is T)
						found.Add ((T)c);
			return found;
		}

		public static T Find<T> () where T : Component {
			List<T> found = FindAll<T> ();
			return found.Count > 0 ? found [0] : null;
		}

		internal static void Remove (GameObject go) {
			objects.Remove (go);
			foreach (Transform child in go.transform.children)
				Remove (child.gameObject);
		}

		static List<MonoBehaviour> Behaviours () {
			return FindAll<MonoBehaviour> ().FindAll (b => b.gameObject.activeInHierarchy);
		}

		static void Awaken () {
			foreach (MonoBehaviour b in Behaviours ())
				if (!b.awoken) {
					b.awoken = true;
					b.Call ("Awake");
				}
		}

		public static void Frame () {
			frameCount++;
			Time.time += step;
			Awaken ();
			foreach (MonoBehaviour b in Behaviours ())
				if (!b.started) {
					b.started = true;
					b.Call ("Start");
				}
			foreach (MonoBehaviour b in Behaviours ())
				b.Call ("Update");
			RunRoutines (false);
			RunRoutines (true);
			foreach (KeyValuePair<GameObject, float> d in destroys.ToArray ())
				if (Time.time >= d.Value) {
					destroys.Remove (d);
					Remove (d.Key);
				}
			if (levelToLoad >= 0)
				Load (levelToLoad);
			keysBefore = new HashSet<KeyCode> (keys);
		}

		// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds waits game time,
		// WaitForEndOfFrame waits for the end of the frame.
		internal static void Resume (MonoBehaviour owner, IEnumerator body) {
			if (!body.MoveNext ())
				return;
			Routine r = new Routine { owner = owner, body = body, endOfFrame = body.Current is WaitForEndOfFrame };
			r.frame = r.endOfFrame ? frameCount : frameCount + 1;
			r.at = body.Current is WaitForSeconds ? Time.time + ((WaitForSeconds)body.Current).seconds : 0f;
			routines.Add (r);
		}

		static void RunRoutines (bool endOfFrame) {
			foreach (Routine r in routines.ToArray ())
				if (r.endOfFrame == endOfFrame && frameCount >= r.frame && Time.time >= r.at && objects.Contains (r.owner.gameObject)) {
					routines.Remove (r);
					Resume (r.owner, r.body);
				}
		}
	}
}
