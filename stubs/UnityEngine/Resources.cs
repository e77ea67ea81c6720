// Stand-in for the engine's Resources and its assets. Prefabs, sprites and textures are engine assets
// that are not shipped: each loads as a blank one named after the path. A text asset is read from the
// Resources folder copied beside the game's assembly, else it is null.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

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
                // Any path of a non-text type yields a new blank asset here, whereas Unity's
                // Resources.Load returns null when nothing is stored at that path.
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
        readonly int mWidth;
        readonly int mHeight;

        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            mWidth = width;
            mHeight = height;
        }

        /// <summary>Reads the screen's pixels; the text renderer draws none, so the texture stays blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>A valid PNG of the texture's size, all of it blank (transparent).</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, mWidth);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), mHeight);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                zlib.Write(new byte[(mWidth * 4 + 1) * mHeight]);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(MemoryStream png, string type, byte[] data)
        {
            byte[] typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            byte[] number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(typed);
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
    }

    public class Sprite : Object
    {
    }
}
