/*
 * Holds one line of 2D text, with its pixel position and colour, and a Direct3D font that is built
 * once on the device at the given index of RM3DCore.D3DDevices. Text, X, Y and Color can change
 * later, but the font stays as it was built.
 */
using System;
using System.Drawing;

using Microsoft.DirectX.Direct3D;

namespace RM3DEngine
{
    /// <summary>
    /// 2D text drawn over the scene at (X, Y) pixels of the back buffer
    /// </summary>
    public class RMText2D : IDisposable
    {
        string sName;
        Microsoft.DirectX.Direct3D.Font font;

        public string Text;
        public int X;
        public int Y;
        public Color Color;

        public RMText2D(int _iD3DDeviceID, string _sName, string _sText, int _iX, int _iY, Color _color, int _iHeight, FontWeight _weight, string _sFaceName)
        {
            sName = _sName;
            Text = _sText;
            X = _iX;
            Y = _iY;
            Color = _color;
            // Only two styles come out of this: Bold (700) or above, such as Heavy, gives bold,
            // and Medium (500) or below gives regular.
            FontStyle style = (_weight >= FontWeight.Bold) ? FontStyle.Bold : FontStyle.Regular;
            font = new Microsoft.DirectX.Direct3D.Font(RM3DCore.D3DDevices[_iD3DDeviceID], new System.Drawing.Font(_sFaceName, _iHeight, style, GraphicsUnit.Pixel));
        }

        public string Name { get { return sName; } }
        public Microsoft.DirectX.Direct3D.Font Font { get { return font; } }

        public void Dispose()
        {
            font.Dispose();
        }
    }
}
