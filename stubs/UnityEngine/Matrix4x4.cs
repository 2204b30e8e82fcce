// Stand-in for the Unity engine's UnityEngine.Matrix4x4; System.Numerics does the arithmetic.
using SN = System.Numerics;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        // Row-vector convention of System.Numerics: a point p maps to p * m.
        SN.Matrix4x4 m;

        internal Matrix4x4(SN.Matrix4x4 m)
        {
            this.m = m;
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4(SN.Matrix4x4.CreateScale(s.x, s.y, s.z) * SN.Matrix4x4.CreateFromQuaternion(q.Numerics) * SN.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z));
        }

        public Matrix4x4 inverse
        {
            get
            {
                SN.Matrix4x4 inv;
                SN.Matrix4x4.Invert(m, out inv);
                return new Matrix4x4(inv);
            }
        }

        /// <summary>
        /// a * b applies b first, then a, as the engine's column-vector convention reads.
        /// </summary>
        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            return new Matrix4x4(b.m * a.m);
        }

        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            SN.Vector3 r = SN.Vector3.Transform(new SN.Vector3(point.x, point.y, point.z), m);
            return new Vector3(r.X, r.Y, r.Z);
        }
    }
}
