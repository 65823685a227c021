// Stand-in for Unity's audio, animation, physics, texture and asset bundle types: a plain replacement
// with the members the scripts call. It is not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Plays on the engine's clock: it stops playing when the clip's length has passed.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        AudioClip pausedClip;
        double startedAt;
        double pausedAt;
        bool playing;

        public bool isPlaying { get { return playing && clip != null && Engine.time - startedAt < clip.length; } }

        // After Pause, Play goes on from where the same clip stopped.
        public void Play()
        {
            if (clip == null) return;
            startedAt = pausedClip == clip ? Engine.time - pausedAt : Engine.time;
            pausedClip = null;
            playing = true;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            pausedClip = clip;
            pausedAt = Engine.time - startedAt;
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            pausedClip = null;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Does nothing in this stub. Unity's AddForce pushes the body in the physics simulation.
        /// </summary>
        public void AddForce(Vector3 force) { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Reads the real size of a PNG or JPEG image; the pixels are not decoded.
        public bool LoadImage(byte[] data)
        {
            if (data.Length >= 24 && data[0] == 0x89 && Encoding.ASCII.GetString(data, 1, 3) == "PNG")
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
                return true;
            }
            for (int i = 2; data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length; )
            {
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = BigEndian(data, i + 5, 2);
                    width = BigEndian(data, i + 7, 2);
                    return true;
                }
                i += 2 + BigEndian(data, i + 2, 2);
            }
            return false;
        }

        static int BigEndian(byte[] data, int at, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++) value = value << 8 | data[at + i];
            return value;
        }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is dropped here. Unity keeps it as the sprite's pivot.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    // A stand-in bundle file is a text file naming its assets one a line; each asset is a blank
    // GameObject of that name, the placeholder of the bundle's prefab art.
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

        internal static AssetBundle FromBytes(byte[] data)
        {
            AssetBundle bundle = new AssetBundle();
            foreach (string line in Encoding.UTF8.GetString(data).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
                bundle.assets[line] = null;
            return bundle;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            AssetBundle bundle = FromBytes(File.ReadAllBytes(path));
            bundle.name = Path.GetFileName(path);
            return bundle;
        }

        public bool Contains(string name) { return assets.ContainsKey(name); }

        public Object LoadAsset(string name)
        {
            if (!Contains(name)) return null;
            if (assets[name] == null) assets[name] = Engine.Prefab(() => new GameObject(name));
            return assets[name];
        }

        /// <summary>
        /// Does nothing in this stub. Unity's Unload frees the bundle and, when given true, also
        /// the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
