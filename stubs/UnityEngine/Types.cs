// Stand-in for the Unity engine (not the engine itself): its value types, assets, 2D physics parts and
// web loader. No collision detection: the host reports contacts.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine {
	/// <summary>
	/// Equality is exact here, unlike Unity's ==, which treats nearly equal vectors as equal.
	/// </summary>
	public record struct Vector2 (float x, float y) {
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public record struct Vector3 (float x, float y, float z) {
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			t = Math.Clamp(t, 0, 1);
			return a + (b - a) * t;
		}
	}

	public record struct Rect (float x, float y, float width, float height);

	public class AudioClip : Object { }
	public class SpriteRenderer : Component { }
	public enum TextureFormat { ATC_RGB4 }

	public class Texture2D : Object {
		public int width, height;
		public byte[] bytes;

		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
		}

		public Texture2D (int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public bool LoadImage (byte[] data) {
			// Keeps the bytes without decoding them, so width and height stay as made, unlike
			// Unity, which resizes the texture to the image.
			bytes = data;
			return true;
		}
	}

	public class Sprite : Object {
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
	}

	public class Animator : Behaviour {
		public void Play (string state) { Debug.Log(gameObject.name + " animates " + state); }
	}

	public class Animation : Behaviour {
		public void Play (string clip) { Debug.Log(gameObject.name + " animates " + clip); }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	// Loads a file:// or http:// address before a coroutine that yields it goes on.
	public class WWW {
		public byte[] bytes;
		public string error;

		public WWW (string url) {
			try {
				// Loads at once in the constructor, unlike Unity, which loads in the background.
				bytes = url.StartsWith("file://") ? File.ReadAllBytes(new Uri(url).LocalPath) : new HttpClient().GetByteArrayAsync(url).Result;
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public void Dispose () { bytes = null; }
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public bool fixedAngle, isKinematic;

		// A unit mass pushed for one physics step of 0.02 s.
		public void AddForce (Vector2 force) { velocity += force * 0.02f; }
		public void AddTorque (float torque) { angularVelocity += torque * 0.02f; }
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
	}

	public class Collision2D {
		public GameObject gameObject;
	}
}
