using System;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
namespace BioRescue.Jeux
{
	/// <summary>
	/// Re-listing IExercice routes interface calls to the Jouer hidden with new below. A
	/// PoursuiteGenerique reference still calls the base version.
	/// </summary>
	public class Poursuite : PoursuiteGenerique, IExercice, IDisposable
	{
		public Poursuite( Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory) : base( _fFormRender, _sFicParamXml, _sD3Ddirectory)
		{}

		/// <summary>
		/// Joue l'exercice passé en paramètres
		/// </summary>
		/// <param name="ddj_Parametres">Descripeur de jeu</param>
		/// <returns>Renvoyer un code d'erreur</returns>
		public int Jouer( BioRescue.Structure.DescripteurDeJeu ddj_Parametres)
		{
			// The flag is always false for this exercise. Callers cannot change it through the
			// descriptor.
			return Jouer( ddj_Parametres, false);
		}

	}
}
