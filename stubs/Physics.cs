// Stand-in for the Unity engine's physics (UnityEngine): axis-aligned boxes, triggers and a ray.
// Not the engine's physics; the frame loop in Host.cs sends the trigger messages.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>Axis-aligned: the transform's rotation and scale are not applied.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal Vector3 Min => transform.position + center - size * 0.5f;
        internal Vector3 Max => transform.position + center + size * 0.5f;

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 aMin = Min, aMax = Max, bMin = other.Min, bMax = other.Max;
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        /// <summary>Distance along the ray at which it enters the box, or null (also when it starts inside).</summary>
        internal float? Entry(Vector3 origin, Vector3 direction)
        {
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { Min.x, Min.y, Min.z }, hi = { Max.x, Max.y, Max.z };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return null;
                    }

                    continue;
                }

                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }

            return enter >= 0f && enter <= exit ? enter : null;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        public int value;
    }

    public static class Physics
    {
        /// <summary>The nearest active non-trigger box that the ray enters within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (BoxCollider box in Host.Active().SelectMany(g => g.components.OfType<BoxCollider>()).Where(b => !b.isTrigger))
            {
                float? t = box.Entry(origin, dir);
                if (t.HasValue && t.Value <= best)
                {
                    best = t.Value;
                    hitInfo = new RaycastHit { point = origin + dir * best, collider = box };
                }
            }

            return hitInfo.collider != null;
        }
    }
}
