/*
 * Runs a slalom ski game steered by a balance platform: each frame the centre of pressure from
 * GestionPlateforme, minus a calibrated rest centre, sets the skier's speed from forward or back
 * lean and the heading from side lean. Jouer fixes the setup order: InitialiseEcran loads the
 * scene objects that InitialiseSon and the later steps read, ChargeParams loads the level values,
 * InitPistes fills the height grid that InitDrapeaux reads through GetPosY, and calibration then
 * runs through EvalCG. The main loop calls Deplace, the text updates, Render and ClavierEtat until
 * the time runs out or Escape is pressed. The skier's Z never changes; two 600-unit terrain tiles
 * slide toward it and leapfrog. BougeDecor adds a point when the skier's path crosses a gate and
 * sets Rotation.X to 2 on any flag the skis touch.
 */
using System;
using System.IO;
using System.Xml;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;

using RMTools;
using BioRescue;
using BioRescue.Structure;
using Bio.Environnement;
using RM3DEngine;
using RM3D.Chargement;
using Gplaque;
using Bio.Enumeration;
using RMMathFunction;

// Microsoft.DirectX (Direct3D)
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.DirectSound;

namespace BioRescue.Jeux
{
    // Alias
    using MsgBox = System.Windows.Forms.MessageBox;
    using Path = System.IO.Path;
    using Directory = System.IO.Directory;

    public class Ski_descent : IExercice, IDisposable
    {
        /// <summary>
        /// One slalom gate: a left and a right flag object, each with the position it had when laid
        /// out and the pitch it had when standing.
        /// </summary>
        private struct stPorte
		{
		public RMObject OBgauche;
		public RMObject OBdroite;
		/// <summary>
		/// Layout positions, with Z as the distance down the tile; BougeDecor adds piste2's Y and Z
		/// to them each frame and tests crossings against their Z.
		/// </summary>
		public Vector3 vectGauche;
		public Vector3 vectDroite;
		/// <summary>
		/// Standing pitch of each flag, restored when the gate wraps to the next tile so that a
		/// flag set to Rotation.X = 2 stands again.
		/// </summary>
		public float fRotG;
		public float fRotD;
		};

		// Répertoires locaux
		private string 	sD3Ddirectory;  // Répertoire de base des données 3D
		/// <summary>
		/// Path of the XML file that ChargeParams reads for the per-level settings.
		/// </summary>
		private string 	sFicParamXml;

        // Le controle qui affiche le RM3DRender
        private Control ctrlRender = null;
        // Scene
        private RMScene Scene = null;
        /// <summary>
        /// Identifier returned by RM3DCore.InitRM3DCore; the scene and every RMText2D are created
        /// against it.
        /// </summary>
        private int iD3DDeviceID = 0; 




		//- Son
		RMListener rmlPlayer = null;
		/// <summary>
		/// 3D sound sources. Jouer starts the glide, wind and two cable-car sounds looping, and
		/// Deplace repositions the sources every frame so they follow the moving scenery.
		/// </summary>
		RMSound3D rms3dChute = null;
		RMSound3D rms3dVent = null;
		RMSound3D rms3dApplause1 = null;
		RMSound3D rms3dApplause2 = null;
		RMSound3D rms3dApplause3 = null;
		RMSound3D rms3dGlisse = null;
		RMSound3D rms3dGrosTelef = null;
		RMSound3D rms3dSmallTelef = null;
		RMSound3D rms3dtourne = null;

		/// <summary>
		/// Platform reader; Deplace takes one frame per call from it, and Dispose ends it with
		/// Th_Fin.
		/// </summary>
		GestionPlateforme	gp=null;
		/// <summary>
		/// Rest centre subtracted from every platform frame. Both start at half the plate width and
		/// are replaced by the calibration result in Jouer.
		/// </summary>
		float 	fCentreDeReferenceX=0;
		float 	fCentreDeReferenceY=0;

		/// <summary>
		/// Seeded from the tick count, so gate positions differ from one run to the next.
		/// </summary>
		private RandomPlus rmd = null;

		//- Options Exo
		private float fVitesseMax = 10.0f;
		/// <summary>
		/// Speeds in scene units per second; Deplace keeps fVitesse between fVitesseMin and
		/// fVitesseMax. These initial values are used when the level node or an attribute is
		/// missing.
		/// </summary>
		private float fVitesseMin = 5.0f;
		private float fVitesse = 5.0f;
		/// <summary>
		/// Speed change per second at full lean; it is scaled by the share of the lean range in
		/// use.
		/// </summary>
		private float fVitesseAccel = 5.0f;
		/// <summary>
		/// Turn rate, in degrees per second, at which the heading approaches its target.
		/// </summary>
		private float fAngleAccel = 140.0f;
		private float fAngleMax = 40.0f;
		/// <summary>
		/// Lean extents per direction, used to turn a platform offset into a 0..1 share. Jouer
		/// swaps east and west when bInverseX is set.
		/// </summary>
		private float fMaxOuest = 0;
		private float fMaxEst = 0;
		private float fMaxNord = 0;
		private float fMaxSud = 0;
		/// <summary>
		/// Animation offset applied on the previous frame, kept between 0.1 and 9.9 by Deplace.
		/// </summary>
		private float fSaveAnimTmp = 0;

		/// <summary>
		/// Spacing of gates along the slope and width between the two flags of a gate.
		/// </summary>
		private float fDistDrapeaux = 25;
		private float fEcartPaire = 4;
		/// <summary>
		/// When set, lateral lean is mirrored and the east and west extents are swapped.
		/// </summary>
		private bool bInverseX = false;

		/// <summary>
		/// Game length in seconds; the loop compares it with whole seconds elapsed since
		/// iTempsDepart.
		/// </summary>
		private int iDureeTotale;
	    private int iTempsDepart = 0;

		//- aléatoire des Applauds
		private Microsoft.DirectX.Vector3 rmstAppl1 = new Microsoft.DirectX.Vector3(32.0f,10.0f,33.0f);

		/// <summary>
		/// Lateral lean recorded the last time the turn sound played; the sound plays again only
		/// once the lean's sign differs from this one.
		/// </summary>
		private float fSavSens = 0;

		/// <summary>
		/// Set by Escape; it also makes EvalCG return false during calibration.
		/// </summary>
		private bool bStop=false;
		/// <summary>
		/// Main-loop flag, cleared by Close.
		/// </summary>
		private bool bBoucle=true;
		/// <summary>
		/// Toggled by F9 on the key's rising edge, using bF9Enfonce to ignore held keys.
		/// </summary>
		private bool bDrawFPS=false;
		private bool bF9Enfonce=false;	// F9 tenue au tour précédent
		private int iScore=0;

        /// <summary>
        /// Level whose name selects the XML node in ChargeParams.
        /// </summary>
        private Bio.Enumeration.GameLevel tdDifficulte;
		
		// Objets 3d de la scene
		private RMObject	        OBpiste1;                   // 1er plan du terrain
		private RMObject	        OBpiste2;                   // second plan du terrain
		private RMObject	        OBarbres1;                  // arbre 1er plan
		private RMObject	        OBarbres2;                  // arbre second plan
		private RMAnime	            OBdecor1;                   // décors (chalets, téléphériques..) 1er plan
		private RMAnime 	        OBdecor2;                   // décors (chalets, téléphériques..)1er plan
		private RMAnime		        OBPoursuivi=null;           // Skieur
		private RMText2D	        tx2dFps=null;               // Fps 
		private RMText2D	        tx2dAide=null;              // Texte de l'aide
		private RMText2D	        tx2dRegle0=null;            // Règle du jeu ligne1
		private RMText2D	        tx2dRegle1=null;            // Règle du jeu ligne2
        private RMText2D	        tx2dTemps=null;             // Temps
		private RMText2D	        tx2dScore=null;             // Score
		private RMText2D	        tx2dAcquisition=null;       // Texte acquisition 
		private RMText2D	        tx2dEvaluation=null;        // Texte évaluation 
		private RMText2D	        tx2dVitesse=null;           // Vitesse

		/// <summary>
		/// Tick count of the previous Deplace call and the milliseconds elapsed since then; every
		/// movement is scaled by ideltaT / 1000.
		/// </summary>
		private int iRefTempsMvt = 0;
		private int ideltaT=0;

		/// <summary>
		/// Ski tip, skier centre and ski tail on the previous frame, as (X, distance down the
		/// tile). BougeDecor joins each to its current position to get the segment tested against
		/// flags and gates.
		/// </summary>
		private System.Drawing.PointF PfSaveSki = new PointF(0,6);
		private System.Drawing.PointF PfSavePlay = new PointF(0,5);
		private System.Drawing.PointF PfSaveSkiarr = new PointF(0,4);

		/// <summary>
		/// Terrain heights on a 10-unit grid: row r is 10·r down the tile (0 to 600), column c is
		/// 10·c across from X = -25 (0 to 50). Row 0 is all zero, and most of row 60 is -420.211,
		/// the drop BougeDecor uses when placing the next tile.
		/// </summary>
		private float[,] tfPiste = new float[61,6];

		/// <summary>
		/// Gates, sized from fDistDrapeaux in InitDrapeaux.
		/// </summary>
		private stPorte[] OBdrapeaux;
		// Portes slalom

		// Fps labar interface
		private int fpsi=0;
		/// <summary>
		/// Running sum of per-frame FPS and the number of frames added to it; it is averaged and
		/// reset every 50 frames.
		/// </summary>
		private float fps=0;

		// Constructeur
		public Ski_descent(Control _ctrlRender, string _sFicParamXml, string _sD3Ddirectory)
		{
			this.ctrlRender		= _ctrlRender;
			// Seeding with the tick count gives each run its own random sequence.
			this.rmd			= new RandomPlus(System.Environment.TickCount);
			this.sD3Ddirectory	= _sD3Ddirectory;
			this.sFicParamXml	= _sFicParamXml;
		}
		
		#region IExercice Membres

