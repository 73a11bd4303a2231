// Stand-in for the Unity engine: values, input, sprites, colliders, sound, resources and the UI
// and SceneManagement namespaces, only as far as src/ and host/ use them. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2 (Vector3 v)
		{
			return new Vector2 (v.x, v.y);
		}

		public static implicit operator Vector3 (Vector2 v)
		{
			return new Vector3 (v.x, v.y, 0);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public struct Quaternion
	{
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf
	{
		public static float Floor (float f) { return (float)Math.Floor (f); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Sign (float f) { return f >= 0f ? 1f : -1f; }
		public static float Min (float a, float b) { return Math.Min (a, b); }
		public static float Max (float a, float b) { return Math.Max (a, b); }
		public static int Max (params int[] v) { return v.Max (); }
	}

	// one seed gives the same sequence in every process
	public static class Random
	{
		private static System.Random r = new System.Random ();

		public static int seed { set { r = new System.Random (value); } }

		public static int Range (int min, int max)
		{
			return r.Next (min, max);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	// host/ puts the pointer here; click holds for one frame
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool click;

		public static bool GetMouseButtonDown (int button)
		{
			return click && button == 0;
		}
	}

	// screen coordinates are world units
	public class Camera
	{
		public static Camera main = new Camera ();

		public Vector3 ScreenToWorldPoint (Vector3 p)
		{
			return p;
		}
	}

	public class Sprite : Object
	{
		public Sprite (string name)
		{
			this.name = name;
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = new Color (1, 1, 1, 1);
		public bool flipX;
	}

	// a box of size around the object's position
	public class Collider2D : Component
	{
		public Vector2 size = new Vector2 (0.4f, 0.2f);

		public bool Holds (Vector2 p)
		{
			Vector3 c = transform.position;
			return Math.Abs (p.x - c.x) <= size.x / 2 && Math.Abs (p.y - c.y) <= size.y / 2;
		}

		internal bool Overlaps (Collider2D o)
		{
			Vector3 c = transform.position, d = o.transform.position;
			return Math.Abs (c.x - d.x) * 2 < size.x + o.size.x && Math.Abs (c.y - d.y) * 2 < size.y + o.size.y;
		}
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint (Vector2 p)
		{
			return Object.FindObjectsOfType<Collider2D> ().FirstOrDefault (c => c.Holds (p));
		}
	}

	public class AudioClip : Object
	{
		public AudioClip (string name)
		{
			this.name = name;
		}
	}

	// prints one line for what is heard
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying;

		public void Play ()
		{
			isPlaying = true;
			Console.WriteLine ("♪ " + clip.name + (loop ? " (loop)" : ""));
		}

		public void Stop ()
		{
			if (isPlaying) {
				Console.WriteLine ("♪ stop " + clip.name);
			}
			isPlaying = false;
		}

		public void PlayOneShot (AudioClip c, float vol)
		{
			Console.WriteLine ("♪ " + c.name);
		}
	}

	// the prefabs host/ registers under their paths
	public static class Resources
	{
		public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject> ();

		public static void Add (string path, GameObject prefab)
		{
			GameObject.all.Remove (prefab);
			prefabs [path] = prefab;
		}

		public static Object Load (string path)
		{
			return prefabs [path];
		}
	}

	public static class Application
	{
		public static void LoadLevel (string name)
		{
			SceneManagement.SceneManager.LoadScene (name);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	// host/ calls onEndEdit when an edit ends, as Enter does
	public class InputField : Component
	{
		public string text = "";
		public Action onEndEdit;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	// LoadScene takes effect at the end of the frame: every object not kept goes, then host/
	// builds the scene registered under that name
	public static class SceneManager
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		private static Scene active;
		private static string next;

		public static Scene GetActiveScene ()
		{
			return active;
		}

		public static void LoadScene (string name)
		{
			next = name;
		}

		internal static void EndFrame ()
		{
			if (next == null) {
				return;
			}
			active.name = next;
			next = null;
			foreach (GameObject g in GameObject.all.Where (g => g.transform.parent == null && !g.keep).ToList ()) {
				g.Remove ();
			}
			Console.WriteLine ("scene " + active.name);
			scenes [active.name] ();
		}
	}
}
