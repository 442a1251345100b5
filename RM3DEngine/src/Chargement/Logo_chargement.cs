using System;
using System.Windows.Forms;

using RM3DEngine;

namespace RM3D.Chargement
{
    /// <summary>
    /// Loading screen: its own scene (Config.xml), whose object "progbar" grows with the progress
    /// of the scene being loaded.
    /// </summary>
    public class Logo_chargement : IDisposable
    {
        RMScene scene;

        public Logo_chargement(int _iD3DDeviceID, string _sConfigXml)
        {
            scene = new RMScene(_iD3DDeviceID);
            scene.Load(_sConfigXml);
        }

        /// <summary>
        /// Progress callback of RMScene.Load: object i of nb is loaded
        /// </summary>
        public bool Chargement(int i, int nb)
        {
            RMObject bar = scene.GetObject("progbar");
            if (bar != null && nb > 0)
                bar.Scaling.X = (float)i / nb;
            Application.DoEvents();
            scene.Render();
            return true;
        }

        public void Dispose()
        {
            scene.Dispose();
        }
    }
}