		/// <summary>
		/// Runs one game and returns the number of gates passed.
		/// </summary>
		int IExercice.Jouer(DescripteurDeJeu ddj_Parametres)
		{
			// Copies the session settings: duration, level and the lean extents used to scale
			// platform input.
			iDureeTotale	= ddj_Parametres.iDuree;
			tdDifficulte	= ddj_Parametres.gameLevel;
			fMaxOuest		= ddj_Parametres.fEnvOuest;
			fMaxEst			= ddj_Parametres.fEnvEst;
			fMaxNord		= ddj_Parametres.fEnvNord;
			fMaxSud			= ddj_Parametres.fEnvSud;

			// Half the plate width is used as the default rest centre until calibration replaces
			// it.
			gp	= new GestionPlateforme(ddj_Parametres.plaque, ddj_Parametres.sPlaqueParam);
			gp.TurnAcquisition	= ddj_Parametres.turn;
			
			fCentreDeReferenceX	= gp.PlaqueLargeur/2;
			fCentreDeReferenceY	= gp.PlaqueLargeur/2;
			
			// Initialisation de Direct3D
			iD3DDeviceID = RM3DCore.InitRM3DCore(ctrlRender, RM3DEngine.Device.Hardware);
			// Création de la scène.
			Scene = new RMScene(iD3DDeviceID);
			
            // Initialisation du rendu 3D
						
			// Initialisation des sons
			InitialiseEcran();
			// InitialiseEcran must run first: InitialiseSon places the listener at the skier
			// object it fetched. InitialiseSon runs before ChargeParams, so it reads fVitesseMin
			// at its initial value of 5.
			InitialiseSon();
			// ChargeParams must precede InitDrapeaux, which reads fDistDrapeaux and fEcartPaire,
			// and the swap below, which reads bInverseX.
			ChargeParams(tdDifficulte);

			if(bInverseX)
			{
				fMaxEst = ddj_Parametres.fEnvOuest;
				fMaxOuest = ddj_Parametres.fEnvEst;
			}

			// InitPistes must precede InitDrapeaux, whose flag heights and pitches come from
			// GetPosY reading tfPiste.
			InitPistes();
			InitDrapeaux();

			// Every run starts at the minimum speed.
			fVitesse = fVitesseMin;
			
			// Calibration shows the progress bar, splash and instructions, averages the platform
			// centre through CentreMoyenDirect with EvalCG as its per-step callback, then removes
			// the texts and moves the bar and splash to Y = -20. Escape during calibration sets
			// bStop and clears bBoucle, so the main loop below does not run.
			if (!bStop)
			{
                // Définition de la position initiale.
				Scene.GetObject("progbar").Position.Z = 4.0f;
				Scene.GetObject("splash").Position.Z = 4.0f;
			
                tx2dAcquisition.Text = Constantes.STRING_ACQUISITION_1;
                tx2dEvaluation.Text = Constantes.STRING_ACQUISITION_2;

				
				// The averaged centre becomes the rest point that Deplace subtracts from every
				// frame.
				PointF xy1 = gp.CentreMoyenDirect(5000, new DelegateCentreDirect(EvalCG) );
				this.fCentreDeReferenceX = (float)xy1.X;
				this.fCentreDeReferenceY = (float)xy1.Y;
			
                Scene.DelText2D("tx2dAide").Dispose();
                Scene.DelText2D("Regle1").Dispose();
				Scene.DelText2D("Regle2").Dispose();
                Scene.DelText2D("Acquisition").Dispose();
                Scene.DelText2D("Evaluation").Dispose();
				Scene.GetObject("progbar").Position.Y = -20.0f;
				Scene.GetObject("splash").Position.Y = -20.0f;
			}
			
			// Ambient sounds loop for the whole run; Deplace changes the wind and glide
			// frequencies with speed.
			this.rms3dGlisse.Play(BufferPlayFlags.Looping);
			this.rms3dVent.Play(BufferPlayFlags.Looping);
			this.rms3dGrosTelef.Play(BufferPlayFlags.Looping);
			this.rms3dSmallTelef.Play(BufferPlayFlags.Looping);

			// Both references are taken after calibration, so its time counts neither toward the
			// game length nor toward the first frame's ideltaT.
			this.iTempsDepart = Environment.TickCount;
			this.iRefTempsMvt = Environment.TickCount;

			

			// Integer division counts whole seconds: with iDureeTotale = 60 the loop runs until
			// 60000 ms have elapsed. Escape ends it early through bBoucle.
			while ((this.bBoucle == true) && ((System.Environment.TickCount - this.iTempsDepart) / 1000 < this.iDureeTotale))
			{
				Deplace();
				ScoreAffiche();
				TempsAffiche();
				Scene.Render();
				ClavierEtat();
			}

			// Every sound is stopped, including those started only on events, before the device is
			// reset and the cursor shown again.
			this.rms3dApplause1.Stop();
			this.rms3dApplause2.Stop();
			this.rms3dApplause3.Stop();
			this.rms3dChute.Stop();
			this.rms3dGlisse.Stop();
			this.rms3dGrosTelef.Stop();
			this.rms3dSmallTelef.Stop();
			this.rms3dtourne.Stop();
			this.rms3dVent.Stop();

			RM3DCore.D3DDeviceReset( this.ctrlRender, true, 0, 0);
			Cursor.Show();

			// The score counts gate crossings detected in BougeDecor.
			return iScore;
		}
		#endregion
		//-
		// GetNodeDefault
		//-
		private string GetNodeDefault(XmlNode Node, string Attibute, string ValDefault)
		{
			// Returns the attribute's text, or ValDefault when the node or the attribute is
			// absent.
			if (Node == null)
				return ValDefault;

			if (Node.Attributes[Attibute] == null)
				return ValDefault;
	
			return Node.Attributes[Attibute].Value;
		}
        		
		//-
		// ChargeParams
		//-
		private void ChargeParams(Bio.Enumeration.GameLevel _tdDifficulte)
		{
			// Load throws if the file is missing or not well-formed XML; nothing here catches
			// that.
			XmlDocument	fichier = new XmlDocument();
			fichier.Load(this.sFicParamXml);
			
			// Selects the Level element whose ID attribute equals the enum name of the level. With
			// no match every setting keeps its current value.
			XmlNode levelNode = fichier.DocumentElement.SelectSingleNode("/Game/Level[@ID=\"" + _tdDifficulte.ToString() + "\"]"); 
			
			// Vérification si l'on trouve le noeud.
			if(levelNode!=null)
			{
			// Each value is parsed with the program's numeric culture, so the decimal separator
			// must match it; text that does not parse makes float.Parse throw.
			fVitesseMax			= float.Parse(GetNodeDefault(levelNode, "VitesseMax", "10"),BioEnvironnement.CultureInfoNumeric);
			fVitesseMin			= float.Parse(GetNodeDefault(levelNode, "VitesseMin", "5"),BioEnvironnement.CultureInfoNumeric);
			fVitesseAccel		= float.Parse(GetNodeDefault(levelNode, "VitesseAccel", "5"),BioEnvironnement.CultureInfoNumeric);
			fDistDrapeaux		= float.Parse(GetNodeDefault(levelNode, "EcartDrapeau", "25"),BioEnvironnement.CultureInfoNumeric);
			fEcartPaire			= float.Parse(GetNodeDefault(levelNode, "EcartPaire", "4"),BioEnvironnement.CultureInfoNumeric);
			fAngleAccel			= float.Parse(GetNodeDefault(levelNode, "AngleAccel", "140"),BioEnvironnement.CultureInfoNumeric);
			fAngleMax			= float.Parse(GetNodeDefault(levelNode, "AngleMax", "40"),BioEnvironnement.CultureInfoNumeric);
			bInverseX			= bool.Parse(GetNodeDefault(levelNode, "InversionX", "false"));
			}
		}
        
