using System.Windows.Forms;
using BioRescue.Structure;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace BioRescue.Jeux
{
    public class Bubble3D : Bubble3Dgenerique, IExercice
    {
        public Bubble3D(Form _fFormRender, string _sFicParamXml,string _sD3Ddirectory)
            : base(_fFormRender, _sFicParamXml, _sD3Ddirectory)
        {
        }
        /// <summary>
        /// Gere la boucle du jeu avec une repere FPS_Transf
        /// </summary>
        /// <param name="ddj_Parametres"></param>
        /// <returns></returns>
        public new int Jouer(DescripteurDeJeu ddj_Parametres)
        {
            // Runs the shared loop in the FPS_TRANSF reference mode with the side option off.
            return base.Jouer(ddj_Parametres, (int)ModeRepereParRapportAuPlan.FPS_TRANSF, false);
        }

    }
}
