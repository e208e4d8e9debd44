// Stand-in for Unity's value types, assets and services (UnityEngine): only the members the game
// and its start use. Nothing is rendered; Camera.Render only marks the texture it was given.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string fileName;
        public string menuName;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2();
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3();
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static float Clamp01(float f) => Math.Clamp(f, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// The maximum is never returned here. Unity's float Range can return it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("exception: " + exception.Message);
    }

    public static class Application
    {
        /// <summary>The folder in PERSISTENT_DATA_PATH, else CarGame in the user's local data folder.</summary>
        public static string persistentDataPath => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CarGame");
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, unlike Unity, which reports the real window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        public void Render()
        {
            if (targetTexture != null) targetTexture.name = "render of " + gameObject.name;
        }
    }

    public class Animator : Behaviour { }

    public class TrailRenderer : Component
    {
        public bool enabled = true;
    }

    /// <summary>Coins that live lifetime seconds where they were emitted; scripts move them.</summary>
    public class ParticleSystem : MonoBehaviour
    {
        public struct Particle
        {
            public Vector3 position;
            public float remainingLifetime;
        }

        public float lifetime = 1;
        Particle[] live = new Particle[0];

        /// <summary>
        /// True here only while particles are alive. In Unity, isPlaying reflects the system's play
        /// state.
        /// </summary>
        public bool isPlaying => live.Length > 0;
        public int particleCount => live.Length;

        public void Emit(int count) =>
            live = live.Concat(Enumerable.Repeat(new Particle { position = transform.position, remainingLifetime = lifetime }, count)).ToArray();

        public int GetParticles(Particle[] particles)
        {
            var count = Math.Min(particles.Length, live.Length);
            Array.Copy(live, particles, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size) => live = particles.Take(size).ToArray();

        void Update()
        {
            for (var i = 0; i < live.Length; i++) live[i].remainingLifetime -= Time.deltaTime;
            live = live.Where(p => p.remainingLifetime > 0).ToArray();
        }
    }

    /// <summary>Loads from the Resources folder beside the program: text files as TextAsset, and
    /// placeholder prefabs (.prefab: a line an object, its name then its component types; the
    /// first line is the root, the others its children).</summary>
    public static class Resources
    {
        /// <summary>
        /// Each call builds new objects from the file. Unity returns the same loaded asset on every
        /// call.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var folder = Path.GetDirectoryName(full);
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            if (typeof(T) == typeof(TextAsset)) return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
            GameObject root = null;
            foreach (var line in File.ReadAllLines(file).Where(l => l.Trim() != ""))
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var go = Engine.Asset(new GameObject(words[0]));
                go.transform.SetParent(root?.transform, false);
                root = root ?? go;
                foreach (var typeName in words.Skip(1))
                    go.AddComponent(AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                        .First(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t)));
            }
            return root as T;
        }
    }
}
