using System;
using System.Windows.Forms;

namespace BioRescue.Jeux
{
	/// <summary>
	/// Poursuite in its simple form.
	/// </summary>
	public class PoursuiteSimple : PoursuiteGenerique, IExercice, IDisposable
	{
		public PoursuiteSimple( Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory) : base( _fFormRender, _sFicParamXml, _sD3Ddirectory)
		{}
		/// <summary>
		/// Joue l'exercice passé en paramètres, en mode simple
		/// </summary>
		public int Jouer( BioRescue.Structure.DescripteurDeJeu ddj_Parametres)
		{
			return Jouer( ddj_Parametres, true);
		}
	}
}