		//-
		// InitialiseSon
		//-
		private void InitialiseSon()
		{
			// The listener starts at the skier; Deplace moves it and gives it the skier's velocity
			// each frame.
			this.rmlPlayer = new RMListener();
			this.rmlPlayer.Move(	this.OBPoursuivi.Position);
			this.rmlPlayer.DopplerFactor		= 1.0f;
			this.rmlPlayer.RolloffFactor		= 1.0f;
			
			// The flag sound is placed where a flag is hit, just before it plays.
			this.rms3dChute = new RMSound3D("chuteflag");
			this.rms3dChute.LoadWavSoundFile(  Path.Combine(sD3Ddirectory, @"Ski_descent\flag.wav"),1.0f, DSoundHelper.DefaultMaxDistance);
			this.rms3dChute.MoveSpeed( new Vector3(0,0,0), new Vector3(0,0,0));

			this.rms3dVent = new RMSound3D("Vent");
			this.rms3dVent.LoadWavSoundFile(Path.Combine(sD3Ddirectory, @"Ski_descent\windsand.wav"),1.0f, DSoundHelper.DefaultMaxDistance);
			// The wind and glide sources are given a backward velocity from fVitesseMin; Deplace
			// later moves the wind source in front of the skier along the heading.
			this.rms3dVent.MoveSpeed( new Vector3(0,0,1), new Vector3(0,0,-fVitesseMin*10));
			
			this.rms3dGlisse = new RMSound3D("glisse");
            this.rms3dGlisse.LoadWavSoundFile(Path.Combine(sD3Ddirectory, @"Ski_descent\glisse.wav"),1.0f, DSoundHelper.DefaultMaxDistance);
			this.rms3dGlisse.MoveSpeed( new Vector3(0,0,0), new Vector3(0,0,-fVitesseMin));

			// The three applause sources share one file and are replayed together on each gate
			// crossing; Deplace moves them with the terrain.
			this.rms3dApplause1 = new RMSound3D("Applause1");
			this.rms3dApplause1.LoadWavSoundFile(          Path.Combine(sD3Ddirectory, @"Ski_descent\APPLAUS.wav"),5.0f, DSoundHelper.DefaultMaxDistance);
			this.rms3dApplause1.MoveSpeed( new Vector3(32.0f,10.0f,33.0f), new Vector3(0,0,0));
			
			this.rms3dApplause2 = new RMSound3D("Applause2");
			this.rms3dApplause2.LoadWavSoundFile(          Path.Combine(sD3Ddirectory, @"Ski_descent\APPLAUS.wav"),15.0f, DSoundHelper.DefaultMaxDistance);
			this.rms3dApplause2.MoveSpeed( new Vector3(43,-68,135), new Vector3(0,0,0));

			this.rms3dApplause3 = new RMSound3D("Applause3");
			this.rms3dApplause3.LoadWavSoundFile(          Path.Combine(sD3Ddirectory, @"Ski_descent\APPLAUS.wav"),5.0f, DSoundHelper.DefaultMaxDistance);
			this.rms3dApplause3.MoveSpeed( new Vector3(0,-316,489), new Vector3(0,0,0));

			
			this.rms3dGrosTelef = new RMSound3D("GrosTelef");
			this.rms3dGrosTelef.LoadWavSoundFile(          Path.Combine(sD3Ddirectory, @"Ski_descent\Gtelef.wav"),25.0f, DSoundHelper.DefaultMaxDistance);
			this.rms3dGrosTelef.MoveSpeed( new Vector3(35,-309,477), new Vector3(0,0,0));
			
			this.rms3dSmallTelef = new RMSound3D("SmallTelef");
			this.rms3dSmallTelef.LoadWavSoundFile(          Path.Combine(sD3Ddirectory, @"Ski_descent\Gtelef.wav"),5.0f, DSoundHelper.DefaultMaxDistance);
			this.rms3dSmallTelef.MoveSpeed( new Vector3(32.0f,10.0f,33.0f), new Vector3(0,0,0));
			
			this.rms3dtourne = new RMSound3D("tourne");
			this.rms3dtourne.LoadWavSoundFile(          Path.Combine(sD3Ddirectory, @"Ski_descent\tourne.wav"),1.0f, DSoundHelper.DefaultMaxDistance);
			this.rms3dtourne.MoveSpeed( new Vector3(0,0,0), new Vector3(0,0,0));
		}
		//-
		// InitialiseEcran
		//-
		private void InitialiseEcran()
		{
			//- Création du controle d'affichage
			ctrlRender.Top = 0;
			// Sets the render control to an 800 × 600 area at the top-left, the size passed to the
			// device reset below.
			ctrlRender.Height = 600;
			ctrlRender.Left = 0;
			ctrlRender.Width = 800;
			
			// Cacher le curseur.
			Cursor.Hide();

			// Définition des FPS text
			tx2dFps			= new RMText2D(this.iD3DDeviceID, "Fps", "",  27, 81, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
			tx2dAide		= new RMText2D(this.iD3DDeviceID, "tx2dAide", "", 100, 113, Color.FromName("White"), 25 ,FontWeight.Regular, "Verdana");
			tx2dRegle0		= new RMText2D(this.iD3DDeviceID, "Regle1", "", 100, 165, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
			tx2dRegle1		= new RMText2D(this.iD3DDeviceID, "Regle2", "", 100, 200, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
			tx2dTemps		= new RMText2D(this.iD3DDeviceID, "Temps", "",  27, 13, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
			tx2dScore		= new RMText2D(this.iD3DDeviceID, "Score", "",  27, 45, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
			tx2dAcquisition	= new RMText2D(this.iD3DDeviceID, "Acquisition", "", 110, 261, Color.FromName("SteelBlue"), 25, FontWeight.Black , "Verdana");
			tx2dEvaluation	= new RMText2D(this.iD3DDeviceID, "Evaluation", "", 110, 286, Color.FromName("SteelBlue"), 25, FontWeight.Medium, "Verdana");
			tx2dVitesse		= new RMText2D(this.iD3DDeviceID, "Vitesse", "", 0, 0, System.Drawing.Color.White, 32, FontWeight.Regular, "Arial");
			
			// Gestion du logo de chargement
			Logo_chargement lc = new Logo_chargement(this.iD3DDeviceID, Path.Combine(sD3Ddirectory, "Chargement\\Config.xml"));
            // The device is reset before Scene.Load, with the loading logo's Chargement method as
            // the progress callback.
            RM3DCore.D3DDeviceReset(this.ctrlRender, false, 800, 600);

			// Chargement de la scene
            Scene.Load( Path.Combine(sD3Ddirectory, "Ski_descent\\CfSki_descent.xml"), new ProgressionCallBack(lc.Chargement));
            
			// Libération des ressources
			lc.Dispose();
			// The progress bar is given Z = -20 once loading ends; Jouer sets it back to Z = 4 for
			// calibration.
			Scene.GetObject("progbar").Position.Z = -20.0f;
			
			// Objets textes
			Scene.AddText2D(tx2dFps);
			Scene.AddText2D(tx2dAide);
			Scene.AddText2D(tx2dRegle0);
			Scene.AddText2D(tx2dRegle1);
			Scene.AddText2D(tx2dTemps);
			Scene.AddText2D(tx2dScore);
            Scene.AddText2D(tx2dAcquisition);
            Scene.AddText2D(tx2dEvaluation);
			Scene.AddText2D(tx2dVitesse);

            // Texte statique
            tx2dAide.Text = Constantes.STRING_AIDE;
            tx2dRegle0.Text = BioRescue.Jeux.BioRescueSkiDescent.Textes_Ski_descent.MSG_Regle0;
            tx2dRegle1.Text = BioRescue.Jeux.BioRescueSkiDescent.Textes_Ski_descent.MSG_Regle1;
			
			// The skier and both decor sets are cast to RMAnime; the cast throws if the scene file
			// gives them another type.
			OBPoursuivi = (RMAnime)Scene.GetObject("skieur");
			OBpiste1 = Scene.GetObject("piste1");
			OBpiste2 = Scene.GetObject("piste2");
			OBarbres1 = Scene.GetObject("arbres1");
			OBarbres2 = Scene.GetObject("arbres2");
			OBdecor1 = (RMAnime)Scene.GetObject("decor1");
			OBdecor1.AutoAnimation = true;
			OBdecor2 = (RMAnime)Scene.GetObject("decor2");
			OBdecor2.AutoAnimation = true;

			// Définition de la position initiale.
			Scene.Camera.Position.Z = OBPoursuivi.Position.Z-(float)Math.Cos(OBPoursuivi.Rotation.Y)*2.25f;
			// Camera starts 2.25 units behind the skier along its heading, 2.5 units up, aimed 1
			// unit above the skier and 1 unit ahead in Z. BougeDecor recomputes the same placement
			// every frame.
			Scene.Camera.Position.X = OBPoursuivi.Position.X-(float)Math.Sin(OBPoursuivi.Rotation.Y)*2.25f;
			Scene.Camera.Position.Y = 2.5f;
			Scene.Camera.UseTarget = true;
			Scene.Camera.LocalTarget = new Vector3(OBPoursuivi.Position.X, OBPoursuivi.Position.Y+1, OBPoursuivi.Position.Z+(float)Math.Cos(OBPoursuivi.Rotation.Y));
			Scene.Render();

			// Lights are placed at fixed offsets from the skier; BougeDecor repeats these offsets
			// each frame.
			Scene.GetLight("LumPlayer").Light.YPosition = OBPoursuivi.Position.Y +50;
			Scene.GetLight("LumPlayer").Light.ZPosition = OBPoursuivi.Position.Z -50;
			Scene.GetLight("Lum1").Light.YPosition = OBPoursuivi.Position.Y +27.71f;
			Scene.GetLight("Lum1").Light.ZPosition = OBPoursuivi.Position.Z +114.0f;
			Scene.GetLight("Lum2").Light.YPosition = OBPoursuivi.Position.Y -155.683f;
			Scene.GetLight("Lum2").Light.ZPosition = OBPoursuivi.Position.Z +245.754f;
			Scene.GetLight("Lum3").Light.YPosition = OBPoursuivi.Position.Y -22.805f;
			Scene.GetLight("Lum3").Light.ZPosition = OBPoursuivi.Position.Z +90.346f;
		}
        
		/// <summary>
		/// Lays out the gates along the first tile and adds their flag objects to the scene.
		/// </summary>
		private void InitDrapeaux()
		{
			// One gate per fDistDrapeaux across the 600-unit tile: with the default 25, floor(600
			// / 25) = 24 gates at Z = 0, 25, ..., 575 before gate 0 is moved.
			this.OBdrapeaux = new stPorte[(int)Math.Floor(600/this.fDistDrapeaux)];

			// Gate 0 uses the scene's own flag object as its right flag, so only its left clone is
			// added to the scene at the end.
			this.OBdrapeaux[0].OBdroite = this.Scene.GetObject("drapeau");
			this.OBdrapeaux[0].OBgauche = this.Scene.GetObject("drapeau").Clone("drapG0");

			// Gate 0 is centred on X = 0, its flags fEcartPaire / 2 to each side; with the default
			// 4 they stand at X = -2 and X = 2.
			this.OBdrapeaux[0].OBgauche.Position.X = -this.fEcartPaire/2;
			this.OBdrapeaux[0].OBgauche.Position.Y = 0;
			this.OBdrapeaux[0].OBgauche.Position.Z = 0;

			this.OBdrapeaux[0].OBdroite.Position.X = this.fEcartPaire/2;
			this.OBdrapeaux[0].OBdroite.Position.Y = 0;
			this.OBdrapeaux[0].OBdroite.Position.Z = 0;

			// The rotations are computed at Z = 0 and then both flags are moved to Z = -5, behind
			// the skier's start; the stored positions are those at Z = -5.
			this.OBdrapeaux[0].OBgauche.Rotation.X = GetRotX(this.OBdrapeaux[0].OBgauche.Position.X, this.OBdrapeaux[0].OBgauche.Position.Z, 0);
			this.OBdrapeaux[0].OBdroite.Rotation.X = GetRotX(this.OBdrapeaux[0].OBdroite.Position.X, this.OBdrapeaux[0].OBdroite.Position.Z, 0);

			this.OBdrapeaux[0].fRotD = this.OBdrapeaux[0].OBdroite.Rotation.X;
			this.OBdrapeaux[0].fRotG = this.OBdrapeaux[0].OBgauche.Rotation.X;

			this.OBdrapeaux[0].OBgauche.Position.Z = -5;
			this.OBdrapeaux[0].OBdroite.Position.Z = -5;

			this.OBdrapeaux[0].vectDroite = this.OBdrapeaux[0].OBdroite.Position;
			this.OBdrapeaux[0].vectGauche = this.OBdrapeaux[0].OBgauche.Position;

			for(int i=1;i<this.OBdrapeaux.Length;i++)
			{	
				// The gate centre is an integer from rmd between ±(24 - half the gap) multiplied
				// by a fractional draw; with a gap of 4 the bounds passed are -22 and 22.
				float fCentrePaire = rmd.Next(-24+(int)(fEcartPaire/2),24-(int)(fEcartPaire/2))*(float)rmd.NextDouble();
				this.OBdrapeaux[i].OBgauche = this.Scene.GetObject("drapeau").Clone("drapG"+i.ToString());
				this.OBdrapeaux[i].OBdroite = this.Scene.GetObject("drapeau").Clone("drapD"+i.ToString());

				// Gate i is placed at Z = fDistDrapeaux × i; gate 3 with the default spacing sits
				// at Z = 75.
				this.OBdrapeaux[i].OBgauche.Position.Z = this.fDistDrapeaux*i;
				this.OBdrapeaux[i].OBgauche.Position.X = fCentrePaire-fEcartPaire/2;
				// GetPosY returns the depth below the tile's top, so 1 minus it puts the flag base
				// one unit above the tile's surface in tile coordinates; BougeDecor adds piste2's
				// Y.
				this.OBdrapeaux[i].OBgauche.Position.Y = 1-this.GetPosY(this.OBdrapeaux[i].OBgauche.Position.X, this.OBdrapeaux[i].OBgauche.Position.Z);

				this.OBdrapeaux[i].OBdroite.Position.Z = this.fDistDrapeaux*i;
				this.OBdrapeaux[i].OBdroite.Position.X = fCentrePaire+fEcartPaire/2;
				this.OBdrapeaux[i].OBdroite.Position.Y = 1-this.GetPosY(this.OBdrapeaux[i].OBdroite.Position.X, this.OBdrapeaux[i].OBdroite.Position.Z);

				// GetRotX takes the distance down the slope as the skier's Z, which is negative.
				this.OBdrapeaux[i].OBgauche.Rotation.X = this.GetRotX(this.OBdrapeaux[i].OBgauche.Position.X, -this.OBdrapeaux[i].OBgauche.Position.Z, 0);
				this.OBdrapeaux[i].OBdroite.Rotation.X = this.GetRotX(this.OBdrapeaux[i].OBdroite.Position.X, -this.OBdrapeaux[i].OBdroite.Position.Z, 0);

				this.OBdrapeaux[i].vectDroite = this.OBdrapeaux[i].OBdroite.Position;
				this.OBdrapeaux[i].fRotD = this.OBdrapeaux[i].OBdroite.Rotation.X;
				this.OBdrapeaux[i].vectGauche = this.OBdrapeaux[i].OBgauche.Position;
				this.OBdrapeaux[i].fRotG = this.OBdrapeaux[i].OBgauche.Rotation.X;
			}

			// Gates 1 and above are added from last to first, then gate 0's left clone.
			for(int i=this.OBdrapeaux.Length-1;i>0;i--)
			{
			this.Scene.AddObject(this.OBdrapeaux[i].OBgauche);
			this.Scene.AddObject(this.OBdrapeaux[i].OBdroite);
			}
			this.Scene.AddObject(this.OBdrapeaux[0].OBgauche);
		}

		/// <summary>
		/// Fills tfPiste row by row; GetPosY interpolates between these points.
		/// </summary>
		private void InitPistes()
		{
			// Row 0 is the top edge of a tile; it is all zero, so a tile placed 420.211 lower
			// meets the end of the previous one.
			tfPiste[0,0] = 0;
			tfPiste[0,1] = 0;
			tfPiste[0,2] = 0;
			tfPiste[0,3] = 0;
			tfPiste[0,4] = 0;
			tfPiste[0,5] = 0;

			tfPiste[1,0] = -0.968f;
			tfPiste[1,1] = -0.968f;
			tfPiste[1,2] = -0.968f;
			tfPiste[1,3] = -0.968f;
			tfPiste[1,4] = -0.968f;
			tfPiste[1,5] = -0.968f;

			tfPiste[2,0] = -3.831f;
			tfPiste[2,1] = -3.831f;
			tfPiste[2,2] = -4.900f;
			tfPiste[2,3] = -5.363f;
			tfPiste[2,4] = -3.831f;
			tfPiste[2,5] = -3.831f;

			tfPiste[3,0] = -12.542f;
			tfPiste[3,1] = -14.488f;
			tfPiste[3,2] = -13.891f;
			tfPiste[3,3] = -14.542f;
			tfPiste[3,4] = -12.542f;
			tfPiste[3,5] = -12.542f;

			tfPiste[4,0] = -24.771f;
			tfPiste[4,1] = -23.631f;
			tfPiste[4,2] = -23.392f;
			tfPiste[4,3] = -24.771f;
			tfPiste[4,4] = -23.701f;
			tfPiste[4,5] = -24.771f;

			tfPiste[5,0] = -28.783f;
			tfPiste[5,1] = -30.647f;
			tfPiste[5,2] = -31.123f;
			tfPiste[5,3] = -30.618f;
			tfPiste[5,4] = -30.618f;
			tfPiste[5,5] = -28.783f;

			tfPiste[6,0] = -38.752f;
			tfPiste[6,1] = -39.127f;
			tfPiste[6,2] = -38.752f;
			tfPiste[6,3] = -38.752f;
			tfPiste[6,4] = -38.752f;
			tfPiste[6,5] = -38.752f;

			tfPiste[7,0] = -45.991f;
			tfPiste[7,1] = -45.805f;
			tfPiste[7,2] = -46.211f;
			tfPiste[7,3] = -44.914f;
			tfPiste[7,4] = -45.207f;
			tfPiste[7,5] = -44.071f;

			tfPiste[8,0] = -53.186f;
			tfPiste[8,1] = -53.186f;
			tfPiste[8,2] = -54.456f;
			tfPiste[8,3] = -53.186f;
			tfPiste[8,4] = -53.186f;
			tfPiste[8,5] = -53.186f;

			tfPiste[9,0] = -58.945f;
			tfPiste[9,1] = -60.516f;
			tfPiste[9,2] = -61.079f;
			tfPiste[9,3] = -60.802f;
			tfPiste[9,4] = -60.581f;
			tfPiste[9,5] = -58.945f;

			tfPiste[10,0] = -70.000f;
			tfPiste[10,1] = -67.715f;
			tfPiste[10,2] = -67.715f;
			tfPiste[10,3] = -67.715f;
			tfPiste[10,4] = -67.715f;
			tfPiste[10,5] = -70.000f;

			tfPiste[11,0] = -72.982f;
			tfPiste[11,1] = -72.478f;
			tfPiste[11,2] = -71.228f;
			tfPiste[11,3] = -71.228f;
			tfPiste[11,4] = -71.832f;
			tfPiste[11,5] = -72.982f;

			tfPiste[12,0] = -74.704f;
			tfPiste[12,1] = -75.596f;
			tfPiste[12,2] = -76.945f;
			tfPiste[12,3] = -77.604f;
			tfPiste[12,4] = -76.945f;
			tfPiste[12,5] = -74.704f;

			tfPiste[13,0] = -82.542f;
			tfPiste[13,1] = -84.488f;
			tfPiste[13,2] = -85.259f;
			tfPiste[13,3] = -86.193f;
			tfPiste[13,4] = -85.238f;
			tfPiste[13,5] = -82.542f;

			tfPiste[14,0] = -94.771f;
			tfPiste[14,1] = -92.613f;
			tfPiste[14,2] = -93.096f;
			tfPiste[14,3] = -93.633f;
			tfPiste[14,4] = -93.433f;
			tfPiste[14,5] = -94.771f;

			tfPiste[15,0] = -98.783f;
			tfPiste[15,1] = -99.980f;
			tfPiste[15,2] = -101.123f;
			tfPiste[15,3] = -100.28f;
			tfPiste[15,4] = -98.783f;
			tfPiste[15,5] = -98.783f;

			tfPiste[16,0] = -108.752f;
			tfPiste[16,1] = -108.367f;
			tfPiste[16,2] = -108.076f;
			tfPiste[16,3] = -107.487f;
			tfPiste[16,4] = -107.186f;
			tfPiste[16,5] = -108.752f;

			tfPiste[17,0] = -115.991f;
			tfPiste[17,1] = -115.875f;
			tfPiste[17,2] = -116.211f;
			tfPiste[17,3] = -114.071f;
			tfPiste[17,4] = -114.071f;
			tfPiste[17,5] = -114.071f;

			tfPiste[18,0] = -123.186f;
			tfPiste[18,1] = -123.186f;
			tfPiste[18,2] = -125.194f;
			tfPiste[18,3] = -123.186f;
			tfPiste[18,4] = -123.186f;
			tfPiste[18,5] = -123.186f;

			tfPiste[19,0] = -128.945f;
			tfPiste[19,1] = -129.882f;
			tfPiste[19,2] = -131.477f;
			tfPiste[19,3] = -130.802f;
			tfPiste[19,4] = -130.581f;
			tfPiste[19,5] = -128.945f;

			tfPiste[20,0] = -140.000f;
			tfPiste[20,1] = -140.000f;
			tfPiste[20,2] = -140.000f;
			tfPiste[20,3] = -140.000f;
			tfPiste[20,4] = -140.000f;
			tfPiste[20,5] = -140.000f;

			tfPiste[21,0] = -142.702f;
			tfPiste[21,1] = -144.753f;
			tfPiste[21,2] = -145.004f;
			tfPiste[21,3] = -145.004f;
			tfPiste[21,4] = -142.702f;
			tfPiste[21,5] = -142.702f;

			tfPiste[22,0] = -148.205f;
			tfPiste[22,1] = -149.312f;
			tfPiste[22,2] = -151.260f;
			tfPiste[22,3] = -150.391f;
			tfPiste[22,4] = -149.113f;
			tfPiste[22,5] = -148.205f;

			tfPiste[23,0] = -152.542f;
			tfPiste[23,1] = -156.750f;
			tfPiste[23,2] = -158.194f;
			tfPiste[23,3] = -157.731f;
			tfPiste[23,4] = -157.521f;
			tfPiste[23,5] = -152.542f;

			tfPiste[24,0] = -164.771f;
			tfPiste[24,1] = -164.771f;
			tfPiste[24,2] = -164.771f;
			tfPiste[24,3] = -164.771f;
			tfPiste[24,4] = -165.822f;
			tfPiste[24,5] = -164.771f;

			tfPiste[25,0] = -168.783f;
			tfPiste[25,1] = -171.132f;
			tfPiste[25,2] = -171.123f;
			tfPiste[25,3] = -170.509f;
			tfPiste[25,4] = -170.566f;
			tfPiste[25,5] = -168.783f;

			tfPiste[26,0] = -178.752f;
			tfPiste[26,1] = -179.717f;
			tfPiste[26,2] = -178.752f;
			tfPiste[26,3] = -178.752f;
			tfPiste[26,4] = -178.752f;
			tfPiste[26,5] = -178.752f;

			tfPiste[27,0] = -185.991f;
			tfPiste[27,1] = -186.383f;
			tfPiste[27,2] = -187.282f;
			tfPiste[27,3] = -187.103f;
			tfPiste[27,4] = -185.408f;
			tfPiste[27,5] = -184.071f;

			tfPiste[28,0] = -193.186f;
			tfPiste[28,1] = -193.186f;
			tfPiste[28,2] = -195.923f;
			tfPiste[28,3] = -194.737f;
			tfPiste[28,4] = -193.186f;
			tfPiste[28,5] = -193.186f;

			tfPiste[29,0] = -198.945f;
			tfPiste[29,1] = -202.767f;
			tfPiste[29,2] = -203.094f;
			tfPiste[29,3] = -203.753f;
			tfPiste[29,4] = -200.581f;
			tfPiste[29,5] = -198.945f;

			tfPiste[30,0] = -210.218f;
			tfPiste[30,1] = -210.218f;
			tfPiste[30,2] = -210.218f;
			tfPiste[30,3] = -210.218f;
			tfPiste[30,4] = -210.218f;
			tfPiste[30,5] = -210.218f;

			tfPiste[31,0] = -210.968f;
			tfPiste[31,1] = -214.126f;
			tfPiste[31,2] = -213.618f;
			tfPiste[31,3] = -213.618f;
			tfPiste[31,4] = -213.618f;
			tfPiste[31,5] = -210.968f;

			tfPiste[32,0] = -213.831f;
			tfPiste[32,1] = -218.032f;
			tfPiste[32,2] = -218.048f;
			tfPiste[32,3] = -218.013f;
			tfPiste[32,4] = -218.032f;
			tfPiste[32,5] = -213.831f;

			tfPiste[33,0] = -222.542f;
			tfPiste[33,1] = -224.488f;
			tfPiste[33,2] = -226.327f;
			tfPiste[33,3] = -224.542f;
			tfPiste[33,4] = -224.016f;
			tfPiste[33,5] = -222.542f;

			tfPiste[34,0] = -234.771f;
			tfPiste[34,1] = -231.107f;
			tfPiste[34,2] = -232.311f;
			tfPiste[34,3] = -231.713f;
			tfPiste[34,4] = -232.160f;
			tfPiste[34,5] = -234.771f;

			tfPiste[35,0] = -238.783f;
			tfPiste[35,1] = -238.783f;
			tfPiste[35,2] = -241.123f;
			tfPiste[35,3] = -238.783f;
			tfPiste[35,4] = -238.783f;
			tfPiste[35,5] = -238.783f;

			tfPiste[36,0] = -248.752f;
			tfPiste[36,1] = -248.208f;
			tfPiste[36,2] = -248.752f;
			tfPiste[36,3] = -247.269f;
			tfPiste[36,4] = -247.183f;
			tfPiste[36,5] = -248.752f;

			tfPiste[37,0] = -255.991f;
			tfPiste[37,1] = -254.347f;
			tfPiste[37,2] = -256.211f;
			tfPiste[37,3] = -254.071f;
			tfPiste[37,4] = -254.071f;
			tfPiste[37,5] = -254.071f;

			tfPiste[38,0] = -263.186f;
			tfPiste[38,1] = -261.971f;
			tfPiste[38,2] = -263.695f;
			tfPiste[38,3] = -263.186f;
			tfPiste[38,4] = -263.186f;
			tfPiste[38,5] = -263.186f;

			tfPiste[39,0] = -268.945f;
			tfPiste[39,1] = -268.945f;
			tfPiste[39,2] = -268.945f;
			tfPiste[39,3] = -270.802f;
			tfPiste[39,4] = -270.581f;
			tfPiste[39,5] = -268.945f;

			tfPiste[40,0] = -280.000f;
			tfPiste[40,1] = -280.000f;
			tfPiste[40,2] = -280.000f;
			tfPiste[40,3] = -280.000f;
			tfPiste[40,4] = -280.000f;
			tfPiste[40,5] = -280.000f;

			tfPiste[41,0] = -282.982f;
			tfPiste[41,1] = -282.982f;
			tfPiste[41,2] = -285.328f;
			tfPiste[41,3] = -285.328f;
			tfPiste[41,4] = -282.982f;
			tfPiste[41,5] = -282.982f;

			tfPiste[42,0] = -284.704f;
			tfPiste[42,1] = -288.994f;
			tfPiste[42,2] = -289.531f;
			tfPiste[42,3] = -290.190f;
			tfPiste[42,4] = -288.432f;
			tfPiste[42,5] = -284.704f;

			tfPiste[43,0] = -292.542f;
			tfPiste[43,1] = -294.488f;
			tfPiste[43,2] = -296.017f;
			tfPiste[43,3] = -296.045f;
			tfPiste[43,4] = -295.332f;
			tfPiste[43,5] = -292.542f;

			tfPiste[44,0] = -304.771f;
			tfPiste[44,1] = -303.007f;
			tfPiste[44,2] = -302.780f;
			tfPiste[44,3] = -303.806f;
			tfPiste[44,4] = -302.699f;
			tfPiste[44,5] = -304.771f;

			tfPiste[45,0] = -308.783f;
			tfPiste[45,1] = -310.793f;
			tfPiste[45,2] = -311.123f;
			tfPiste[45,3] = -310.564f;
			tfPiste[45,4] = -309.753f;
			tfPiste[45,5] = -308.783f;

			tfPiste[46,0] = -318.752f;
			tfPiste[46,1] = -319.257f;
			tfPiste[46,2] = -318.600f;
			tfPiste[46,3] = -317.674f;
			tfPiste[46,4] = -317.348f;
			tfPiste[46,5] = -318.752f;

			tfPiste[47,0] = -325.991f;
			tfPiste[47,1] = -325.808f;
			tfPiste[47,2] = -326.326f;
			tfPiste[47,3] = -325.250f;
			tfPiste[47,4] = -324.071f;
			tfPiste[47,5] = -324.071f;

			tfPiste[48,0] = -333.186f;
			tfPiste[48,1] = -332.184f;
			tfPiste[48,2] = -333.464f;
			tfPiste[48,3] = -333.186f;
			tfPiste[48,4] = -333.186f;
			tfPiste[48,5] = -333.186f;

			tfPiste[49,0] = -338.945f;
			tfPiste[49,1] = -338.945f;
			tfPiste[49,2] = -341.052f;
			tfPiste[49,3] = -340.174f;
			tfPiste[49,4] = -340.581f;
			tfPiste[49,5] = -338.945f;

			tfPiste[50,0] = -350.000f;
			tfPiste[50,1] = -347.569f;
			tfPiste[50,2] = -347.569f;
			tfPiste[50,3] = -347.569f;
			tfPiste[50,4] = -347.569f;
			tfPiste[50,5] = -350.000f;

			tfPiste[51,0] = -352.702f;
			tfPiste[51,1] = -352.702f;
			tfPiste[51,2] = -352.702f;
			tfPiste[51,3] = -352.702f;
			tfPiste[51,4] = -352.702f;
			tfPiste[51,5] = -352.702f;

			tfPiste[52,0] = -358.205f;
			tfPiste[52,1] = -358.205f;
			tfPiste[52,2] = -358.205f;
			tfPiste[52,3] = -359.737f;
			tfPiste[52,4] = -358.863f;
			tfPiste[52,5] = -358.205f;

			tfPiste[53,0] = -362.542f;
			tfPiste[53,1] = -365.802f;
			tfPiste[53,2] = -366.318f;
			tfPiste[53,3] = -367.197f;
			tfPiste[53,4] = -366.373f;
			tfPiste[53,5] = -362.549f;

			tfPiste[54,0] = -374.771f;
			tfPiste[54,1] = -373.448f;
			tfPiste[54,2] = -373.448f;
			tfPiste[54,3] = -374.771f;
			tfPiste[54,4] = -373.012f;
			tfPiste[54,5] = -374.778f;

			tfPiste[55,0] = -378.783f;
			tfPiste[55,1] = -380.060f;
			tfPiste[55,2] = -381.123f;
			tfPiste[55,3] = -380.732f;
			tfPiste[55,4] = -380.732f;
			tfPiste[55,5] = -378.783f;

			tfPiste[56,0] = -388.752f;
			tfPiste[56,1] = -391.092f;
			tfPiste[56,2] = -388.752f;
			tfPiste[56,3] = -388.752f;
			tfPiste[56,4] = -388.752f;
			tfPiste[56,5] = -388.752f;

			tfPiste[57,0] = -395.991f;
			tfPiste[57,1] = -396.503f;
			tfPiste[57,2] = -395.584f;
			tfPiste[57,3] = -395.968f;
			tfPiste[57,4] = -395.462f;
			tfPiste[57,5] = -394.071f;

			tfPiste[58,0] = -403.186f;
			tfPiste[58,1] = -403.186f;
			tfPiste[58,2] = -403.540f;
			tfPiste[58,3] = -403.186f;
			tfPiste[58,4] = -403.186f;
			tfPiste[58,5] = -403.186f;

			tfPiste[59,0] = -408.945f;
			tfPiste[59,1] = -409.802f;
			tfPiste[59,2] = -411.105f;
			tfPiste[59,3] = -410.802f;
			tfPiste[59,4] = -410.581f;
			tfPiste[59,5] = -408.945f;

			// Row 60, the bottom edge, is reached only by the clamped lookups in Deplace, GetRotX
			// and BougeDecor.
			tfPiste[60,0] = -408.945f;
			tfPiste[60,1] = -420.211f;
			tfPiste[60,2] = -420.211f;
			tfPiste[60,3] = -420.205f;
			tfPiste[60,4] = -420.211f;
			tfPiste[60,5] = -420.211f;

		}

		//-
		// Déplace
		//-
		private void Deplace()
		{
			// Advances the game by one frame: reads the platform, updates speed and heading, moves
			// the terrain, runs BougeDecor and moves the sounds.
			int iTime = System.Environment.TickCount;
			this.ideltaT = iTime-this.iRefTempsMvt;

			PointF xySkieur = new PointF(0,0);
			PointF xySkieurLib = new PointF(0,0);
			
			// Lean is the platform centre minus the calibrated rest centre, taken in plate units.
			xySkieur = gp.TrameAcquerir().ptCentre;
			xySkieurLib.X = xySkieur.X-this.fCentreDeReferenceX;
			xySkieurLib.Y = xySkieur.Y-this.fCentreDeReferenceY;

			// Mirroring X here turns every later lateral decision around without changing them.
			if(this.bInverseX)
			{
				xySkieurLib.X = -xySkieurLib.X;
			}

			// Positive Y slows the skier and negative Y speeds it up. The shown pose is moved in
			// two steps: first by 10 minus the stored offset, then by the new offset, which is
			// kept for the next frame.
			if(xySkieurLib.Y>0)
			{
				// For Y = fMaxSud / 2 the new offset is 5 + min(4.9 × 0.5, 4.9) = 7.45; the offset
				// is capped at 9.9.
				this.OBPoursuivi.AvancerAnimation(10-this.fSaveAnimTmp);
				this.fSaveAnimTmp = 5 + Math.Min(4.9f*xySkieurLib.Y/fMaxSud,4.9f);
				this.OBPoursuivi.AvancerAnimation(this.fSaveAnimTmp);
				// With fVitesseAccel 5, half of the south lean and a 20 ms frame, the speed drops
				// by 5 × 0.5 × 0.02 = 0.05, never below fVitesseMin.
				this.fVitesse = Math.Max(this.fVitesse - this.fVitesseAccel*xySkieurLib.Y/fMaxSud*ideltaT/1000,fVitesseMin);
			}
			else
			{
				this.OBPoursuivi.AvancerAnimation(10-this.fSaveAnimTmp);
				// Leaning north lowers the offset toward 0.1 and raises the speed by the same
				// formula, capped at fVitesseMax.
				this.fSaveAnimTmp = 5 - Math.Min(4.9f*-xySkieurLib.Y/fMaxNord,4.9f);
				this.OBPoursuivi.AvancerAnimation(this.fSaveAnimTmp);
				this.fVitesse = Math.Min(this.fVitesse + this.fVitesseAccel*-xySkieurLib.Y/fMaxNord*ideltaT/1000,fVitesseMax);
			}

			// The target heading scales with lateral lean up to ±fAngleMax. With fAngleMax 40 and
			// X = fMaxEst / 2 the target is 20°.
			float fAngle;
			if(xySkieurLib.X>0)
			{
				fAngle = (float)Math.Min(RMMath.DegresToRadian(this.fAngleMax)*xySkieurLib.X/fMaxEst,RMMath.DegresToRadian(this.fAngleMax));
				// The skier's roll leans against the turn, up to 10° at full lean, with the sign
				// opposite to X.
				this.OBPoursuivi.Rotation.Z = (float)System.Math.Max(RMMath.DegresToRadian(10)*-xySkieurLib.X/fMaxEst,-RMMath.DegresToRadian(10));
			}
			else
			{
				fAngle = (float)Math.Max(RMMath.DegresToRadian(this.fAngleMax)*xySkieurLib.X/fMaxOuest,-RMMath.DegresToRadian(this.fAngleMax));
				this.OBPoursuivi.Rotation.Z = (float)System.Math.Min(RMMath.DegresToRadian(10)*-xySkieurLib.X/fMaxOuest,RMMath.DegresToRadian(10));
			}

			// The heading moves toward the target by at most fAngleAccel per second and stops on
			// it; at 140°/s a 20 ms frame turns it by at most 2.8°.
			if(this.OBPoursuivi.Rotation.Y>fAngle)
			{
				this.OBPoursuivi.Rotation.Y = (float)Math.Max(this.OBPoursuivi.Rotation.Y-RMMath.DegresToRadian(this.fAngleAccel)*(float)this.ideltaT/1000,fAngle);
			}
			else
			{
				if(this.OBPoursuivi.Rotation.Y<fAngle)
				{
					this.OBPoursuivi.Rotation.Y = (float)Math.Min(this.OBPoursuivi.Rotation.Y+RMMath.DegresToRadian(this.fAngleAccel)*(float)this.ideltaT/1000,fAngle);
				}
			}

			// The turn sound plays when the lean side differs from fSavSens and the target is
			// exactly the clamp value, which happens only when Min or Max returned the limit.
			// fSavSens starts at 0, so the first full-lock lean to either side plays it.
			if(Math.Sign(xySkieurLib.X)!=Math.Sign(this.fSavSens))
			{
				// The sound is placed one unit to the side opposite the lean before it restarts.
				if(Math.Abs(fAngle)==RMMath.DegresToRadian(fAngleMax))
				{
					rms3dtourne.Stop();
					rms3dtourne.Move(new Vector3(-Math.Sign(xySkieurLib.X),0,0));
					rms3dtourne.Play();
					fSavSens = xySkieurLib.X;
				}
			}

			this.tx2dVitesse.Text = ((int)this.fVitesse).ToString()+"m/s";
			this.tx2dVitesse.X = 0;
			this.tx2dVitesse.Y = 550;
			this.tx2dVitesse.Color = Color.Black;

			// Speed is split along the heading: the cosine part moves the terrain toward the skier
			// and the sine part moves the skier sideways.
			float DeplacementVertical = fVitesse*(float)Math.Cos(this.OBPoursuivi.Rotation.Y);
			float DeplacementHorizontal = fVitesse*(float)Math.Sin(this.OBPoursuivi.Rotation.Y);

			// The skier's Z is fixed; forward motion is made by lowering piste2's Z, which falls
			// from 0 toward -600 across one tile.
			this.OBpiste2.Position.Z -= (float)ideltaT/1000*DeplacementVertical;
			// X is clamped to ±24.99 so that GetPosY's column index, ceil((X + 25) / 10), stays
			// within the table's columns 0 to 5.
			this.OBPoursuivi.Position.X = (float)System.Math.Min(System.Math.Max(this.OBPoursuivi.Position.X+(float)(ideltaT/1000f)*DeplacementHorizontal,-24.99),24.99);

			// Once the tile has scrolled 600 units, piste2 takes the Z of piste1, which BougeDecor
			// has placed 600 units ahead, and the previous-frame points are reset near the top of
			// the tile so the next crossing segments do not span the jump.
			if(OBpiste2.Position.Z<=-600)
			{
				this.OBpiste2.Position.Z = this.OBpiste1.Position.Z-(float)ideltaT/1000*DeplacementVertical;
				this.PfSaveSki.X = this.OBPoursuivi.Position.X+(float)Math.Sin(this.OBPoursuivi.Rotation.Y);
				this.PfSaveSki.Y = -1+(float)Math.Cos(this.OBPoursuivi.Rotation.Y);
				this.PfSaveSkiarr.X = this.OBPoursuivi.Position.X-(float)Math.Sin(this.OBPoursuivi.Rotation.Y);
				this.PfSaveSkiarr.Y = -1-(float)Math.Cos(this.OBPoursuivi.Rotation.Y);
				this.PfSavePlay.X = this.OBPoursuivi.Position.X;
				this.PfSavePlay.Y = -1;
			}
			
			float fCompuY, fCompuY2, fCompuY3;
			// Depths under the ski tip (one unit ahead along the heading), the skier and the tail;
			// the Z clamps to -599.999 and -0.999 keep the row index within 0 to 60.
			fCompuY = this.GetPosY((float)Math.Min(Math.Max(this.OBPoursuivi.Position.X+(float)Math.Sin(this.OBPoursuivi.Rotation.Y),-24.99),24.99), (float)Math.Max(this.OBpiste2.Position.Z-(float)Math.Cos(this.OBPoursuivi.Rotation.Y),-599.999));
			fCompuY2 = this.GetPosY(this.OBPoursuivi.Position.X, this.OBpiste2.Position.Z);
			fCompuY3 = this.GetPosY((float)Math.Min(Math.Max(this.OBPoursuivi.Position.X-(float)Math.Sin(this.OBPoursuivi.Rotation.Y),-24.99),24.99), (float)Math.Min(this.OBpiste2.Position.Z+(float)Math.Cos(this.OBPoursuivi.Rotation.Y),-0.999));
			// piste2 is raised by the smallest of the three depths, the one under the highest of
			// the three points.
			this.OBpiste2.Position.Y = Math.Min(Math.Min(fCompuY,fCompuY2),fCompuY3);
			
			// Pitch comes from the same three probe points, at the skier's current place on the
			// tile.
			this.OBPoursuivi.Rotation.X = GetRotX(this.OBPoursuivi.Position.X, this.OBpiste2.Position.Z, this.OBPoursuivi.Rotation.Y);

			// BougeDecor must run after piste2 has moved and before the previous-frame points
			// below are replaced, because it tests the segment from the previous points to the
			// current ones.
			this.BougeDecor();
			
			// Stores this frame's tip, centre and tail as (X, distance down the tile) for the next
			// frame's crossing tests.
			this.PfSaveSki.X = this.OBPoursuivi.Position.X+(float)Math.Sin(this.OBPoursuivi.Rotation.Y);
			this.PfSaveSki.Y = Math.Abs(this.OBpiste2.Position.Z-(float)Math.Cos(this.OBPoursuivi.Rotation.Y));
			this.PfSaveSkiarr.X = this.OBPoursuivi.Position.X-(float)Math.Sin(this.OBPoursuivi.Rotation.Y);
            this.PfSaveSkiarr.Y = Math.Abs(this.OBpiste2.Position.Z+(float)Math.Cos(this.OBPoursuivi.Rotation.Y));
			this.PfSavePlay.X = this.OBPoursuivi.Position.X;
            this.PfSavePlay.Y = Math.Abs(this.OBpiste2.Position.Z);

			
			// The first applause source drifts by (-7.65, -3.6, +5.25) units per second; going
			// from X = 32 to -19 takes 51 / 7.65 ≈ 6.7 seconds, after which it restarts from (32,
			// 10, 14).
			this.rmstAppl1.X -= 7.65f*ideltaT/1000f;
			this.rmstAppl1.Y -= 3.6f *ideltaT/1000f;
			this.rmstAppl1.Z += 5.25f*ideltaT/1000f;
			if(this.rmstAppl1.X<=-19)
			{
				this.rmstAppl1.X = 32.0f;
				this.rmstAppl1.Y = 10.0f;
				this.rmstAppl1.Z = 14.0f;
			}

            


			// Applause and cable-car sources are placed relative to the skier's X and the terrain
			// tiles, so they move with the scenery.
			this.rms3dApplause1.Move(new Vector3(rmstAppl1.X-OBPoursuivi.Position.X,this.OBpiste1.Position.Y+rmstAppl1.Y,this.OBpiste1.Position.Z+rmstAppl1.Z));
			this.rms3dSmallTelef.Move(new Vector3(rmstAppl1.X-OBPoursuivi.Position.X,this.OBpiste1.Position.Y+rmstAppl1.Y,this.OBpiste1.Position.Z+rmstAppl1.Z));
			this.rms3dApplause2.Move(new Vector3(43-OBPoursuivi.Position.X,this.OBpiste1.Position.Y-68,this.OBpiste1.Position.Z+135));
			this.rms3dApplause3.Move(new Vector3(0-OBPoursuivi.Position.X,this.OBpiste2.Position.Y-316,this.OBpiste2.Position.Z+489));
			// The wind source sits one unit along the heading. The two lines after this one raise
			// the wind and glide frequencies with speed: at fVitesse 10 they are 40000 + 15000 =
			// 55000 and 40000 + 20000 = 60000.
			this.rms3dVent.Move(new Vector3(-(float)Math.Sin(OBPoursuivi.Rotation.Y),0,(float)Math.Cos(OBPoursuivi.Rotation.Y)));
			((Microsoft.DirectX.DirectSound.Buffer)rms3dVent.SecondaryBuffer).Frequency = (int)(40000+fVitesse*1500);
			((Microsoft.DirectX.DirectSound.Buffer)rms3dGlisse.SecondaryBuffer).Frequency = (int)(40000+fVitesse*2000);

			// The listener gets the skier's movement as its velocity.
			this.rmlPlayer.MoveSpeed(this.OBPoursuivi.Position, new Microsoft.DirectX.Vector3(DeplacementHorizontal,0,DeplacementVertical));
			this.rms3dGrosTelef.Move(new Vector3(35-OBPoursuivi.Position.X,OBpiste2.Position.Y-309,OBpiste2.Position.Z+477));
			// The flag sound moves toward the skier with the terrain after it has been placed at a
			// hit flag.
			this.rms3dChute.Move(new Vector3(rms3dChute.Position.X,rms3dChute.Position.Y,rms3dChute.Position.Z-(float)ideltaT/1000*DeplacementVertical ));

			// Frames with ideltaT = 0 are not counted, which avoids a division by zero.
			if (ideltaT>0)
			{
				fps = fps + (1000f/ideltaT);
				fpsi++;
			}

			// After 50 counted frames the sum is averaged and floored: 50 frames of 20 ms each sum
			// to 2500, shown as 50Fps when F9 display is on.
			if(fpsi==50)
			{
				fps = (float)Math.Floor(fps/50);
				FpsAffiche(fps.ToString()+"Fps");
				fpsi = 0;
				fps = 0;
			}

			// Updated last, so the next call measures the whole frame including rendering and
			// input.
			iRefTempsMvt = iTime;
		}

		/// <summary>
		/// Moves the camera, lights and scenery to match piste2, wraps gates to the next tile, sets
		/// Rotation.X to 2 on flags the skis cross and counts gate passages.
		/// </summary>
		private void BougeDecor()
		{
			// The camera stays 2.25 units behind the skier along its heading; its X is held within
			// ±23.
			Scene.Camera.Position.Z = OBPoursuivi.Position.Z-(float)Math.Cos(OBPoursuivi.Rotation.Y)*2.25f;
			Scene.Camera.Position.X = Math.Min(Math.Max(OBPoursuivi.Position.X,-23),23);
			// The camera is raised by the depth under the skier minus the depth 2.25 units back
			// along the heading, never below 2.5 units.
			Scene.Camera.Position.Y = Math.Max(this.GetPosY(OBPoursuivi.Position.X,OBpiste2.Position.Z) - this.GetPosY((float)Math.Min(Math.Max(OBPoursuivi.Position.X-2.25*Math.Sin(OBPoursuivi.Rotation.Y),-24.99),24.99), (float)Math.Min(OBpiste2.Position.Z+2.25*Math.Cos(OBPoursuivi.Rotation.Y),-0.999))+2.5f,2.5f) ;
			Scene.Camera.UseTarget = true;
			Scene.Camera.LocalTarget = new Vector3(OBPoursuivi.Position.X, OBPoursuivi.Position.Y+1, OBPoursuivi.Position.Z+(float)Math.Cos(OBPoursuivi.Rotation.Y));

			Scene.GetLight("LumPlayer").Light.YPosition = OBPoursuivi.Position.Y +50;
			Scene.GetLight("LumPlayer").Light.ZPosition = OBPoursuivi.Position.Z -50;
			Scene.GetLight("Lum1").Light.YPosition = OBPoursuivi.Position.Y +27.71f;
			Scene.GetLight("Lum1").Light.ZPosition = OBPoursuivi.Position.Z +114.0f;
			Scene.GetLight("Lum2").Light.YPosition = OBPoursuivi.Position.Y -155.683f;
			Scene.GetLight("Lum2").Light.ZPosition = OBPoursuivi.Position.Z +245.754f;
			Scene.GetLight("Lum3").Light.YPosition = OBPoursuivi.Position.Y -22.805f;
			Scene.GetLight("Lum3").Light.ZPosition = OBPoursuivi.Position.Z +90.346f;

			// piste1 either coincides with piste2 or, once piste2 has scrolled past Z = -310, sits
			// 600 units ahead as the next tile.
			this.OBpiste1.Position = this.OBpiste2.Position;

			if (this.OBpiste2.Position.Z<-310)
			{
				this.OBpiste1.Position.Z = this.OBpiste2.Position.Z+600;
			}
			
			// A tile placed ahead is dropped by the 420.211-unit drop of one tile so its top edge
			// meets piste2's bottom edge.
			if(this.OBpiste1.Position.Z>0)
			{
				this.OBpiste1.Position.Y = this.OBpiste2.Position.Y-420.211f;
			}
			else
			{
				this.OBpiste1.Position.Y = this.OBpiste2.Position.Y;
			}

			// Trees and decor copy the tile positions so they scroll with them.
			this.OBarbres1.Position = this.OBpiste1.Position;
			this.OBarbres2.Position = this.OBpiste2.Position;
			this.OBdecor1.Position = this.OBpiste1.Position;
			this.OBdecor2.Position = this.OBpiste2.Position;
            
			// Current tip, centre and tail in the same (X, distance down the tile) form as
			// PfSaveSki, PfSavePlay and PfSaveSkiarr.
			PointF savePoint = new PointF(OBPoursuivi.Position.X+(float)Math.Sin(OBPoursuivi.Rotation.Y), Math.Abs(OBpiste2.Position.Z-(float)Math.Cos(OBPoursuivi.Rotation.Y)));
			PointF savePoint2 = new PointF(OBPoursuivi.Position.X, Math.Abs(OBpiste2.Position.Z));
			PointF savePoint3 = new PointF(OBPoursuivi.Position.X-(float)Math.Sin(OBPoursuivi.Rotation.Y), Math.Abs(OBpiste2.Position.Z+(float)Math.Cos(OBPoursuivi.Rotation.Y)));

			PointF intersectionG = new PointF();
			PointF intersectionD = new PointF();
            
			PointF P1 = new PointF();
			PointF P2 = new PointF();
			PointF P3 = new PointF();
			PointF P4 = new PointF();

			// Gates are placed and tested in one pass, for every gate on every frame.
			for(int i=0;i<this.OBdrapeaux.Length;i++)
			{
				// A gate's world Y and Z are its layout position plus piste2's offset.
				this.OBdrapeaux[i].OBgauche.Position.Z = this.OBdrapeaux[i].vectGauche.Z + this.OBpiste2.Position.Z;
				this.OBdrapeaux[i].OBgauche.Position.Y = this.OBdrapeaux[i].vectGauche.Y + this.OBpiste2.Position.Y;
            
				this.OBdrapeaux[i].OBdroite.Position.Z = this.OBdrapeaux[i].vectDroite.Z + this.OBpiste2.Position.Z;
				this.OBdrapeaux[i].OBdroite.Position.Y = this.OBdrapeaux[i].vectDroite.Y + this.OBpiste2.Position.Y;

				// A gate more than 10 units behind, or more than 300 ahead, is placed on the next
				// tile, 600 further and 420.211 lower. The test uses only the right flag and the
				// left follows it.
				if(this.OBdrapeaux[i].OBdroite.Position.Z<-10 || this.OBdrapeaux[i].OBdroite.Position.Z>300)
				{
					this.OBdrapeaux[i].OBgauche.Position.Z += 600;
					this.OBdrapeaux[i].OBgauche.Position.Y -= 420.211f;
					// Restoring the standing pitch raises a flag set to 2 before it comes around
					// again.
					this.OBdrapeaux[i].OBgauche.Rotation.X = this.OBdrapeaux[i].fRotG;

					this.OBdrapeaux[i].OBdroite.Position.Z += 600;
					this.OBdrapeaux[i].OBdroite.Position.Y -= 420.211f;
					this.OBdrapeaux[i].OBdroite.Rotation.X = this.OBdrapeaux[i].fRotD;
				}
				else
				{
					// A flag already at Rotation.X = 2 is not tested again. Each flag is a 1-unit
					// segment across X at its layout Z.
					if(OBdrapeaux[i].OBgauche.Rotation.X!=2)
					{
						// The segment is tested against the tip's path, then the centre's, then
						// the tail's. The next one is tried only when DroiteIntersection returns
						// false; a true result whose point lies outside the bounds stops the
						// chain.
						P3.X = OBdrapeaux[i].OBgauche.Position.X+0.5f;
						P3.Y = OBdrapeaux[i].vectGauche.Z;
						P4.X = OBdrapeaux[i].OBgauche.Position.X-0.5f;
						P4.Y = OBdrapeaux[i].vectGauche.Z;

						if(RMMath.DroiteIntersection(PfSaveSki, savePoint, P3, P4, ref intersectionG))
						{
							// DroiteIntersection gives a point on the two lines; checking it
							// against the bounds of both segments keeps only crossings within both
							// segments.
							if(intersectionG.X>=Math.Min(P3.X, P4.X) && intersectionG.X<=Math.Max(P3.X, P4.X) && intersectionG.X>=Math.Min(PfSaveSki.X, savePoint.X) && intersectionG.X<=Math.Max(PfSaveSki.X, savePoint.X) && intersectionG.Y>=Math.Min(P3.Y, P4.Y) && intersectionG.Y<=Math.Max(P3.Y, P4.Y) && intersectionG.Y>=Math.Min(PfSaveSki.Y, savePoint.Y) && intersectionG.Y<= Math.Max(PfSaveSki.Y, savePoint.Y))
							{
								// Setting Rotation.X to 2 marks the flag as hit and stops further
								// tests; the flag sound is placed near the flag and played.
								OBdrapeaux[i].OBgauche.Rotation.X = 2;
								rms3dChute.Move(new Vector3((this.OBdrapeaux[i].OBgauche.Position.X-OBPoursuivi.Position.X)*-(float)Math.Sin(OBPoursuivi.Rotation.Y),this.OBdrapeaux[i].OBgauche.Position.Y,this.OBdrapeaux[i].OBgauche.Position.Z*(float)Math.Cos(OBPoursuivi.Rotation.Y)));
								this.rms3dChute.Play();
							}
						}
						else
						{
							if(RMMath.DroiteIntersection(PfSavePlay, savePoint2, P3, P4, ref intersectionG))
							{
								if(intersectionG.X>=Math.Min(P3.X, P4.X) && intersectionG.X<=Math.Max(P3.X, P4.X) && intersectionG.X>=Math.Min(PfSavePlay.X, savePoint2.X) && intersectionG.X<=Math.Max(PfSavePlay.X, savePoint2.X) && intersectionG.Y>=Math.Min(P3.Y, P4.Y) && intersectionG.Y<=Math.Max(P3.Y, P4.Y) && intersectionG.Y>=Math.Min(PfSavePlay.Y, savePoint2.Y) && intersectionG.Y<= Math.Max(PfSavePlay.Y, savePoint2.Y))
								{
									OBdrapeaux[i].OBgauche.Rotation.X = 2;
									rms3dChute.Move(new Vector3((this.OBdrapeaux[i].OBgauche.Position.X-OBPoursuivi.Position.X)*-(float)Math.Sin(OBPoursuivi.Rotation.Y),this.OBdrapeaux[i].OBgauche.Position.Y,this.OBdrapeaux[i].OBgauche.Position.Z*(float)Math.Cos(OBPoursuivi.Rotation.Y)));
									this.rms3dChute.Play();
								}
							}
							else
							{
								if(RMMath.DroiteIntersection(PfSaveSkiarr, savePoint3, P3, P4, ref intersectionG))
								{
									if(intersectionG.X>=Math.Min(P3.X, P4.X) && intersectionG.X<=Math.Max(P3.X, P4.X) && intersectionG.X>=Math.Min(PfSaveSkiarr.X, savePoint3.X) && intersectionG.X<=Math.Max(PfSaveSkiarr.X, savePoint3.X) && intersectionG.Y>=Math.Min(P3.Y, P4.Y) && intersectionG.Y<=Math.Max(P3.Y, P4.Y) && intersectionG.Y>=Math.Min(PfSaveSkiarr.Y, savePoint3.Y) && intersectionG.Y<= Math.Max(PfSaveSkiarr.Y, savePoint3.Y))
									{
										OBdrapeaux[i].OBgauche.Rotation.X = 2;
										this.rms3dChute.Move(new Vector3((this.OBdrapeaux[i].OBgauche.Position.X-OBPoursuivi.Position.X)*-(float)Math.Sin(OBPoursuivi.Rotation.Y),this.OBdrapeaux[i].OBgauche.Position.Y,this.OBdrapeaux[i].OBgauche.Position.Z*(float)Math.Cos(OBPoursuivi.Rotation.Y)));
										this.rms3dChute.Play();
									}
								}
							}
						}
					}

					
					
					// The right flag gets the same three-step test as the left, using P1 and P2.
					if(OBdrapeaux[i].OBdroite.Rotation.X!=2)
					{
						P1.X = OBdrapeaux[i].OBdroite.Position.X+0.5f;
						P1.Y = OBdrapeaux[i].vectDroite.Z;
						P2.X = OBdrapeaux[i].OBdroite.Position.X-0.5f;
						P2.Y = OBdrapeaux[i].vectDroite.Z;

						if(RMMath.DroiteIntersection(PfSaveSki, savePoint, P1, P2, ref intersectionD))
						{
							if(intersectionD.X>=Math.Min(P1.X, P2.X) && intersectionD.X<=Math.Max(P1.X, P2.X) && intersectionD.X>=Math.Min(PfSaveSki.X, savePoint.X) && intersectionD.X<=Math.Max(PfSaveSki.X, savePoint.X) && intersectionD.Y>=Math.Min(P1.Y, P2.Y) && intersectionD.Y<=Math.Max(P1.Y, P2.Y) && intersectionD.Y>=Math.Min(PfSaveSki.Y, savePoint.Y) && intersectionD.Y<= Math.Max(PfSaveSki.Y, savePoint.Y))
							{
								OBdrapeaux[i].OBdroite.Rotation.X = 2;
								rms3dChute.Move(new Vector3((this.OBdrapeaux[i].OBdroite.Position.X-OBPoursuivi.Position.X)*-(float)Math.Sin(OBPoursuivi.Rotation.Y),this.OBdrapeaux[i].OBdroite.Position.Y,this.OBdrapeaux[i].OBdroite.Position.Z*(float)Math.Cos(OBPoursuivi.Rotation.Y)));
								this.rms3dChute.Play();
							}
						}
						else
						{
							if (RMMath.DroiteIntersection(PfSavePlay, savePoint2, P1, P2, ref intersectionD))
							{
								if(intersectionD.X>=Math.Min(P1.X, P2.X) && intersectionD.X<=Math.Max(P1.X, P2.X) && intersectionD.X>=Math.Min(PfSavePlay.X, savePoint2.X) && intersectionD.X<=Math.Max(PfSavePlay.X, savePoint2.X) && intersectionD.Y>=Math.Min(P1.Y, P2.Y) && intersectionD.Y<=Math.Max(P1.Y, P2.Y) && intersectionD.Y>=Math.Min(PfSavePlay.Y, savePoint2.Y) && intersectionD.Y<= Math.Max(PfSavePlay.Y, savePoint2.Y))
								{
									OBdrapeaux[i].OBdroite.Rotation.X = 2;
									rms3dChute.Move(new Vector3((this.OBdrapeaux[i].OBdroite.Position.X-OBPoursuivi.Position.X)*-(float)Math.Sin(OBPoursuivi.Rotation.Y),this.OBdrapeaux[i].OBdroite.Position.Y,this.OBdrapeaux[i].OBdroite.Position.Z*(float)Math.Cos(OBPoursuivi.Rotation.Y)));
									this.rms3dChute.Play();
								}
							}
							else
							{
								if(RMMath.DroiteIntersection(PfSaveSkiarr, savePoint3, P1, P2, ref intersectionD))
								{
									if(intersectionD.X>=Math.Min(P1.X, P2.X) && intersectionD.X<=Math.Max(P1.X, P2.X) && intersectionD.X>=Math.Min(PfSaveSkiarr.X, savePoint3.X) && intersectionD.X<=Math.Max(PfSaveSkiarr.X, savePoint3.X) && intersectionD.Y>=Math.Min(P1.Y, P2.Y) && intersectionD.Y<=Math.Max(P1.Y, P2.Y) && intersectionD.Y>=Math.Min(PfSaveSkiarr.Y, savePoint3.Y) && intersectionD.Y<= Math.Max(PfSaveSkiarr.Y, savePoint3.Y))
									{
										OBdrapeaux[i].OBdroite.Rotation.X = 2;
										this.rms3dChute.Move(new Vector3((this.OBdrapeaux[i].OBdroite.Position.X-OBPoursuivi.Position.X)*-(float)Math.Sin(OBPoursuivi.Rotation.Y),this.OBdrapeaux[i].OBdroite.Position.Y,this.OBdrapeaux[i].OBdroite.Position.Z*(float)Math.Cos(OBPoursuivi.Rotation.Y)));
										this.rms3dChute.Play();
									}
								}
							}
						}
					}
					// The segment between the two flag bases is tested against the skier centre's
					// path; a crossing adds one point and restarts all three applause sounds.
					PointF savePointUD = new PointF();
					savePointUD.X = OBdrapeaux[i].OBdroite.Position.X;
					savePointUD.Y = OBdrapeaux[i].vectDroite.Z;
                    
					PointF savePointUG = new PointF();
					savePointUG.X = OBdrapeaux[i].OBgauche.Position.X;
					savePointUG.Y = OBdrapeaux[i].vectGauche.Z;
                    
					// The gate test is independent of the flag tests, so a frame can both hit a
					// flag and count the gate. A path that touches the line on two frames in a row
					// counts twice.
					if(RMMath.DroiteIntersection(PfSavePlay, savePoint2, savePointUD, savePointUG, ref intersectionG))
					{
						if(intersectionG.X>=Math.Min(savePointUD.X, savePointUG.X) && intersectionG.X<=Math.Max(savePointUD.X, savePointUG.X) && intersectionG.X>=Math.Min(PfSavePlay.X, savePoint2.X) && intersectionG.X<=Math.Max(PfSavePlay.X, savePoint2.X) && intersectionG.Y>=Math.Min(savePointUD.Y, savePointUG.Y) && intersectionG.Y<=Math.Max(savePointUD.Y, savePointUG.Y) && intersectionG.Y>=Math.Min(PfSavePlay.Y, savePoint2.Y) && intersectionG.Y<= Math.Max(PfSavePlay.Y, savePoint2.Y))
						{
							this.iScore++;
							this.rms3dApplause1.Stop();
							this.rms3dApplause1.Play();
							this.rms3dApplause2.Stop();
							this.rms3dApplause2.Play();
							this.rms3dApplause3.Stop();
							this.rms3dApplause3.Play();
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the depth below the tile's top edge at (X, Z), taken from tfPiste; Z may be
		/// given with either sign because only its absolute value is used.
		/// </summary>
		private float GetPosY(float fPosX, float fPosZ)
		{
			// On an exact grid line the floor and ceiling indices below would be equal, collapsing
			// the triangle's corners; moving the point by one unit keeps them apart. Z = -20
			// becomes -19 and X = -5 becomes -4.
			if(fPosZ%10==0)
			{
				fPosZ += 1;
			}	

			if((fPosX+25)%10==0)
			{
				fPosX += 1;
			}

			float fPosX1, fPosX1Sav, fPosZ1, fPosZ1Sav, fPosY, fPosYS, fPosYS2, fPosYS3;
			Vector3 vectDroite = new Vector3();
			Vector3 vectGauche = new Vector3();
			Vector3 vectDroiteS = new Vector3();
			Vector3 vectGaucheS = new Vector3();
			Plane planTriangle = new Plane();

			//- travail sur le X
			fPosX1Sav = (float)Math.Floor(Math.Abs(fPosX+25)/10);
			// The four corners are the grid points around (X + 25, |Z|): floor and ceiling of each
			// divided by 10.
			fPosX1 = (float)Math.Ceiling(Math.Abs(fPosX+25)/10);

			//- travail sur le Z
			fPosZ1Sav = (float)Math.Floor(Math.Abs(fPosZ)/10);
			fPosZ1 = (float)Math.Ceiling(Math.Abs(fPosZ)/10);

			// Heights at the cell's corners: first row, first and second column, then second row,
			// second and first column.
			fPosY = tfPiste[(int)fPosZ1Sav,(int)fPosX1Sav];
			fPosYS = tfPiste[(int)fPosZ1Sav,(int)fPosX1];
			fPosYS3 = tfPiste[(int)fPosZ1,(int)fPosX1];
			fPosYS2 = tfPiste[(int)fPosZ1,(int)fPosX1Sav];

			// Corner positions are rebuilt at 10-unit spacing so the plane is set in the same
			// coordinates as the query point.
			vectDroite = new Vector3(fPosX1Sav*10,fPosY,fPosZ1Sav*10);
			vectGauche = new Vector3(fPosX1*10,fPosYS, fPosZ1Sav*10);
			vectGaucheS = new Vector3(fPosX1*10,fPosYS3, fPosZ1*10);
			vectDroiteS = new Vector3(fPosX1Sav*10,fPosYS2, fPosZ1*10);
			
			// The cell is split along its diagonal; the fractional parts of X + 25 and |Z| pick
			// the triangle that contains the point.
			if(Math.Abs((fPosX+25))%10>=Math.Abs(fPosZ)%10)
			{
				planTriangle = Plane.FromPoints(vectDroite,vectGauche,vectGaucheS);
			}
			else
			{
				planTriangle = Plane.FromPoints(vectGaucheS, vectDroiteS, vectDroite);  
			}

			// Solves the plane A·x + B·y + C·z + D = 0 for y and returns its negation, a positive
			// depth for the table's negative heights. At X = 0, Z = -5 the triangle lies between
			// rows 0 and 1 of columns 2 and 3, the height is -0.484 and 0.484 is returned.
			return -((-(planTriangle.A*Math.Abs(fPosX+25))-planTriangle.C*Math.Abs(fPosZ)-planTriangle.D)/planTriangle.B);
		}

		/// <summary>
		/// Returns the pitch, in radians, of a body whose front and back ends sit one unit ahead
		/// and behind along heading fRotY. The slope is measured from whichever end is lowest
		/// relative to the height at the given point.
		/// </summary>
		private float GetRotX(float fPosX, float fPosZ, float fRotY)
		{
			// The same grid-line shift as in GetPosY.
			if(fPosZ%10==0)
			{
				fPosZ += 1;
			}
			
			if((fPosX+25)%10==0)
			{
				fPosX += 1;
			}

			float fCompRot=0, fCompRot1=0, fCompRot2=0, fMin;

			// Depths one unit ahead along the heading, at the point, and one unit behind, clamped
			// like Deplace's probes so the rows stay within the table.
			fCompRot = GetPosY((float)Math.Min(Math.Max(fPosX+(float)Math.Sin(fRotY),-24.99),24.99), (float)Math.Max(fPosZ-(float)Math.Cos(fRotY),-599.999));
			fCompRot1 = GetPosY(fPosX, fPosZ);
			fCompRot2 = GetPosY((float)Math.Min(Math.Max(fPosX-(float)Math.Sin(fRotY),-24.99),24.99), (float)Math.Min(fPosZ+(float)Math.Cos(fRotY),-0.999));

			// GetPosY returns depths, so the smallest value is the highest of the three points.
			fMin =  Math.Min(Math.Min(fCompRot,fCompRot1),fCompRot2);

			// When the front point is highest the result is atan(front - centre), with the
			// one-unit offset as the run: front 1.0 and centre 1.2 give atan(-0.2) ≈ -0.197 rad.
			if (fMin == fCompRot)
			{
				return (float)Math.Atan((fCompRot-fCompRot1)/1);
			}
			else
			{
				// When the back point is highest the result is atan(centre - back), zero or
				// positive.
				if (fMin == fCompRot2)
				{
					return (float)Math.Atan((fCompRot1-fCompRot2)/1);
				}
				else
				{
					// The centre is highest and the pitch is zero.
					return 0;
				}
			}
		}

		//-
		// EvalCG
		//-
		private bool EvalCG( int i, int nb)
		{
			// Called for each calibration step. Keyboard polling lets Escape stop calibration, and
			// returning false then reports the stop to CentreMoyenDirect.
			this.ClavierEtat();
			
			if(this.bStop)
				return false;

			if (i>0)
			{
				RMObject		obProgBar;
				obProgBar	= this.Scene.GetObject("progbar");
				if (obProgBar!=null)
				{
					// The progress bar widens with i / nb, up to 0.089 when i = nb.
					obProgBar.Scaling.X = (0.089f)*i/nb;
					obProgBar.Position.Y = -0.005f;
				}
			}
			this.Scene.Render();
			return true;
			
		}

		//-
		// ClavierEtat
		//-
		private void ClavierEtat()
		{
			KeyboardState diks= null;
			
			// Without a keyboard device no key is read and Escape cannot end the run.
			if (RM3DCore.KeyboardDevice == null)
				return;
			
			// A read failure triggers one attempt to reacquire the keyboard, and the frame's keys
			// are skipped; failures of Acquire are ignored.
			try
			{
				diks = RM3DCore.KeyboardDevice.GetCurrentKeyboardState();
			}
			catch(Microsoft.DirectX.DirectXException )
			{
				try
				{
                    RM3DCore.KeyboardDevice.Acquire();
				}
				catch
				{
				}
				return;
			}

			// Test les touches personnalisées.
			if (diks[Key.Escape])
			{
				this.Quitte();
			}

			// F9 toggles the FPS display only on the frame it goes down, since bF9Enfonce keeps
			// the previous state.
			if (diks[Key.F9] && !this.bF9Enfonce)
			{
				this.bDrawFPS = !(this.bDrawFPS);
			}
			this.bF9Enfonce = diks[Key.F9];
		}
        
		//-
		// Quitte
		//-
		private void Quitte()
		{
			// bStop stops calibration through EvalCG; Close ends the main loop.
			this.bStop = true;
			this.Close();
		}
        
		//-
		// Close
		//-
		private void Close()
		{
			// The loop finishes its current frame before checking the flag.
			this.bBoucle = false;
		}

		//- ScoreAffiche
		private void ScoreAffiche()
		{
			this.tx2dScore.Text = ""+iScore+"";
		}

		//-
		// TempsAffiche
		//-
		private void TempsAffiche()
		{
			// Remaining whole seconds: with 60 seconds allowed and 12345 ms gone, 60 - 12 = 48 is
			// shown.
			this.tx2dTemps.Text = ""+(this.iDureeTotale-(Environment.TickCount-this.iTempsDepart)/1000)+"s";
		}
        
		//-
		// FpsAffiche
		//-
		private void FpsAffiche(String sFps)
		{
			// Called only every 50 frames from Deplace, so an F9 toggle shows or clears the text
			// at the next update.
			if(this.bDrawFPS)
			{
				tx2dFps.Text = sFps;
			}
			else
			{
				tx2dFps.Text = "";
			}
		}
        
		#region IDisposable Membres

		//-
		// Dispose
		//-
		void IDisposable.Dispose()
		{
			// The platform is stopped first, then every sound that was created, then the scene,
			// and RM3DCore.Clean last because the scene and texts were created on its device.
			gp.Th_Fin();
			//- Son
			if(this.rmlPlayer!=null)
				this.rmlPlayer.Dispose();
			// Each sound is checked for null, so Dispose works even when setup stopped partway.
			if(this.rms3dApplause1!=null)
				this.rms3dApplause1.Dispose() ;                            
			if(this.rms3dApplause2!=null)
				this.rms3dApplause2.Dispose() ;                            
			if(this.rms3dApplause3!=null)
				this.rms3dApplause3.Dispose() ;                            
			if(this.rms3dChute!=null)
				this.rms3dChute.Dispose() ;                  
			if(this.rms3dGlisse!=null)
				this.rms3dGlisse.Dispose()  ;                           
			if(this.rms3dGrosTelef!=null)
				this.rms3dGrosTelef.Dispose();                             
			if(this.rms3dSmallTelef!=null)
				this.rms3dSmallTelef.Dispose();                              
			if(this.rms3dtourne!=null)
				this.rms3dtourne.Dispose();                      
			if(this.rms3dVent!=null)
				this.rms3dVent.Dispose();                      

			// Suppression de la scene
			Scene.Dispose();
			
			//- Arrêt de Direct3D
			RM3DCore.Clean();
		}
		

		#endregion
	}
}
