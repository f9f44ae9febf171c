// Stand-in for the Unity engine (not the engine itself): the frame loop, scenes, time, input and the
// engine's small services. Engine holds what the host (the example) calls to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static List<GameObject> objects;
		public static string scene;
		public static bool quit;
		internal static List<MonoBehaviour> fresh;
		internal static List<KeyValuePair<Object, double>> destroys;
		internal static double time;
		static List<Routine> routines;
		static Action<string> build;
		internal static string next;
		static int frame;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int frame;
			public double until;
		}

		// Boots a new world and has the host build the first scene.
		public static void Start (Action<string> buildScene, string firstScene) {
			objects = new List<GameObject>();
			fresh = new List<MonoBehaviour>();
			destroys = new List<KeyValuePair<Object, double>>();
			routines = new List<Routine>();
			PlayerPrefs.values = new Dictionary<string, int>();
			build = buildScene;
			scene = firstScene;
			build(firstScene);
		}

		// Takes a tree the host built out of the scene: only its copies take part.
		public static void Prefab (GameObject root) {
			foreach (GameObject g in Tree(root)) {
				g.inScene = false;
				objects.Remove(g);
			}
		}

		public static void Touch (bool held) {
			Input.down = held && !Input.held;
			Input.up = !held && Input.held;
			Input.held = held;
		}

		public static void Key (KeyCode key) { Input.key = key; }

		public static void Frame () {
			frame++;
			// Each frame is a fixed 1/60 s scaled by timeScale, unlike Unity, where deltaTime
			// measures the real frame.
			Time.deltaTime = Time.timeScale / 60f;
			time += Time.deltaTime;
			// Awake waits for the next Frame after AddComponent or Instantiate, unlike Unity,
			// which calls it at once on an active object.
			foreach (MonoBehaviour m in fresh.ToArray()) {
				if (m.destroyed || !m.gameObject.inScene) fresh.Remove(m);
				else if (m.gameObject.activeInHierarchy) {
					fresh.Remove(m);
					m.awoken = true;
					Send(m, "Awake", null);
				}
			}
			List<MonoBehaviour> live = objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(m => m.awoken).ToList();
			foreach (MonoBehaviour m in live)
				if (!m.started && Runs(m)) {
					m.started = true;
					Send(m, "Start", null);
				}
			foreach (MonoBehaviour m in live)
				if (m.started && Runs(m)) Send(m, "Update", null);
			foreach (Routine r in routines.ToArray()) {
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
				else if (r.frame < frame && time >= r.until) Step(r);
			}
			foreach (GameObject g in objects.ToArray()) {
				Rigidbody2D body = g.GetComponent<Rigidbody2D>();
				if (body != null && !body.isKinematic && g.activeInHierarchy) {
					// Only gravity moves bodies, once a frame and with no collisions, unlike
					// Unity's physics, which runs in fixed steps and stops bodies at colliders.
					body.velocity.y -= 9.81f * Time.deltaTime;
					g.transform.position += (Vector3)(body.velocity * Time.deltaTime);
				}
			}
			foreach (KeyValuePair<Object, double> d in destroys.ToArray())
				if (d.Value <= time) {
					destroys.Remove(d);
					Kill(d.Key);
				}
			if (next != null) {
				scene = next;
				next = null;
				foreach (GameObject g in objects.ToArray())
					if (g.transform.parent == null && !g.kept) Kill(g);
				build(scene);
			}
			Input.down = Input.up = false;
			Input.key = null;
		}

		static bool Runs (MonoBehaviour m) {
			return !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;
		}

		internal static void Send (object target, string name, object value) {
			MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == name);
			if (method == null) return;
			try {
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				// As the engine does, an exception in a script is logged and the frame goes on.
				Debug.Log(e.InnerException);
			}
		}

		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator steps) {
			Routine r = new Routine { owner = owner, steps = steps, frame = frame };
			routines.Add(r);
			Step(r);
		}

		static void Step (Routine r) {
			if (!r.steps.MoveNext()) {
				routines.Remove(r);
				return;
			}
			WaitForSeconds wait = r.steps.Current as WaitForSeconds;
			r.until = wait == null ? 0 : time + wait.seconds;
		}

		static IEnumerable<GameObject> Tree (GameObject root) {
			yield return root;
			foreach (Transform child in root.transform.children.ToArray())
				foreach (GameObject g in Tree(child.gameObject)) yield return g;
		}

		static void Kill (Object obj) {
			if (obj is null || obj.destroyed) return;
			obj.destroyed = true;
			if (obj is Component c) c.gameObject.components.Remove(c);
			if (!(obj is GameObject root)) return;
			if (root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
			foreach (GameObject g in Tree(root)) {
				g.destroyed = true;
				g.components.ForEach(x => x.destroyed = true);
				objects.Remove(g);
			}
		}

		// Copies the tree with its components; fields that point into the tree point at the copies.
		internal static GameObject Copy (GameObject original) {
			Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (GameObject g in Tree(original)) {
				copies[g] = g.Clone();
				foreach (Component c in g.components) copies[c] = c.Clone();
			}
			foreach (object o in copies.Values)
				for (Type t = o.GetType(); t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = f.GetValue(o), copy;
						if (value != null && copies.TryGetValue(value, out copy)) f.SetValue(o, copy);
						else if (value is IList list && (value is Array || value.GetType().IsGenericType)) {
							IList items = value is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
							for (int i = 0; i < items.Count; i++)
								if (items[i] != null && copies.TryGetValue(items[i], out copy)) items[i] = copy;
							f.SetValue(o, items);
						}
					}
			GameObject root = (GameObject)copies[original];
			root.name += "(Clone)";
			root.transform.parent = null;
			foreach (GameObject g in Tree(root)) {
				g.inScene = true;
				g.kept = false;
				objects.Add(g);
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>()) {
					m.awoken = m.started = false;
					fresh.Add(m);
				}
			}
			return root;
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public enum KeyCode { Escape }
	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	// The host sets the mouse button and the keys; the scripts' own mouse path emulates the touch.
	public static class Input {
		internal static bool down, held, up;
		internal static KeyCode? key;
		public static Vector3 mousePosition;
		/// <summary>
		/// No touches are ever reported, unlike Unity on a touch screen.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch (int index) { return new Touch(); }
		public static bool GetMouseButtonDown (int button) { return button == 0 && down; }
		public static bool GetMouseButton (int button) { return button == 0 && held; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && up; }
		public static bool GetKeyDown (KeyCode k) { return key == k; }
	}

	public class Camera {
		/// <summary>
		/// A new camera on each call, and ScreenToWorldPoint returns the point unchanged, unlike
		/// Unity, which projects it through the main camera.
		/// </summary>
		public static Camera main { get { return new Camera(); } }
		public Vector3 ScreenToWorldPoint (Vector3 position) { return position; }
	}

	public static class Application {
		public static void LoadLevel (string name) { Engine.next = name; }
		/// <summary>
		/// Only logs, unlike Unity, which opens the address.
		/// </summary>
		public static void OpenURL (string url) { Debug.Log("Open URL: " + url); }

		public static void Quit () {
			Debug.Log("Quit");
			Engine.quit = true;
		}
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
	}

	// Kept in memory for the run.
	public static class PlayerPrefs {
		internal static Dictionary<string, int> values;

		public static int GetInt (string key, int defaultValue = 0) {
			int value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value) { values[key] = value; }
		/// <summary>
		/// Writes nothing, unlike Unity, which saves the prefs to disk; Engine.Start also empties
		/// them.
		/// </summary>
		public static void Save () { }
	}

	public static class Random {
		static System.Random numbers = new System.Random();
		public static int Range (int min, int max) { return numbers.Next(min, max); }
	}
}
