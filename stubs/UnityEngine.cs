// Stand-in for Unity's engine (UnityEngine), not Unity's code: objects and components, frames of 0.02 s,
// a plain physics of falling 1 by 1 bodies, clicks, keys, scenes, prefabs, saved prefs, and sound as printed lines.
// It holds only what the game's scripts call and what the player (Player.cs) needs to drive them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// takes a GameObject and its children out of the scene at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			// Other objects, such as components, are ignored here; Unity's Destroy would remove
			// them.
			if (obj is GameObject gameObject)
				Engine.destroyed.Add(gameObject);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static Object Instantiate(Object original)
		{
			return Instantiate(original, ((GameObject)original).transform.position, new Quaternion());
		}

		/// <summary>
		/// puts a copy of a GameObject, its components and children, into the scene.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Copy();
			copy.name += "(Clone)";
			copy.transform.position = position;
			Engine.Add(copy);
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform = new Transform();
		internal GameObject parent;
		internal List<GameObject> children = new List<GameObject>();
		internal List<Component> components = new List<Component>();

		public GameObject(string name, params Component[] components)
		{
			this.name = name;
			foreach (Component component in components)
			{
				component.gameObject = this;
				this.components.Add(component);
			}
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(o => o.tag == tag).ToArray();
		}

		internal GameObject Copy()
		{
			GameObject copy = new GameObject(name, components.Select(c => c.Copy()).ToArray()) { tag = tag };
			copy.transform.position = transform.position;
			foreach (GameObject child in children)
				copy.Adopt(child.Copy());
			return copy;
		}

		internal void Adopt(GameObject child)
		{
			// A child's position does not follow its parent here, unlike Unity's transforms.
			child.parent = this;
			children.Add(child);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal Component Copy()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	public class Transform
	{
		public Vector3 position;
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
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0);
		}
	}

	public struct Quaternion
	{
	}

	public struct Color
	{
		public Color(float r, float g, float b, float a)
		{
		}
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		internal float speed;
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public class Canvas : Behaviour
	{
	}

	/// <summary>
	/// sound: prints a line naming the object whose sound plays.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public void Play()
		{
			Console.WriteLine("sound: " + gameObject.name);
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		/// <summary>
		/// a whole number from min up to max, max excluded.
		/// </summary>
		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}

	public static class Resources
	{
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static Object Load(string path)
		{
			return prefabs.GetValueOrDefault(path);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	/// <summary>
	/// saved prefs, kept as key=value lines in a file so that they last from one run to the next.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cubes-prefs");

		static Dictionary<string, int> Read()
		{
			return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Read().GetValueOrDefault(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		internal static KeyCode? pressed;

		public static bool GetKey(KeyCode key)
		{
			// A press counts for one frame only; Unity's GetKey stays true while the key is held.
			return pressed == key;
		}
	}

	public static class Application
	{
		public static string loadedLevelName;
		public static int loadedLevel;
		public static bool quit;

		public static void LoadLevel(string name)
		{
			Engine.nextScene = name;
		}

		public static void LoadLevel(int index)
		{
			Engine.nextScene = Engine.scenes[index].name;
		}

		public static void Quit()
		{
			quit = true;
		}
	}

	/// <summary>
	/// the stand-in's own loop: the scene's objects, the frames, the physics and the input.
	/// </summary>
	public static class Engine
	{
		public const float frame = 0.02f;
		public static (string name, Action build)[] scenes;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static HashSet<GameObject> destroyed = new HashSet<GameObject>();
		internal static string nextScene;
		static readonly List<Action> input = new List<Action>();

		/// <summary>
		/// empties the scene and builds the one named.
		/// </summary>
		public static void Load(string name)
		{
			objects.Clear();
			Application.loadedLevel = Array.FindIndex(scenes, s => s.name == name);
			Application.loadedLevelName = name;
			scenes[Application.loadedLevel].build();
		}

		public static void Add(GameObject gameObject)
		{
			objects.Add(gameObject);
			gameObject.children.ForEach(Add);
		}

		/// <summary>
		/// in the next frame, sends OnMouseDown to the body under the point.
		/// </summary>
		public static void Click(float x, float y)
		{
			input.Add(() =>
			{
				GameObject body = objects.FirstOrDefault(o => o.GetComponent<Rigidbody2D>() != null &&
					Math.Abs(o.transform.position.x - x) < 0.5f && Math.Abs(o.transform.position.y - y) < 0.5f);
				if (body != null)
					Send(body, "OnMouseDown");
			});
		}

		/// <summary>
		/// the key is down for the next frame.
		/// </summary>
		public static void Press(KeyCode key)
		{
			input.Add(() => Input.pressed = key);
		}

		/// <summary>
		/// a button of the scene pressed: calls the method of that name on the object's behaviours in the next frame.
		/// </summary>
		public static void Press(string target, string button)
		{
			input.Add(() => Send(GameObject.Find(target), button));
		}

		/// <summary>
		/// one frame: the physics step, Start for new behaviours, the input, Update, then what was destroyed or loaded.
		/// </summary>
		public static void Frame()
		{
			Time.deltaTime = frame * Time.timeScale;
			Physics();
			List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
			{
				behaviour.started = true;
				// Awake and OnEnable are never called here, unlike Unity.
				Call(behaviour, "Start");
			}
			input.ForEach(action => action());
			input.Clear();
			// Disabled behaviours get Update too; Unity skips them.
			behaviours.ForEach(b => Call(b, "Update"));
			Input.pressed = null;
			objects.RemoveAll(Destroyed);
			destroyed.Clear();
			string scene = nextScene;
			nextScene = null;
			if (scene != null)
				Load(scene);
		}

		static bool Destroyed(GameObject gameObject)
		{
			return gameObject != null && (destroyed.Contains(gameObject) || Destroyed(gameObject.parent));
		}

		/// <summary>
		/// bodies that are not kinematic fall; one that reaches a body below it in its column stops on it, and both are told.
		/// </summary>
		static void Physics()
		{
			foreach (GameObject falling in objects.ToList())
			{
				Rigidbody2D body = falling.GetComponent<Rigidbody2D>();
				if (body == null || body.isKinematic)
					continue;
				Vector3 p = falling.transform.position;
				body.speed += 9.81f * Time.deltaTime;
				float y = p.y - body.speed * Time.deltaTime;
				GameObject below = objects.Where(o => o != falling && o.GetComponent<Rigidbody2D>() != null &&
					Math.Abs(o.transform.position.x - p.x) < 1 && o.transform.position.y < p.y && o.transform.position.y + 1 >= y)
					.OrderByDescending(o => o.transform.position.y).FirstOrDefault();
				falling.transform.position = new Vector3(p.x, below == null ? y : below.transform.position.y + 1, p.z);
				if (below == null)
					continue;
				body.speed = 0;
				// This is sent on every frame a body rests on another, not only on first contact
				// as in Unity.
				Send(falling, "OnCollisionEnter2D", new Collision2D { gameObject = below });
				Send(below, "OnCollisionEnter2D", new Collision2D { gameObject = falling });
			}
		}

		static void Send(GameObject gameObject, string message, params object[] args)
		{
			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
				Call(behaviour, message, args);
		}

		/// <summary>
		/// calls a message method by name, public or private, as Unity does.
		/// </summary>
		static void Call(MonoBehaviour behaviour, string message, params object[] args)
		{
			MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
		}
	}
}
