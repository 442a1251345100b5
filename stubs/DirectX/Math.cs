// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX): the renderer, the sound card and the
// keyboard are not rebuilt. Only the members that BioRescue calls exist. The vector, matrix and
// plane math is computed for real with the D3DX formulas (row vectors, left-handed, v * M).
using System;

namespace Microsoft.DirectX
{
    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
    }

    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public static Vector3 Empty { get { return new Vector3(); } }
        public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }
        public void Normalize() { this = Normalize(this); }
        public static Vector3 Normalize(Vector3 v)
        {
            float l = v.Length();
            return l == 0 ? v : new Vector3(v.X / l, v.Y / l, v.Z / l);
        }
        public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }
        public void Subtract(Vector3 v) { X -= v.X; Y -= v.Y; Z -= v.Z; }
        public static Vector3 TransformCoordinate(Vector3 v, Matrix m)
        {
            float w = v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + m.M44;
            if (w == 0) w = 1;
            return new Vector3((v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + m.M41) / w,
                               (v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + m.M42) / w,
                               (v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + m.M43) / w);
        }
        public void TransformNormal(Matrix m)
        {
            this = new Vector3(X * m.M11 + Y * m.M21 + Z * m.M31, X * m.M12 + Y * m.M22 + Z * m.M32, X * m.M13 + Y * m.M23 + Z * m.M33);
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.X * f, a.Y * f, a.Z * f); }
        public static Vector3 operator *(float f, Vector3 a) { return a * f; }
        public override string ToString() { return "X: " + X + " Y: " + Y + " Z: " + Z; }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public static Matrix Identity { get { Matrix m = new Matrix(); m.M11 = m.M22 = m.M33 = m.M44 = 1; return m; } }

        float this[int r, int c]
        {
            get
            {
                switch (r * 4 + c)
                {
                    case 0: return M11; case 1: return M12; case 2: return M13; case 3: return M14;
                    case 4: return M21; case 5: return M22; case 6: return M23; case 7: return M24;
                    case 8: return M31; case 9: return M32; case 10: return M33; case 11: return M34;
                    case 12: return M41; case 13: return M42; case 14: return M43; default: return M44;
                }
            }
            set
            {
                switch (r * 4 + c)
                {
                    case 0: M11 = value; break; case 1: M12 = value; break; case 2: M13 = value; break; case 3: M14 = value; break;
                    case 4: M21 = value; break; case 5: M22 = value; break; case 6: M23 = value; break; case 7: M24 = value; break;
                    case 8: M31 = value; break; case 9: M32 = value; break; case 10: M33 = value; break; case 11: M34 = value; break;
                    case 12: M41 = value; break; case 13: M42 = value; break; case 14: M43 = value; break; default: M44 = value; break;
                }
            }
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            Matrix m = new Matrix();
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
            return m;
        }

        /// <summary> General 4x4 inverse (Gauss-Jordan); a singular matrix is left unchanged. </summary>
        public void Invert()
        {
            double[,] a = new double[4, 8];
            for (int r = 0; r < 4; r++) { for (int c = 0; c < 4; c++) a[r, c] = this[r, c]; a[r, r + 4] = 1; }
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                if (Math.Abs(a[p, c]) < 1e-12) return;
                for (int k = 0; k < 8; k++) { double t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
                double d = a[c, c];
                for (int k = 0; k < 8; k++) a[c, k] /= d;
                for (int r = 0; r < 4; r++)
                    if (r != c) { double f = a[r, c]; for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k]; }
            }
            for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) this[r, c] = (float)a[r, c + 4];
        }

        public static Matrix Scaling(Vector3 v) { Matrix m = Identity; m.M11 = v.X; m.M22 = v.Y; m.M33 = v.Z; return m; }
        public static Matrix Translation(Vector3 v) { return Translation(v.X, v.Y, v.Z); }
        public static Matrix Translation(float x, float y, float z) { Matrix m = Identity; m.M41 = x; m.M42 = y; m.M43 = z; return m; }

        /// <summary> Rz(roll) * Rx(pitch) * Ry(yaw) </summary>
        public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll)
        {
            Matrix z = Identity, x = Identity, y = Identity;
            float c = (float)Math.Cos(roll), s = (float)Math.Sin(roll);
            z.M11 = c; z.M12 = s; z.M21 = -s; z.M22 = c;
            c = (float)Math.Cos(pitch); s = (float)Math.Sin(pitch);
            x.M22 = c; x.M23 = s; x.M32 = -s; x.M33 = c;
            c = (float)Math.Cos(yaw); s = (float)Math.Sin(yaw);
            y.M11 = c; y.M13 = -s; y.M31 = s; y.M33 = c;
            return z * x * y;
        }

        public static Matrix LookAtLH(Vector3 eye, Vector3 at, Vector3 up)
        {
            Vector3 zA = Vector3.Normalize(at - eye);
            Vector3 xA = Vector3.Normalize(Vector3.Cross(up, zA));
            Vector3 yA = Vector3.Cross(zA, xA);
            Matrix m = Identity;
            m.M11 = xA.X; m.M12 = yA.X; m.M13 = zA.X;
            m.M21 = xA.Y; m.M22 = yA.Y; m.M23 = zA.Y;
            m.M31 = xA.Z; m.M32 = yA.Z; m.M33 = zA.Z;
            m.M41 = -Vector3.Dot(xA, eye); m.M42 = -Vector3.Dot(yA, eye); m.M43 = -Vector3.Dot(zA, eye);
            return m;
        }

        public static Matrix PerspectiveFovLH(float fovY, float aspect, float zn, float zf)
        {
            float ys = (float)(1 / Math.Tan(fovY / 2));
            Matrix m = new Matrix();
            m.M11 = ys / aspect; m.M22 = ys;
            m.M33 = zf / (zf - zn); m.M34 = 1;
            m.M43 = -zn * zf / (zf - zn);
            return m;
        }
    }

    public struct Plane
    {
        public float A, B, C, D;
        public static Plane FromPoints(Vector3 p1, Vector3 p2, Vector3 p3)
        {
            Vector3 n = Vector3.Normalize(Vector3.Cross(p2 - p1, p3 - p1));
            Plane p = new Plane();
            p.A = n.X; p.B = n.Y; p.C = n.Z; p.D = -Vector3.Dot(n, p1);
            return p;
        }
    }

    public class DirectXException : Exception
    {
        public DirectXException() { }
        public DirectXException(string message) : base(message) { }
    }

    /// <summary>
    /// Only an empty MemoryStream here, unlike Managed DirectX, where a GraphicsStream reads and
    /// writes native memory locked from a resource.
    /// </summary>
    public class GraphicsStream : System.IO.MemoryStream { }
}
