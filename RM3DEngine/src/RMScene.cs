/*
 * Holds one Direct3D scene (objects, lights, 2D texts, 3D sounds, a camera and fog settings) tied
 * to the device and render control that RM3DCore keeps at one index. Render draws a frame in two
 * passes. In-world objects are drawn first, under the moving or stereo camera with fog and
 * in-world lights. Out-world objects follow under the camera's static view, with fog off and light
 * states swapped, and the texts are drawn last. Load fills the lists from an XML file with an rm3d
 * root and keeps that XmlDocument, and Save rewrites the same document, so Save needs a prior
 * Load. PickObject and CanMove query the object list for mouse picking and collision.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Security;
using Microsoft.DirectX.DirectSound;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.IO;

using System.Globalization;

namespace RM3DEngine
{
    /// <summary>
    /// Represents the scene
    /// </summary>
    public class RMScene : IDisposable
    {
        #region Attributes

        /// <summary>
        /// Culture used for every number written by Save and read by Load; its decimal separator is
        /// forced to "." so 2.5f is stored as "2.5" and parsed back the same way whatever the
        /// machine's own culture is.
        /// </summary>
        CultureInfo ciNumberFormat;

        /// <summary>
        /// Filled by Load and kept afterwards; Save edits this same tree in place, so it depends on
        /// the rm3d, camera and scene nodes that Load brought in.
        /// </summary>
        XmlDocument xmlDoc = new XmlDocument();
        /// <summary>
        /// Render control taken from RM3DCore.RenderControls at the scene's device index;
        /// StartRender, ClearFrame and EndRender are all called with it.
        /// </summary>
        Control ctrlRender;
        RMCamera camera = new RMCamera();
        /// <summary>
        /// Drawn in list order by Render; PickObject and CanMove scan it in the same order.
        /// </summary>
        List<RMObject> objects = new List<RMObject>();

        /// <summary>
        /// Returns the objects collection
        /// </summary>
        public List<RMObject> Objects
        {
            get { return objects; }
        }

        /// <summary>
        /// Get the control where the scene is rendered
        /// </summary>
        public Control RenderControl
        {
            get { return ctrlRender; }
        }

        List<RMLight> lights = new List<RMLight>();
        /// <summary>
        /// Returns the lights collection
        /// </summary>
        public List<RMLight> Lights
        {
            get { return lights; }
        }

        List<RMText2D> alText2Ds = new List<RMText2D>();
        /// <summary>
        /// Returns the 2D texts collection
        /// </summary>
        public List<RMText2D> Text2Ds
        {
            get { return alText2Ds; }
        }

        List<RMSound3D> sound3Ds = new List<RMSound3D>();
        /// <summary>
        /// Returns the 3D sounds collection
        /// </summary>
        public List<RMSound3D> Sound3Ds
        {
            get { return sound3Ds; }
        }

        /// <summary>
        /// When true, Render pushes all fog settings to the device before the in-world pass; the
        /// property only writes, and Save and Load persist the value.
        /// </summary>
        bool fog = true;
        /// <summary>
        /// Sets the activation state of the fog
        /// </summary>
        public bool Fog
        {
            set { fog = value; }
        }

        /// <summary>
        /// Chooses camera.EvaluateStereo over camera.Evaluate in Render.
        /// </summary>
        bool bstereo = false;
        /// <summary>
        /// Returns or sets the stereoVision
        /// </summary>
        public bool StereoVision
        {
            get
            {
                return bstereo;
            }
            set
            {
                bstereo = value;               
            }
        }

        Color fogcolor = Color.Blue;
        /// <summary>
        /// Sets the fog color
        /// </summary>
        public Color FogColor
        {
            set { fogcolor = value; }
        }

        /// <summary>
        /// Saved as its integer value and restored by Load, whose default 3 is the Linear mode used
        /// here.
        /// </summary>
        FogMode fogvertexmode = FogMode.Linear;
        /// <summary>
        /// Sets the mode of fog
        /// </summary>
        public FogMode FogVertexMode
        {
            set { fogvertexmode = value; }
        }

        /// <summary>
        /// Fog start and end depths are sent to the device as given; Load defaults them to 10.0 and
        /// 95.0, the same as these initial values.
        /// </summary>
        float fogstart = 10.0f;
        /// <summary>
        /// Returns or sets the begin of the fog depth
        /// </summary>
        public float FogStart
        {
            get
            {
                return fogstart;
            }
            set
            {
                fogstart = value;
            }
        }
        float fogend = 95.0f;
        /// <summary>
        /// Returns or sets the end of the fog depth
        /// </summary>
        public float FogEnd
        {
            get
            {
                return fogend;
            }
            set
            {
                fogend = value;
            }
        }

        /// <summary>
        /// Colour the frame is cleared to; Save stores it by known-colour name and Load reads it
        /// back with Color.FromName.
        /// </summary>
        Color colorBack = Color.White;
        /// <summary>
        /// Returns or set the background default color
        /// </summary>
        public Color BackColor
        {
            get
            {
                return colorBack;
            }
            set
            {
                colorBack = value;
            }
        }

        /// <summary>
        /// Returns the camera of this scene
        /// </summary>
        public RMCamera Camera
        {
            get { return camera; }
        }

        /// <summary>
        /// Index into RM3DCore.D3DDevices and RM3DCore.RenderControls; every device call in this
        /// class goes through it.
        /// </summary>
        int iD3DDeviceID = 0;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Create a new 3D scene
        /// </summary>
        public RMScene(int _iD3DDeviceID)
        {
            // The index must already exist in RM3DCore.RenderControls, or the lookup below throws;
            // the camera is given the same index so that it works on the same device.
            iD3DDeviceID = _iD3DDeviceID;
            ctrlRender = RM3DCore.RenderControls[_iD3DDeviceID];
            camera.ID3DDeviceID=_iD3DDeviceID;
            // A French culture with its decimal separator replaced by "." so that numbers written
            // in the file stay readable across cultures.
            ciNumberFormat = new CultureInfo("fr-FR");
            ciNumberFormat.NumberFormat.NumberDecimalSeparator = ".";
        }

        /// <summary>
        /// Binds the scene to device 0 and render control 0; the camera's device index is not
        /// assigned here.
        /// </summary>
        public RMScene()
        {
            ctrlRender = RM3DCore.RenderControls[0];
            iD3DDeviceID = 0;
            ciNumberFormat = new CultureInfo("fr-FR");
            ciNumberFormat.NumberFormat.NumberDecimalSeparator = ".";
        }

        #endregion

        #region Processing

        /// <summary>
        /// Check if the object can move to a new position.
        /// </summary>
        /// <param name="newPosition">Next camera position</param>
        /// <returns>True if the object can be moved</returns>
        public bool CanMove(Vector3 newPosition)
        {
            // Returns false at the first object whose Collide accepts the position with the fixed
            // 0.5 argument; an empty list lets every move through.
            foreach (RMObject obj in objects)
                if (obj.Collide(newPosition, 0.5f))
                    return false;
            return true;
        }

        /// <summary>
        /// Add a RMObject at the scene
        /// </summary>
        /// <param name="obj">Object to add</param>
        public void AddObject(RMObject obj)
        {
            // No duplicate check is made, so adding the same object twice makes Render draw it
            // twice.
            objects.Add(obj);
        }
        /// <summary>
        /// Add a RMLight at the scene
        /// </summary>
        /// <param name="light">Light to add</param>
        public void AddLight(RMLight light)
        {
            lights.Add(light);
        }
        /// <summary>
        /// Add a RMText2D at the scene
        /// </summary>
        /// <param name="_text2D">Text to add</param>
        public void AddText2D(RMText2D _text2D)
        {
            alText2Ds.Add(_text2D);
        }
        /// <summary>
        /// Add a RMSound3D at then scene
        /// </summary>
        /// <param name="sound">Sound to add</param>
        public void AddSound3D(RMSound3D sound)
        {
            sound3Ds.Add(sound);
        }
        /// <summary>
        /// Search a RMObject with it's name
        /// </summary>
        /// <param name="name">Name searched</param>
        /// <returns></returns>
        public RMObject GetObject(string name)
        {
            // Linear search with ordinal string equality; the first match in list order wins and
            // null means no match. GetLight, GetSound3D and GetText2D follow the same pattern.
            foreach (RMObject obj in objects)
                if (obj.Name == name)
                    return obj;
            return null;
        }
        /// <summary>
        /// Search a RMLight with it's name
        /// </summary>
        /// <param name="name">Name searched</param>
        /// <returns></returns>
        public RMLight GetLight(string name)
        {
            foreach (RMLight light in lights)
                if (light.Name == name)
                    return light;
            return null;
        }
        /// <summary>
        /// Search a RMSound3D with it's name
        /// </summary>
        /// <param name="name">Name searched</param>
        /// <returns></returns>
        public RMSound3D GetSound3D(string name)
        {
            foreach (RMSound3D sound in sound3Ds)
                if (sound.Name == name)
                    return sound;
            return null;
        }
        /// <summary>
        /// Search a RMText2D with it's name
        /// </summary>
        /// <param name="_sName">Name searched</param>
        /// <returns></returns>
        public RMText2D GetText2D(string _sName)
        {
            foreach (RMText2D text in alText2Ds)
                if (text.Name == _sName)
                    return text;
            return null;
        }

        /// <summary>
        /// Search a RMObject with it's name and delete it
        /// </summary>
        /// <param name="_sName">Name searched</param>
        /// <returns></returns>
        public RMObject DelObject(string _sName)
        {
            RMObject obj;
            // Only the first object with that name is removed and returned, without being
            // disposed; later duplicates stay, and null means nothing matched. DelLight and
            // DelText2D behave the same way.
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i].Name == _sName)
                {
                    obj = objects[i];
                    objects.RemoveAt(i);
                    return obj;
                }

            }
            return null;
        }

        /// <summary>
        /// Search a RMLight with it's name and delete it
        /// </summary>
        /// <param name="_sName">Name searched</param>
        /// <returns></returns>
        public RMLight DelLight(string _sName)
        {
            RMLight lig;
            for (int i = 0; i < lights.Count; i++)
            {
                if (lights[i].Name == _sName)
                {
                    lig = lights[i];
                    lights.RemoveAt(i);
                    return lig;
                }
            }
            return null;
        }

        /// <summary>
        /// Search a RMText2D with it's name and delete it
        /// </summary>
        /// <param name="_sName">Name searched</param>
        /// <returns></returns>
        public RMText2D DelText2D(string _sName)
        {
            RMText2D txt;
            for (int i = 0; i < alText2Ds.Count; i++)
            {
                if (alText2Ds[i].Name == _sName)
                {
                    txt = alText2Ds[i];
                    alText2Ds.RemoveAt(i);
                    return txt;
                }
            }
            return null;
        }

        /// <summary>
        /// Return the first RMObject intersected with a segment with the origine in the camera position and the top the x and y position in the window
        /// </summary>
        /// <param name="x">x position of the cursor</param>
        /// <param name="y">y position of the cursor</param>
        /// <returns></returns>
        public RMObject PickObject(int x, int y)
        {
            // Builds a world-space ray from the camera through pixel (x, y) and returns the
            // nearest object reported by RMObject.Intersect, or null when none is hit.
            Vector3 v, vDirProj;
            // The frame leaves the overlay's static view on the device: the ray starts from the camera.
            camera.Evaluate();
            // The projection matrix scales x by M11 and y by M22, so dividing by them maps a
            // screen position back to a direction in view space.
            Matrix matriceProjection = RM3DCore.D3DDevices[iD3DDeviceID].GetTransform(Microsoft.DirectX.Direct3D.TransformType.Projection);
            // Pixel to normalized device x in the range -1..1: with an 800-pixel back buffer, x =
            // 600 gives 1200/800 - 1 = 0.5, which is then divided by M11.
            vDirProj.X = ((float)(2 * x) / RM3DCore.D3DDevices[iD3DDeviceID].PresentationParameters.BackBufferWidth - 1.0f) / matriceProjection.M11;
            // Screen y grows downward while view-space y grows upward, hence the negation: y = 0
            // maps to +1 and y = height maps to -1.
            vDirProj.Y = -((float)(2 * y) / RM3DCore.D3DDevices[iD3DDeviceID].PresentationParameters.BackBufferHeight - 1.0f) / matriceProjection.M22;
            // Point on the plane one unit in front of the eye, so the ray points forward along
            // view-space z.
            vDirProj.Z = 1.0f;
            Matrix matriceVue = RM3DCore.D3DDevices[iD3DDeviceID].GetTransform(Microsoft.DirectX.Direct3D.TransformType.View);
            // The inverse of the view matrix maps view space back to world space; its upper 3x3
            // turns directions and its fourth row holds the camera's world position.
            matriceVue.Invert();
            // Row vector times the 3x3 rotation part of the inverse view, so only direction is
            // transformed and translation is left out.
            v.X = vDirProj.X * matriceVue.M11 + vDirProj.Y * matriceVue.M21 + vDirProj.Z * matriceVue.M31;
            v.Y = vDirProj.X * matriceVue.M12 + vDirProj.Y * matriceVue.M22 + vDirProj.Z * matriceVue.M32;
            v.Z = vDirProj.X * matriceVue.M13 + vDirProj.Y * matriceVue.M23 + vDirProj.Z * matriceVue.M33;
            // Unit length, so the distances reported by Intersect are in world units and can be
            // compared across objects.
            v.Normalize();

            Vector3 vA;
            // The ray starts at the camera's world position, taken from the translation row of the
            // inverted view.
            vA.X = matriceVue.M41;
            vA.Y = matriceVue.M42;
            vA.Z = matriceVue.M43;
            // Pushes the origin 0.01 along the ray so that it starts just in front of the eye.
            vA = vA + (v * 0.01f);
            RMObject nearObject = null;
            // Starts at float.MaxValue so the first hit always replaces it; a later hit must be
            // strictly nearer, so equal distances keep the earlier object.
            float fNeard = float.MaxValue;

            foreach (RMObject obj in objects)
            {
                
                float fd;
                // Objects are tested whether or not they are out-world, and a false return leaves
                // fd unused.
                if (obj.Intersect(vA, v, out fd))
                {
                    if (fd < fNeard)
                    {
                        fNeard = fd;
                        nearObject = obj;
                    }
                }
            }
            return nearObject;
        }

        /// <summary>
        /// Execute the rendering
        /// </summary>
        public bool Render()
        {
            try
            {

                // When fog is false nothing is sent here, so the device keeps whatever fog state
                // it had; the out-world pass below turns fog off.
                if (fog)
                {
                    RM3DCore.D3DDevices[iD3DDeviceID].RenderState.FogEnable = true;
                    RM3DCore.D3DDevices[iD3DDeviceID].RenderState.FogColor = fogcolor;
                    RM3DCore.D3DDevices[iD3DDeviceID].RenderState.FogVertexMode = fogvertexmode;
                    RM3DCore.D3DDevices[iD3DDeviceID].RenderState.FogStart = fogstart;
                    RM3DCore.D3DDevices[iD3DDeviceID].RenderState.FogEnd = fogend;
                }
                // Device light slot i mirrors lights[i]; in this first pass in-world lights are on
                // and out-world lights are off.
                for (int i = 0; i < lights.Count; i++)
                {
                    RM3DCore.D3DDevices[iD3DDeviceID].Lights[i].FromLight(lights[i].Light);
                    if (lights[i].OutWorld)
                        RM3DCore.D3DDevices[iD3DDeviceID].Lights[i].Enabled = false;
                    else
                        RM3DCore.D3DDevices[iD3DDeviceID].Lights[i].Enabled = true;
                }

                // The camera sets the view for the in-world pass, as a single view or through its
                // stereo evaluation.
                if (StereoVision == false)
                    camera.Evaluate();
                else
                    camera.EvaluateStereo();

                //Begin rendering
                RM3DCore.StartRender(ctrlRender);
                //Clear buffers
                RM3DCore.ClearFrame(ctrlRender, colorBack);
                //render all objects
                foreach (RMObject obj in objects)
                    //Is it in the world ?
                    if (obj.OutWorld == false)
                        obj.Render(camera);

                // Light states are inverted for the second pass, so only lights marked out-world
                // light the out-world objects.
                for (int i = 0; i < lights.Count; i++)
                {
                    RM3DCore.D3DDevices[iD3DDeviceID].Lights[i].FromLight(lights[i].Light);
                    if (lights[i].OutWorld)
                        RM3DCore.D3DDevices[iD3DDeviceID].Lights[i].Enabled = true;
                    else
                        RM3DCore.D3DDevices[iD3DDeviceID].Lights[i].Enabled = false;
                }
                // Fog is turned off so that out-world objects are not fogged.
                RM3DCore.D3DDevices[iD3DDeviceID].RenderState.FogEnable = false;
                // Out-world objects are drawn with the camera's static view instead of the moving
                // view used for the in-world pass.
                camera.EvaluateStatic();
                //render all objects
                foreach (RMObject obj in objects)
                    //Is it in the world ?
                    if (obj.OutWorld == true)
                        obj.Render(camera);
                // Texts are drawn after both passes, so they appear over all geometry.
                RenderText2D();
                // Flipped on every frame, stereo or not, so the next stereo frame evaluates the
                // other eye.
                camera.LeftEyeFrame = !camera.LeftEyeFrame;
                bool bRendu = RM3DCore.EndRender(ctrlRender);
                // When EndRender reports failure, the method returns at once and skips the
                // light-off loop below.
                if (!bRendu)
                    return bRendu;
                //Light off
                for (int i = 0; i < lights.Count; i++)
                    RM3DCore.D3DDevices[iD3DDeviceID].Lights[i].Enabled = false;
                // After a successful frame every device light slot used by the scene is switched
                // off; the next Render turns them on again.
                return bRendu;
            }
            catch
            {
                // Any exception thrown while rendering, from the device or from an object, is
                // swallowed and reported as false.
                return false;
            }
        }

        void RenderText2D()
        {
            // Each text draws with its own font at pixel position (X, Y); passing null as the
            // sprite draws it without a shared sprite batch.
            foreach (RMText2D text in alText2Ds)
                text.Font.DrawText(null, text.Text, text.X, text.Y, text.Color);
        }


        /// <summary>
        /// Save the scene on a file
        /// </summary>
        public void Save(string ficxml)
        {
            // These nodes come from the document that Load read; the root and camera nodes must
            // exist, or the attribute writes below fail on null.
            XmlNode node = xmlDoc.SelectSingleNode("/rm3d");
            XmlNode camnode = xmlDoc.SelectSingleNode("/rm3d/camera");

            // GetCreatedAttribute updates an existing attribute or adds it, so saving again
            // overwrites values instead of duplicating them.
            GetCreatedAttribute(node, "backgroundColor").Value = BackColor.ToKnownColor().ToString();

            // Camera position and rotation are written with the "." culture so that Load can parse
            // them back unchanged.
            GetCreatedAttribute(camnode, "x").Value = Camera.Position.X.ToString(ciNumberFormat);
            GetCreatedAttribute(camnode, "y").Value = Camera.Position.Y.ToString(ciNumberFormat);
            GetCreatedAttribute(camnode, "z").Value = Camera.Position.Z.ToString(ciNumberFormat);

            GetCreatedAttribute(camnode, "rx").Value = Camera.Rotation.X.ToString(ciNumberFormat);
            GetCreatedAttribute(camnode, "ry").Value = Camera.Rotation.Y.ToString(ciNumberFormat);
            GetCreatedAttribute(camnode, "rz").Value = Camera.Rotation.Z.ToString(ciNumberFormat);

            // Load treats any value other than "free" as target mode, so the two strings written
            // here round-trip the UseTarget flag.
            GetCreatedAttribute(camnode, "controlMode").Value = (Camera.UseTarget) ? "target" : "free";

            XmlNode scenenode = xmlDoc.SelectSingleNode("/rm3d/scene");
            // bool.ToString gives "True" or "False", which bool.Parse in Load accepts.
            GetCreatedAttribute(scenenode, "fog").Value = fog.ToString();
            GetCreatedAttribute(scenenode, "fogcolor").Value = this.fogcolor.ToKnownColor().ToString();
            // Fog mode is stored as its integer enum value and cast back in Load.
            GetCreatedAttribute(scenenode, "fogvertexmode").Value = ((int)fogvertexmode).ToString(ciNumberFormat);
            GetCreatedAttribute(scenenode, "fogstart").Value = fogstart.ToString(ciNumberFormat);
            GetCreatedAttribute(scenenode, "fogend").Value = fogend.ToString(ciNumberFormat);

            // Keeps the root's first two children and removes every later child. The index stays
            // at 2 because each removal shifts the rest down, and the loop ends when only two
            // remain. Object and light elements are then appended fresh, so the first two children
            // must be the ones to keep.
            for (int i = 2; i < node.ChildNodes.Count; )
            {
                node.RemoveChild(node.ChildNodes[i]);
            }

            // One object element is written per object, and its attribute names match those that
            // Load reads.
            foreach (RMObject obj in Objects)
            {
                // Each object element is built with its attributes, then appended to the root,
                // then given its waypoint and trame children.
                XmlNode objNode = xmlDoc.CreateElement("object");

                // Filename and texturefile are written as stored; on load, when the scene file
                // path has a directory, only the file name part of filename is joined to that
                // directory.
                XmlAttribute attFilename = xmlDoc.CreateAttribute("filename");
                attFilename.Value = obj.FileName; objNode.Attributes.Append(attFilename);

                attFilename = xmlDoc.CreateAttribute("texturefile");
                attFilename.Value = obj.TextureFile;
                objNode.Attributes.Append(attFilename);

                XmlAttribute attX = xmlDoc.CreateAttribute("x");
                attX.Value = obj.Position.X.ToString(ciNumberFormat);
                objNode.Attributes.Append(attX);

                XmlAttribute attY = xmlDoc.CreateAttribute("y");
                attY.Value = obj.Position.Y.ToString(ciNumberFormat);
                objNode.Attributes.Append(attY);

                XmlAttribute attZ = xmlDoc.CreateAttribute("z");
                attZ.Value = obj.Position.Z.ToString(ciNumberFormat);
                objNode.Attributes.Append(attZ);

                XmlAttribute attRX = xmlDoc.CreateAttribute("rx");
                attRX.Value = obj.Rotation.X.ToString(ciNumberFormat);
                objNode.Attributes.Append(attRX);

                XmlAttribute attRY = xmlDoc.CreateAttribute("ry");
                attRY.Value = obj.Rotation.Y.ToString(ciNumberFormat);
                objNode.Attributes.Append(attRY);

                XmlAttribute attRZ = xmlDoc.CreateAttribute("rz");
                attRZ.Value = obj.Rotation.Z.ToString(ciNumberFormat);
                objNode.Attributes.Append(attRZ);

                XmlAttribute attHX = xmlDoc.CreateAttribute("hx");
                attHX.Value = obj.Scaling.X.ToString(ciNumberFormat);
                objNode.Attributes.Append(attHX);

                XmlAttribute attHY = xmlDoc.CreateAttribute("hy");
                attHY.Value = obj.Scaling.Y.ToString(ciNumberFormat);
                objNode.Attributes.Append(attHY);

                XmlAttribute attHZ = xmlDoc.CreateAttribute("hz");
                attHZ.Value = obj.Scaling.Z.ToString(ciNumberFormat);
                objNode.Attributes.Append(attHZ);

                XmlAttribute attAS = xmlDoc.CreateAttribute("AnimSpeed");
                attAS.Value = obj.AnimSpeed.ToString(ciNumberFormat);
                objNode.Attributes.Append(attAS);

                // Load requires the name attribute on every object element and throws when it is
                // absent.
                XmlAttribute attName = xmlDoc.CreateAttribute("name"); attName.Value = obj.Name; objNode.Attributes.Append(attName);

                attName = xmlDoc.CreateAttribute("geoSphere");
                attName.Value = obj.IsGeoSphere.ToString();
                objNode.Attributes.Append(attName);

                attName = xmlDoc.CreateAttribute("zBuffer");
                attName.Value = obj.IsZBuffered.ToString();
                objNode.Attributes.Append(attName);

                attName = xmlDoc.CreateAttribute("noCollision");
                attName.Value = obj.NoCollision.ToString();
                objNode.Attributes.Append(attName);

                attName = xmlDoc.CreateAttribute("transparency");
                attName.Value = obj.Transparency.ToString(ciNumberFormat);
                objNode.Attributes.Append(attName);

                attName = xmlDoc.CreateAttribute("cull");
                attName.Value = obj.Culling.ToString();
                objNode.Attributes.Append(attName);

                attName = xmlDoc.CreateAttribute("normalize");
                attName.Value = obj.Normalize.ToString();
                objNode.Attributes.Append(attName);

                attName = xmlDoc.CreateAttribute("outworld");
                attName.Value = obj.OutWorld.ToString();
                objNode.Attributes.Append(attName);

                attName = xmlDoc.CreateAttribute("tx");
                attName.Value = obj.TextureAnimSpeedX.ToString(ciNumberFormat);
                objNode.Attributes.Append(attName);

                attName = xmlDoc.CreateAttribute("ty");
                attName.Value = obj.TextureAnimSpeedY.ToString(ciNumberFormat);
                objNode.Attributes.Append(attName);

                attName = xmlDoc.CreateAttribute("fill");
                attName.Value = ((int)obj.FillMode).ToString(ciNumberFormat);
                objNode.Attributes.Append(attName);

                attName = xmlDoc.CreateAttribute("animation");
                // True marks an RMAnime, so Load constructs the same subclass again; Load compares
                // against the exact string "True".
                attName.Value = (obj is RMAnime).ToString();
                objNode.Attributes.Append(attName);

                // Appended before its children are added, which gives the same tree since the
                // element is shared by reference.
                node.AppendChild(objNode);
                // Each waypoint becomes an anim child holding x, y and z; Load appends them to
                // WayPoints in document order.
                foreach (Vector3 way in obj.WayPoints)
                {
                    XmlNode waynode = xmlDoc.CreateElement("anim");

                    XmlAttribute attWay = xmlDoc.CreateAttribute("x");
                    attWay.Value = way.X.ToString(ciNumberFormat);
                    waynode.Attributes.Append(attWay);

                    attWay = xmlDoc.CreateAttribute("y");
                    attWay.Value = way.Y.ToString(ciNumberFormat);
                    waynode.Attributes.Append(attWay);

                    attWay = xmlDoc.CreateAttribute("z");
                    attWay.Value = way.Z.ToString(ciNumberFormat);
                    waynode.Attributes.Append(attWay);

                    objNode.AppendChild(waynode);
                }
                // The trames after the first are written as child "trame" elements, which Load
                // reads back after the object's own file.
                List<string> trameFiles = obj.TrameFiles;
                // Starts at 1 because entry 0 is the object's own file, already written as
                // filename.
                for (int t = 1; t < trameFiles.Count; t++)
                {
                    XmlNode tramenode = xmlDoc.CreateElement("trame");

                    XmlAttribute attFile = xmlDoc.CreateAttribute("file");
                    attFile.Value = trameFiles[t];
                    tramenode.Attributes.Append(attFile);

                    objNode.AppendChild(tramenode);
                }
            }

            // Writes one light element per light; colour is the diffuse ARGB as an integer and
            // type is the integer LightType value.
            foreach (RMLight light in Lights)
            {
                XmlNode lightNode = xmlDoc.CreateElement("light");

                XmlAttribute attColor = xmlDoc.CreateAttribute("color");
                // Only the diffuse colour is saved, so Load gives every light that colour as
                // diffuse and nothing else.
                attColor.Value = light.Light.Diffuse.ToArgb().ToString(ciNumberFormat);
                lightNode.Attributes.Append(attColor);

                XmlAttribute attType = xmlDoc.CreateAttribute("type");
                attType.Value = ((int)light.Light.Type).ToString(ciNumberFormat);
                lightNode.Attributes.Append(attType);

                attType = xmlDoc.CreateAttribute("outworld");
                attType.Value = light.OutWorld.ToString();
                lightNode.Attributes.Append(attType);

                XmlAttribute attX = xmlDoc.CreateAttribute("x");
                // Directional lights store their direction in x, y and z, and all other types
                // store their position there; Load reads them back by type.
                if (light.Light.Type == LightType.Directional)
                    attX.Value = light.Light.Direction.X.ToString(ciNumberFormat);
                else
                    attX.Value = light.Light.Position.X.ToString(ciNumberFormat);
                lightNode.Attributes.Append(attX);

                XmlAttribute attY = xmlDoc.CreateAttribute("y");
                if (light.Light.Type == LightType.Directional)
                    attY.Value = light.Light.Direction.Y.ToString(ciNumberFormat);
                else
                    attY.Value = light.Light.Position.Y.ToString(ciNumberFormat);
                lightNode.Attributes.Append(attY);

                XmlAttribute attZ = xmlDoc.CreateAttribute("z");
                if (light.Light.Type == LightType.Directional)
                    attZ.Value = light.Light.Direction.Z.ToString(ciNumberFormat);
                else
                    attZ.Value = light.Light.Position.Z.ToString(ciNumberFormat);
                lightNode.Attributes.Append(attZ);

                XmlAttribute attName = xmlDoc.CreateAttribute("name");
                attName.Value = light.Name;
                lightNode.Attributes.Append(attName);

                node.AppendChild(lightNode);
            }

            // An empty path falls back to config.xml in the current directory, the same default
            // Load uses.
            if (ficxml == "")
                ficxml = "config.xml";

            // Writes the whole document, including any nodes Load read that this method did not
            // touch.
            xmlDoc.Save(ficxml);

        }

        /// <summary>
        /// Load the scene from a file
        /// </summary>
        public void Load(string ficxml)
        {
            // Loads without progress reporting.
            Load(ficxml, null);
        }


        /// <summary>
        /// Load the scene from a file
        /// </summary>
        public void Load(string ficxml, ProgressionCallBack CallBackFct)
        {
            // An empty path means config.xml in the current directory.
            if (ficxml == "")
                ficxml = "config.xml";

            // With a bare file name, GetDirectoryName returns an empty string and sDir becomes
            // "\\", which the mesh loading below checks for to use stored filenames as they are.
            string sDir = System.IO.Path.GetDirectoryName(ficxml) + "\\";

            //Load config file
            xmlDoc.Load(ficxml);

            //Get root node
            XmlNode root = xmlDoc.SelectSingleNode("/rm3d");

            // The object count is used only for progress reports: the callback receives (0, count)
            // before any work, then (i, count) after each object.
            int iObjCount = root.SelectNodes("/rm3d/object").Count;
            int i = 0;
            //Progression CallBack
            if (CallBackFct != null)
                if (!CallBackFct(i, iObjCount))
                    return;

            //Background color
            BackColor = Color.FromName(GetNodeDefault(root, "backgroundColor", Color.White.Name));


            // Lets the window process pending messages during a long load.
            Application.DoEvents();


            //Get default scene
            XmlNode scenenode = xmlDoc.SelectSingleNode("/rm3d/scene");

            // Missing scene attributes fall back to these defaults, which match the field initial
            // values; a present but malformed value throws from Parse.
            fog = bool.Parse(GetNodeDefault(scenenode, "fog", "True"));
            fogcolor = Color.FromName(GetNodeDefault(scenenode, "fogcolor", Color.Blue.Name));
            // Default 3 is the Linear fog mode, matching the field's initial value.
            fogvertexmode = (FogMode)int.Parse(GetNodeDefault(scenenode, "fogvertexmode", "3"), ciNumberFormat);
            fogstart = float.Parse(GetNodeDefault(scenenode, "fogstart", "10.0"), ciNumberFormat);
            fogend = float.Parse(GetNodeDefault(scenenode, "fogend", "95.0"), ciNumberFormat);

            //Get lights
            foreach (XmlNode n in root.SelectNodes("/rm3d/light"))
            {
                // Lights are added to the existing list without clearing it first, so loading
                // twice keeps the earlier lights.
                RMLight l = new RMLight();
                l.Name = GetNodeDefault(n, "name", "");
                // Type defaults to 1, the point light value in LightType.
                l.Light.Type = (LightType)int.Parse(GetNodeDefault(n, "type", "1"), ciNumberFormat);
                // Colour is an ARGB integer parsed with the scene culture; when missing, it falls
                // back to opaque white.
                l.Light.Diffuse = Color.FromArgb(int.Parse(GetNodeDefault(n, "color", Color.White.ToArgb().ToString()), ciNumberFormat));
                float x, y, z;
                x = float.Parse(GetNodeDefault(n, "x", "0"), ciNumberFormat);
                y = float.Parse(GetNodeDefault(n, "y", "0"), ciNumberFormat);
                z = float.Parse(GetNodeDefault(n, "z", "0"), ciNumberFormat);
                l.OutWorld = bool.Parse(GetNodeDefault(n, "outworld", "False"));
                // Directional lights get x, y and z as a direction and point lights as a position;
                // any other type leaves both untouched.
                switch (l.Light.Type)
                {
                    case LightType.Directional:
                        l.Light.XDirection = x;
                        l.Light.YDirection = y;
                        l.Light.ZDirection = z;
                        break;
                    case LightType.Point:
                        l.Light.XPosition = x;
                        l.Light.YPosition = y;
                        l.Light.ZPosition = z;
                        // Constant attenuation of 1 with no distance terms keeps a point light at
                        // full strength at any distance.
                        l.Light.Attenuation0 = 1.0f;
                        // The square root of float.MaxValue is the largest range Direct3D accepts
                        // for a light, so the light reaches the whole scene.
                        l.Light.Range = (float)Math.Sqrt(float.MaxValue);
                        break;
                }
                AddLight(l);

            }

            //get default camera
            XmlNode camnode = xmlDoc.SelectSingleNode("/rm3d/camera");
            // Writes straight into the camera's Position and Rotation members; missing attributes
            // give 0.
            Camera.Position.X = float.Parse(GetNodeDefault(camnode, "x", "0"), ciNumberFormat);
            Camera.Position.Y = float.Parse(GetNodeDefault(camnode, "y", "0"), ciNumberFormat);
            Camera.Position.Z = float.Parse(GetNodeDefault(camnode, "z", "0"), ciNumberFormat);

            Camera.Rotation.X = float.Parse(GetNodeDefault(camnode, "rx", "0"), ciNumberFormat);
            Camera.Rotation.Y = float.Parse(GetNodeDefault(camnode, "ry", "0"), ciNumberFormat);
            Camera.Rotation.Z = float.Parse(GetNodeDefault(camnode, "rz", "0"), ciNumberFormat);

            // Any value other than "free", including "target", turns on target mode.
            Camera.UseTarget = (GetNodeDefault(camnode, "controlMode", "free")!="free");


            // Objects are appended to the existing list, and the callback can stop the loop after
            // any object, leaving the objects loaded so far in place.
            foreach (XmlNode node in root.SelectNodes("/rm3d/object"))
            {
                // Both a missing texturefile attribute and an empty one become null, so
                // CreateFromX receives null when there is no texture.
                string texturefile = null;
                if (node.Attributes["texturefile"] != null)
                {
                    texturefile = node.Attributes["texturefile"].Value;
                    if (texturefile == "")
                        texturefile = null;
                }

                RMObject obj;
                // Exact comparison with "True", the string Save writes; any other value or a
                // missing attribute gives a plain RMObject.
                if (GetNodeDefault(node, "animation", "False") == "True")
                {
                    obj = new RMAnime(node.Attributes["name"].Value);
                }
                else
                {
                    obj = new RMObject(node.Attributes["name"].Value);
                }


                //Initialize the object position
                obj.Position.X = float.Parse(GetNodeDefault(node, "x", "0"), ciNumberFormat);
                // Position, rotation and scale are assigned before the mesh is loaded; missing
                // scale axes default to 1.0.
                obj.Position.Y = float.Parse(GetNodeDefault(node, "y", "0"), ciNumberFormat);
                obj.Position.Z = float.Parse(GetNodeDefault(node, "z", "0"), ciNumberFormat);

                //Initialize the object rotation
                obj.Rotation.X = float.Parse(GetNodeDefault(node, "rx", "0"), ciNumberFormat);
                obj.Rotation.Y = float.Parse(GetNodeDefault(node, "ry", "0"), ciNumberFormat);
                obj.Rotation.Z = float.Parse(GetNodeDefault(node, "rz", "0"), ciNumberFormat);

                //Initialize the object scale
                obj.Scaling.X = float.Parse(GetNodeDefault(node, "hx", "1.0"), ciNumberFormat);
                obj.Scaling.Y = float.Parse(GetNodeDefault(node, "hy", "1.0"), ciNumberFormat);
                obj.Scaling.Z = float.Parse(GetNodeDefault(node, "hz", "1.0"), ciNumberFormat);

                //Initailize the animation speed
                obj.AnimSpeed = float.Parse(GetNodeDefault(node, "AnimSpeed", "16.6667"), ciNumberFormat);

                //Load the xFile geometry
                if (sDir != "\\")
                {
                    
                    // Only the file name part of the stored path is kept and joined to the scene
                    // file's directory: with the scene at C:\scenes\a.xml and filename
                    // models\box.x, the path becomes C:\scenes\box.x.
                    obj.CreateFromX(iD3DDeviceID,sDir + Path.GetFileName(GetNodeDefault(node, "filename")), texturefile);
                }
                else
                {
                    // With no directory in the scene path, the stored filename is used as written,
                    // relative to the current directory.
                    obj.CreateFromX(iD3DDeviceID, GetNodeDefault(node, "filename"), texturefile);
                }
                // These flags are set after CreateFromX; missing attributes default to no
                // geosphere, z-buffered, collisions on, opaque, culled, not normalized and
                // in-world.
                obj.IsGeoSphere = bool.Parse(GetNodeDefault(node, "geoSphere", "False"));
                obj.IsZBuffered = bool.Parse(GetNodeDefault(node, "zBuffer", "True"));
                obj.NoCollision = bool.Parse(GetNodeDefault(node, "noCollision", "False"));
                obj.Transparency = float.Parse(GetNodeDefault(node, "transparency", "1.0"), ciNumberFormat);
                obj.Culling = bool.Parse(GetNodeDefault(node, "cull", "True"));
                obj.Normalize = bool.Parse(GetNodeDefault(node, "normalize", "False"));
                obj.OutWorld = bool.Parse(GetNodeDefault(node, "outworld", "False"));
                // Read from the attribute named "symplify", defaulting to 0.
                obj.simplify = int.Parse(GetNodeDefault(node, "symplify", "0"), ciNumberFormat);
                obj.TextureAnimSpeedX = float.Parse(GetNodeDefault(node, "tx", "0"), ciNumberFormat);
                obj.TextureAnimSpeedY = float.Parse(GetNodeDefault(node, "ty", "0"), ciNumberFormat);
                // Default 3 is the solid fill mode in FillMode.
                obj.FillMode = (FillMode)(int.Parse(GetNodeDefault(node, "fill", "3"), ciNumberFormat));

                // The object is added before its children are read, so its waypoints and trames
                // are attached to an object that is already in the list.
                AddObject(obj);

                // Children are read in document order: anim children append waypoints and trame
                // children call CreateFromX again for each extra file, with the same texture.
                foreach (XmlNode subnode in node.ChildNodes)
                {
                    if (subnode.LocalName == "anim")
                    {
                        Vector3 way = new Vector3();
                        way.X = float.Parse(GetNodeDefault(subnode, "x", "0"), ciNumberFormat);
                        way.Y = float.Parse(GetNodeDefault(subnode, "y", "0"), ciNumberFormat);
                        way.Z = float.Parse(GetNodeDefault(subnode, "z", "0"), ciNumberFormat);

                        obj.WayPoints.Add(way);
                    }
                    // Trame files follow the same directory rule as the main filename.
                    if (subnode.LocalName == "trame")
                    {
                        if (sDir != "\\")
                        {
                            obj.CreateFromX(iD3DDeviceID,sDir + Path.GetFileName(GetNodeDefault(subnode, "file")), texturefile);
                        }
                        else
                        {
                            obj.CreateFromX(iD3DDeviceID,GetNodeDefault(subnode, "file"), texturefile);
                        }
                        
                    }
                }
                // Counted after the object is fully loaded, so the last report is (count, count).
                i++;
                //Progression CallBack
                if (CallBackFct != null)
                    if (!CallBackFct(i, iObjCount))
                        return;
            }

        }

        /// <summary>
        /// Return a value for a Node or return the default value
        /// </summary>
        /// <param name="Node">Node</param>
        /// <param name="Attibute">Attribute name</param>
        /// <returns></returns>
        public string GetNodeDefault(XmlNode Node, string Attibute)
        {
            // Shortcut that uses an empty string as the default.
            return GetNodeDefault(Node, Attibute, "");
        }

        /// <summary>
        /// Return a value for an attribute or return the attribute default value
        /// </summary>
        /// <param name="Node">Node</param>
        /// <param name="Attibute">Attribute name</param>
        /// <param name="ValDefault">Default value</param>
        /// <returns></returns>
        public string GetNodeDefault(XmlNode Node, string Attibute, string ValDefault)
        {
            // A null node, for instance a missing camera or scene element, gives the default, so a
            // file without these elements still loads.
            if (Node == null)
                return ValDefault;
            // Only a missing attribute gives the default; a present but empty attribute returns
            // "", which a later Parse rejects.
            if (Node.Attributes[Attibute] == null)
                return ValDefault;
            return Node.Attributes[Attibute].Value;
        }

        /// <summary>
        /// Returns the named attribute of the node, creating and appending an empty one first if it
        /// does not exist; the node must not be null.
        /// </summary>
        XmlAttribute GetCreatedAttribute(XmlNode node, string attribute)
        {
            if (node.Attributes[attribute] == null)
            {
                // Created through xmlDoc so the attribute belongs to the same document as the node
                // it is appended to.
                XmlAttribute fogAttr = xmlDoc.CreateAttribute(attribute);
                node.Attributes.Append(fogAttr);
            }
            return node.Attributes[attribute];
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Dispose the scene (delete from memory)
        /// </summary>
        public void Dispose()
        {
            // The camera, objects, texts and sounds are disposed first, and null entries are
            // skipped.
            if (camera != null)
                camera.Dispose();
            foreach (RMObject obj in objects)
                if (obj != null)
                    obj.Dispose();
            foreach (RMText2D text in alText2Ds)
                if (text != null)
                    text.Dispose();
            foreach (RMSound3D sound in sound3Ds)
                if (sound != null)
                    sound.Dispose();
            // Lights are only removed from the list, without a Dispose call; all lists end up
            // empty, so a second Dispose only disposes the camera again.
            lights.Clear();
            objects.Clear();
            alText2Ds.Clear();
            sound3Ds.Clear();
        }

        #endregion
    }

}
