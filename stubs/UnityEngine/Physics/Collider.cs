// Stand-in for UnityEngine.Collider / BoxCollider / SphereCollider (Unity engine): shapes in the collider's local
// space, placed in the world by its transform chain. Serialized as Unity names them: m_Enabled, m_Center, m_Size,
// m_Radius.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // Colliders of the loaded scenes that are enabled, on an object active in the hierarchy.
        internal static List<Collider> Active()
        {
            var result = new List<Collider>();
            foreach (var c in FindObjectsOfType<Collider>())
            {
                if (c.m_Enabled && c.gameObject.activeInHierarchy) result.Add(c);
            }
            return result;
        }

        // Distance along the ray to where it enters the shape; false when it misses or starts inside.
        internal virtual bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }

        internal virtual bool OverlapsSphere(Vector3 position, float radius)
        {
            return false;
        }
    }

    public partial class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        // World centre, unit axes and half extents of the oriented box.
        void WorldBox(out Vector3 worldCenter, out Vector3[] axes, out float[] half)
        {
            Transform t = transform;
            Quaternion rot = t.rotation;
            Vector3 scale = t.lossyScale;
            worldCenter = t.TransformPoint(m_Center);
            axes = new[] { rot * Vector3.right, rot * Vector3.up, rot * Vector3.forward };
            half = new[]
            {
                Mathf.Abs(m_Size.x * scale.x) * 0.5f,
                Mathf.Abs(m_Size.y * scale.y) * 0.5f,
                Mathf.Abs(m_Size.z * scale.z) * 0.5f
            };
        }

        internal override bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 c;
            Vector3[] axes;
            float[] half;
            WorldBox(out c, out axes, out half);
            Vector3 toCenter = c - ray.origin;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float e = Vector3.Dot(axes[i], toCenter);
                float f = Vector3.Dot(axes[i], ray.direction);
                if (Mathf.Abs(f) > 1E-7f)
                {
                    float t1 = (e + half[i]) / f;
                    float t2 = (e - half[i]) / f;
                    if (t1 > t2)
                    {
                        float tmp = t1;
                        t1 = t2;
                        t2 = tmp;
                    }
                    if (t1 > tMin) tMin = t1;
                    if (t2 < tMax) tMax = t2;
                    if (tMin > tMax) return false;
                }
                else if (-e - half[i] > 0f || -e + half[i] < 0f)
                {
                    return false;
                }
            }
            if (tMin < 0f) return false;
            distance = tMin;
            return true;
        }

        internal override bool OverlapsSphere(Vector3 position, float radius)
        {
            Vector3 c;
            Vector3[] axes;
            float[] half;
            WorldBox(out c, out axes, out half);
            Vector3 d = position - c;
            Vector3 closest = c;
            for (int i = 0; i < 3; i++)
            {
                closest += axes[i] * Mathf.Clamp(Vector3.Dot(d, axes[i]), -half[i], half[i]);
            }
            return (closest - position).sqrMagnitude <= radius * radius;
        }
    }

    public partial class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        void WorldSphere(out Vector3 worldCenter, out float worldRadius)
        {
            Vector3 s = transform.lossyScale;
            worldCenter = transform.TransformPoint(m_Center);
            worldRadius = Mathf.Abs(m_Radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
        }

        internal override bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 c;
            float r;
            WorldSphere(out c, out r);
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float cc = oc.sqrMagnitude - r * r;
            if (cc < 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f) return false;
            distance = t;
            return true;
        }

        internal override bool OverlapsSphere(Vector3 position, float radius)
        {
            Vector3 c;
            float r;
            WorldSphere(out c, out r);
            return (position - c).sqrMagnitude <= (r + radius) * (r + radius);
        }
    }
}
