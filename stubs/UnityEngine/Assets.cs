// A plain stand-in for the Unity engine's assets, audio, rendering, camera, 2D physics and saved
// preferences, with only the members the game's scripts and the host call. There is no sound device
// and nothing is drawn: an AudioSource keeps a play position, a SpriteRenderer keeps its sprite and
// colour.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>The prefabs the host registers, else files under Resources/ beside the program.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            if (Host.prefabs.TryGetValue(path, out var prefab)) return prefab;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path), name = Path.GetFileName(path);
            if (File.Exists(file + ".txt")) return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
            if (File.Exists(file + ".wav")) return AudioClip.FromWav(name, File.ReadAllBytes(file + ".wav"));
            if (File.Exists(file + ".png")) return new Sprite { name = name };
            return null;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var asset = Load(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int frequency { get; private set; }

        // Reads the format and data chunks of a RIFF WAVE file.
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            var clip = new AudioClip { name = name };
            int channels = 1, bits = 8;
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                string id = Encoding.ASCII.GetString(wav, i, 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(wav, i + 10);
                    clip.frequency = BitConverter.ToInt32(wav, i + 12);
                    bits = BitConverter.ToInt16(wav, i + 22);
                }
                if (id == "data") clip.length = BitConverter.ToInt32(wav, i + 4) / (channels * bits / 8) / (float)clip.frequency;
            }
            return clip;
        }
    }

    /// <summary>No sound device: a play position that advances while playing, after any delay.</summary>
    public class AudioSource : Behaviour
    {
        AudioClip assigned;
        float position, delay;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public AudioClip clip
        {
            get => assigned;
            set
            {
                assigned = value;
                Stop();
            }
        }

        public int timeSamples => clip == null ? 0 : (int)(position * clip.frequency);

        public void Play() => PlayDelayed(0);

        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            if (isPlaying) position = 0;
            this.delay = delay;
            isPlaying = true;
        }

        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            position = 0;
        }

        internal void Advance(float seconds)
        {
            if (!isPlaying) return;
            delay -= seconds;
            if (delay < 0) position -= delay;
            delay = Math.Max(delay, 0);
            if (position >= clip.length) Stop();
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class Canvas : Behaviour { }

    /// <summary>Orthographic: the view is orthographicSize high above and below the camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Host.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float half = orthographicSize, ratio = (float)Screen.width / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (position.x / Screen.width * 2 - 1) * half * ratio, c.y + (position.y / Screen.height * 2 - 1) * half, c.z + position.z);
        }
    }

    public class Collider2D : Behaviour { }

    /// <summary>A box of this size round its object's position, scaled by its own scale.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Holds(Vector2 point)
        {
            var p = transform.position;
            var s = transform.localScale;
            return Math.Abs(point.x - p.x) <= size.x * Math.Abs(s.x) / 2 && Math.Abs(point.y - p.y) <= size.y * Math.Abs(s.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction, as the scripts use it: the box collider that holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~(1 << 2))
        {
            return new RaycastHit2D
            {
                collider = Host.Objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)
                    .SelectMany(o => o.GetComponents<BoxCollider2D>()).FirstOrDefault(b => b.enabled && b.Holds(origin))
            };
        }
    }

    public static class LayerMask
    {
        // Unity's built-in layers, and the user layer 8 that the project's settings name "Cover".
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Cover" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    /// <summary>Kept in a file in the working folder, so a best score outlives the run.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).ToDictionary(l => l.Substring(0, l.LastIndexOf('=')), l => int.Parse(l.Substring(l.LastIndexOf('=') + 1)))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out var v) ? v : 0;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
        }
    }
}
