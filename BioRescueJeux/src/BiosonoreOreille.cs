/*
 * Same forwarding as Biosonore2, except that Jouer passes 2 as the second argument to the base
 * Jouer and returns its result unchanged.
 */
using System.Windows.Forms;
using BioRescue.Structure;

namespace BioRescue.Jeux
{
	/// <summary>
	/// Description résumée de Biosonore.
	/// </summary>
	public class BiosonoreOreille : Biosonore, IExercice
	{
		public BiosonoreOreille(Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory)
            : base (_fFormRender, _sFicParamXml, _sD3Ddirectory)
		{
		}

		public int Jouer(DescripteurDeJeu ddj_Parametres)
		{
			return base.Jouer(ddj_Parametres, 2);
		}
	}
}
