/*
 * Runs one fixed variant of the Bubble3Dgenerique exercise, passing a preset pair of extra
 * arguments to the inherited Jouer.
 */
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;



using BioRescue.Structure;

namespace BioRescue.Jeux
{
	public class Bubble3Dbas : Bubble3Dgenerique,IExercice
    {
		public Bubble3Dbas(Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory) : base(_fFormRender, _sFicParamXml, _sD3Ddirectory)
		{
		}
		
		public int Jouer(DescripteurDeJeu ddj_Parametres)
		{
			// Passes 3 and false, and the sibling Bubble classes differ only in these two values.
			return Jouer(ddj_Parametres,3,false);
		}
	}
}
