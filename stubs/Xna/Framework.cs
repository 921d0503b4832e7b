// Stand-in for the maths and core types of Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework).
// The maths is real: each operation hands the work to System.Numerics, which has the same
// conventions (row vectors, M11..M44, right-handed look-at and perspective).
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public static class MathHelper
    {
        public const float Pi = (float)System.Math.PI;
        public const float PiOver2 = Pi / 2;

        public static float ToRadians(float degrees) { return degrees * Pi / 180f; }
    }

    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }
        public Vector2(float value) : this(value, value) { }

        public static Vector2 Zero { get { return new Vector2(0); } }
        public static Vector2 One { get { return new Vector2(1); } }

        public static implicit operator N.Vector2(Vector2 v) { return new N.Vector2(v.X, v.Y); }
        public static implicit operator Vector2(N.Vector2 v) { return new Vector2(v.X, v.Y); }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return (N.Vector2)a + (N.Vector2)b; }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return (N.Vector2)a - (N.Vector2)b; }
        public static Vector2 operator -(Vector2 a) { return -(N.Vector2)a; }
        public static Vector2 operator *(Vector2 a, float s) { return (N.Vector2)a * s; }
        public static Vector2 operator *(float s, Vector2 a) { return (N.Vector2)a * s; }
        public static Vector2 operator /(Vector2 a, float s) { return (N.Vector2)a / s; }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Vector2 v && v == this; }
        public override int GetHashCode() { return ((N.Vector2)this).GetHashCode(); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(float value) : this(value, value, value) { }
        public Vector3(Vector2 value, float z) : this(value.X, value.Y, z) { }

        public static Vector3 Zero { get { return new Vector3(0); } }
        public static Vector3 One { get { return new Vector3(1); } }
        public static Vector3 UnitY { get { return new Vector3(0, 1, 0); } }
        public static Vector3 UnitZ { get { return new Vector3(0, 0, 1); } }
        public static Vector3 Up { get { return UnitY; } }
        public static Vector3 Forward { get { return new Vector3(0, 0, -1); } }
        public static Vector3 Left { get { return new Vector3(-1, 0, 0); } }

        public static implicit operator N.Vector3(Vector3 v) { return new N.Vector3(v.X, v.Y, v.Z); }
        public static implicit operator Vector3(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float amount) { return N.Vector3.Lerp(a, b, amount); }
        public static Vector3 Normalize(Vector3 v) { return N.Vector3.Normalize(v); }
        public float Length() { return ((N.Vector3)this).Length(); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return (N.Vector3)a + (N.Vector3)b; }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return (N.Vector3)a - (N.Vector3)b; }
        public static Vector3 operator -(Vector3 a) { return -(N.Vector3)a; }
        public static Vector3 operator *(Vector3 a, Vector3 b) { return (N.Vector3)a * (N.Vector3)b; }
        public static Vector3 operator *(Vector3 a, float s) { return (N.Vector3)a * s; }
        public static Vector3 operator *(float s, Vector3 a) { return (N.Vector3)a * s; }
        public static Vector3 operator /(Vector3 a, float s) { return (N.Vector3)a / s; }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Vector3 v && v == this; }
        public override int GetHashCode() { return ((N.Vector3)this).GetHashCode(); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + "}"; }
    }

    public struct Vector4
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
    }

    public struct Quaternion
    {
        public float X, Y, Z, W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static Quaternion Identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static implicit operator N.Quaternion(Quaternion q) { return new N.Quaternion(q.X, q.Y, q.Z, q.W); }
        public static implicit operator Quaternion(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle) { return N.Quaternion.CreateFromAxisAngle(axis, angle); }
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll) { return N.Quaternion.CreateFromYawPitchRoll(yaw, pitch, roll); }
        public static Quaternion CreateFromRotationMatrix(Matrix m) { return N.Quaternion.CreateFromRotationMatrix(m); }
        /// <summary>The rotation q1 followed by the rotation q2.</summary>
        public static Quaternion Concatenate(Quaternion q1, Quaternion q2) { return N.Quaternion.Concatenate(q1, q2); }

        public void Normalize() { this = N.Quaternion.Normalize(this); }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public static implicit operator N.Matrix4x4(Matrix m)
        {
            return new N.Matrix4x4(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24, m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44);
        }

        public static implicit operator Matrix(N.Matrix4x4 m)
        {
            return new Matrix
            {
                M11 = m.M11, M12 = m.M12, M13 = m.M13, M14 = m.M14, M21 = m.M21, M22 = m.M22, M23 = m.M23, M24 = m.M24,
                M31 = m.M31, M32 = m.M32, M33 = m.M33, M34 = m.M34, M41 = m.M41, M42 = m.M42, M43 = m.M43, M44 = m.M44
            };
        }

        public static Matrix Identity { get { return N.Matrix4x4.Identity; } }

        public Vector3 Translation
        {
            get { return new Vector3(M41, M42, M43); }
            set { M41 = value.X; M42 = value.Y; M43 = value.Z; }
        }

        public static Matrix CreateTranslation(Vector3 position) { return N.Matrix4x4.CreateTranslation(position); }
        public static Matrix CreateScale(float x, float y, float z) { return N.Matrix4x4.CreateScale(x, y, z); }
        public static Matrix CreateScale(Vector3 scale) { return N.Matrix4x4.CreateScale(scale); }
        public static Matrix CreateFromQuaternion(Quaternion q) { return N.Matrix4x4.CreateFromQuaternion(q); }
        public static Matrix CreateLookAt(Vector3 eye, Vector3 target, Vector3 up) { return N.Matrix4x4.CreateLookAt(eye, target, up); }

        public static Matrix CreatePerspectiveFieldOfView(float fov, float aspectRatio, float near, float far)
        {
            return N.Matrix4x4.CreatePerspectiveFieldOfView(fov, aspectRatio, near, far);
        }

        /// <summary>An inverse that does not exist gives a matrix of NaN, as XNA's does.</summary>
        public static Matrix Invert(Matrix m)
        {
            N.Matrix4x4 result;
            N.Matrix4x4.Invert(m, out result);
            return result;
        }

        public static Matrix operator *(Matrix a, Matrix b) { return (N.Matrix4x4)a * (N.Matrix4x4)b; }
    }
}
