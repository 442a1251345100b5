/*
 * Defines an exercise that runs the shared Bubble3Dgenerique game under its own exercise type.
 */
using System.Windows.Forms ;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D ;


using RMMathFunction;
using RMTools ;

using BioRescue.Structure ;
using BioRescue.Environnement;

namespace BioRescue.Jeux
{
	public class Bubble3Ddroite : Bubble3Dgenerique, IExercice
	{
		public Bubble3Ddroite( System.Windows.Forms.Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory )
				: base ( _fFormRender, _sFicParamXml, _sD3Ddirectory )
		{
		}



		public int Jouer( DescripteurDeJeu ddj_Parametres)
		{
			// Passes the Bubble3Ddroite exercise type and false as the third argument, returning
			// the base routine's integer result unchanged.
			return base.Jouer( ddj_Parametres, (int)TypeExercice.Bubble3Ddroite, false ) ;
		
		}
	}
}
