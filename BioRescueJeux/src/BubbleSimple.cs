using System;
using System.Windows.Forms;


using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;



namespace BioRescue.Jeux
{
	/// <summary>
	/// Re-listing IExercice makes interface calls use this class's Jouer rather than the base one.
	/// A call through a Bubble3Dgenerique reference still reaches the base method, because Jouer is
	/// hidden with new, not overridden.
	/// </summary>
	public class BubbleSimple : Bubble3Dgenerique, IExercice, IDisposable
	{
		public BubbleSimple( Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory)
			: base( _fFormRender, _sFicParamXml, _sD3Ddirectory)
		{}

		/// <summary>
		/// Joue l'exercice passé en paramètres
		/// </summary>
		/// <param name="ddj_Parametres">Descripeur de jeu</param>
		/// <returns>Renvoyer un code d'erreur</returns>
		public int Jouer( BioRescue.Structure.DescripteurDeJeu ddj_Parametres)
		{
			// This differs from BubbleSimpleBas only in the second argument, 0 here. The settings
			// are fixed and are not read from the descriptor.
			return Jouer( ddj_Parametres, 0, true);
		}

	}





	/// <summary>
	/// This is identical to BubbleSimple except for the fixed value passed to the shared Jouer.
	/// </summary>
	public class BubbleSimpleBas : Bubble3Dgenerique, IExercice, IDisposable
	{
		public BubbleSimpleBas( Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory)
			: base( _fFormRender, _sFicParamXml, _sD3Ddirectory)
		{}

		/// <summary>
		/// Joue l'exercice passé en paramètres
		/// </summary>
		/// <param name="ddj_Parametres">Descripeur de jeu</param>
		/// <returns>Renvoyer un code d'erreur</returns>
		public int Jouer( BioRescue.Structure.DescripteurDeJeu ddj_Parametres)
		{
			// The value 3 is the only difference from BubbleSimple. The remaining arguments must
			// stay in step with it.
			return Jouer( ddj_Parametres, 3, true);
		}

	}
}
