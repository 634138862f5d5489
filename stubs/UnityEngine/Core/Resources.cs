// Stands in for the Unity engine: Resources (files under the resources root, prefab setups, blank art), TextAsset, AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset()
        {
            data = new byte[0];
        }

        internal TextAsset(byte[] _data)
        {
            data = _data;
        }

        public string text { get { return Encoding.UTF8.GetString(data); } }

        public byte[] bytes { get { return data; } }

        public override string ToString()
        {
            return text;
        }
    }

    public class AssetBundle : Object
    {
        public static AssetBundle CreateFromFile(string _path)
        {
            return File.Exists(_path) ? new AssetBundle { name = Path.GetFileNameWithoutExtension(_path) } : null;
        }

        /// <summary>
        /// Unloading does nothing here, and the bundle holds no assets; Unity frees the bundle's
        /// loaded data.
        /// </summary>
        public void Unload(bool _unloadAllLoadedObjects)
        {
        }
    }

    public sealed class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        internal static void Reset()
        {
            assets.Clear();
        }

        public static T Load<T>(string _path) where T : Object
        {
            return Load(_path, typeof(T)) as T;
        }

        public static Object Load(string _path)
        {
            return Load(_path, typeof(Object));
        }

        public static Object Load(string _path, Type _type)
        {
            if (_type == typeof(GameObject) || (_type == typeof(Object) && EngineHost.prefabSetups.ContainsKey(_path)))
                return EngineHost.LoadPrefab(_path);
            string file = FindFile(Path.Combine(EngineHost.resourcesRoot, _path));
            if (_type == typeof(TextAsset) || (_type == typeof(Object) && file != null))
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(_path) };
            // A path with no file gives a new blank asset of the asked type here, where Unity
            // returns null.
            return Blank(_path, _type);
        }

        public static T[] LoadAll<T>(string _path) where T : Object
        {
            string dir = Path.Combine(EngineHost.resourcesRoot, _path);
            List<T> list = new List<T>();
            if (Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string f in files)
                {
                    if (!f.EndsWith(".meta"))
                        list.Add((T)Load(Path.Combine(_path, Path.GetFileNameWithoutExtension(f)), typeof(T)));
                }
            }
            return list.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string _path) where T : Object
        {
            ResourceRequest r = new ResourceRequest();
            r.loaded = Load(_path, typeof(T));
            r.progressValue = 1f;
            // The request is done at once here; Unity finishes it over later frames.
            r.done = true;
            return r;
        }

        public static void UnloadAsset(Object _asset)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.progressValue = 1f;
            op.done = true;
            return op;
        }

        // A blank placeholder of the asked type, one per path, named like the file it stands for.
        private static Object Blank(string _path, Type _type)
        {
            string key = _type.FullName + ":" + _path;
            Object asset;
            if (!assets.TryGetValue(key, out asset) || asset == null)
            {
                asset = (Object)Activator.CreateInstance(_type == typeof(Object) ? typeof(TextAsset) : _type, true);
                asset.name = Path.GetFileName(_path);
                assets[key] = asset;
            }
            return asset;
        }

        private static string FindFile(string _pathWithoutExtension)
        {
            string dir = Path.GetDirectoryName(_pathWithoutExtension);
            if (!Directory.Exists(dir))
                return null;
            string name = Path.GetFileName(_pathWithoutExtension);
            foreach (string f in Directory.GetFiles(dir, name + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"))
                    return f;
            }
            string exact = _pathWithoutExtension;
            return File.Exists(exact) ? exact : null;
        }
    }
}
