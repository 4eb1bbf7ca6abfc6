// Stand-in for Unity's 2D physics: circle colliders, Collision2D, OverlapCircleAll, Raycast and LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Circle-only 2D colliders and queries that test every enabled collider by centre distance
    /// against summed radii.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center => (Vector2)transform.position + offset;

        internal virtual float Radius => 0f;

        internal bool Overlaps(Collider2D other) => Vector2.Distance(Center, other.Center) <= Radius + other.Radius;
    }

    /// <summary>
    /// The transform's scale is ignored.
    /// </summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float Radius => radius;
    }

    public class Collision2D
    {
        public Collision2D(Collider2D other)
        {
            collider = other;
        }

        public Collider2D collider { get; }

        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class LayerMask
    {
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int index = System.Array.IndexOf(Engine.layers, n);
                if (index >= 0)
                {
                    mask |= 1 << index;
                }
            }
            return mask;
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Every active collider that touches the circle.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            var found = new List<Collider2D>();
            // Every layer is searched. Unity's call without a mask uses its default raycast
            // layers, which leave out the Ignore Raycast layer.
            foreach (Collider2D c in Engine.Behaviours<Collider2D>(false))
            {
                if (Vector2.Distance(c.Center, point) <= radius + c.Radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// The first collider on a mask layer that the ray meets; a zero direction finds one holding the origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Engine.Behaviours<Collider2D>(false))
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector2 toCenter = c.Center - origin;
                float along = dir.x * toCenter.x + dir.y * toCenter.y;
                float offAxis = (toCenter - dir * along).magnitude;
                if (offAxis > c.Radius)
                {
                    continue;
                }
                float hit = Mathf.Max(0f, along - Mathf.Sqrt(c.Radius * c.Radius - offAxis * offAxis));
                if (dir == Vector2.zero)
                {
                    hit = 0f;
                }
                if (hit <= distance && hit < best.distance && (dir != Vector2.zero || along >= -c.Radius))
                {
                    best = new RaycastHit2D { collider = c, distance = hit };
                }
            }
            return best;
        }
    }
}
