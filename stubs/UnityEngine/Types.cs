// Stand-in of the Unity engine: values, time, saved preferences, resources and the small
// components the game calls. Resources are read from the Resources folder beside the program:
// layouts (.layout: one object a line, tab-indented, then component names and field=value), data
// (.json, .txt) and images (.png).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

		public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
		{
			var cross = new Vector3(from.y * to.z - from.z * to.y, from.z * to.x - from.x * to.z, from.x * to.y - from.y * to.x);
			float dot = from.x * to.x + from.y * to.y + from.z * to.z;
			return MathF.Atan2(cross.x * axis.x + cross.y * axis.y + cross.z * axis.z, dot) * 180 / MathF.PI;
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float time;
		public static float realtimeSinceStartup;
	}

	public static class Debug
	{
		/// <summary>
		/// This writes to Console.Out, which GameTest redirects so tests can read the log. Unity
		/// writes to its own log instead.
		/// </summary>
		public static void Log(object message) => Console.WriteLine(message);
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	/// <summary>
	/// Unity reports the device's actual connection. This stub reports a local network whenever
	/// LOOPER_OFFLINE is not "1".
	/// </summary>
	public static class Application
	{
		/// <summary>LOOPER_OFFLINE=1 makes the network unreachable.</summary>
		public static NetworkReachability internetReachability => Environment.GetEnvironmentVariable("LOOPER_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	/// <summary>Kept in a file across runs; LOOPER_PREFS names another file.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> s_values;

		private static string FilePath => Environment.GetEnvironmentVariable("LOOPER_PREFS") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		private static Dictionary<string, string> Values => s_values ??= File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		private static void Set(string key, IConvertible value)
		{
			Values[key] = value.ToString(CultureInfo.InvariantCulture);
			// Unity writes prefs to disk on PlayerPrefs.Save or on quit. This stub rewrites the
			// whole file on every set.
			File.WriteAllLines(FilePath, s_values.Select(p => p.Key + "\t" + p.Value));
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
	}

	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_options);
	}

	public class TextAsset : Object
	{
		public readonly string text;

		public TextAsset(string text)
		{
			this.text = text;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Reads the size from a PNG's header.</summary>
		public bool LoadImage(byte[] data)
		{
			// Unity decodes the pixels and returns false on bad data. This stub keeps no pixels
			// and always returns true.
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class SpriteRenderer : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
	}

	public class ParticleSystem : Component
	{
		[SerializeField] private float m_shapeRadius = 1;

		public ShapeModule shape => new ShapeModule(this);

		public struct ShapeModule
		{
			private readonly ParticleSystem m_system;

			internal ShapeModule(ParticleSystem system)
			{
				m_system = system;
			}

			public float radius
			{
				get => m_system.m_shapeRadius;
				set => m_system.m_shapeRadius = value;
			}
		}
	}

	/// <summary>Paths are case-insensitive; assets are loaded once and are not live.</summary>
	public static class Resources
	{
		private static readonly string ROOT = Path.Combine(AppContext.BaseDirectory, "Resources");
		private static Dictionary<string, string> s_files;
		private static Dictionary<string, Type> s_types;
		private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			s_files ??= Directory.GetFiles(ROOT, "*", SearchOption.AllDirectories).ToDictionary(f => Path.ChangeExtension(Path.GetRelativePath(ROOT, f), null).Replace('\\', '/').ToLowerInvariant());
			if (!s_files.TryGetValue(path.ToLowerInvariant(), out string file))
			{
				return null;
			}
			if (!s_loaded.TryGetValue(file, out Object asset))
			{
				s_loaded[file] = asset = file.EndsWith(".png") ? LoadTexture(file)
					: file.EndsWith(".layout") ? LoadLayout(file) : new TextAsset(File.ReadAllText(file));
			}
			return asset as T ?? (asset as GameObject)?.GetComponent<T>();
		}

		private static Texture2D LoadTexture(string file)
		{
			var texture = new Texture2D(0, 0);
			texture.LoadImage(File.ReadAllBytes(file));
			return texture;
		}

		private static GameObject LoadLayout(string file)
		{
			s_types ??= AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).Where(t => t.IsSubclassOf(typeof(Component))).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
			var objects = new List<GameObject>();
			var sets = new List<(GameObject go, string field, string value)>();
			foreach (string line in File.ReadAllLines(file))
			{
				List<string> tokens = Regex.Matches(line, "\\S+?=\"[^\"]*\"|\\S+").Select(m => m.Value).ToList();
				if (tokens.Count == 0)
				{
					continue;
				}
				int depth = line.Length - line.TrimStart('\t').Length;
				var go = new GameObject(tokens[0].TrimEnd('!'), false) { m_active = !tokens[0].EndsWith("!") };
				if (depth > 0)
				{
					go.transform.SetParent(objects.Last(o => Depth(o) == depth - 1).transform);
				}
				objects.Add(go);
				foreach (string token in tokens.Skip(1))
				{
					int eq = token.IndexOf('=');
					if (eq < 0)
					{
						go.Add((Component)Activator.CreateInstance(s_types[token]));
					}
					else
					{
						sets.Add((go, token.Substring(0, eq), token.Substring(eq + 1).Trim('"')));
					}
				}
			}
			foreach (var set in sets)
			{
				var target = set.go.m_components.SelectMany(c => Engine.SerializedFields(c.GetType()).Select(f => (c, f))).First(p => p.f.Name == set.field);
				target.f.SetValue(target.c, Convert(target.f.FieldType, set.value, objects));
			}
			return objects[0];
		}

		private static int Depth(GameObject go) => go.transform.parent == null ? 0 : Depth(go.transform.parent.gameObject) + 1;

		private static object Convert(Type type, string value, List<GameObject> objects)
		{
			if (type.IsArray)
			{
				string[] parts = value.Split(',');
				var array = Array.CreateInstance(type.GetElementType(), parts.Length);
				for (int i = 0; i < parts.Length; i++)
				{
					array.SetValue(Convert(type.GetElementType(), parts[i], objects), i);
				}
				return array;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				GameObject go = value.StartsWith("@") ? Load<GameObject>(value.Substring(1)) : objects.First(o => o.name == value);
				return type == typeof(GameObject) ? go : go.GetComponent(type);
			}
			if (type == typeof(Vector2))
			{
				float[] xy = value.Split(',').Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
				return new Vector2(xy[0], xy[1]);
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class RawImage : Behaviour
	{
		public Texture texture;
		public Texture mainTexture => texture;
	}

	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution;
	}
}
