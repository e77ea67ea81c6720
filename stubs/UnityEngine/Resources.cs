// Stand-in for the engine's Resources and its assets. Prefabs, sprites and textures are engine assets
// that are not shipped: each loads as a blank one named after the path. A text asset is read from the
// Resources folder copied beside the game's assembly, else it is null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.Name + ":" + path;
            Object asset;
            if (!sLoaded.TryGetValue(key, out asset) || asset == null)
            {
                asset = Make(path, systemTypeInstance);
                sLoaded[key] = asset;
            }
            return asset;
        }

        static Object Make(string path, Type type)
        {
            string assetName = Path.GetFileName(path);
            if (type == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = assetName } : null;
            }
            if (type == typeof(GameObject))
            {
                GameObject prefab = new GameObject(assetName);
                prefab.mIsAsset = true;
                EnginePlayer.sRoots.Remove(prefab.transform);
                return prefab;
            }
            if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                return new Texture2D { name = assetName };
            }
            Object blank = (Object)Activator.CreateInstance(type);
            blank.name = assetName;
            return blank;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }
}
