// Stand-in for DOTween's value plug-ins (DOTween): interpolation, addition and distance of the tweened value types.
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenMath
    {
        internal static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * t;
        }

        internal static float Distance(float a, float b)
        {
            return Math.Abs(b - a);
        }

        internal static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }

        internal static Vector2 Lerp(Vector2 from, Vector2 to, float t)
        {
            return new Vector2(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t));
        }

        internal static Vector2 Add(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        internal static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));
        }

        internal static Vector2 Snap(Vector2 value, bool snapping)
        {
            return new Vector2(Snap(value.x, snapping), Snap(value.y, snapping));
        }

        internal static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
        }

        internal static Vector3 Add(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        internal static float Distance(Vector3 a, Vector3 b)
        {
            var x = b.x - a.x;
            var y = b.y - a.y;
            var z = b.z - a.z;
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }

        internal static Vector3 Snap(Vector3 value, bool snapping)
        {
            return new Vector3(Snap(value.x, snapping), Snap(value.y, snapping), Snap(value.z, snapping));
        }

        /// <summary>
        /// End angles moved by whole turns so that each axis turns at most 180 degrees from start.
        /// </summary>
        internal static Vector3 ShortestAngles(Vector3 from, Vector3 to)
        {
            return new Vector3(from.x + DeltaAngle(from.x, to.x), from.y + DeltaAngle(from.y, to.y), from.z + DeltaAngle(from.z, to.z));
        }

        private static float DeltaAngle(float from, float to)
        {
            var delta = (to - from) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta <= -180f)
            {
                delta += 360f;
            }

            return delta;
        }
    }
}
