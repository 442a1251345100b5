using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;



using BioRescue.Structure;

namespace BioRescue.Jeux
{
    /// <summary>
    /// class gérant du jeu "Biosonore sans indicateur au sol" 
    /// </summary>
    public class BiosonoreAucun : Biosonore , IExercice
    {
        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        /// <param name="_fFormRender"> fenêtre du jeu</param>
        /// <param name="_sFicParamXml">fichier de paramètres</param>
        /// <param name="_sD3Ddirectory">direction 3D</param>
		public BiosonoreAucun(Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory) : base(_fFormRender, _sFicParamXml, _sD3Ddirectory)
		{
        }

       
        /// <summary>
        /// Méthiode de jeu Biosonore sans indicateur au sol
        /// </summary>
        /// <param name="ddj_Parametres">Descripteur de jeu</param>
        /// <returns>Entier contenant le résultat du jeu</returns>
		public int Jouer(DescripteurDeJeu ddj_Parametres)
		{
			// Mode 3 is passed to the shared Biosonore engine; the number is the only difference
			// between this game and the other sound-guided variants. The base class runs the game
			// and returns the score unchanged, so any other value changes which variant is played.
			return Jouer(ddj_Parametres, 3);
        }
    }
}
