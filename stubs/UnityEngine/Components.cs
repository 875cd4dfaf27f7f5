// Stand-in for the Unity engine: audio, physics, animation and particle components. They hold their state;
// nothing is played or simulated, except that an Animator state's normalized time runs with the clock (1 s per state, as a state without motion).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Component classes that keep whatever is set on them. Animator is the one that moves on its
    /// own: before each read, Play, speed change or Update, it adds the elapsed Time.time times
    /// speed to its state time. StringToHash records every name so that Play by hash can find it.
    /// </summary>
    public enum AudioRolloffMode { Linear = 1 }
    public enum HumanBodyBones { Hips = 0 }

    public class AudioClip : Object
    {
        internal AudioClip() { }
        public float length { get; internal set; }
    }
    public class AudioListener : Behaviour { }
    public static class AudioSettings
    {
        /// <summary>
        /// Unity takes this from the audio system's sample clock; this stub returns
        /// Time.unscaledTime.
        /// </summary>
        public static double dspTime => Time.unscaledTime;
    }
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float spatialBlend { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public void Play() { }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
        public void PlayScheduled(double time) { }
        public void Stop() { }
    }

    public class PhysicMaterial : Object { }
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
    }
    public class BoxCollider : Collider
    {
        public Bounds bounds
        {
            get
            {
                // Unity's bounds enclose the rotated collider; this stub scales size by lossyScale
                // but ignores rotation.
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
    }
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider?.gameObject;
    }
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }
    public static class Physics
    {
        /// <summary>
        /// Unity tests the ray against scene colliders; this stub always misses.
        /// </summary>
        public static bool Raycast(Ray ray) => false;
        public static RaycastHit[] RaycastAll(Ray ray) => new RaycastHit[0];
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
    }
    public struct ClothSphereColliderPair
    {
        public ClothSphereColliderPair(SphereCollider a, SphereCollider b) { }
    }
    public class Cloth : Component
    {
        public bool enabled { get; set; } = true;
        public ClothSphereColliderPair[] sphereColliders { get; set; } = new ClothSphereColliderPair[0];
        public void ClearTransformMotion() { }
    }

    public class Motion : Object { }
    public class AnimationClip : Motion
    {
        public float length { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }
    public class AnimationEvent
    {
        public float time { get; set; }
        public string stringParameter { get; set; }
    }
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips => new AnimationClip[0];
    }
    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public float length => 1f;
        public int shortNameHash => Animator.StringToHash(state);
        public bool IsName(string name) => name == state || name.EndsWith("." + state);
    }
    public class Animator : Behaviour
    {
        string state = "";
        float t, last, spd = 1f;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get { Catch(); return spd; } set { Catch(); spd = value; } }
        void Catch() { t += (Time.time - last) * spd; last = Time.time; }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Catch();
            if (stateName != state || !float.IsNegativeInfinity(normalizedTime)) t = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            state = stateName;
        }
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public static int StringToHash(string name) { int h = name.GetHashCode(); names[h] = name; return h; }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(names.TryGetValue(stateNameHash, out string n) ? n : "", layer, normalizedTime);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { Catch(); return new AnimatorStateInfo { state = state, normalizedTime = t }; }
        public void Update(float deltaTime) { Catch(); t += deltaTime * spd; }
        public void Rebind() { state = ""; t = 0f; last = Time.time; bools.Clear(); }
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// Unity returns the bone of a humanoid rig; this stub always gives null.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;
    }

    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
        bool emitting = true;
        public float duration { get; set; } = 5f;
        public float playbackSpeed { get; set; } = 1f;
        public EmissionModule emission => new EmissionModule(this);
        public void Play(bool withChildren = true) { }
        public void Stop(bool withChildren = true) { }
    }
}
