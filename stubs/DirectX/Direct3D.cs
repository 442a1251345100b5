// Stand-in for Managed DirectX 1.1, namespace Microsoft.DirectX.Direct3D: the device keeps its
// transforms and states; Present paints the cleared colour and the texts drawn in that frame on
// the control. Meshes are not drawn. Mesh and texture loads fail when the file is missing; a
// mesh has the bounds of a unit cube.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
    public enum DeviceType { Hardware = 1, Reference = 2, Software = 3 }
    [Flags] public enum CreateFlags { SoftwareVertexProcessing = 32, HardwareVertexProcessing = 64 }
    [Flags] public enum ClearFlags { Target = 1, ZBuffer = 2, Stencil = 4 }
    public enum Format { Unknown = 0, R8G8B8 = 20, A8R8G8B8 = 21, X8R8G8B8 = 22, R5G6B5 = 23, X8B8G8R8 = 33 }
    public enum DepthFormat { Unknown = 0, D32 = 71, D24S8 = 75, D24X8 = 77, D16 = 80 }
    public enum MultiSampleType { None = 0, NonMaskable = 1 }
    public enum PresentInterval { Default = 0, One = 1 }
    public enum SwapEffect { Discard = 1 }
    [Flags] public enum Usage { None = 0, RenderTarget = 1 }
    public enum Pool { Default = 0, Managed = 1 }
    public enum Filter { None = 1, Point = 2, Linear = 3, Triangle = 4 }
    public enum TextureFilter { None = 0, Point = 1, Linear = 2 }
    public enum TextureOperation { Disable = 1, SelectArg1 = 2 }
    public enum TextureArgument { Diffuse = 0, Current = 1, TextureColor = 2 }
    public enum TransformType { View = 2, Projection = 3, World = 256 }
    public enum FogMode { None = 0, Exp = 1, Exp2 = 2, Linear = 3 }
    public enum LightType { Point = 1, Spot = 2, Directional = 3 }
    public enum FillMode { Point = 1, WireFrame = 2, Solid = 3 }
    public enum Cull { None = 1, Clockwise = 2, CounterClockwise = 3 }
    public enum FontWeight { Normal = 400, Regular = 400, Medium = 500, Bold = 700, Heavy = 900, Black = 900 }
    [Flags] public enum MeshFlags { Managed = 0x220 }

    public class GraphicsException : DirectXException { public GraphicsException(string m) : base(m) { } }
    public class OutOfVideoMemoryException : GraphicsException { public OutOfVideoMemoryException() : base("Out of video memory") { } }

    public struct DisplayMode { public Format Format; }
    public class AdapterInformation
    {
        public int Adapter;
        public DisplayMode CurrentDisplayMode;
    }
    public class AdapterListCollection : IEnumerable
    {
        readonly AdapterInformation[] adapters = { new AdapterInformation { Adapter = 0, CurrentDisplayMode = new DisplayMode { Format = Format.X8R8G8B8 } } };
        public AdapterInformation this[int i] { get { return adapters[i]; } }
        public IEnumerator GetEnumerator() { return adapters.GetEnumerator(); }
    }

    /// <summary> One adapter (0) that accepts every format. </summary>
    public static class Manager
    {
        public static AdapterListCollection Adapters { get; } = new AdapterListCollection();
        /// <summary>
        /// Returns adapter + 1 as the handle rather than a monitor handle from the system.
        /// </summary>
        public static IntPtr GetAdapterMonitor(int adapter) { return new IntPtr(adapter + 1); }
        /// <summary>
        /// Every device type and format pair is accepted here, whereas Managed DirectX asks the
        /// adapter and can return false.
        /// </summary>
        public static bool CheckDeviceType(int adapter, DeviceType type, Format display, Format back, bool windowed) { return true; }
        public static bool CheckDepthStencilMatch(int adapter, DeviceType type, Format display, Format target, DepthFormat depth) { return true; }
        /// <summary>
        /// Always reports no multisampling and zero quality levels, whatever the adapter supports.
        /// </summary>
        public static bool CheckDeviceMultiSampleType(int adapter, DeviceType type, Format format, bool windowed, MultiSampleType ms, out int result, out int qualityLevels)
        {
            result = 0; qualityLevels = 0;
            return false;
        }
    }

    public class PresentParameters
    {
        public Control DeviceWindow { get; set; }
        public bool Windowed { get; set; }
        public Format BackBufferFormat { get; set; }
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public int BackBufferCount { get; set; } = 1;
        public bool EnableAutoDepthStencil { get; set; }
        public DepthFormat AutoDepthStencilFormat { get; set; }
        public SwapEffect SwapEffect { get; set; }
        public MultiSampleType MultiSample { get; set; }
        public int MultiSampleQuality { get; set; }
        public PresentInterval PresentationInterval { get; set; }
        public int FullScreenRefreshRateInHz { get; set; }
        internal PresentParameters Copy() { return (PresentParameters)MemberwiseClone(); }
    }

    public struct DeviceCreationParameters { public DeviceType DeviceType; }

    public class RenderStateManager
    {
        public bool Lighting { get; set; }
        public bool FogEnable { get; set; }
        public Color FogColor { get; set; }
        public FogMode FogVertexMode { get; set; }
        public float FogStart { get; set; }
        public float FogEnd { get; set; }
        public bool ZBufferEnable { get; set; } = true;
        public Cull CullMode { get; set; } = Cull.CounterClockwise;
        public FillMode FillMode { get; set; } = FillMode.Solid;
        public bool NormalizeNormals { get; set; }
        public bool AlphaBlendEnable { get; set; }
    }
    public class SamplerStateManager
    {
        public TextureFilter MinFilter { get; set; }
        public TextureFilter MagFilter { get; set; }
        public TextureFilter MipFilter { get; set; }
    }
    public class TextureStateManager
    {
        public TextureOperation AlphaOperation { get; set; }
        public TextureArgument AlphaArgument1 { get; set; }
        public TextureArgument AlphaArgument2 { get; set; }
    }
    /// <summary> Indexed state slots, created on first use. </summary>
    public class StateCollection<T> where T : new()
    {
        readonly Dictionary<int, T> slots = new Dictionary<int, T>();
        public T this[int i] { get { T t; if (!slots.TryGetValue(i, out t)) slots[i] = t = new T(); return t; } }
    }
    public class SamplerStateManagerCollection : StateCollection<SamplerStateManager> { }
    public class TextureStateManagerCollection : StateCollection<TextureStateManager> { }
    public class LightsCollection : StateCollection<Light> { }

    public sealed class Light
    {
        public LightType Type { get; set; } = LightType.Point;
        public Color Diffuse { get; set; } = Color.White;
        public Vector3 Direction;
        public Vector3 Position;
        public float XDirection { get { return Direction.X; } set { Direction.X = value; } }
        public float YDirection { get { return Direction.Y; } set { Direction.Y = value; } }
        public float ZDirection { get { return Direction.Z; } set { Direction.Z = value; } }
        public float XPosition { get { return Position.X; } set { Position.X = value; } }
        public float YPosition { get { return Position.Y; } set { Position.Y = value; } }
        public float ZPosition { get { return Position.Z; } set { Position.Z = value; } }
        public float Attenuation0 { get; set; }
        public float Range { get; set; }
        public bool Enabled { get; set; }
        public void FromLight(Light l)
        {
            Type = l.Type; Diffuse = l.Diffuse; Direction = l.Direction; Position = l.Position;
            Attenuation0 = l.Attenuation0; Range = l.Range;
        }
    }

    public struct Material
    {
        public Color Diffuse { get; set; }
        public Color Ambient { get; set; }
    }

    public sealed class Device : IDisposable
    {
        readonly Control control;
        PresentParameters presentParameters;
        readonly DeviceType deviceType;
        readonly Dictionary<TransformType, Matrix> transforms = new Dictionary<TransformType, Matrix>();
        Color clearColor = Color.Black;
        struct FrameText { public string Text; public int X, Y; public Color Color; public System.Drawing.Font Font; }
        readonly List<FrameText> texts = new List<FrameText>();
        bool inScene;

        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, PresentParameters presentationParameters)
        {
            control = renderWindow;
            this.deviceType = deviceType;
            presentParameters = presentationParameters;
        }

        public event EventHandler DeviceReset;
        public RenderStateManager RenderState { get; } = new RenderStateManager();
        public SamplerStateManagerCollection SamplerState { get; } = new SamplerStateManagerCollection();
        public TextureStateManagerCollection TextureState { get; } = new TextureStateManagerCollection();
        public LightsCollection Lights { get; } = new LightsCollection();
        public Material Material { get; set; }
        public bool Disposed { get; private set; }
        public DeviceCreationParameters CreationParameters { get { return new DeviceCreationParameters { DeviceType = deviceType }; } }

        /// <summary> A size of 0 (windowed) reports the size of the control. </summary>
        public PresentParameters PresentationParameters
        {
            get
            {
                PresentParameters p = presentParameters.Copy();
                if (p.BackBufferWidth == 0) p.BackBufferWidth = Math.Max(1, control.ClientSize.Width);
                if (p.BackBufferHeight == 0) p.BackBufferHeight = Math.Max(1, control.ClientSize.Height);
                return p;
            }
        }

        /// <summary>
        /// Does nothing, so a lost device is never reported. Managed DirectX throws
        /// DeviceLostException or DeviceNotResetException here when the device is lost.
        /// </summary>
        public void TestCooperativeLevel() { }

        /// <summary>
        /// Only stores the parameters and raises DeviceReset; no buffers or resources are rebuilt.
        /// </summary>
        public void Reset(PresentParameters p)
        {
            presentParameters = p;
            if (DeviceReset != null) DeviceReset(this, EventArgs.Empty);
        }

        public void SetTransform(TransformType t, Matrix m) { transforms[t] = m; }
        public Matrix GetTransform(TransformType t) { Matrix m; return transforms.TryGetValue(t, out m) ? m : Matrix.Identity; }
        /// <summary>
        /// Ignored: no texture is bound, since only the clear colour and texts are painted.
        /// </summary>
        public void SetTexture(int stage, Texture texture) { }

        public void Clear(ClearFlags flags, Color color, float z, int stencil)
        {
            // Only the colour of a Target clear is kept; the depth and stencil values are ignored.
            if ((flags & ClearFlags.Target) != 0) clearColor = color;
        }

        public void BeginScene()
        {
            if (inScene) throw new GraphicsException("BeginScene called twice");
            inScene = true;
            texts.Clear();
        }

        public void EndScene()
        {
            if (!inScene) throw new GraphicsException("EndScene without BeginScene");
            inScene = false;
        }

        internal void AddText(string text, int x, int y, Color color, System.Drawing.Font font)
        {
            texts.Add(new FrameText { Text = text, X = x, Y = y, Color = color, Font = font });
        }

        /// <summary> Paints the cleared colour and this frame's texts on the control. </summary>
        public void Present()
        {
            if (control.IsDisposed || !control.IsHandleCreated) return;
            Size size = control.ClientSize;
            if (size.Width <= 0 || size.Height <= 0) return;
            using (Bitmap frame = new Bitmap(size.Width, size.Height))
            {
                using (Graphics g = Graphics.FromImage(frame))
                {
                    g.Clear(Color.FromArgb(255, clearColor));
                    foreach (FrameText t in texts)
                        using (SolidBrush brush = new SolidBrush(t.Color))
                            g.DrawString(t.Text, t.Font, brush, t.X, t.Y);
                }
                using (Graphics g = control.CreateGraphics())
                    g.DrawImageUnscaled(frame, 0, 0);
            }
        }

        public void Dispose() { Disposed = true; }
    }

    public class Sprite { }

    /// <summary> A 2D text font; DrawText queues the text for the frame that Present paints. </summary>
    public class Font : IDisposable
    {
        readonly Device device;
        readonly System.Drawing.Font font;
        public Font(Device device, System.Drawing.Font font) { this.device = device; this.font = font; }
        public int DrawText(Sprite sprite, string text, int x, int y, Color color)
        {
            if (text != null) device.AddText(text, x, y, color, font);
            return text == null ? 0 : font.Height;
        }
        public bool Disposed { get; private set; }
        public void Dispose() { if (!Disposed) font.Dispose(); Disposed = true; }
    }

    public class Surface { }

    public class Texture : IDisposable
    {
        /// <summary>
        /// Every argument is ignored, so the texture holds no pixels and has no size.
        /// </summary>
        public Texture(Device device, int width, int height, int levels, Usage usage, Format format, Pool pool) { }
        /// <summary>
        /// Returns an empty Surface that is not tied to the texture.
        /// </summary>
        public Surface GetSurfaceLevel(int level) { return new Surface(); }
        public bool Disposed { get; private set; }
        public void Dispose() { Disposed = true; }
    }

    public static class TextureLoader
    {
        /// <summary> Fails like the real loader when the file is missing. </summary>
        public static Texture FromFile(Device device, string file)
        {
            if (!File.Exists(file)) throw new InvalidDataException("Texture file not found: " + file);
            return new Texture(device, 1, 1, 1, Usage.None, Format.A8R8G8B8, Pool.Managed);
        }
    }

    public class RenderToSurface : IDisposable
    {
        public RenderToSurface(Device device, int width, int height, Format format, bool depthStencil, DepthFormat depthFormat) { }
        /// <summary>
        /// Beginning and ending do nothing, so nothing is rendered into the surface.
        /// </summary>
        public void BeginScene(Surface surface) { }
        public void EndScene(Filter filter) { }
        public bool Disposed { get; private set; }
        public void Dispose() { Disposed = true; }
    }

    public struct ExtendedMaterial
    {
        public Material Material3D { get; set; }
        public string TextureFilename { get; set; }
    }
    public struct EffectInstance { }
    public class SkinInformation { }
    public abstract class LoadUserData { }

    /// <summary> A mesh: one subset per material, the bounds of a unit cube (scaled for a sphere). </summary>
    public sealed class Mesh : IDisposable
    {
        readonly float radius;
        Mesh(Device device, float radius) { Device = device; this.radius = radius; }
        public Device Device { get; private set; }
        public Vector3 BoundsMin { get { return new Vector3(-radius, -radius, -radius); } }
        public Vector3 BoundsMax { get { return new Vector3(radius, radius, radius); } }
        public bool Disposed { get; private set; }
        public void Dispose() { Disposed = true; }
        /// <summary> Nothing is drawn; a disposed mesh throws, as the real one does. </summary>
        public void DrawSubset(int subset)
        {
            if (Disposed) throw new ObjectDisposedException("Mesh");
        }

        static void Check(string file)
        {
            if (!File.Exists(file)) throw new InvalidDataException("Mesh file not found: " + file);
        }

        /// <summary> Loads a .x file; each TextureFilename of the file gives a material with that texture. </summary>
        public static Mesh FromFile(string file, MeshFlags flags, Device device, out ExtendedMaterial[] materials)
        {
            Check(file);
            materials = Materials(file);
            return new Mesh(device, 0.5f);
        }

        internal static ExtendedMaterial[] Materials(string file)
        {
            List<ExtendedMaterial> list = new List<ExtendedMaterial>();
            string[] parts = File.ReadAllText(file).Split(new[] { "TextureFilename" }, StringSplitOptions.None);
            for (int i = 1; i < parts.Length; i++)
            {
                int a = parts[i].IndexOf('"'), b = a < 0 ? -1 : parts[i].IndexOf('"', a + 1);
                // Diffuse and ambient are always white, whatever material colours the file holds,
                // which the library would read. A TextureFilename with no pair of quotes after it
                // gives a null texture name.
                list.Add(new ExtendedMaterial { Material3D = new Material { Diffuse = Color.White, Ambient = Color.White }, TextureFilename = b > a ? parts[i].Substring(a + 1, b - a - 1) : null });
            }
            // A file with no TextureFilename still gives one white material with no texture.
            if (list.Count == 0) list.Add(new ExtendedMaterial { Material3D = new Material { Diffuse = Color.White, Ambient = Color.White } });
            return list.ToArray();
        }

        /// <summary>
        /// Slices and stacks are ignored; only the radius sets the bounds.
        /// </summary>
        public static Mesh Sphere(Device device, float radius, int slices, int stacks) { return new Mesh(device, radius); }
        /// <summary>
        /// The font, text, deviation and extrusion are ignored, so every text gets the same
        /// unit-cube bounds.
        /// </summary>
        public static Mesh TextFromFont(Device device, System.Drawing.Font font, string text, float deviation, float extrusion) { return new Mesh(device, 0.5f); }

        /// <summary> Loads an animated .x file into a root frame that holds one mesh container. </summary>
        public static AnimationRootFrame LoadHierarchyFromFile(string file, MeshFlags flags, Device device, AllocateHierarchy allocHierarchy, LoadUserData userData)
        {
            Check(file);
            // The root frame is named after the file name without its extension and has no
            // children or siblings, whatever frames the file holds.
            Frame root = allocHierarchy.CreateFrame(Path.GetFileNameWithoutExtension(file));
            MeshData data = new MeshData { Mesh = new Mesh(device, 0.5f) };
            root.MeshContainer = allocHierarchy.CreateMeshContainer(root.Name, data, Materials(file), null, null, null);
            return new AnimationRootFrame(root, new AnimationController());
        }
    }

    public struct MeshData { public Mesh Mesh { get; set; } }

    public class Frame
    {
        public string Name { get; set; }
        public Matrix TransformationMatrix { get; set; } = Matrix.Identity;
        public Frame FrameSibling { get; set; }
        public Frame FrameFirstChild { get; set; }
        public MeshContainer MeshContainer { get; set; }
    }

    public abstract class MeshContainer
    {
        ExtendedMaterial[] materials = new ExtendedMaterial[0];
        public string Name { get; set; }
        public MeshData MeshData { get; set; }
        public SkinInformation SkinInformation { get; set; }
        public void SetMaterials(ExtendedMaterial[] m) { materials = m ?? new ExtendedMaterial[0]; }
        public ExtendedMaterial[] GetMaterials() { return materials; }
        /// <summary>
        /// Effect instances and adjacency are dropped.
        /// </summary>
        public void SetEffectInstances(EffectInstance[] e) { }
        public void SetAdjacency(GraphicsStream adjacency) { }
    }

    public abstract class AllocateHierarchy
    {
        public abstract Frame CreateFrame(string name);
        public abstract MeshContainer CreateMeshContainer(string name, MeshData meshData, ExtendedMaterial[] materials, EffectInstance[] effectInstances, GraphicsStream adjacency, SkinInformation skinInfo);
    }

    public class AnimationController : IDisposable
    {
        public double Time { get; private set; }
        /// <summary>
        /// Only adds to Time. No frame TransformationMatrix moves, unlike the library, which plays
        /// the animation sets on the frames.
        /// </summary>
        public void AdvanceTime(double elapsed) { Time += elapsed; }
        public void ResetTime() { Time = 0; }
        public void Dispose() { }
    }

    public struct AnimationRootFrame
    {
        public AnimationRootFrame(Frame frame, AnimationController controller) : this() { FrameHierarchy = frame; AnimationController = controller; }
        public AnimationController AnimationController { get; private set; }
        public Frame FrameHierarchy { get; private set; }
    }
}
