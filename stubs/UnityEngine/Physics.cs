// Stand-in for Unity's physics and rendering components: casts against enabled sphere colliders,
// layer masks by name, and renderers that only hold their enabled flag and material colour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return SphereCast(ray, 0, out hitInfo, maxDistance, ~0);
        }

        /// <summary>The nearest enabled sphere collider on an active object of a layer in the mask.</summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (var c in Engine.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                         .SelectMany(o => o.components.OfType<SphereCollider>()).Where(c => c.enabled))
            {
                Vector3 toOrigin = ray.origin - c.transform.position;
                float r = c.radius + radius, b = Vector3.Dot(toOrigin, ray.direction);
                float disc = b * b - (Vector3.Dot(toOrigin, toOrigin) - r * r);
                if (disc < 0) continue;
                float root = (float)Math.Sqrt(disc), t = -b - root < 0 ? -b + root : -b - root;
                if (t < 0 || t > maxDistance || t >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = c, distance = t };
            }
            return hitInfo.collider != null;
        }
    }

    public static class LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        /// <summary>A name not seen before takes the next free user layer (8, 9, ...).</summary>
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }
}
