/*
 * Provides a small topmost progress window and a force-platform abstraction whose one concrete
 * device, WinPosturo, reads a centre-of-gravity point from the native Twinbox.dll. Plateforme
 * holds the latest measurements in protected fields and exposes them through read-only properties
 * and the ToTrame snapshot. WinPosturo must be started with Initialise before EmpreinteAcquerir or
 * EmpreinteAcquerirNonBloc can read points, and RessourcesDecharge stops the acquisition. Each
 * successful read turns the raw coordinates into plate coordinates in ptCentre and a new
 * trameInfo, which later calls such as TrameInfoToSequenceInfo reuse.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;



namespace Gplaque
{
	/// <summary>
	/// Description résumée de fCentreGravite.
	/// </summary>
	internal class fCentreGravite : System.Windows.Forms.Form
	{
		/// <summary>
		/// Public so other code can drive it. With Maximum 20 and Step 20, a single PerformStep
		/// fills the bar.
		/// </summary>
		public System.Windows.Forms.ProgressBar pgbCG;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public fCentreGravite()
		{
			//
			// Requis pour la prise en charge du concepteur Windows Forms
			//
			InitializeComponent();

		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true when called through Dispose() and false from the finalizer, so
			// owned components are released only on the first path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code généré par le Concepteur Windows Form
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fCentreGravite));
			this.pgbCG = new System.Windows.Forms.ProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pgbCG
			// 
			resources.ApplyResources(this.pgbCG, "pgbCG");
			this.pgbCG.Maximum = 20;
			this.pgbCG.Name = "pgbCG";
			this.pgbCG.Step = 20;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// fCentreGravite
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.pgbCG);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "fCentreGravite";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.fCentreGravite_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs when the form first loads.
		/// </summary>
		private void fCentreGravite_Load(object sender, System.EventArgs e)
		{
			label1.Invalidate();
			// Invalidate only marks the label for repainting. DoEvents then handles the pending
			// paint message, so the label shows before any blocking work that follows.
			Application.DoEvents();
		}
	}

	/// <summary>
	/// Base for all platforms. Subclasses fill the protected measurement fields, and the public
	/// properties only read them back.
	/// </summary>
	internal abstract class Plateforme
	{
		protected Plaque plaqueType;

		protected System.Drawing.PointF ptCentre = new PointF();
		protected System.Drawing.PointF ptCentreGauche = new PointF();
		protected System.Drawing.PointF ptCentreDroit = new PointF();
		protected System.Drawing.PointF ptTalonDroit = new PointF();
		protected System.Drawing.PointF ptTalonGauche = new PointF();
		protected float fPressionDroite = 0;
		protected float fPressionGauche = 0;
		protected float fSurfaceDroite = 0;
		protected float fSurfaceGauche = 0;
		protected long lTemps = 0;
		protected float fxEmpreinteMin = 0;
		protected float fxEmpreinteMax = 0;
		protected double dPression = 0;
		protected bool bEmpreinteRetour;
		protected int iPlaqueLargeur = 0;

		protected TrameInfo trameInfo;
		protected Turn turnAcquisition;
		public abstract float xMin();
		public abstract float xMax();
		public abstract float yMin();
		public abstract float yMax();
		public abstract bool RessourcesCharge();
		public abstract void RessourcesDecharge();
		public abstract int	Initialise();
		public abstract bool Calibration();
		public abstract int	EmpreinteAcquerir();
		public abstract int EmpreinteAcquerirNonBloc();
		public abstract TrameInfo TrameInfoToSequenceInfo(int _iDelay, ElementSauve _elt);
		public abstract bool EmpreinteImage(Graphics pGraph, Rectangle pRectImg, ModeAffichage pMode);
		public	Bitmap					bitmap;

		/// <summary>
		/// Four quadrant pressions, indexed in this order: 0 up-left, 1 up-right, 2 down-left, 3
		/// down-right. The Pression* properties and ToTrame follow the same order.
		/// </summary>
		protected float[] fPressions = new float[4];

		protected System.Drawing.Color colorBackground = System.Drawing.Color.Black;
		public Color BackgroundColor { get { return colorBackground;} set { colorBackground = value; } }


		public abstract float PasCapteur(float _fLongueur);

		public Turn			TurnAcquisition { get { return turnAcquisition;  } set { turnAcquisition = value; } }
		/// <summary>
		/// Setting a non-null value also copies its Centre into ptCentre, so CentreGravite follows
		/// it. Setting null clears trameInfo but keeps the previous centre.
		/// </summary>
		public virtual TrameInfo TrameInfo { get { return trameInfo;  } set {  trameInfo = value; if (value != null) ptCentre = value.Centre; } }
		public float		PressionDroite { get { return fPressionDroite; }  }
		public float		PressionGauche { get {return fPressionGauche; }  }
		public float		PressionUpLeft		{ get {return  fPressions[0];}  }
		public float		PressionUpRight		{ get {return  fPressions[1];}  }
		public float		PressionDownLeft	{ get {return  fPressions[2];}  }
		public float		PressionDownRight	{ get {return  fPressions[3];}  }

		public float		SurfaceDroite		{ get {return fSurfaceDroite  ;}   }
		public float		SurfaceGauche		{ get { return fSurfaceGauche ;}   }
		public PointF		CentreGravite		{ get { return ptCentre ;}   }
		public PointF		CentreGraviteDroit	{ get {return ptCentreDroit ;}   }
		public PointF		CentreGraviteGauche	{ get {return ptCentreGauche ;}   }
		public abstract PointF			TalonGaucheExterieur();
		public abstract PointF			TalonGaucheInterieur();
		public abstract PointF			TalonDroitExterieur();
		public abstract PointF			TalonDroitInterieur();

		public PointF		TalonDroit			{ get {return ptTalonDroit ;}   }
		public PointF		TalonGauche			{ get {return ptTalonGauche ;}   }

		public abstract void TalonLien(ref PointF ptGauche, ref PointF ptDroit);

		public abstract PointF			PointHautGaucheExterieur();
		public abstract PointF			PointBasGaucheExterieur();
		public abstract PointF			PointHautDroitExterieur();
		public abstract PointF			PointBasDroitExterieur();

		public abstract void PiedGaucheHautBasLien(ref PointF ptHaut, ref PointF ptBas);
		public abstract void PiedDroitHautBasLien(ref PointF ptHaut, ref PointF ptBas);


		public double		Pression			{ get {return dPression ;}   }
		public bool			EmpreinteAffichePossible { get {return bEmpreinteRetour  ;}}
		public long			Temps				{ get {return lTemps ;}}
		public float		xEmpreinteMin		{ get {return fxEmpreinteMin  ;}}
		public float		xEmpreinteMax		{ get {return fxEmpreinteMax  ;}}
		public int			PlaqueLargeur		{ get {return iPlaqueLargeur  ;}}

		public Plaque PlaqueType { get { return plaqueType; } }


		public Plateforme() {}


		/// <summary>
		/// Base default reports a connection without checking anything.
		/// </summary>
		public virtual bool	IsConnected() { return true; }
		public virtual void		ColorTableInitialize(TableDeCouleur _tdc) {}

		/// <summary>
		/// Snapshot of the current measurements; bEmpreinteRetour and iPlaqueLargeur are not
		/// copied into the Trame.
		/// </summary>
		public virtual Trame ToTrame()
		{
			Trame trame = new Trame();
			trame.dPression = dPression;
			trame.fPressionDroite = fPressionDroite;
			trame.fPressionGauche = fPressionGauche;
			trame.fSurfaceDroite = fSurfaceDroite;
			trame.fSurfaceGauche = fSurfaceGauche;
			trame.fxEmpreinteMax = fxEmpreinteMax;
			trame.fxEmpreinteMin = fxEmpreinteMin;
			trame.lTemps = lTemps;
			trame.ptCentre = ptCentre;
			trame.ptCentreDroit = ptCentreDroit;
			trame.ptCentreGauche = ptCentreGauche;
			trame.ptTalonDroit = ptTalonDroit;
			trame.ptTalonGauche = ptTalonGauche;
			trame.fPressionUpLeft = fPressions[0];
			trame.fPressionUpRight = fPressions[1];
			trame.fPressionDownLeft = fPressions[2];
			trame.fPressionDownRight = fPressions[3];
			return trame;
		}

	}

	/// <summary>
	/// Summary description for WinPosturo.
	/// </summary>
	/// 

	internal class WinPosturo : Plateforme
	{
		/// <param name="_bPortOpen">true : create port win posturo, false port already open</param>
		[DllImport("Twinbox.dll", CallingConvention = CallingConvention.Cdecl)]		public static extern int TWInitPlate([In, MarshalAs(UnmanagedType.Bool)] bool _bPortOpen);
		/// <summary>
		/// Returns PAS_ERREUR (1) when x and y hold a valid reading. Any other value is treated as
		/// a failed read.
		/// </summary>
		[DllImport("Twinbox.dll", CallingConvention = CallingConvention.Cdecl)]		public static extern int TWReadCG(out float x, out float y);
		[DllImport("Twinbox.dll", CallingConvention = CallingConvention.Cdecl)]		public static extern int TWStartAcquiCG();
		[DllImport("Twinbox.dll", CallingConvention = CallingConvention.Cdecl)]		public static extern int TWStopAcquiCG();

		/// <summary>
		/// Side of the square plate in plate units. It is used for xMax, yMax, PlaqueLargeur and
		/// the 20-unit centre offset.
		/// </summary>
		const float PLATEFORM_WIDTH = 40;

		/// <summary>
		/// Success is 1, not 0. Only PAS_ERREUR is compared against in this class. The other codes
		/// pass through unchanged to callers.
		/// </summary>
		const int PAS_ERREUR =1;
		const int ERREUR_PORT_NON_DETECTE =-2;
		const int ERREUR_PORT_NON_OUVERT =-3;
		const int ERREUR_REPONSE_SUP_255_CAR =-4;
		const int ERREUR_TIMEOUT_ATTENTE_REPONSE =-5;
		const int ERREUR_REPONSE =-6;
		const int ERREUR_FREQ_INCORRECTE =-7;
		const int ERREUR_INI_FILE =-8;
		const int ERREUR_PLATE =-9;
		const int ERREUR_OFFSET =2;

		public WinPosturo()
		{
			plaqueType = Plaque.WinPosturo;
			iPlaqueLargeur = (int)PLATEFORM_WIDTH;
		}


		/// <summary>
		/// Returns the TWInitPlate code. TWStartAcquiCG is called whatever that code is, and its
		/// own result is discarded.
		/// </summary>
		public override int Initialise()
		{
			int erreur = WinPosturo.TWInitPlate(true);
			WinPosturo.TWStartAcquiCG();
			return erreur;
		}

		public override bool Calibration()
		{
			return true;
		}

		/// <summary>
		/// Blocking read that retries TWReadCG until it succeeds or 10 seconds pass. On success it
		/// returns 0, unlike EmpreinteAcquerirNonBloc, which returns the raw code 1.
		/// </summary>
		public override int EmpreinteAcquerir()
		{
			float x, y;
			x = y =0;
			int erreur;
			// The elapsed time is computed with int subtraction, so it stays correct across a
			// TickCount wrap as long as the interval is short.
			int MaintenantM = Environment.TickCount; // en millisecondes
			erreur = WinPosturo.TWReadCG(out x, out y);
			// Tight retry loop with no pause between calls.
			while (erreur != PAS_ERREUR)
			{
				erreur = WinPosturo.TWReadCG(out x, out y);
				if ((Environment.TickCount - MaintenantM) > 10000)
				{
					// On timeout the user sees a warning and the last failing code is returned.
					// ptCentre and trameInfo are left unchanged.
					MessageBox.Show(Gplaque.GestPlaque.MSG_ErrorConnect, Gplaque.GestPlaque.MSG_TitleErrorConnect, MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return erreur;
				}
			}

			CaptureToTrameInfo(x, y);



			return 0; //pas d'erreur
		}

		/// <summary>
		/// Maps raw readings to plate coordinates: the raw value is divided by 10, the plate centre
		/// (20, 20) is added, and y is negated. For example, raw (50, -100) gives (25, 30).
		/// </summary>
		private void CaptureToTrameInfo(float _x, float _y)
		{
			ptCentre = new PointF(20+_x/10   ,20-_y/10);
			// Written to the field directly, bypassing the TrameInfo setter. ptCentre is already
			// set on the line above.
			trameInfo = new TrameInfo(0, null, ptCentre);
		}

		/// <summary>
		/// Single read attempt, suited to polling. On failure the previous point is kept and the
		/// error code is returned.
		/// </summary>
		public override int EmpreinteAcquerirNonBloc()
		{
			float x, y;
			x = y =0;
			int erreur = WinPosturo.TWReadCG(out x, out y);
			if (erreur == PAS_ERREUR)
			{
				CaptureToTrameInfo(x, y);
			}
			return erreur;
		}

		public override float xMin()
		{
			return 0;
		}
		public override float xMax()
		{
			return PLATEFORM_WIDTH;
		}
		public override float yMin()
		{
			return 0;
		}
		public override float yMax()
		{
			return PLATEFORM_WIDTH;
		}
		public override bool RessourcesCharge()
		{
			return true ;
		}
		/// <summary>
		/// Counterpart of Initialise: it stops the acquisition started there.
		/// </summary>
		public override void RessourcesDecharge()
		{
			WinPosturo.TWStopAcquiCG();
		}

		/// <summary>
		/// Pairs the most recent centre with the given delay. _elt is not used by this platform.
		/// </summary>
		public override TrameInfo TrameInfoToSequenceInfo(int _iDelay, ElementSauve _elt)
		{
			return new TrameInfo(_iDelay, null, ptCentre);
		}

		/// <summary>
		/// Draws nothing and always reports success.
		/// </summary>
		public override bool EmpreinteImage(Graphics pGraph, Rectangle pRectImg, ModeAffichage pMode)
		{
			return true;
		}
		/// <summary>
		/// Plate units per length unit. For example, 400 pixels over the 40-unit plate gives 10
		/// pixels per unit.
		/// </summary>
		public override float PasCapteur(float _fLongueur)
		{
			return _fLongueur / PLATEFORM_WIDTH;
		}

		/// <summary>
		/// This device gives only a centre of gravity, so every heel and foot-corner point is the
		/// origin (0, 0).
		/// </summary>
		public override PointF TalonGaucheExterieur()
		{
			return new PointF();
		}

		public override PointF TalonGaucheInterieur()
		{
			return new PointF();
		}

		public override PointF TalonDroitExterieur()
		{
			return new PointF();
		}

		public override PointF TalonDroitInterieur()
		{
			return new PointF();
		}


		/// <summary>
		/// Leaves both ref points unchanged, as do the two foot-link methods below.
		/// </summary>
		public override void TalonLien(ref PointF ptGauche, ref PointF ptDroit)
		{
		}

		public override PointF PointHautGaucheExterieur()
		{
			return new PointF();
		}
		public override PointF PointBasGaucheExterieur()
		{
			return new PointF();
		}
		public override PointF PointHautDroitExterieur()
		{
			return new PointF();
		}
		public override PointF PointBasDroitExterieur()
		{
			return new PointF();
		}

		public override void PiedGaucheHautBasLien(ref PointF ptHaut, ref PointF ptBas)
		{
		}
		public override void PiedDroitHautBasLien(ref PointF ptHaut, ref PointF ptBas)
		{
		}
	}


}
