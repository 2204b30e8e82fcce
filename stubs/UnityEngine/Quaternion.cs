// Stand-in for the Unity engine's UnityEngine.Quaternion; System.Numerics does the arithmetic.
using System;
using SN = System.Numerics;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>
        /// Clamps t to 0..1 and normalises the result, as the engine does.
        /// </summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return From(SN.Quaternion.Lerp(a.Numerics, b.Numerics, Mathf.Clamp01(t)));
        }

        /// <summary>
        /// A rotation whose forward (z) axis looks along the direction, with its up axis toward up.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 f = Vector3.Normalize(forward);
            if (f == Vector3.zero)
            {
                return identity;
            }
            Vector3 r = Vector3.Normalize(Vector3.Cross(up, f));
            if (r == Vector3.zero)
            {
                r = Vector3.Normalize(Vector3.Cross(new Vector3(0f, 0f, -1f), f));
            }
            Vector3 u = Vector3.Cross(f, r);
            var m = new SN.Matrix4x4(r.x, r.y, r.z, 0f, u.x, u.y, u.z, 0f, f.x, f.y, f.z, 0f, 0f, 0f, 0f, 1f);
            return From(SN.Quaternion.Normalize(SN.Quaternion.CreateFromRotationMatrix(m)));
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return From(SN.Quaternion.Inverse(q.Numerics));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return From(SN.Quaternion.Concatenate(b.Numerics, a.Numerics));
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            SN.Vector3 r = SN.Vector3.Transform(new SN.Vector3(v.x, v.y, v.z), q.Numerics);
            return new Vector3(r.X, r.Y, r.Z);
        }

        internal SN.Quaternion Numerics { get { return new SN.Quaternion(x, y, z, w); } }

        internal static Quaternion From(SN.Quaternion q)
        {
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }

        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
    }
}
