// Stand-in for UnityEngine's rendering and animation components (Renderer, Material, Shader, Texture2D, Sprite, LineRenderer, ParticleSystem, Light, Animation, Animator, Camera): values kept, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, even a name with no such shader, unlike Unity, which
        /// returns null when none is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The width and height are ignored here, while Unity allocates a texture of that size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture != null ? texture.name : "" };
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
        T Get<T>(string key, T def) => props.TryGetValue(key, out var v) ? (T)v : def;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetTextureOffset(string name, Vector2 value) => props[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => props[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        bool[] owned; // which slots hold this renderer's own copy
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set => sharedMaterials = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set { m_Materials = (Material[])value.Clone(); owned = null; } }
        // the first access gives this renderer its own copy
        Material Own(int i)
        {
            if (owned == null || owned.Length != m_Materials.Length) owned = new bool[m_Materials.Length];
            if (!owned[i])
            {
                var src = m_Materials[i];
                m_Materials[i] = src != null ? new Material(src) { name = src.name + " (Instance)" } : new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)" };
                owned[i] = true;
            }
            return m_Materials[i];
        }
        public Material material
        {
            get { if (m_Materials.Length == 0) m_Materials = new Material[1]; return Own(0); }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[2];
        public void SetWidth(float start, float end) { }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Nothing is emitted here, while Unity starts the particle simulation.
        /// </summary>
        public void Play() { }
    }

    public class Light : Behaviour { }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Returns true without playing anything, while Unity returns false when there is no
        /// default clip.
        /// </summary>
        public bool Play() => true;
    }

    public class Avatar : Object { }
    public class RuntimeAnimatorController : Object { }

    public enum AvatarIKGoal { LeftHand = 2, RightHand = 3 }

    public enum HumanBodyBones
    {
        Hips = 0
    }

    public class Animator : Behaviour
    {
        public bool applyRootMotion;
        public Avatar avatar;
        public RuntimeAnimatorController runtimeAnimatorController;
        /// <summary>
        /// Parameter values are not stored here, unlike Unity's Animator, which keeps them for its
        /// state machine.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetBool(string name, bool value) { }
        public void SetTrigger(string name) { }
        // No clips play here, so an enabled Animator holds its skeleton in the pose it had when it was
        // disabled (ragdoll physics moves the bones meanwhile); enabling it again or Rebind puts that pose back.
        readonly Dictionary<Transform, (Vector3, Quaternion)> pose = new Dictionary<Transform, (Vector3, Quaternion)>();
        public void Rebind() { foreach (var (t, p) in pose) if (!t.destroyed) { t.localPosition = p.Item1; t.localRotation = p.Item2; } }
        internal override void EnabledChanged()
        {
            if (enabled) { Rebind(); return; }
            pose.Clear();
            foreach (var t in GetComponentsInChildren<Transform>(true)) if (t != transform) pose[t] = (t.localPosition, t.localRotation);
        }
        // the first descendant (depth first, inactive ones too) named as the bone
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            var n = humanBoneId.ToString();
            Transform Find(Transform t) { foreach (var c in t.children) { if (c.go.name == n) return c; var r = Find(c); if (r != null) return r; } return null; }
            return Find(transform);
        }
        /// <summary>
        /// IK goals and weights are ignored here, so no bone is moved toward them.
        /// </summary>
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var c in Runtime.cameras) if (!c.destroyed && c.isActiveAndEnabled && c.go.tag == "MainCamera") return c;
                return null;
            }
        }
    }
}
