// Stand-in for UnityEngine's runtime services that the game's scripts call: Time, Input,
// Application, Screen, Debug, Resources, coroutine waits, WWW (real HTTP through
// System.Net.Http), cameras, renderers, sprites and audio. The platform is Android, as shipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return PlayerLoop.FrameTime; } }
        /// <summary>
        /// Counted from frames at 30 a second, not read from the real clock as in Unity: at frame
        /// 45 it reads 1.5 s, and time is the same value.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)(frameCount / 30.0); } }
        public static float time { get { return realtimeSinceStartup; } }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, P = 112,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public enum RuntimePlatform { WindowsEditor, Android }

    public static class Application
    {
        public static int targetFrameRate;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>Setting CASTLE_DATA_DIR, default a "castle" folder in the user's data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("CASTLE_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "castle");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void Quit() { PlayerLoop.QuitRequested = true; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int sleepTimeout;
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, whatever the display, where Unity reports the real
        /// screen size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Debug
    {
        /// <summary>Where Debug.Log writes: nowhere unless a host sets it.</summary>
        public static TextWriter log = TextWriter.Null;
        public static void Log(object message) { log.WriteLine(message); }

        public static void LogError(object message)
        {
            PlayerLoop.Errors.Add(message + "");
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception e) { LogError(e); }
    }

    public class HideInInspector : Attribute { }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string field, string value) { fields.Add(new KeyValuePair<string, string>(field, value)); }
        public void AddField(string field, int value) { AddField(field, value.ToString()); }
    }

    /// <summary>A GET, or a form POST; a coroutine that yields it resumes once it is done.</summary>
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly System.Threading.Tasks.Task task;
        string text_, error_;

        public WWW(string url) { task = Run(client.GetAsync(url)); }
        public WWW(string url, WWWForm form) { task = Run(client.PostAsync(url, new FormUrlEncodedContent(form.fields))); }

        async System.Threading.Tasks.Task Run(System.Threading.Tasks.Task<HttpResponseMessage> request)
        {
            try
            {
                HttpResponseMessage r = await request.ConfigureAwait(false);
                string body = await r.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (r.IsSuccessStatusCode) text_ = body;
                else error_ = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { error_ = e.Message; }
        }

        public bool isDone { get { return task.IsCompleted; } }
        internal void WaitDone() { task.Wait(); }
        public string error { get { return isDone ? error_ : null; } }
        public string text { get { return isDone && error_ == null ? text_ : ""; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                // Returns the first Camera on an active object, tagged or not and even when
                // disabled; Unity's main is the first enabled camera tagged MainCamera.
                foreach (GameObject root in PlayerLoop.Roots())
                    foreach (Component c in root.AllComponents())
                        if (c is Camera && c.gameObject.activeInHierarchy) return (Camera)c;
                return null;
            }
        }

        float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3((s.x - Screen.width / 2f) / PixelsPerUnit + c.x, (s.y - Screen.height / 2f) / PixelsPerUnit + c.y, s.z + c.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Collider2D : Behaviour { }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer { }
    public class MeshRenderer : Renderer { }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float playsFrom = -1;
        /// <summary>
        /// Clip length is not modelled, so once started this stays true until Stop or Pause;
        /// Unity's turns false when a clip that does not loop ends.
        /// </summary>
        public bool isPlaying { get { return clip != null && playsFrom >= 0 && Time.time >= playsFrom; } }

        public void Play() { playsFrom = Time.time; }
        public void PlayDelayed(float delay) { playsFrom = Time.time + delay; }
        public void Pause() { playsFrom = -1; }
        public void Stop() { playsFrom = -1; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
        {
            // Beyond the null check this plays nothing and creates no object; Unity creates a
            // temporary object with an AudioSource that plays the clip.
            if (clip == null) throw new ArgumentNullException("clip");
        }
    }

    /// <summary>Loads from the Resources folder beside the game's assembly: views (.view) as
    /// prefabs, sounds (.wav), sprites (.png) and data (.json, .txt) as TextAssets.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object found;
            if (cache.TryGetValue(path, out found)) return found;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".view")) found = ViewLoader.Load(file + ".view", true);
            else if (File.Exists(file + ".wav")) found = new AudioClip { name = Path.GetFileName(path) };
            else if (File.Exists(file + ".png")) found = new Sprite { name = Path.GetFileName(path) };
            else if (File.Exists(file + ".json")) found = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".json", Encoding.UTF8) };
            else return null;
            cache[path] = found;
            return found;
        }
    }
}
