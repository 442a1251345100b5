using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace RM3DEngine
{
    /// <summary>
    /// Scene object: a mesh loaded from a .x file (one trame per file loaded, shown in turn every
    /// AnimSpeed ms), or built by code, placed by Position, Rotation (radians: X pitch, Y yaw,
    /// Z roll) and Scaling. Collisions and picking use the mesh bounds in object space.
    /// </summary>
    public class RMObject : IDisposable
    {
        #region Attributes
        protected int iD3DDeviceID = 0;
        protected bool bDisposed = false;
        protected Mesh mesh = null;
        protected Material[] innerMaterials = new Material[0];
        protected Texture[] textures = new Texture[0];
        protected Matrix World = Matrix.Identity;

        /// <summary> Objects made by Clone share the meshes and textures of their original. </summary>
        bool bShared = false;
        class Trame { public string file; public Mesh mesh; public Material[] materials; public Texture[] textures; }
        List<Trame> trames = new List<Trame>();
        List<Vector3> wayPoints = new List<Vector3>();
        int iTempsDepart = Environment.TickCount;
        string sName;
        string sFileName = "";
        string sTextureFile = null;
        #endregion

        #region Properties
        public Vector3 Position = new Vector3(0, 0, 0);
        public Vector3 Rotation = new Vector3(0, 0, 0);
        public Vector3 Scaling = new Vector3(1, 1, 1);
        /// <summary> Level of simplification read from the scene (symplify), kept as it is. </summary>
        public int simplify = 0;

        public string Name { get { return sName; } set { sName = value; } }
        public string FileName { get { return sFileName; } }
        /// <summary> Files of the trames in the order they were loaded, FileName first </summary>
        internal List<string> TrameFiles { get { return trames.ConvertAll(t => t.file); } }
        public string TextureFile { get { return sTextureFile; } }
        public List<Vector3> WayPoints { get { return wayPoints; } }
        /// <summary> Milliseconds per animation step (trames and way points) </summary>
        public float AnimSpeed = 16.6667f;
        public bool IsGeoSphere = false;
        public bool IsZBuffered = true;
        public bool NoCollision = false;
        public float Transparency = 1f;
        public bool Culling = true;
        public bool Normalize = false;
        public bool OutWorld = false;
        public float TextureAnimSpeedX = 0;
        public float TextureAnimSpeedY = 0;
        public FillMode FillMode = FillMode.Solid;
        #endregion

        #region Constructors
        public RMObject(string name)
        {
            sName = name;
        }

        public RMObject(int _iD3DDeviceID, string name) : this(name)
        {
            iD3DDeviceID = _iD3DDeviceID;
        }
        #endregion

        #region Creation
        public virtual void CreateFromX(int _iD3DDeviceID, string file)
        {
            CreateFromX(_iD3DDeviceID, file, null);
        }

        /// <summary>
        /// Loads a .x file as a new trame. The external texture, or else the textures the file
        /// names, are found beside the file.
        /// </summary>
        public virtual void CreateFromX(int _iD3DDeviceID, string file, string externalTexture)
        {
            iD3DDeviceID = _iD3DDeviceID;
            Microsoft.DirectX.Direct3D.Device device = RM3DCore.D3DDevices[iD3DDeviceID];
            ExtendedMaterial[] extMaterials;
            Trame trame = new Trame();
            trame.file = file;
            trame.mesh = Mesh.FromFile(file, MeshFlags.Managed, device, out extMaterials);
            trame.materials = new Material[extMaterials.Length];
            trame.textures = new Texture[extMaterials.Length];
            Texture external = (externalTexture == null) ? null : TextureLoader.FromFile(device, Path.Combine(Path.GetDirectoryName(file), externalTexture));
            for (int i = 0; i < extMaterials.Length; i++)
            {
                trame.materials[i] = extMaterials[i].Material3D;
                trame.materials[i].Ambient = trame.materials[i].Diffuse;
                if (external != null)
                    trame.textures[i] = external;
                else if (extMaterials[i].TextureFilename != null)
                    trame.textures[i] = TextureLoader.FromFile(device, Path.Combine(Path.GetDirectoryName(file), extMaterials[i].TextureFilename));
            }
            if (trames.Count == 0)
            {
                sFileName = file;
                sTextureFile = externalTexture;
            }
            trames.Add(trame);
            SetTrame(trames[0]);
        }

        public void CreateSphere(float radius, int tessellation)
        {
            mesh = Mesh.Sphere(RM3DCore.D3DDevices[iD3DDeviceID], radius, tessellation, tessellation);
            innerMaterials = new Material[1];
            innerMaterials[0].Diffuse = innerMaterials[0].Ambient = System.Drawing.Color.White;
            textures = new Texture[1];
        }

        void SetTrame(Trame trame)
        {
            mesh = trame.mesh;
            innerMaterials = trame.materials;
            textures = trame.textures;
        }

        /// <summary>
        /// A copy that is in no scene yet: same place, flags and device, its own way points and
        /// materials, the meshes and textures of this object.
        /// </summary>
        public RMObject Clone(string newName)
        {
            RMObject clone = (RMObject)MemberwiseClone();
            clone.sName = newName;
            clone.bShared = true;
            clone.wayPoints = new List<Vector3>(wayPoints);
            clone.innerMaterials = (Material[])innerMaterials.Clone();
            clone.textures = (Texture[])textures.Clone();
            clone.trames = new List<Trame>(trames);
            return clone;
        }

        /// <summary>
        /// Puts a texture on the subsets that have one (on every subset if none has). A bare file
        /// name is found beside the object's mesh file.
        /// </summary>
        public void SwapTexture(string file)
        {
            if (!Path.IsPathRooted(file))
                file = Path.Combine(Path.GetDirectoryName(sFileName), file);
            Texture texture = TextureLoader.FromFile(RM3DCore.D3DDevices[iD3DDeviceID], file);
            bool bAny = Array.Exists(textures, t => t != null);
            textures = (Texture[])textures.Clone();
            for (int i = 0; i < textures.Length; i++)
                if (!bAny || textures[i] != null)
                    textures[i] = texture;
        }
        #endregion

        #region Rendering
        Matrix WorldMatrix()
        {
            return Matrix.Scaling(Scaling) * Matrix.RotationYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) * Matrix.Translation(Position);
        }

        /// <summary>
        /// Advances the trames and the way points, builds World, sets the object's render states and
        /// draws it. What fails here is thrown to the scene, whose frame then fails.
        /// </summary>
        public void Render(RMCamera camera)
        {
            if (bDisposed || mesh == null)
                return;
            Microsoft.DirectX.Direct3D.Device device = RM3DCore.D3DDevices[iD3DDeviceID];
            try
            {
                float step = (Environment.TickCount - iTempsDepart) / Math.Max(AnimSpeed, 0.001f);
                if (trames.Count > 1)
                    SetTrame(trames[(int)step % trames.Count]);
                if (wayPoints.Count > 0)
                {
                    int i = (int)step % wayPoints.Count;
                    float f = step - (float)Math.Floor(step);
                    Position = wayPoints[i] + (wayPoints[(i + 1) % wayPoints.Count] - wayPoints[i]) * f;
                }
                World = WorldMatrix();
                device.RenderState.ZBufferEnable = IsZBuffered;
                device.RenderState.CullMode = Culling ? Cull.CounterClockwise : Cull.None;
                device.RenderState.FillMode = FillMode;
                device.RenderState.NormalizeNormals = Normalize;
                device.RenderState.AlphaBlendEnable = Transparency < 1f;
                device.SetTransform(TransformType.World, World);
                Rendu();
            }
            finally
            {
                device.RenderState.ZBufferEnable = true;
                device.RenderState.CullMode = Cull.CounterClockwise;
                device.RenderState.FillMode = FillMode.Solid;
                device.RenderState.NormalizeNormals = false;
                device.RenderState.AlphaBlendEnable = false;
            }
        }

        /// <summary>
        /// Draws each subset of the mesh with its material and texture
        /// </summary>
        public virtual void Rendu()
        {
            if (mesh.Disposed)
                return;
            Microsoft.DirectX.Direct3D.Device device = RM3DCore.D3DDevices[iD3DDeviceID];
            for (int i = 0; i < innerMaterials.Length; i++)
            {
                device.Material = innerMaterials[i];
                device.SetTexture(0, i < textures.Length ? textures[i] : null);
                mesh.DrawSubset(i);
            }
        }
        #endregion

        #region Collisions
        /// <summary>
        /// Box of the object in world space, from its current Position, Rotation and Scaling
        /// </summary>
        void WorldBounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            if (mesh == null)
            {
                min = max = Position;
                return;
            }
            Matrix world = WorldMatrix();
            Vector3 a = mesh.BoundsMin, b = mesh.BoundsMax;
            for (int i = 0; i < 8; i++)
            {
                Vector3 c = Vector3.TransformCoordinate(new Vector3((i & 1) == 0 ? a.X : b.X, (i & 2) == 0 ? a.Y : b.Y, (i & 4) == 0 ? a.Z : b.Z), world);
                min = new Vector3(Math.Min(min.X, c.X), Math.Min(min.Y, c.Y), Math.Min(min.Z, c.Z));
                max = new Vector3(Math.Max(max.X, c.X), Math.Max(max.Y, c.Y), Math.Max(max.Z, c.Z));
            }
        }

        public bool Collide(Vector3 point)
        {
            return Collide(point, 0);
        }

        /// <summary> Does the sphere (center, radius) touch the object's box? </summary>
        public bool Collide(Vector3 center, float radius)
        {
            if (NoCollision)
                return false;
            Vector3 min, max;
            WorldBounds(out min, out max);
            float dx = Math.Max(0, Math.Max(min.X - center.X, center.X - max.X));
            float dy = Math.Max(0, Math.Max(min.Y - center.Y, center.Y - max.Y));
            float dz = Math.Max(0, Math.Max(min.Z - center.Z, center.Z - max.Z));
            return dx * dx + dy * dy + dz * dz <= radius * radius;
        }

        public bool CollideObject(RMObject obj)
        {
            if (obj == this || NoCollision || obj.NoCollision)
                return false;
            Vector3 min1, max1, min2, max2;
            WorldBounds(out min1, out max1);
            obj.WorldBounds(out min2, out max2);
            return min1.X <= max2.X && min2.X <= max1.X && min1.Y <= max2.Y && min2.Y <= max1.Y && min1.Z <= max2.Z && min2.Z <= max1.Z;
        }

        /// <summary>
        /// Does the ray hit the mesh box? dist is the distance from origin to the hit point.
        /// </summary>
        public bool Intersect(Vector3 origin, Vector3 dir, out float dist)
        {
            dist = float.MaxValue;
            if (mesh == null || bDisposed)
                return false;
            Matrix world = WorldMatrix(), inverse = world;
            inverse.Invert();
            Vector3 o = Vector3.TransformCoordinate(origin, inverse);
            Vector3 d = dir;
            d.TransformNormal(inverse);
            float[] ro = { o.X, o.Y, o.Z }, rd = { d.X, d.Y, d.Z };
            float[] bmin = { mesh.BoundsMin.X, mesh.BoundsMin.Y, mesh.BoundsMin.Z }, bmax = { mesh.BoundsMax.X, mesh.BoundsMax.Y, mesh.BoundsMax.Z };
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(rd[i]) < 1e-9f)
                {
                    if (ro[i] < bmin[i] || ro[i] > bmax[i])
                        return false;
                    continue;
                }
                float t1 = (bmin[i] - ro[i]) / rd[i], t2 = (bmax[i] - ro[i]) / rd[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax)
                    return false;
            }
            Vector3 hit = Vector3.TransformCoordinate(o + d * tmin, world);
            dist = (hit - origin).Length();
            return true;
        }
        #endregion

        /// <summary>
        /// Releases the meshes and textures this object loaded; a second call does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (bDisposed)
                return;
            if (!bShared)
            {
                foreach (Trame trame in trames)
                {
                    if (!trame.mesh.Disposed) trame.mesh.Dispose();
                    foreach (Texture t in trame.textures)
                        if (t != null && !t.Disposed) t.Dispose();
                }
                if (trames.Count == 0 && mesh != null && !mesh.Disposed)
                    mesh.Dispose();
            }
            bDisposed = true;
        }
    }
}
