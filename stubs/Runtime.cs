// Stand-in for Unity's UnityEngine services and values: Random, Debug, Resources, JsonUtility, Application, AudioListener, vectors, colours, SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        /// <summary>Uniform in [0, 1], both ends included.</summary>
        public static float value => s_Random.Next(int.MaxValue) / (float)(int.MaxValue - 1);

        /// <summary>min included, max excluded (min when the range is empty).</summary>
        public static int Range(int min, int max)
        {
            return max > min ? s_Random.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            return Math.Clamp(min + value * (max - min), Math.Min(min, max), Math.Max(min, max));
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        private sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        private static void Write(string kind, object message)
        {
            if (unityLogger.logEnabled)
            {
                Console.Error.WriteLine(kind + message);
            }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        /// <summary>T from Resources/path.json beside the program (cached); art is a blank placeholder named by the path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).FullName + ":" + path;
            if (!s_Cache.TryGetValue(key, out Object asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                // A sprite is made blank whether or not any file exists, so it is never null here;
                // Unity returns null for a resource that does not exist.
                if (typeof(T) == typeof(Sprite))
                {
                    asset = (Object)Activator.CreateInstance(typeof(T));
                }
                else if (File.Exists(file))
                {
                    asset = (Object)JsonMapper.ToObject(File.ReadAllText(file), typeof(T));
                }
                if (asset != null)
                {
                    asset.name = Path.GetFileName(path);
                }
                s_Cache[key] = asset;
            }
            return asset as T;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return JsonMapper.ToJson(obj);
        }
    }

    public static class Application
    {
        /// <summary>MYLIFE_DATA, else a MyLife folder in the user's local data; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("MYLIFE_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MyLife");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The running program's version (Unity's bundle version).</summary>
        public static string version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? string.Empty;

        public static void Quit()
        {
            Engine.Quit();
        }
    }

    /// <summary>No audio device: only keeps its state.</summary>
    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        /// <summary>
        /// t is used as given, so a t outside [0, 1] extrapolates past a or b; Unity's Vector3.Lerp
        /// clamps t to [0, 1].
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public struct Vector2Int
    {
        public int x { get; set; }
        public int y { get; set; }

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    public struct Vector3Int
    {
        public int x { get; set; }
        public int y { get; set; }
        public int z { get; set; }

        public Vector3Int(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are registered builders (Unity's build settings); a load happens at the next frame.</summary>
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static string s_Pending;

        public static void Register(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        public static void LoadScene(string sceneName)
        {
            // An unregistered name throws here; Unity logs an error instead of throwing.
            if (!s_Scenes.ContainsKey(sceneName))
            {
                throw new ArgumentException("Scene '" + sceneName + "' is not registered.");
            }
            s_Pending = sceneName;
        }

        internal static bool HasPending => s_Pending != null;

        internal static void LoadPending()
        {
            if (s_Pending != null)
            {
                string name = s_Pending;
                s_Pending = null;
                Engine.LoadScene(s_Scenes[name]);
            }
        }
    }
}
