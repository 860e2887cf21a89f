// Stand-in for the Unity engine (not Unity's code): images, sound, video, rendering objects,
// the camera and physics raycasts. Nothing is drawn: textures keep their size, screenshots are
// blank PNGs of the screen size, clips play for their length in frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the size from a PNG header; false when the data is not a PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only the size is read from the PNG header, and any other data, JPEG included, gives
            // false, unlike Unity, which decodes PNG and JPEG pixels into the texture.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        /// <summary>
        /// Does nothing here, while Unity uploads the texture's pixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>A blank PNG of this texture's size (nothing is rendered here).</summary>
        public byte[] EncodeToPNG() { return Png.Blank(width, height); }
    }

    static class Png
    {
        public static byte[] Blank(int width, int height)
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++) { raw.WriteByte(0); raw.Write(new byte[width * 4]); }
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] ihdr = new byte[13];
            Be(ihdr, 0, width); Be(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Be(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static uint Crc(IEnumerable<byte> bytes)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return ~c;
        }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            Be(head, 0, data.Length);
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            Array.Copy(t, 0, head, 4, 4);
            s.Write(head);
            s.Write(data);
            byte[] crc = new byte[4];
            Be(crc, 0, (int)Crc(t.Concat(data)));
            s.Write(crc);
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, Png.Blank(Screen.width, Screen.height));
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The rect, pivot and pixelsPerUnit are ignored here, unlike Unity, which uses them to
            // shape the sprite.
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class Font : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new shader, even for a name that does not exist, unlike Unity, which
        /// returns null.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader.name; }
        /// <summary>
        /// Both overloads ignore the value, unlike Unity, which stores it on the material.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetFloat(int nameID, float value) { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public Material[] materials { get; set; } = new Material[0];
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>Spins only: torque in VelocityChange mode adds to the angular velocity, which
    /// turns the body each frame.</summary>
    public class Rigidbody : MonoBehaviour
    {
        public float maxAngularVelocity = 7f;
        public Vector3 angularVelocity;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // Every mode is treated as VelocityChange here, while in Unity Force and Impulse
            // torque depend on the body's inertia.
            angularVelocity += transform.rotation * torque;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        void Update()
        {
            if (angularVelocity.sqrMagnitude > 0f)
                transform.Rotate(angularVelocity.normalized, angularVelocity.magnitude * Mathf.Rad2Deg * Time.deltaTime, Space.World);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    /// <summary>Keeps its playing state; a clip plays for its length, looped if asked.</summary>
    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake;
        float m_Left;

        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; m_Left = clip != null ? clip.length : 1f; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Pause is the same as Stop here and keeps no position to resume from, unlike Unity, whose
        /// UnPause continues a paused clip.
        /// </summary>
        public void Pause() { isPlaying = false; }

        void Awake() { if (playOnAwake) Play(); }
        void Update()
        {
            if (!isPlaying || loop) return;
            m_Left -= Time.unscaledDeltaTime;
            if (m_Left <= 0f) isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectsOfTag("MainCamera"); } }
        static Camera FindObjectsOfTag(string tag) { return GameObject.FindWithTag(tag)?.GetComponent<Camera>(); }

        /// <summary>A perspective camera looking along its transform's forward, with Unity's
        /// default vertical field of view of 60 degrees.</summary>
        static float Focal { get { return Screen.height / 2f / (float)Math.Tan(30f * Mathf.Deg2Rad); } }
        static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Transform t = transform;
            return new Ray(t.position, t.forward * Focal + t.right * (p.x - Screen.width / 2f) + t.up * (p.y - Screen.height / 2f));
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Transform t = transform;
            Vector3 d = w - t.position;
            float depth = Dot(d, t.forward), scale = Focal / depth;
            return new Vector3(Dot(d, t.right) * scale + Screen.width / 2f, Dot(d, t.up) * scale + Screen.height / 2f, depth);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider?.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    /// <summary>An axis-aligned box (rotation is not taken into account).</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); } }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Any name other than UI gives 0, so a layer name that is not defined gives 0 here, unlike
        /// Unity, which returns -1.
        /// </summary>
        public static int NameToLayer(string layerName) { return layerName == "UI" ? 5 : 0; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            RaycastHit[] hits = RaycastAll(ray);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return RaycastAll(new Ray(origin, direction)).Where(h => h.distance <= maxDistance).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in EngineLoop.AllObjects().Where(g => g.activeInHierarchy))
            {
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.enabled && Hit(ray, c.bounds, out float d))
                        hits.Add(new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Hit(Ray r, Bounds b, out float dist)
        {
            // Because tmin starts at 0, a ray starting inside a box hits it at distance 0 here,
            // unlike Unity, whose raycasts miss colliders that contain their origin.
            float tmin = 0f, tmax = float.MaxValue;
            float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
            float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            dist = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }
    }
}

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoAudioOutputMode { None, AudioSource, Direct }

    public class VideoClip : Object
    {
        public double length { get; set; } = 1.0;
    }

    /// <summary>Prepares in a frame, then plays its clip for the clip's length and raises
    /// loopPointReached at the end.</summary>
    public class VideoPlayer : MonoBehaviour
    {
        public VideoClip clip;
        public VideoSource source;
        public VideoAudioOutputMode audioOutputMode;
        public bool isLooping;
        public bool playOnAwake = true;
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        double m_Left;
        bool m_Preparing;

        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public double time { get { return clip != null ? clip.length - m_Left : 0; } }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
        public void Prepare() { m_Preparing = true; }
        /// <summary>
        /// The clip restarts from its full length each time, so Play after Pause starts over
        /// instead of resuming as in Unity.
        /// </summary>
        public void Play() { isPrepared = true; isPlaying = true; m_Left = clip != null ? clip.length : 0; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; isPrepared = false; }

        void Start() { if (playOnAwake && clip != null) Play(); }

        void Update()
        {
            if (m_Preparing) { m_Preparing = false; isPrepared = true; }
            if (!isPlaying) return;
            m_Left -= Time.unscaledDeltaTime;
            if (m_Left > 1e-6) return;
            if (isLooping) m_Left = clip.length; else isPlaying = false;
            loopPointReached?.Invoke(this);
        }
    }
}
