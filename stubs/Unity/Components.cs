// Stand-in for the Unity engine (UnityEngine): the built-in components. There is no physics engine,
// renderer or sound device: each component keeps its settings and state for the scripts to read,
// and physics queries answer from the objects' positions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Set by whoever makes the clip; there is no sound data.</summary>
        public float length { get; set; }
    }

    public class AudioBehaviour : Behaviour { }

    public class AudioSource : AudioBehaviour
    {
        bool playing, paused;
        float startedAt;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        /// <summary>Playing until the clip's length has passed, unless it loops.</summary>
        public bool isPlaying => playing && !paused && (loop || clip == null || Time.unscaledTime - startedAt < clip.length);
        /// <summary>The clip last given to PlayOneShot.</summary>
        public AudioClip lastOneShot { get; private set; }

        public void Play() { playing = true; paused = false; startedAt = Time.unscaledTime; }
        /// <summary>
        /// The delay is ignored and the clip starts at once; in Unity this overload delays the
        /// start by a number of samples.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void Pause() => paused = true;
        public void UnPause() => paused = false;
        public void Stop() { playing = false; paused = false; }
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
        /// <summary>
        /// volumeScale is ignored, and a one-shot here only records its clip, where Unity plays it
        /// alongside the source's other sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;
    }

    public class AudioListener : AudioBehaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Keeps the state last played and its parameters; the host may set a state that Unity's
    /// animation would reach by itself.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public float speed { get; set; } = 1f;
        public string state { get; private set; } = "";
        public void Play(string stateName) => state = stateName;
        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out int v) ? v : 0;
        public void StopPlayback() { }
        /// <summary>
        /// layerIndex is ignored: every layer reports the one state last played, unlike Unity,
        /// which keeps a state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public class Material : Object
    {
        /// <summary>No renderer: a blend between two materials only records its weight.</summary>
        public void Lerp(Material start, Material end, float t) => lerp = t;
        internal float lerp;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal void Resize(int w, int h) { width = w; height = h; }
    }

    public static class ImageConversion
    {
        /// <summary>Reads a PNG's size into the texture; false for anything that is not a PNG.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            // Only PNG data is accepted here, checked by its signature, and only the size is read;
            // Unity's LoadImage also reads JPG and fills in the pixels.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            tex.Resize(data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]);
            return true;
        }
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public int sortingOrder { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>How far from its centre the plain physics queries reach this collider.</summary>
        internal virtual float reach => 0.5f * MaxScale(transform.localScale);
        internal virtual Vector3 centreWorld => transform.position;
        internal static float MaxScale(Vector3 s) => Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
    }

    public class BoxCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class MeshCollider : Collider { }
    public class CharacterController : Collider { }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override float reach => radius * MaxScale(transform.localScale);
        internal override Vector3 centreWorld => transform.TransformPoint(center);
    }

    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    /// <summary>Keeps its settings and the forces it was given; nothing moves it.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>The sum of the forces and torques given so far.</summary>
        public Vector3 force { get; private set; }
        public Vector3 torque { get; private set; }

        public void AddForce(Vector3 f) => force += f;
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
        /// <summary>
        /// The position is ignored, so no torque results, unlike Unity, where a force off the
        /// centre of mass also turns the body.
        /// </summary>
        public void AddForceAtPosition(Vector3 f, Vector3 position) => AddForce(f);
        public void AddRelativeForce(Vector3 f) => AddForce(transform.rotation * f);
        public void AddTorque(Vector3 t) => torque += t;
        public void AddRelativeTorque(Vector3 t) => AddTorque(transform.rotation * t);
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) =>
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f);
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 d = transform.position - explosionPosition;
            // upwardsModifier is ignored and the full force applies anywhere inside the radius,
            // with none of the falloff by distance that Unity applies.
            if (explosionRadius <= 0 || d.magnitude <= explosionRadius) AddForce(d.normalized * explosionForce);
        }
        public void MovePosition(Vector3 p) => transform.position = p;
        public void ResetInertiaTensor() { }
    }

    public class Canvas : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), h = Screen.height * 0.5f;
            var d = new Vector3((pos.x - Screen.width * 0.5f) / h * t, (pos.y - h) / h * t, 1f);
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; set; }
        public ContactPoint[] contacts { get; set; }
    }

    /// <summary>Physics queries answered in the plainest way: each enabled collider is a sphere around
    /// its object's position.</summary>
    public static class Physics
    {
        static IEnumerable<Collider> Colliders() => Engine.Live<Collider>().Where(c => c.enabled);

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => Vector3.Distance(c.centreWorld, position) <= radius + c.reach).ToArray();

        /// <summary>
        /// layerMask is ignored, unlike Unity: any enabled collider can be hit, whatever its layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Cast(ray, 0f, maxDistance, out hitInfo);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo) => Cast(ray, radius, Mathf.Infinity, out hitInfo);

        static bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                Vector3 to = c.centreWorld - ray.origin;
                float along = Vector3.Dot(to, ray.direction), r = c.reach + radius;
                float off2 = Vector3.Dot(to, to) - along * along;
                if (along < 0 || off2 > r * r) continue;
                float t = Math.Max(0f, along - (float)Math.Sqrt(r * r - off2));
                if (t > best) continue;
                best = t;
                found = true;
                // Only the point is filled in; Unity's RaycastHit also gives the collider,
                // distance and normal.
                hit.point = ray.origin + ray.direction * t;
            }
            return found;
        }
    }
}
