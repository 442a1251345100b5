/*
 * Serves as the fixed 800x600 borderless window that exercises and pauses draw into. Jouer maps an
 * exercise number to an IExercice class and builds it with this form, a parameter file under the
 * user directory and the 3D data directory. It then runs the exercise with the game descriptor and
 * returns its score. Interlude runs a timed pause screen on the same form. Both methods block,
 * build a fresh object for each call and dispose it before returning.
 */
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using BioRescue.Structure;

namespace BioRescue.Jeux
{
	/// <summary>
	/// Description résumée de CJeux.
	/// </summary>
	public class CJeux : System.Windows.Forms.Form
	{
		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent pins both MinimumSize and MaximumSize to 800x600, so the form keeps
		/// that size even though WindowState is Maximized.
		/// </summary>
		public CJeux()
		{
			//
			// Requis pour la prise en charge du concepteur Windows Forms
			//
			InitializeComponent();
		}

		/// <summary>
		/// Effectue une fois l'activité de l'exercice demandé
		/// </summary>
		public int Jouer(int _iJeu, DescripteurDeJeu _DescJ)
		{
			int iscore = 0;
			// Typed as the interface so the one-argument Jouer declared on the concrete class
			// runs. For example, Biosonore2 forwards to the shared Biosonore Jouer with variant 0.
			IExercice exercice;

			// Maps exercise numbers to classes. Numbers 23 and 24, and any unknown number, fall
			// back to Ski_descent. Several exercises share one parameter file: the bubble ones
			// read PBulle3D.xml, 10 to 13 read PBiosonore.xml and 6 and 19 read PPoursuivant.xml.
			switch (_iJeu)
			{
				// Cases 1 to 4 and 14 to 17 are directional bubble classes, and 5 and 18 are the
				// general ones. All of them read the same bubble parameter file.
				case 1:
					exercice = new Bubble3Dhaut(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBulle3D.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 2:
					exercice = new Bubble3Ddroite(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBulle3D.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 3:
					exercice = new Bubble3Dbas(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBulle3D.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 4:
					exercice = new Bubble3Dgauche(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBulle3D.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 5:
					exercice = new Bubble3D(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBulle3D.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 6:
					exercice = new Poursuite(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PPoursuivant.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 7:
					exercice = new Poursuivi(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PPoursuivi.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 8:
					exercice = new Globe(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PGlobe.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 9:
					exercice = new Lettres(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PLettre.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				// Cases 10 to 13 build different Biosonore classes. Biosonore2 selects its variant
				// by passing 0 to the base Jouer.
				case 10:
					exercice = new Biosonore2(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBiosonore.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 11:
					exercice = new BiosonoreHP(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBiosonore.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 12:
					exercice = new BiosonoreOreille(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBiosonore.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 13:
					exercice = new BiosonoreAucun(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBiosonore.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 14:
					exercice = new BubbleSimpleHaut(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBulle3D.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 15:
					exercice = new BubbleSimpleDroite(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBulle3D.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 16:
					exercice = new BubbleSimpleBas(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBulle3D.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 17:
					exercice = new BubbleSimpleGauche(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBulle3D.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 18:
					exercice = new BubbleSimple(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PBulle3D.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 19:
					exercice = new PoursuiteSimple(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PPoursuivant.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 20:
					exercice = new CityWalk(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PCity.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 21:
					exercice = new Dedale3D(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PDedale.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 22:
					exercice = new DedaleSimple(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PDedale.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				case 25:
					exercice = new Ski_descent(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PSki_descent.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
				default:
					exercice = new Ski_descent(this, Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PSki_descent.xml"),
						Environnement.BioRescueEnvironnement.D3DDirectory);
					break;
			}
			// The exercise is disposed right after it returns. If Jouer throws, Dispose is not
			// called.
			iscore = exercice.Jouer(_DescJ);
			// Dispose comes from the IExercice reference, so every class in the switch has to
			// provide it.
			exercice.Dispose();
			// The exercise's score is returned as is, with no scaling or clamping.
			return iscore;
		}

		/// <summary>
		/// Runs the pause for iTemps seconds and blocks until it ends. The score from MainLoop is
		/// dropped.
		/// </summary>
		public void Interlude(int iTemps)
		{
			// Each pause builds and tears down its own device and scene.
			Interlude InterludeOBJ = new Interlude(this, Environnement.BioRescueEnvironnement.D3DDirectory);
			// MainLoop creates its own device and scene. It returns once the countdown drops below
			// zero, Escape is pressed, or a render fails. The duration must not be 0, because the
			// swing path divides by it.
			InterludeOBJ.MainLoop(iTemps);
			// Releases both sounds and the scene, then cleans the RM3D core. The next exercise or
			// pause therefore starts from a fresh InitRM3DCore.
			InterludeOBJ.Dispose();
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Designer components are released only on the explicit Dispose path, not when called
			// from a finalizer.
			if (disposing)
			{
				// components stays null unless designer code assigns it.
				if (components != null)
				{
					components.Dispose();
				}
			}
			// The base Form release runs whether or not disposing is true.
			base.Dispose(disposing);
		}

		#region Code généré par le Concepteur Windows Forms
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Cursor = System.Windows.Forms.Cursors.No;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 600);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "CJeux";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Jeux";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
		}
		#endregion
	}
}
