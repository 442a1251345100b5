/*
 * Exposes Bubble3Dgenerique as an IExercice. The constructor only forwards its three arguments,
 * and Jouer supplies fixed values.
 */
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;



using BioRescue.Structure;

namespace BioRescue.Jeux
{
	public class Bubble3Dhaut : Bubble3Dgenerique,IExercice
    {
		public Bubble3Dhaut(Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory) : base(_fFormRender, _sFicParamXml, _sD3Ddirectory)
		{
		}
		
		public int Jouer(DescripteurDeJeu ddj_Parametres)
		{
			// Uses 1 with false, while BubbleSimpleHaut passes the same 1 but with true.
			return Jouer(ddj_Parametres,1,false);
		}
	}
}
