// Stand-in for the Unity engine: Resources, AssetBundle, TextAsset and the SceneManagement namespace. The game's assets are not in the source:
// data files under <DataRoot>/Resources load as TextAssets, missing art comes back as a blank placeholder, any other missing asset as null.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
        public byte[] bytes => data;
        public string text => Utf8(data);
        internal static string Utf8(byte[] data)
        {
            int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only a TextAsset request reads the disk; Unity's Resources.Load also returns
            // prefabs, sprites and any other asset kept in a Resources folder.
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = Path.Combine(StandIn.DataRoot, "Resources", path);
                foreach (string f in new[] { file, file + ".bytes", file + ".txt", file + ".json" })
                    if (File.Exists(f)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(f));
            }
            return Missing(systemTypeInstance, "Resources/" + path);
        }
        public static Object GetBuiltinResource(Type type, string path) => Missing(type, "builtin/" + path);
        public static Object[] FindObjectsOfTypeAll(Type type) => StandIn.AllObjects(type, true);
        /// <summary>
        /// Nothing is unloaded here, while Unity frees assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        internal static Object Missing(Type type, string path)
        {
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (!(typeof(Texture).IsAssignableFrom(type) || type == typeof(Font) || type == typeof(Material) || type == typeof(AudioClip) || type == typeof(Shader)))
            {
                Debug.LogWarning("Missing asset: " + path + " (" + type.Name + ")");
                return null;
            }
            Debug.LogWarning("Missing asset: " + path + " (a blank " + type.Name + " stands in)");
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileNameWithoutExtension(path);
            return o;
        }
    }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            if (File.Exists(path)) return new AssetBundle { name = Path.GetFileName(path) };
            Debug.LogWarning("Missing asset bundle: " + path);
            return null;
        }
        public static AssetBundle LoadFromMemory(byte[] binary) => binary == null || binary.Length == 0 ? null : new AssetBundle { name = "memory" };
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) };
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        /// <summary>
        /// Bundle contents are never read, so each asset comes from Missing, where Unity returns
        /// the asset stored in the bundle.
        /// </summary>
        public Object LoadAsset(string name, Type type) => Resources.Missing(type, "AssetBundle " + this.name + "/" + name);
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync<T>(string name) => new AssetBundleRequest { asset = LoadAsset(name, typeof(T)) };
        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
    }

    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }
    public class AssetBundleManifest : Object
    {
        /// <summary>
        /// Always empty here; Unity lists the bundle's dependencies recorded in the manifest.
        /// </summary>
        public string[] GetDirectDependencies(string assetBundleName) => new string[0];
    }
}

namespace UnityEngine.SceneManagement
{
    // NormalDialog and TwoRowsDialog name this namespace in a using line; nothing calls SceneManager.
    public static class SceneManager { }
}
