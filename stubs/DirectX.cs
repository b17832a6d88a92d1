// Stand-in for Managed DirectX 9 (Microsoft.DirectX): only the members that the samples call.
// The maths is real: left-handed matrices for row vectors (v * M), as Direct3D uses them.
using System;

namespace Microsoft.DirectX {
    public class DirectXException : Exception {
        public DirectXException(string message, Exception inner) : base(message, inner) { }
    }

    public struct Vector3 {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        internal static Vector3 Subtract(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        internal static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
        internal static Vector3 Cross(Vector3 a, Vector3 b) {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }
        internal static Vector3 Normalize(Vector3 v) {
            float n = (float)Math.Sqrt(Dot(v, v));
            return new Vector3(v.X / n, v.Y / n, v.Z / n);
        }
    }

    public struct Matrix {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        // View matrix of a camera at eye looking at target: its rows hold the camera's axes.
        public static Matrix LookAtLH(Vector3 eye, Vector3 target, Vector3 up) {
            Vector3 z = Vector3.Normalize(Vector3.Subtract(target, eye));
            Vector3 x = Vector3.Normalize(Vector3.Cross(up, z));
            Vector3 y = Vector3.Cross(z, x);
            Matrix m = new Matrix();
            m.M11 = x.X; m.M12 = y.X; m.M13 = z.X;
            m.M21 = x.Y; m.M22 = y.Y; m.M23 = z.Y;
            m.M31 = x.Z; m.M32 = y.Z; m.M33 = z.Z;
            m.M41 = -Vector3.Dot(x, eye); m.M42 = -Vector3.Dot(y, eye); m.M43 = -Vector3.Dot(z, eye);
            m.M44 = 1;
            return m;
        }

        // Perspective projection from a vertical field of view, mapping depth from near to far onto 0..1.
        public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane) {
            float yScale = (float)(1 / Math.Tan(fieldOfViewY / 2));
            Matrix m = new Matrix();
            m.M11 = yScale / aspectRatio;
            m.M22 = yScale;
            m.M33 = zfarPlane / (zfarPlane - znearPlane);
            m.M34 = 1;
            m.M43 = -znearPlane * zfarPlane / (zfarPlane - znearPlane);
            return m;
        }

        // Roll about Z, then pitch about X, then yaw about Y.
        public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll) {
            float cy = (float)Math.Cos(yaw), sy = (float)Math.Sin(yaw);
            float cp = (float)Math.Cos(pitch), sp = (float)Math.Sin(pitch);
            float cr = (float)Math.Cos(roll), sr = (float)Math.Sin(roll);
            Matrix m = new Matrix();
            m.M11 = cr * cy + sr * sp * sy; m.M12 = sr * cp; m.M13 = sr * sp * cy - cr * sy;
            m.M21 = cr * sp * sy - sr * cy; m.M22 = cr * cp; m.M23 = sr * sy + cr * sp * cy;
            m.M31 = cp * sy; m.M32 = -sp; m.M33 = cp * cy;
            m.M44 = 1;
            return m;
        }
    }
}
