/*
 * Same DedaleGenerique forwarding as Dedale3D, except that Jouer passes 2 to the base Jouer; the
 * constructor hands its form, parameter file and directory straight to the base.
 */
using BioRescue.Structure;
using System.Windows.Forms;

namespace BioRescue.Jeux
{
    /// <summary>
	/// Description résumée de DedaleSimpleMain.
	/// </summary>
    public class DedaleSimpleMain : DedaleGenerique, IExercice
    {

        public DedaleSimpleMain(Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory) : base(_fFormRender, _sFicParamXml, _sD3Ddirectory)
        {
        }

        public int Jouer(DescripteurDeJeu ddj_Parametres)
        {
            return base.Jouer(ddj_Parametres, 2);
        }
    }
}
