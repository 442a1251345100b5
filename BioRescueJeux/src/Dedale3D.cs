/*
 * Exposes the shared DedaleGenerique exercise as IExercice: the constructor forwards the form,
 * parameter file and directory, and Jouer calls the base Jouer with 0 and returns its result.
 */
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using RM3DEngine;
using BioRescue.Structure;

namespace BioRescue.Jeux
{
	/// <summary>
	/// Description résumée de Dedale3D.
	/// </summary>
	public class Dedale3D : DedaleGenerique, IExercice
	{
		public Dedale3D(Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory)
            : base(_fFormRender, _sFicParamXml, _sD3Ddirectory)
		{
		}

		public int Jouer(DescripteurDeJeu ddj_Parametres)
		{
			return base.Jouer(ddj_Parametres, 0);
		}
	}
}
