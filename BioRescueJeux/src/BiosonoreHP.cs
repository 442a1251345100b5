using System.Windows.Forms;
using BioRescue.Structure;

namespace BioRescue.Jeux
{
	/// <summary>
	/// Biosonore joué sur les haut-parleurs.
	/// </summary>
	public class BiosonoreHP : Biosonore, IExercice
	{
		public BiosonoreHP(Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory)
            : base (_fFormRender, _sFicParamXml, _sD3Ddirectory)
		{
		}
		/// <summary>
		/// Variant 1 of the Biosonore exercise.
		/// </summary>
		public int Jouer(DescripteurDeJeu ddj_Parametres)
		{
			return base.Jouer(ddj_Parametres, 1);
		}
	}
}
