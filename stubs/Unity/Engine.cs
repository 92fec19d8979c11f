// Stand-in for Unity's engine services that the game's scripts call: Time, Input, Event, PlayerPrefs,
// Resources (prefab outlines), Application, Screen, audio, the plain physics, Animator clip events,
// Camera, Light, particles and WWW. Each member does plainly what Unity does; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode { Space, UpArrow, DownArrow, RightArrow, LeftArrow }

    public enum RuntimePlatform { LinuxPlayer, WebGLPlayer }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>
        /// Axes jump straight to -1, 0 or 1, and any name but Horizontal reads the vertical keys,
        /// unlike Unity, whose keyboard axes ramp by sensitivity and which throws on an axis that
        /// is not set up.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Horizontal"
            ? (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0)
            : (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
    }

    public class Event
    {
        public static Event current { get; internal set; }
        public bool isKey;
        public char character;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept only in memory for the run, unlike Unity, which saves PlayerPrefs to disk between
        /// runs.
        /// </summary>
        internal static readonly Dictionary<string, object> data = new Dictionary<string, object>();

        private static T Get<T>(string key, T missing) => data.TryGetValue(key, out object v) && v is T t ? t : missing;
        public static int GetInt(string key) => Get(key, 0);
        public static float GetFloat(string key) => Get(key, 0f);
        public static string GetString(string key) => Get(key, "");
        public static void SetInt(string key, int value) => data[key] = value;
        public static void SetFloat(string key, float value) => data[key] = value;
        public static void SetString(string key, string value) => data[key] = value;
        public static void DeleteKey(string key) => data.Remove(key);
        public static void DeleteAll() => data.Clear();
    }

    // Assets/Resources/<path>.txt is a prefab outline: one object a line, two spaces of indent a level,
    // `Name: Type Type field=value field="quoted text"`; <path>.wav gives an AudioClip named after the file.
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path);
            if (!loaded.ContainsKey(path))
            {
                loaded[path] = File.Exists(file + ".txt") ? ReadOutline(File.ReadAllLines(file + ".txt"))
                             : File.Exists(file + ".wav") ? new AudioClip { name = Path.GetFileName(path) } : null;
            }
            return loaded[path];
        }

        private static GameObject ReadOutline(string[] lines)
        {
            var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                        .Where(t => t.IsSubclassOf(typeof(Component))).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            var levels = new List<GameObject>();
            foreach (string line in lines.Where(l => l.Trim() != ""))
            {
                int depth = (line.Length - line.TrimStart().Length) / 2;
                int colon = line.IndexOf(':');
                var o = new GameObject(line.Substring(0, colon).Trim(), false);
                if (depth > 0) { o.transform.SetParent(levels[depth - 1].transform, false); }
                levels.RemoveRange(depth, levels.Count - depth);
                levels.Add(o);
                foreach (Match m in Regex.Matches(line.Substring(colon + 1), "(\\w+)=(\"[^\"]*\"|\\S+)|(\\w+)"))
                {
                    if (m.Groups[3].Success) { o.Attach((Component)Activator.CreateInstance(types[m.Value]), false); continue; }
                    string value = m.Groups[2].Value.Trim('"');
                    var target = o.components.Select(c => (c, f: c.GetType().GetField(m.Groups[1].Value))).First(p => p.f != null);
                    Type type = target.f.FieldType;
                    target.f.SetValue(target.c, type == typeof(Vector3) ? ParseVector(value)
                        : type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            return levels[0];
        }

        private static Vector3 ParseVector(string s)
        {
            float[] v = s.Split(',').Select(p => float.Parse(p, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
    }

    // There is no browser: what it would be asked is printed; Quit and LoadLevel are left to the host.
    public static class Application
    {
        /// <summary>
        /// Fixed at LinuxPlayer whatever the machine, unlike Unity, which reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static void OpenURL(string url) => Host.Log("OpenURL: " + url);
        public static void ExternalCall(string function, params object[] args) => Host.Log("ExternalCall: " + function + "(" + string.Join(", ", args) + ")");
        public static void Quit() => Host.QuitAsked = true;
        public static void LoadLevel(string name) => Host.LevelAsked = name;
    }

    public static class Screen
    {
        public static bool fullScreen;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// A disabled Camera can still be returned here, while Unity's Camera.main takes only
        /// enabled cameras.
        /// </summary>
        public static Camera main => Host.Active<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
    }

    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
    }

    // Play sends the clip's events ("Method@seconds ...") to the object's scripts as game time passes.
    public class Animator : Behaviour
    {
        public string events = "";
        private float played = -1;

        /// <summary>
        /// The state is ignored and the one events list restarts from zero, unlike Unity, which
        /// plays the given state.
        /// </summary>
        public void Play(int state) => played = 0;

        private void Update()
        {
            if (played < 0) { return; }
            float before = played;
            played += Time.deltaTime;
            foreach (string e in events.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                float at = float.Parse(e.Split('@')[1], System.Globalization.CultureInfo.InvariantCulture);
                if (at > before && at <= played)
                {
                    foreach (Component c in gameObject.components.ToList()) { c.Send(e.Split('@')[0]); }
                }
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;

        // A velocity change away from the point, weaker with distance, as a force over one 0.02 s step.
        public void AddExplosionForce(float force, Vector3 point, float radius, float upwardsModifier)
        {
            Vector3 away = transform.position - point;
            // upwardsModifier is ignored, unlike Unity, which uses it to lift the body as well as
            // push it away.
            velocity += away.normalized * (force * (1 - Mathf.Clamp01(away.magnitude / radius)) / mass * 0.02f);
        }

        public Vector3 ClosestPointOnBounds(Vector3 point)
        {
            Collider c = GetComponentInChildren<Collider>();
            return c ? c.Closest(point) : transform.position;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;

        internal virtual Vector3 extents => Vector3.zero;

        internal Vector3 Closest(Vector3 p)
        {
            Vector3 c = transform.position, e = extents;
            return new Vector3(Math.Clamp(p.x, c.x - e.x, c.x + e.x), Math.Clamp(p.y, c.y - e.y, c.y + e.y), Math.Clamp(p.z, c.z - e.z, c.z + e.z));
        }

        internal bool Overlaps(Collider o)
        {
            Vector3 d = transform.position - o.transform.position, e = extents + o.extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }
    }

    // An axis-aligned box of the given size around its transform.
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Scale is ignored as well, unlike Unity, whose box turns and scales with its transform.
        /// </summary>
        internal override Vector3 extents => size / 2;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Host.Active<Collider>().Where(c => Vector3.Distance(c.Closest(position), position) <= radius).ToArray();
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value));
        public void AddField(string name, int value) => AddField(name, value.ToString());
    }

    // A real HTTP POST of the form; the http_proxy setting applies.
    public class WWW
    {
        internal static readonly List<WWW> requests = new List<WWW>();
        private readonly Task<string> request;

        public WWW(string url, WWWForm form)
        {
            request = Post(url, form);
            requests.Add(this);
        }

        private static async Task<string> Post(string url, WWWForm form)
        {
            // The 10 second timeout makes a slow server an error, while Unity's WWW sets no such
            // limit.
            using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
            HttpResponseMessage answer = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
            answer.EnsureSuccessStatusCode();
            return await answer.Content.ReadAsStringAsync();
        }

        public bool isDone => request.IsCompleted;
        public string error => request.IsFaulted ? request.Exception.InnerException.Message : null;
        public string text => request.IsCompletedSuccessfully ? request.Result : "";
    }
}
