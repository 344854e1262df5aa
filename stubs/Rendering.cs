// Stand-in for the Unity engine: cameras, renderers and their assets, and particle systems. It renders nothing:
// a renderer only keeps the materials or mesh it shows.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, whereas Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) => new() { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { }
    }

    public class Mesh : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class Renderer : Component
    {
        [SerializeField] List<Material> m_Materials = new();

        public Material material
        {
            // This returns the shared first material, whereas Unity's renderer.material gives the
            // renderer its own copy.
            get => m_Materials.FirstOrDefault();
            set
            {
                if (m_Materials.Count == 0) m_Materials.Add(value);
                else m_Materials[0] = value;
            }
        }

        public void GetMaterials(List<Material> materials)
        {
            materials.Clear();
            materials.AddRange(m_Materials);
        }

        public void SetMaterials(List<Material> materials) => m_Materials = destroyed
            ? throw new MissingReferenceException($"The {GetType().Name} of {name} has been destroyed but you are still trying to access it.")
            : new List<Material>(materials);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [field: SerializeField] public Mesh sharedMesh { get; set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main =>
            Engine.objects.Where(go => go.tag == "MainCamera")
                .Select(go => go.GetComponent<Camera>())
                .FirstOrDefault(camera => camera != null && camera.isActiveAndEnabled);

        // Screen x and y are world x and y; the ray runs along +z from the camera's depth.
        public Ray ScreenPointToRay(Vector3 pos) => new(new Vector3(pos.x, pos.y, transform.position.z), Vector3.forward);
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class ParticleSystem : Component
    {
        public MainModule main => new() { duration = 5f, startLifetime = new MinMaxCurve { constantMax = 5f } };

        public void Play() { }

        public struct MainModule
        {
            public float duration;
            public MinMaxCurve startLifetime;
        }

        public struct MinMaxCurve
        {
            public float constantMax;
        }
    }
}
