// Stand-in for UnityEngine.Resources (Unity engine): text assets are read from the shipped Resources/ folder; prefabs are
// blank placeholders built from the script class of that name, refined by an optional view file (see Placeholder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> s_Templates = new Dictionary<string, GameObject>();

        // Where the game's data files are at run time.
        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        // TextAsset: the file's content (null when there is none). GameObject or a component: the placeholder prefab
        // (a template outside the scene; Instantiate makes live copies). Other asset types: a blank one named as asked.
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            if (type == typeof(TextAsset)) return LoadText(path);
            if (type == typeof(Object) || type == typeof(GameObject)) return Template(path, null);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = Template(path, type == typeof(Transform) ? null : type);   // a prefab loaded by its Transform keeps its scripts
                return go.GetComponent(type) ?? (type.IsAbstract ? null : Placeholder.AddFilled(go, type, null, 0));
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = LastSegment(path);
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { asset = Load<T>(path), isDone = true };
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        private static TextAsset LoadText(string path)
        {
            foreach (var ext in new[] { ".txt", ".json", ".bytes", ".csv" })
            {
                var file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = LastSegment(path) };
            }
            return null;
        }

        private static GameObject Template(string path, Type wanted)
        {
            GameObject go;
            if (s_Templates.TryGetValue(path, out go) && go) return go;
            var view = Placeholder.ReadView(path);
            go = new GameObject(LastSegment(path), true, true);
            var cls = Placeholder.FindClass(view != null && view.Class != null ? view.Class : go.name, wanted ?? typeof(Component));
            Placeholder.AddPaths(go, view, true);   // the root's own components first: one may meet the script's RequireComponent
            var script = cls != null ? Placeholder.AddFilled(go, cls, view, 0) : null;
            Placeholder.AddPaths(go, view, false);
            Placeholder.AddClicks(go, script, view);
            Placeholder.AddParents(go, view);
            if (view != null && view.Controller != null) foreach (var a in go.GetComponentsInChildren<Animator>(true)) a.m_Controller = view.Controller;
            s_Templates[path] = go;
            return go;
        }

        private static string LastSegment(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

        internal static void ClearCache()
        {
            foreach (var go in s_Templates.Values) go.m_Destroyed = true;
            s_Templates.Clear();
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
    }

    public class ScriptableObject : Object
    {
        // As Unity's serializer leaves them: public arrays and strings start empty, not null.
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            foreach (var f in typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                if (f.GetValue(asset) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(asset, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType == typeof(string)) f.SetValue(asset, string.Empty);
            }
            return asset;
        }
    }
}
