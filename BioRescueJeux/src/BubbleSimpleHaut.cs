/*
 * Configures Bubble3Dgenerique as an IExercice that differs from Bubble3Dhaut only in the boolean
 * passed to Jouer.
 */
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;



using BioRescue.Structure;

namespace BioRescue.Jeux
{
	public class BubbleSimpleHaut : Bubble3Dgenerique,IExercice
    {
		public BubbleSimpleHaut(Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory) : base(_fFormRender, _sFicParamXml, _sD3Ddirectory)
		{
		}
		
		public int Jouer(DescripteurDeJeu ddj_Parametres)
		{
			// Of these four variants, this is the only call that passes true as the boolean
			// argument.
			return Jouer(ddj_Parametres,1,true);
		}
	}
}
