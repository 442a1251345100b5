/*
 * Draws a string as an extruded 3D mesh built by Mesh.TextFromFont on the Direct3D device at this
 * object's index in RM3DCore.D3DDevices. Setting Font, Text, Deviation or Extrusion rebuilds the
 * mesh, while Color only updates the single material, so colour changes are cheap.
 */
using System.Drawing;
using System.Drawing.Text;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Font = System.Drawing.Font;

namespace RM3DEngine
{
    public class RMText3D : RMObject
    {
          #region Attributes
        Font font;
        string sText;
        Color color;
        float fDeviation;
        float fExtrusion;
        #endregion

        #region Properties
        public Font Font
       {
           get { return font; }
           set
           {
               font = value;
               newMesh();
           }
       }

        public string Text
       {
           get { return sText; }
           set
           {
               sText = value;
               newMesh();
           }
       }

       public Color Color
       {
           get { return color; }
           set
           {
               color = value;
               // Diffuse and ambient are kept equal so lit and ambient-lit faces show the same
               // colour.
               innerMaterials[0].Diffuse = innerMaterials[0].Ambient = color;
           }
       }
       
       public float Deviation
       {
           get { return fDeviation; }
           set
           {
               fDeviation = value;
               newMesh();
           }
       }

       public float Extrusion
       {
           get { return fExtrusion;  }
           set 
           { 
               fExtrusion = value;
               newMesh();
           } 
       }
    
        #endregion

        #region Public Methods
        /// <summary>
        /// Uses device index 0, the first registered control.
        /// </summary>
        public RMText3D(string _sName, string _sText, Color _color, Font _font, float _fDeviation, float _fExtrusion) : this(0, _sName, _sText, _color, _font, _fDeviation, _fExtrusion) { }
       
        public RMText3D(int _iD3DDeviceID, string _sName, string _sText, Color _color, Font _font, float _fDeviation, float _fExtrusion) : base(_iD3DDeviceID, _sName) 
        {
            sText         = _sText;
            color         = _color;
            fDeviation    = _fDeviation;
            fExtrusion    = _fExtrusion;
            font          = _font;

            // Creates one material whose diffuse and ambient are both set to the colour; the Color
            // setter later changes this entry in place.
            innerMaterials = new Material[1];
            innerMaterials[0] = new Material();
            innerMaterials[0].Diffuse = innerMaterials[0].Ambient = color;

            newMesh();
        }
        #endregion

      /// <summary>
      /// Disposes the previous mesh before building a new one. Deviation is how far curves may
      /// stray from the font outlines, so smaller values give more triangles. Extrusion is the
      /// depth of the text along negative z. The device at iD3DDeviceID must already exist.
      /// </summary>
      void newMesh()
        {
            if (mesh != null && !mesh.Disposed)
               mesh.Dispose();
   
            mesh = Mesh.TextFromFont(RM3DCore.D3DDevices[iD3DDeviceID], font, sText, fDeviation, fExtrusion);
        }
        
    }
}
