using System.Windows.Forms;
using BioRescue.Structure;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace BioRescue.Jeux
{
    public class BubbleSimpleGauche : Bubble3Dgenerique, IExercice
    {
        /// <summary>
        /// Takes the same render form, XML parameter file and Direct3D directory as the shared
        /// base; it only changes how the loop is run.
        /// </summary>
        public BubbleSimpleGauche(Form _fFormRender, string _sFicParamXml,string _sD3Ddirectory)
            : base(_fFormRender, _sFicParamXml, _sD3Ddirectory)
        {
        }
        /// <summary>
        /// Gere la boucle du jeu avec un repere texte_bleu
        /// </summary>
        /// <param name="ddj_Parametres"></param>
        /// <returns></returns>
        public int Jouer(DescripteurDeJeu ddj_Parametres)
        {
            // The true side flag is what separates this variant from Bubble3D, which passes false.
            return base.Jouer(ddj_Parametres, (int)ModeRepereParRapportAuPlan.TEXTE_BLEU, true);
        }

    }
}
