using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using RM3DEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BioRescue.Tests
{
    /// <summary> A window and its 3D device, for one test. </summary>
    public class EngineWindow : IDisposable
    {
        public readonly Form Form;
        /// <summary>
        /// Value returned by InitRM3DCore, which RMScene and RMObject constructors take to pick
        /// their device; the Clean test expects it to restart at 0.
        /// </summary>
        public readonly int Device;
        public readonly string Dir;

        public EngineWindow()
        {
            Form = new Form { ClientSize = new System.Drawing.Size(800, 600) };
            Form.Show();
            Device = RM3DCore.InitRM3DCore(Form, RM3DEngine.Device.D3D);
            // A new GUID names each folder, so tests never read one another's files.
            Dir = Path.Combine(Path.GetTempPath(), "rm3d-" + Guid.NewGuid());
            Directory.CreateDirectory(Dir);
            // The mesh holds only an X header and an empty Mesh block; scene files written by
            // Scene share this folder, so their filename="cube.x" names it.
            File.WriteAllText(Path.Combine(Dir, "cube.x"), "xof 0302txt 0032\nMesh {}\n");
        }

        /// <summary> Writes a scene file of the given objects (camera at the origin looking along +Z). </summary>
        public string Scene(string objects)
        {
            // Each call gets a new GUID name, so the several scenes one test writes never
            // overwrite one another.
            string file = Path.Combine(Dir, Guid.NewGuid() + ".xml");
            // The load test expects Camera.UseTarget to be false with this free control mode.
            File.WriteAllText(file, "<rm3d backgroundColor=\"Black\"><camera x=\"0\" y=\"0\" z=\"0\" rx=\"0\" ry=\"0\" rz=\"0\" controlMode=\"free\"/>"
                + "<scene fog=\"False\"/>" + objects + "</rm3d>");
            return file;
        }

        public void Dispose()
        {
            // Clean runs before the form is disposed, so the devices are released while the window
            // they draw into still exists.
            RM3DCore.Clean();
            Form.Dispose();
        }
    }

    /// <summary> An object that records when it is drawn, and shows its World matrix. </summary>
    class Recorder : RMObject
    {
        /// <summary>
        /// Static, so it outlives each Recorder; the Render test clears it before drawing so that
        /// only that frame's draws count.
        /// </summary>
        public static List<string> Drawn = new List<string>();
        public Recorder(int device, string name) : base(device, name) { }
        public Matrix WorldMatrix { get { return World; } }
        /// <summary>
        /// The name is added before base drawing runs, so the list order is the order in which
        /// Render calls Rendu.
        /// </summary>
        public override void Rendu() { Drawn.Add(Name); base.Rendu(); }
    }

    public class EngineTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test and disposes it afterwards, so every
        /// test opens and closes its own window.
        /// </summary>
        readonly EngineWindow w = new EngineWindow();
        public void Dispose() { w.Dispose(); }

        [Fact]
        public void SceneFile_LoadsObjectsLightsAndCamera_AndSaveThenLoadGivesThemBack()
        {
            RMScene scene = new RMScene(w.Device);
            // The test expects light type 1 to load as a point light, hx alone to give a scale of
            // (2, 1, 1) with the missing axes at 1, and one anim child to give one waypoint.
            scene.Load(w.Scene("<light name=\"lum\" type=\"1\" x=\"1\" y=\"2\" z=\"3\" outworld=\"True\"/>"
                + "<object name=\"a\" filename=\"cube.x\" x=\"1.5\" y=\"2\" z=\"3\" ry=\"0.5\" hx=\"2\" noCollision=\"True\" outworld=\"True\"><anim x=\"1\" y=\"0\" z=\"0\"/></object>"
                + "<object name=\"b\" filename=\"cube.x\" animation=\"True\"><trame file=\"cube.x\"/></object>"));
            string saved = Path.Combine(w.Dir, "saved.xml");
            scene.Save(saved);
            // The animated object keeps its flag and its second trame in the saved file.
            Assert.Single(new System.Xml.XmlDocument { InnerXml = File.ReadAllText(saved) }.SelectNodes("/rm3d/object[@name='b' and @animation='True']/trame"));
            RMScene again = new RMScene(w.Device);
            again.Load(saved);

            // The same checks run on the loaded scene and on the reloaded copy, so any attribute
            // that Save drops fails here.
            foreach (RMScene s in new[] { scene, again })
            {
                Assert.Equal(2, s.Objects.Count);
                RMObject a = s.GetObject("a");
                Assert.Equal(new Vector3(1.5f, 2, 3), a.Position);
                Assert.Equal(0.5f, a.Rotation.Y);
                Assert.Equal(new Vector3(2, 1, 1), a.Scaling);
                Assert.True(a.NoCollision);
                Assert.True(a.OutWorld);
                Assert.Single(a.WayPoints);
                Assert.EndsWith("cube.x", a.FileName);
                RMLight l = s.GetLight("lum");
                Assert.Equal(LightType.Point, l.Light.Type);
                Assert.Equal(new Vector3(1, 2, 3), l.Light.Position);
                Assert.True(l.OutWorld);
                Assert.False(s.Camera.UseTarget);
                Assert.IsType<RMAnime>(s.GetObject("b"));
            }
            // The animation runs from the moment it is turned on.
            RMAnime b = (RMAnime)scene.GetObject("b");
            b.AutoAnimation = true;
            Assert.True(scene.Render());
            Assert.InRange(b.TempEcoule, 0, 1);

            // A scene without background colour nor camera attributes is saved with them.
            string bare = Path.Combine(w.Dir, "bare.xml");
            File.WriteAllText(bare, "<rm3d><camera/><scene/></rm3d>");
            RMScene plain = new RMScene(w.Device);
            plain.Load(bare);
            // This assignment compiles only because Position is a field of the camera; through a
            // property the returned struct copy could not be assigned. The same holds for Position
            // and Scaling on RMObject below.
            plain.Camera.Position.X = 2;
            plain.Save(bare);
            again = new RMScene(w.Device);
            again.Load(bare);
            Assert.Equal(2, again.Camera.Position.X);
        }

        [Fact]
        public void Clean_ReleasesEveryDeviceOfTheControl_AndTheNextInitStartsAfresh()
        {
            // This drops the device that the EngineWindow constructor opened, so the next call
            // starts from no devices.
            RM3DCore.Clean();
            // Both flags together must give two devices, as the next assertion checks.
            RM3DCore.InitRM3DCore(w.Form, RM3DEngine.Device.D3D | RM3DEngine.Device.D3DStereo);
            var devices = RM3DCore.D3DDevices.ToArray();
            Assert.Equal(2, devices.Length);
            RM3DCore.Clean();
            Assert.All(devices, d => Assert.True(d.Disposed));
            // After Clean the returned index restarts at 0, and Windowed holds only the one new
            // entry.
            Assert.Equal(0, RM3DCore.InitRM3DCore(w.Form, RM3DEngine.Device.D3D));
            Assert.Single(RM3DCore.Windowed);
            // A 3D sound that never loaded a file is disposed all the same.
            new RMSound3D("vide").Dispose();
        }

        [Fact]
        public void PickObject_ReturnsTheNearestObjectUnderThePointSeenFromTheCamera_AndNullOverEmptySpace()
        {
            RMScene scene = new RMScene(w.Device);
            scene.Load(w.Scene("<object name=\"loin\" filename=\"cube.x\" z=\"10\" hx=\"3\" hy=\"3\" hz=\"3\"/>"
                + "<object name=\"proche\" filename=\"cube.x\" z=\"5\"/><object name=\"cote\" filename=\"cube.x\" x=\"4\" z=\"5\"/>"));
            Assert.True(scene.Render());
            // 400,300 is the centre of the 800 by 600 client area, so with the camera at the
            // origin looking along +Z the pick ray runs down the Z axis and meets proche (z 5)
            // before loin (z 10).
            Assert.Equal("proche", scene.PickObject(400, 300).Name);
            scene.GetObject("proche").Position.Y = 5;
            // Raising proche to y 5 takes it off the ray, which leaves loin; loin is farther away
            // but scaled by 3 on every axis.
            Assert.Equal("loin", scene.PickObject(400, 300).Name);
            // Point 10,10 lies near the top-left corner, so its ray passes far from the axis where
            // all three objects sit.
            Assert.Null(scene.PickObject(10, 10));
            scene.Camera.Position = new Vector3(4, 0, 0);
            Assert.True(scene.Render());
            // With the camera moved to x 4 and Render run again, the centre ray now runs through
            // cote at (4, 0, 5).
            Assert.Equal("cote", scene.PickObject(400, 300).Name);
        }

        [Fact]
        public void Collisions_FollowPositionsAndScales_AndRespectNoCollision()
        {
            RMScene scene = new RMScene(w.Device);
            scene.Load(w.Scene("<object name=\"a\" filename=\"cube.x\"/><object name=\"b\" filename=\"cube.x\" x=\"3\"/>"));
            RMObject a = scene.GetObject("a"), b = scene.GetObject("b");
            // a sits at the origin and b at x 3, so at scale 1 neither the boxes nor b's centre
            // point overlap a.
            Assert.False(a.CollideObject(b));
            Assert.False(a.Collide(b.Position));
            // Stretching a six times on X reaches b; the check must hold in both directions, and
            // Collide also tests b's centre point.
            a.Scaling.X = 6;
            Assert.True(a.CollideObject(b) && b.CollideObject(a));
            Assert.True(a.Collide(b.Position));
            a.Scaling.X = 1;
            b.Position.X = 0.9f;
            Assert.True(a.CollideObject(b));
            // CanMove tests a point against the scene's objects: the test expects z -2 to be clear
            // of a at the origin and z -0.9 to be blocked.
            Assert.True(scene.CanMove(new Vector3(0, 0, -2)));
            Assert.False(scene.CanMove(new Vector3(0, 0, -0.9f)));
            // With NoCollision set on b, every check involving b must be false, from either side
            // and for a point.
            b.NoCollision = true;
            Assert.False(a.CollideObject(b) || b.CollideObject(a) || b.Collide(a.Position));
        }

        [Fact]
        public void Render_BuildsEachWorldFromItsPlace_DrawsOutWorldObjectsLast_AndReturnsFalseInsteadOfThrowing()
        {
            RMScene scene = new RMScene(w.Device);
            scene.Load(w.Scene(""));
            Recorder overlay = new Recorder(w.Device, "overlay"), world = new Recorder(w.Device, "world");
            // Recorders load the mesh by full path and join the scene through AddObject rather
            // than from a scene file.
            foreach (Recorder r in new[] { overlay, world }) { r.CreateFromX(w.Device, Path.Combine(w.Dir, "cube.x")); scene.AddObject(r); }
            overlay.OutWorld = true;
            world.Position = new Vector3(1, 2, 3);
            world.Rotation.Y = (float)Math.PI / 2;
            world.Scaling = new Vector3(2, 2, 2);
            Recorder.Drawn.Clear();

            Assert.True(scene.Render());

            // overlay was added first but is drawn last because it is OutWorld.
            Assert.Equal(new[] { "world", "overlay" }, Recorder.Drawn);
            // The expected corner matches scaling first, then a quarter turn about Y, then the
            // move: (1, 0, 0) scaled by 2 gives (2, 0, 0), the left-handed turn gives (0, 0, -2),
            // and adding (1, 2, 3) gives (1, 2, 1).
            Vector3 corner = Vector3.TransformCoordinate(new Vector3(1, 0, 0), world.WorldMatrix);
            // Compared to 3 decimals, because the float cosine of pi/2 is not exactly zero.
            Assert.Equal(1, corner.X, 3);
            Assert.Equal(2, corner.Y, 3);
            Assert.Equal(1, corner.Z, 3);
            scene.AddLight(new RMLight { Light = null });
            // The light with a null Light makes this Render fail inside, and the test expects
            // false rather than an exception.
            Assert.False(scene.Render());
        }
    }
}
