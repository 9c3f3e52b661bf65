// Stand-in for the Unity engine (UnityEngine): not the engine, only the members that the game's
// code calls. This file holds the math types, screen, camera, input, ray casts, meshes and
// materials, resources, audio and the application. Nothing is rendered or heard: meshes and
// materials only hold their data, and a sound played is printed by name.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2 (0, 0); } }

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }

		public override string ToString () { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 back { get { return new Vector3 (0, 0, -1); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }

		public override string ToString () { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion (); } }
	}

	public static class Mathf
	{
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Min (float a, float b) { return Math.Min (a, b); }
	}

	public static class Debug
	{
		/// <summary>
		/// This stub writes the message to standard output, where Unity sends it to its own log and
		/// console.
		/// </summary>
		public static void Log (object message) { Console.WriteLine (message); }
	}

	/// <summary>Set by the host.</summary>
	public static class Screen
	{
		public static int width;
		public static int height;
	}

	/// <summary>An orthographic camera looking along +z; the first camera in the scene is the main one.</summary>
	public class Camera : Component
	{
		public float orthographicSize;

		/// <summary>
		/// Unlike Unity, which returns the first enabled camera tagged MainCamera, this stub
		/// returns the first object in the scene that holds any Camera, whatever its tag.
		/// </summary>
		public static Camera main {
			get { return Host.scene.Select (go => go.GetComponent<Camera> ()).FirstOrDefault (c => c != null); }
		}

		public Ray ScreenPointToRay (Vector3 position)
		{
			float height = orthographicSize * 2f;
			float width = height * Screen.width / Screen.height;
			Vector3 origin = transform.position;
			return new Ray (new Vector3 (origin.x + (position.x / Screen.width - 0.5f) * width, origin.y + (position.y / Screen.height - 0.5f) * height, origin.z), new Vector3 (0, 0, 1));
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics
	{
		/// <summary>The nearest (smallest z) object whose collider quad, world position ± world scale / 2, holds the ray.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit ();
			foreach (GameObject go in Host.scene) {
				Collider collider = go.GetComponent<Collider> ();
				Vector3 p = go.transform.position;
				Vector3 s = go.transform.lossyScale;
				if (collider != null && Math.Abs (ray.origin.x - p.x) <= s.x / 2 && Math.Abs (ray.origin.y - p.y) <= s.y / 2
					&& (hit.collider == null || p.z < hit.point.z)) {
					hit.collider = collider;
					hit.point = new Vector3 (ray.origin.x, ray.origin.y, p.z);
				}
			}
			return hit.collider != null;
		}
	}

	public static class Input
	{
		internal static bool down;
		internal static bool up;
		internal static KeyCode keyUp;

		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// Only button 0 can report a press here; Unity also reports the right and middle buttons,
		/// which this stub always answers with false.
		/// </summary>
		public static bool GetMouseButtonDown (int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && up; }
		public static bool GetKeyUp (KeyCode key) { return key == keyUp; }
	}

	public enum KeyCode { None, Escape }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal Type type;

		public RequireComponent (Type type) { this.type = type; }
	}

	public class Collider : Component { }

	public class MeshCollider : Collider { }

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public int[] triangles;
		public Vector3[] normals;
		public Vector2[] uv;

		public void Clear () { vertices = null; triangles = null; normals = null; uv = null; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>A blank texture: only its size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D (int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset (string text) { this.text = text; }
	}

	public class AudioClip : Object { }

	/// <summary>Plays nothing aloud: Play prints the clip's name as the sound played.</summary>
	public class AudioSource : Component
	{
		public bool loop;
		public AudioClip clip;

		public bool isPlaying { get; private set; }

		public void Play ()
		{
			if (clip != null) {
				Console.WriteLine ("[sound] " + clip.name);
				isPlaying = true;
			}
		}

		public void Stop () { isPlaying = false; }
	}

	/// <summary>Loads from the game's Resources folder beside the program: name.txt or name.wav.</summary>
	public static class Resources
	{
		public static Object Load (string path)
		{
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path);
			if (File.Exists (file + ".txt")) {
				return new TextAsset (File.ReadAllText (file + ".txt")) { name = path };
			}
			if (File.Exists (file + ".wav")) {
				return new AudioClip { name = path };
			}
			return null;
		}
	}

	public static class Application
	{
		/// <summary>The save folder, set by the host.</summary>
		public static string persistentDataPath;

		/// <summary>
		/// Unity closes the player here; this stub only prints and sets Host.QuitRequested, so the
		/// host loop must stop on its own.
		/// </summary>
		public static void Quit ()
		{
			Console.WriteLine ("[app] the game quits");
			Host.QuitRequested = true;
		}
	}
}
