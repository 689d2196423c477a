// Stand-in for the engine's player loop and scene loading (UnityEngine.SceneManagement), which
// Unity runs natively. Frames are a fixed 1/30 s: a pending scene load, Start of new components,
// FixedUpdate, Update, coroutines, tweens. A script's exception is logged and the loop goes on;
// logged errors are kept in Errors. Scenes and prefabs are built from the plain text views that
// ViewLoader reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 30;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Every error logged since the last Boot.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested;

        /// <summary>Running tweens: each advances by one frame and answers true once it is done.</summary>
        internal static readonly List<Func<bool>> tweens = new List<Func<bool>>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public int frame;
            public float until;
        }

        internal static GameObject[] Roots() { return roots.ToArray(); }
        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        /// <summary>Clears the running scene and loads the named one, as a fresh start does.</summary>
        public static void Boot(string scene)
        {
            foreach (GameObject go in Roots()) Object.Destroy(go);
            routines.Clear();
            tweens.Clear();
            Errors.Clear();
            Input.down.Clear();
            QuitRequested = false;
            SceneManagement.SceneManager.LoadScene(scene);
            Step();
        }

        public static void Step()
        {
            SceneManagement.SceneManager.LoadPending();
            List<Component> live = Live();
            foreach (Component c in live)
                if (!c.started && c.awoken && Runs(c)) { c.started = true; Call(c, "Start"); }
            foreach (Component c in live) if (c.started && Runs(c)) Call(c, "FixedUpdate");
            foreach (Component c in live) if (c.started && Runs(c)) Call(c, "Update");
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (Ready(r)) Advance(r);
            }
            foreach (Func<bool> t in tweens.ToArray())
            {
                try { if (t()) tweens.Remove(t); }
                catch (Exception e) { tweens.Remove(t); Debug.LogException(e); }
            }
            Time.frameCount++;
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - FrameTime / 2; t += FrameTime) Step();
        }

        /// <summary>The key is down for one frame.</summary>
        public static void Press(KeyCode key)
        {
            Input.down.Add(key);
            Step();
            Input.down.Clear();
        }

        static List<Component> Live()
        {
            List<Component> all = new List<Component>();
            foreach (GameObject root in Roots())
                foreach (Component c in root.AllComponents())
                    if (c.gameObject.activeInHierarchy) all.Add(c);
            return all;
        }

        static bool Runs(Component c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
        }

        /// <summary>Runs a life-cycle method found by name, public or private, if the script has it.</summary>
        internal static void Call(Component c, string name)
        {
            string key = c.GetType().FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = c.GetType(); m == null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            if (Advance(r)) routines.Add(r);
            return new Coroutine();
        }

        static bool Ready(Routine r)
        {
            if (r.wait is WaitForSeconds) return Time.time >= r.until - 1e-4f;
            if (r.wait is WWW) { ((WWW)r.wait).WaitDone(); return true; }
            // The end of the frame it was yielded in: this frame's pass, after Update.
            if (r.wait is WaitForEndOfFrame) return true;
            return Time.frameCount > r.frame;
        }

        /// <summary>Runs the coroutine to its next yield; false once it has ended.</summary>
        static bool Advance(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) { routines.Remove(r); return false; }
            }
            catch (Exception e)
            {
                routines.Remove(r);
                Debug.LogException(e);
                return false;
            }
            r.wait = r.body.Current;
            r.frame = Time.frameCount;
            if (r.wait is WaitForSeconds) r.until = Time.time + ((WaitForSeconds)r.wait).seconds;
            return true;
        }

        /// <summary>The screen as text: each active Text, each active Button by name, the chosen
        /// button marked with '>'.</summary>
        public static string Screen(GameObject chosen)
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Roots()) Print(root, chosen, "", sb);
            return sb.ToString();
        }

        static void Print(GameObject go, GameObject chosen, string indent, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            Text text = go.GetComponent<Text>();
            string shown = text != null && text.enabled && text.text != "" ? text.text.Replace("\n", " / ") : null;
            if (go.GetComponent<Button>() != null)
                sb.Append(go == chosen ? "> " : "  ").Append(indent).Append('[').Append(go.name).Append(']')
                  .Append(shown != null ? " " + shown : "").AppendLine();
            else if (shown != null)
                sb.Append("  ").Append(indent).Append(shown).AppendLine();
            string inner = shown != null || go.GetComponent<Button>() != null ? indent + "  " : indent;
            foreach (Transform c in go.transform) Print(c.gameObject, chosen, inner, sb);
        }

        static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
        {
            { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow },
            { "right", KeyCode.RightArrow }, { "ok", (KeyCode)10 }, { "back", KeyCode.Escape },
            { "home", KeyCode.Home }, { "p", KeyCode.P }
        };

        /// <summary>The console as the remote: a key a line (pressed for one frame, then half a
        /// second of frames), "wait N" for N seconds of frames, "quit"; the screen after each.</summary>
        public static void RunConsole(TextReader input, TextWriter output, Func<GameObject> chosen)
        {
            Run(0.5f);
            output.Write(Screen(chosen()));
            string line;
            while (!QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim().ToLowerInvariant();
                KeyCode key;
                float seconds;
                if (line == "quit") break;
                if (keys.TryGetValue(line, out key)) { Press(key); Run(0.5f); }
                else if (line.StartsWith("wait ") && float.TryParse(line.Substring(5), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) Run(seconds);
                else { output.WriteLine("keys: up down left right ok back home p, wait N, quit"); continue; }
                output.WriteLine("----");
                output.Write(Screen(chosen()));
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static string pending;

        /// <summary>Takes effect at the start of the next frame.</summary>
        public static void LoadScene(string name) { pending = name; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (GameObject go in PlayerLoop.Roots()) Object.Destroy(go);
            List<GameObject> built = ViewLoader.Build(Path.Combine(AppContext.BaseDirectory, "Scenes", name + ".view"));
            foreach (GameObject go in built) PlayerLoop.AddRoot(go);
            foreach (GameObject go in built) go.AwakeTree();
        }
    }
}
