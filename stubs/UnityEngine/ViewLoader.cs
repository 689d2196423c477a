// Stand-in for Unity's scene and prefab files: builds GameObjects from a plain text view.
// One line an object: its path from the file's root ("UI/Main/ShopBtn"; quoted when a name has
// spaces), the word "inactive" for an object that starts inactive, then its components by class
// name, each optionally with fields set: Name(field=value ...). A value is a number, true/false,
// an enum name, a "quoted string", x,y[,z] for a vector, or the path of another object of the
// file (a comma list of paths for an array) for a GameObject or component field.
// Parents that have no line of their own are made empty. Lines starting with # are comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        internal static GameObject Load(string file, bool prefab)
        {
            GameObject root = Build(file)[0];
            root.isPrefab = prefab;
            return root;
        }

        internal static List<GameObject> Build(string file)
        {
            List<GameObject> roots = new List<GameObject>();
            Dictionary<string, GameObject> byPath = new Dictionary<string, GameObject>();
            List<Action> references = new List<Action>();
            int number = 0;
            foreach (string raw in File.ReadAllLines(file, Encoding.UTF8))
            {
                number++;
                string line = raw.Trim();
                if (line == "" || line.StartsWith("#")) continue;
                List<string> tokens = Split(line, ' ');
                GameObject go = Get(Unquote(tokens[0]), byPath, roots);
                foreach (string token in tokens.Skip(1))
                {
                    if (token == "inactive") { go.activeSelf_ = false; continue; }
                    int open = token.IndexOf('(');
                    string typeName = open < 0 ? token : token.Substring(0, open);
                    Type type = FindType(typeName);
                    // A component class that cannot be found stops the whole load with an
                    // exception, whereas Unity loads a scene or prefab with a missing script, logs
                    // a warning and leaves that component slot empty.
                    if (type == null) throw new Exception(file + ":" + number + ": no component " + typeName);
                    Component c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
                    if (open < 0) continue;
                    foreach (string pair in Split(token.Substring(open + 1, token.Length - open - 2), ' '))
                    {
                        int eq = pair.IndexOf('=');
                        string field = pair.Substring(0, eq), value = pair.Substring(eq + 1);
                        FieldInfo f = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        // An unknown field name also throws here, while Unity ignores serialized
                        // data for fields the class does not have.
                        if (f == null) throw new Exception(file + ":" + number + ": " + typeName + " has no field " + field);
                        if (IsReference(f.FieldType))
                            references.Add(() => f.SetValue(c, Reference(f.FieldType, value, byPath, file)));
                        else
                            f.SetValue(c, Value(f.FieldType, value));
                    }
                }
            }
            foreach (Action a in references) a();
            return roots;
        }

        static GameObject Get(string path, Dictionary<string, GameObject> byPath, List<GameObject> roots)
        {
            GameObject go;
            if (byPath.TryGetValue(path, out go)) return go;
            int slash = path.LastIndexOf('/');
            go = new GameObject(path.Substring(slash + 1), false);
            if (slash < 0) roots.Add(go);
            else
            {
                Transform parent = Get(path.Substring(0, slash), byPath, roots).transform;
                go.transform.parent_ = parent;
                parent.children.Add(go.transform);
            }
            byPath[path] = go;
            return go;
        }

        static Type FindType(string name)
        {
            foreach (Assembly a in new[] { typeof(ViewLoader).Assembly, Assembly.Load("Assembly-CSharp") })
                foreach (Type t in a.GetTypes())
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
            return null;
        }

        static bool IsReference(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) || (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()));
        }

        static object Reference(Type t, string value, Dictionary<string, GameObject> byPath, string file)
        {
            if (t.IsArray)
            {
                string[] paths = Split(value, ',').ToArray();
                Array a = Array.CreateInstance(t.GetElementType(), paths.Length);
                for (int i = 0; i < paths.Length; i++) a.SetValue(Reference(t.GetElementType(), paths[i], byPath, file), i);
                return a;
            }
            GameObject go;
            if (!byPath.TryGetValue(Unquote(value), out go)) throw new Exception(file + ": no object " + value);
            if (t == typeof(GameObject)) return go;
            foreach (Component c in go.components) if (t.IsInstanceOfType(c)) return c;
            throw new Exception(file + ": " + value + " has no " + t.Name);
        }

        static object Value(Type t, string value)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (t == typeof(string)) return Unquote(value);
            if (t.IsEnum) return Enum.Parse(t, value);
            if (t == typeof(bool)) return bool.Parse(value);
            if (t == typeof(int)) return int.Parse(value, inv);
            if (t == typeof(float)) return float.Parse(value, inv);
            float[] v = value.Split(',').Select(s => float.Parse(s, inv)).ToArray();
            if (t == typeof(Vector2)) return new Vector2(v[0], v[1]);
            if (t == typeof(Vector3)) return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            // Only strings, enums, bools, ints, floats, Vector2 and Vector3 are read as plain
            // values and any other field type throws, where Unity serializes many more, such as
            // Color.
            throw new Exception("no view value for a field of type " + t.Name);
        }

        /// <summary>Splits on the separator outside quotes and brackets.</summary>
        static List<string> Split(string s, char separator)
        {
            List<string> parts = new List<string>();
            StringBuilder cur = new StringBuilder();
            bool quoted = false;
            int depth = 0;
            foreach (char ch in s)
            {
                if (ch == '"') quoted = !quoted;
                else if (!quoted && ch == '(') depth++;
                else if (!quoted && ch == ')') depth--;
                if (!quoted && depth == 0 && (ch == separator || (separator == ' ' && ch == '\t')))
                {
                    if (cur.Length > 0) parts.Add(cur.ToString());
                    cur.Clear();
                }
                else cur.Append(ch);
            }
            if (cur.Length > 0) parts.Add(cur.ToString());
            return parts;
        }

        static string Unquote(string s)
        {
            return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2).Replace("\\n", "\n") : s;
        }
    }
}
