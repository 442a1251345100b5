using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;


using BioRescue.Structure;

namespace BioRescue.Jeux
{
    /// <summary>
    /// Classe gérant le jeu "dédale simple"
    /// </summary>
    public class DedaleSimple : DedaleGenerique, IExercice 
    {
        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        /// <param name="_fFormRender"> fenêtre du jeu</param>
        /// <param name="_sFicParamXml">fichier de paramètres</param>
        /// <param name="_sD3Ddirectory">direction 3D</param>
		public DedaleSimple(Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory) : base(_fFormRender, _sFicParamXml, _sD3Ddirectory)
		{
		}


        /// <summary>
        /// Méthiode de jeu du dédale simple 
        /// </summary>
        /// <param name="ddj_Parametres">Descripteur de jeu</param>
        /// <returns>Entier contenant le résultat du jeu</returns>
		public int Jouer(DescripteurDeJeu ddj_Parametres)
		{
			// Delegates to the shared maze engine in mode 1; the base class owns the game loop and
			// the score, so this class adds only the mode choice. Changing the number selects a
			// different maze variant, so it must match a mode the base Jouer accepts.
			return Jouer(ddj_Parametres,1);
		}
    }
}
