// Stand-in for the Unity engine: colliders and the raycast of a tap. Its physics is one plain rule: each
// collider is a box of its object's scale (a unit box at scale 1) around its position, and a ray runs along +z.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        // The nearest enabled collider on an active object under the ray; of two as near, the newer.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            foreach (var go in Engine.objects.Where(go => go.activeInHierarchy))
            {
                var position = go.transform.position;
                var size = go.transform.lossyScale;
                var distance = position.z - ray.origin.z;
                if (distance < 0f || Math.Abs(position.x - ray.origin.x) > Math.Abs(size.x) / 2f || Math.Abs(position.y - ray.origin.y) > Math.Abs(size.y) / 2f)
                    continue;
                var collider = go.GetComponent<Collider>();
                if (collider != null && collider.enabled && (hitInfo.collider == null || distance <= hitInfo.distance))
                    hitInfo = new RaycastHit { collider = collider, distance = distance };
            }
            return hitInfo.collider != null;
        }
    }
}
