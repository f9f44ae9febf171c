// Stand-in for the Unity engine (not the engine itself): objects, components and the transform tree,
// with only the members that the scripts, the other stand-ins and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		// As in the engine, a destroyed object equals null.
		public static bool operator == (Object a, Object b) {
			return (a is null || a.destroyed) ? (b is null || b.destroyed) : ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return base.Equals(o); }
		public override int GetHashCode () { return base.GetHashCode(); }

		internal Object Clone () { return (Object)MemberwiseClone(); }

		public static void Destroy (Object obj, float seconds = 0) {
			Engine.destroys.Add(new KeyValuePair<Object, double>(obj, Engine.time + seconds));
		}

		/// <summary>
		/// Only a GameObject is accepted here; Unity also takes a component and keeps its object.
		/// </summary>
		public static void DontDestroyOnLoad (Object obj) {
			((GameObject)obj).kept = true;
		}

		public static Object Instantiate (Object original) {
			// Only a GameObject can be copied; Unity also clones a component with its object.
			return Engine.Copy((GameObject)original);
		}

		public static Object FindObjectOfType (Type type) {
			foreach (GameObject g in Engine.objects)
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool inScene = true, kept;
		public bool activeSelf = true;
		public Transform transform;

		public GameObject (string name) {
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only sets the flag, where Unity also calls the scripts' OnEnable or OnDisable.
		/// </summary>
		public void SetActive (bool value) { activeSelf = value; }

		public T GetComponent<T> () where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		// A Transform added here (a RectTransform for a UI object) takes the place of the one made with the object.
		public T AddComponent<T> () where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			if (c is Transform t) {
				components.Remove(transform);
				transform = t;
				components.Insert(0, c);
				return c;
			}
			components.Add(c);
			if (c is MonoBehaviour m) Engine.fresh.Add(m);
			return c;
		}

		// Calls the method of that name, private ones too, on each script of the object.
		public void SendMessage (string methodName, object value = null) {
			// A name no script has is passed over silently, where Unity by default logs an error.
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) Engine.Send(c, methodName, value);
		}

		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void StartCoroutine (IEnumerator routine) {
			Engine.StartCoroutine(this, routine);
		}
	}

	// No rotation: a position is the parent's position plus the local one.
	public class Transform : Component {
		public Transform parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			// localScale plays no part, while Unity scales a child's offset by its parent's scale.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }

		public void SetParent (Transform newParent, bool worldPositionStays = true) {
			Vector3 world = position;
			if (parent != null) parent.children.Remove(this);
			parent = newParent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays) position = world;
		}

		public void Translate (Vector3 translation) { localPosition += translation; }
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
