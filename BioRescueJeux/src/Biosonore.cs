/*
 * Runs an audio-guided balance game in which the centre read from a platform moves a looping 3D
 * sound source around a listener fixed at the origin, and a point is scored when that source comes
 * within a small square around the scene object named "representation". Jouer drives everything in
 * order: it scales the platform limits to the scene, builds the Direct3D scene, sounds and texts,
 * and loads the level's targets from XML. It then averages a reference centre during calibration
 * and loops through acquisition, hit test, timeout, display update, render and keyboard poll until
 * the time is up or Escape is pressed. NouvelObjet cycles through the targets and places each one
 * at a random spot from Positionne inside the scaled octagon of limits. Deplace then shifts the
 * target every frame by the scaled offset of the current centre from the reference. Shared fields
 * tie these steps together: fEchelle, the reference centre, vPositionDepart and the bBoucle/bStop
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.DirectSound;
using System.Drawing;

using RM3DEngine;
using RMTools;
using RMMathFunction;
using Gplaque;
using Bio.Environnement;
using RM3D.Chargement;
using BioRescue.Jeux.BioRescueSonore;
using Microsoft.Win32;
namespace BioRescue.Jeux
{
	/// <summary>
	/// One session is one call to Jouer, which returns the score, followed by disposal; Dispose is
	/// implemented explicitly, so it is reached only through an IDisposable reference.
	/// </summary>
	public class Biosonore:IDisposable 
	{
		private string sD3Ddirectory;
		private string sFicParamXml;
		private Control ctrlRender;
		private RMScene Scene;
		private int iD3DDeviceID;
		/// <summary>
		/// Half-size in scene units that the largest platform limit is mapped to by
		/// InitaliseLimitesStabilité.
		/// </summary>
		private float fTaileScene=5;
		/// <summary>
		/// Scene units per platform unit, set once in InitaliseLimitesStabilité and applied to
		/// every platform offset and to fDistanceVictoire.
		/// </summary>
		private float fEchelle;
		/// <summary>
		/// Half-side, in platform units, of the square hit zone; the level's DistanceVictoire
		/// attribute replaces it when that level exists.
		/// </summary>
		private float fDistanceVictoire=0.5f;

		//Sons
		private RMSound3D rms3dCalibre;
		private string SoundFile="";
		private RMSound3D rms3dRegle;

		private RMSound3D rms3dDebut;
		private RMSound3D rms3dFin;
		private RMSound3D rms3dEchec;

		/// <summary>
		/// Octagon vertices of the reachable area: X is east, Y is north, and Y is used as the
		/// scene Z coordinate. They hold raw limits at first and scaled values afterwards.
		/// </summary>
		private Vector2 vEnvNord=new Vector2();
		private Vector2 vEnvSud=new Vector2();
		private Vector2 vEnvEst=new Vector2();
		private Vector2 vEnvOuest=new Vector2();
		private Vector2 vEnvNordEst=new Vector2();
		private Vector2 vEnvSudOuest=new Vector2();
		private Vector2 vEnvSudEst=new Vector2();
		private Vector2 vEnvNordOuest=new Vector2();

		private RMListener listener;

		private GestionPlateforme gp;
		/// <summary>
		/// Platform centre treated as the neutral position; it starts at half the plate width and
		/// is replaced by the calibration average.
		/// </summary>
		private float fCentreDeReferenceX;
		private float fCentreDeReferenceY;
		private RandomPlus rmd;
		/// <summary>
		/// Session length in seconds, compared against elapsed milliseconds divided by 1000.
		/// </summary>
		private int iDureeTotale;
		private int iTempsDepart;

		private Bio.Enumeration.GameLevel tdDifficulte;
		/// <summary>
		/// bStop records that Escape was pressed and is read by EvalCG; bBoucle ends every wait
		/// loop and the main loop.
		/// </summary>
		private bool bStop=false;
		private bool bBoucle=true;
		private bool bDrawFPS=false;
		private bool bF9Enfonce=false;	// F9 tenue au tour précédent
		private int iScore=0;
		/// <summary>
		/// Value type: copies share the same RMObject and sound references, so moving
		/// sosCible.rmObjet moves the scene object itself.
		/// </summary>
		private struct sObjetSonore
		{
			public RMObject rmObjet;
			public string sSonScene;
			public string sSonVictoire;
			public RMSound3D rms3dVictoire;
			public RMSound3D rms3dScene;
		}
		private sObjetSonore sosCible;
		private RMAnime rmRepresentation;
		private int fpsi=0;
		private float fps=0;
		/// <summary>
		/// Tick of the previous Deplace call, used for the per-frame delta that feeds the FPS
		/// average.
		/// </summary>
		private int iRefTempsMvt=0;
		private int ideltaT=0;
		/// <summary>
		/// Tick at which the current target's sound started; the target fails once iDureeson
		/// milliseconds have passed.
		/// </summary>
		private int iDebutson=0;
		private int iDureeson=60000;
		private int iMode=0;//0 masque,1 sans representation,2 sans HP,3 sans HP et sans rep


		/// <summary>
		/// Targets loaded from the level XML, visited in order by NouvelObjet from a random
		/// starting index.
		/// </summary>
		private List <sObjetSonore> tabObjets=new List<sObjetSonore>();
		private int iObjetencours=0;
		/// <summary>
		/// Spot where the current target was placed; Deplace offsets it by the platform movement
		/// and moves the ground by the difference.
		/// </summary>
		private Vector3 vPositionDepart;
		private RMText2D tx2dFps;
		private RMText2D tx2dAide;
		private RMText2D tx2dRegle0;
		private RMText2D tx2dRegle1;
		private RMText2D tx2dTemps;
		private RMText2D tx2dScore;
		private RMText2D tx2dAcquisition;
		private RMText2D tx2dEvaluation;
		/*
		 * 
		 * 
		 * Constructeur
		 * 
		 * 
		 * */
		internal Biosonore(Control _ctrlRender,string _sFicParamXml,string _sD3Ddirectory) 
		{

			ctrlRender			= _ctrlRender;
			rmd					= new RandomPlus(Environment.TickCount);
			sD3Ddirectory		= _sD3Ddirectory;
			sFicParamXml		= _sFicParamXml;

		}
		/*
		 * 
		 * 
		 * Jouer
		 * 
		 * 
		 * */
		public int Jouer(BioRescue.Structure.DescripteurDeJeu ddj_Parametres,int iTypeJeu)
		{
			iDureeTotale=ddj_Parametres.iDuree;
			tdDifficulte=ddj_Parametres.gameLevel;
			iMode=iTypeJeu;

			// Initalise les bornes de l'environnement entourant la cible en taille réeelle puis en valeur
			//relative à l'échelle réelle du jeu
			InitaliseLimitesStabilité(ddj_Parametres.fEnvNord, ddj_Parametres.fEnvSud, ddj_Parametres.fEnvEst, ddj_Parametres.fEnvOuest, ddj_Parametres.fEnvNordOuest, ddj_Parametres.fEnvSudOuest, ddj_Parametres.fEnvNordEst, ddj_Parametres.fEnvSudEst, fTaileScene);
			

			// Platform access; each TrameAcquerir call returns a frame whose ptCentre drives the
			// target position.
			gp					= new GestionPlateforme(ddj_Parametres.plaque,ddj_Parametres.sPlaqueParam);
			gp.TurnAcquisition=ddj_Parametres.turn;

			// Provisional reference used until calibration replaces it; both axes take half the
			// plate width.
			fCentreDeReferenceX=(gp.PlaqueLargeur/2);
			fCentreDeReferenceY=(gp.PlaqueLargeur/2);
			// The device must exist before the scene, the texts and InitialiseEcran, because they
			// all take iD3DDeviceID.
			iD3DDeviceID		= RM3DCore.InitRM3DCore(ctrlRender,RM3DEngine.Device.Hardware);
			Scene				= new RMScene(iD3DDeviceID);
			
			listener			= new RMListener();
			// The listener stays at the origin for the whole game and only sources move; a Doppler
			// factor of zero removes Doppler shift.
			listener.DopplerFactor=0;
			listener.RolloffFactor=1;
			listener.Listener3D.Position=new Vector3(0,0,0);
            
			 // Instruction sounds are always played at the listener position, so they are heard
			 // centred rather than placed in space.
			 rms3dCalibre		= new RMSound3D("rms3dCalibre");
			rms3dCalibre.LoadWavSoundFile(Path.Combine(sD3Ddirectory,Path.Combine("Biosonore\\","calibre.wav")) );

			rms3dRegle			= new RMSound3D("rms3dRegle");
			rms3dRegle.LoadWavSoundFile(Path.Combine(sD3Ddirectory,Path.Combine("Biosonore\\","regle.wav")) );

			rms3dDebut			= new RMSound3D("rms3dDebut");
			rms3dDebut.LoadWavSoundFile(Path.Combine(sD3Ddirectory,Path.Combine("Biosonore\\","debut.wav")) );

			rms3dFin			= new RMSound3D("rms3dFin");
			rms3dFin.LoadWavSoundFile(Path.Combine(sD3Ddirectory,Path.Combine("Biosonore\\","termine.wav")) );

			rms3dEchec			= new RMSound3D("Echec");
			rms3dEchec.LoadWavSoundFile(Path.Combine(sD3Ddirectory,Path.Combine("Biosonore\\","SHUTDOWN.WAV")) );

			// Loads the scene file; it must come before ChargeParams, which takes the HP object
			// from the loaded scene.
			InitialiseEcran();

			// Also needs fEchelle from InitaliseLimitesStabilité, which is used in the distance
			// passed when each target sound is loaded.
			ChargeParams(tdDifficulte);
			// NouvelObjet advances the index before its first use, so the first target is the one
			// after this random index.
			iObjetencours=rmd.Next(0,tabObjets.Count-1);

			// Modes 1 to 3 delete the representation object, the HP object or both; mode 0 keeps
			// both.
			switch (iMode)
			{
				case 1:Scene.DelObject("representation");//sans representation
					break;
				case 2:Scene.DelObject("HP");//sans HP
					break;
				case 3:Scene.DelObject("representation");//sans representation et sans HP
					Scene.DelObject("HP");
					break;
			}
			//------------------
			//Debut calibration
			//------------------
			if (!bStop)
			{
				// Z = 4 brings the bar and splash into view; InitialiseEcran had hidden the bar at
				// Z = -20.
				Scene.GetObject("progbar").Position.Z=4f;			// affiche la barre
				Scene.GetObject("splash").Position.Z=4f;			// affiche la barre
				tx2dAcquisition.Text =Constantes.STRING_ACQUISITION_1;
				tx2dEvaluation.Text  =Constantes.STRING_ACQUISITION_2;
				Scene.Render();
				// The rules sound (7 s) and the calibration prompt (4 s) play before the centre is
				// averaged; Escape during either ends its wait early.
				Regle();
				Calibration();
				// EvalCG is called back with progress, redraws the bar, and returns false after
				// Escape.
				PointF pt=gp.CentreMoyenDirect(5000,new DelegateCentreDirect(EvalCG));

				// From here on, every offset in Deplace and NouvelObjet is measured from this
				// averaged centre.
				fCentreDeReferenceX=pt.X;
				fCentreDeReferenceY=pt.Y;
				
				// These names must match the ones given to the RMText2D objects in
				// InitialiseEcran.
				Scene.DelText2D("tx2dAide").Dispose();
				Scene.DelText2D("Regle1").Dispose();
				Scene.DelText2D("Regle2").Dispose();
				Scene.DelText2D("Acquisition").Dispose();
				Scene.DelText2D("Evaluation").Dispose();

				// Y = -20 hides them; EvalCG had placed the bar at Y = -0.005.
				Scene.GetObject("progbar").Position.Y=-20f;//masquer la barre
				Scene.GetObject("splash").Position.Y=-20f;//masquer la barre
			}
			// Runs even after Escape; its wait loop then exits at once because bBoucle is false.
			Debut();
			//------------------
			//Fin Calibration
			//------------------

			sosCible=NouvelObjet();
			// The game clock starts after the first target is placed, so setup and calibration are
			// not counted.
			iTempsDepart=Environment.TickCount;

			// Compares whole seconds: with iDureeTotale = 60 the loop runs while elapsed time is
			// below 60000 ms, since 59999/1000 = 59.
			while (bBoucle && ((Environment.TickCount-iTempsDepart)/1000<iDureeTotale))
			{
				// Deplace gets the value of vPositionDepart at this call; a NouvelObjet run inside
				// Victoire or Echec replaces the field for the next iteration.
				if (Deplace(fDistanceVictoire,vPositionDepart))
				{
					Victoire(4500);
				}
				// After a Victoire, NouvelObjet has just reset iDebutson, so this timeout cannot
				// fire in the same iteration.
				if ((Environment.TickCount-iDebutson)>iDureeson)
				{
					Echec();
				}
				ScoreAffiche();
				TempsAffiche();
				Scene.Render();
				ClavierEtat();
				
			}
			// The earlier targets' sounds were already stopped by Victoire or Echec; only the last
			// target's sounds can still be playing.
			sosCible.rms3dScene.Stop();
			sosCible.rms3dVictoire.Stop();

			// Quitte resets the device with D3DDeviceReset after the end sound, so the render
			// loops in this method are finished.
			Termine();
			Quitte();

			Cursor.Show();
			
			// Number of targets reached; Echec never lowers it.
			return iScore;
		}


		/// <summary>
		/// A missing node or attribute falls back to ValDefault, so an absent level or setting
		/// keeps the built-in value.
		/// </summary>
		private string GetNodeDefault(XmlNode Node,string Attibute,string ValDefault)
		{
			if (Node==null)return ValDefault;
			if (Node.Attributes[Attibute]==null)return ValDefault;
			return Node.Attributes[Attibute].Value;	
		}



		/*
		 * 
		 * 
		 * Params
		 * 
		 * 
		 * */
		private void ChargeParams(Bio.Enumeration.GameLevel _tdDifficulte)
		{
			XmlDocument			xdFicXML	= new XmlDocument();
			// With a null resolver the loader does not fetch external resources referenced by the
			// file.
			xdFicXML.XmlResolver	= null;
			xdFicXML.Load(sFicParamXml);

			// Selects the Level element whose ID equals the enum member's name; if none matches,
			// no targets are loaded and the field defaults stay.
			XmlNode xnc			= xdFicXML.DocumentElement.SelectSingleNode("/Game/Level[@ID=\""+_tdDifficulte.ToString()+"\"]");
			if (xnc!=null)
			{
				// Numbers are parsed with the application's numeric culture; a malformed value
				// makes Parse throw FormatException.
				fDistanceVictoire	= float.Parse(GetNodeDefault(xnc, "DistanceVictoire","0.5"),BioEnvironnement.CultureInfoNumeric);
				// In milliseconds, because the main loop compares it with TickCount differences.
				iDureeson			= int.Parse(GetNodeDefault(xnc, "TempsSuivant", "60000"),BioEnvironnement.CultureInfoNumeric);
				

				sObjetSonore sos;
				// Each child of the level describes one target; every entry takes the scene object
				// HP and differs only by its two sounds.
				foreach(XmlNode xn in xnc.ChildNodes)
				{
					sos=new sObjetSonore();
					sos.rmObjet=Scene.GetObject("HP");
					sos.sSonScene=GetNodeDefault(xn, "SonScene", "");
					sos.sSonVictoire=GetNodeDefault(xn, "SonVictoire", "");
					sos.rms3dScene=new RMSound3D(sos.sSonScene);
					
					// The distance argument is the hit radius in scene units, so it depends on the
					// DistanceVictoire just parsed and on fEchelle.
					sos.rms3dScene.LoadWavSoundFile(Path.Combine(sD3Ddirectory,Path.Combine("Biosonore\\",sos.sSonScene)),fDistanceVictoire*fEchelle, DSoundHelper.DefaultMaxDistance, false);
					sos.rms3dVictoire=new RMSound3D(sos.sSonVictoire);
					sos.rms3dVictoire.LoadWavSoundFile(Path.Combine(sD3Ddirectory,Path.Combine("Biosonore\\",sos.sSonVictoire)));
					tabObjets.Add (sos);
				}
			}//si existe xnc
		}


		/*
		 * 
		 * 
		 * Initialise Ecran
		 * 
		 * 
		 * */
		private void InitialiseEcran()
		{

			// Positionner la fenêtre dans la taille attendue
			ctrlRender.Top		= 0;
			// 800x600 matches the size passed to D3DDeviceReset below.
			ctrlRender.Height	= 600;
			ctrlRender.Left		= 0;
			ctrlRender.Width	= 800;
            
			// Stays hidden until the end of Jouer.
			Cursor.Hide();

			// Jouer later removes texts through DelText2D by these names, so renaming one here
			// breaks that removal.
			tx2dFps=new RMText2D(iD3DDeviceID,"Fps","",27,81,Color.FromName("DimGray"),12,FontWeight.Bold,"Verdana");
			tx2dAide=new RMText2D(iD3DDeviceID,"tx2dAide","",100,113,Color.FromName("White"),25,FontWeight.Normal,"Verdana");
			tx2dRegle0=new RMText2D(iD3DDeviceID,"Regle1","",100,165,Color.FromName("DimGray"),28,FontWeight.Heavy,"Verdana");
			tx2dRegle1=new RMText2D(iD3DDeviceID,"Regle2","",100,200,Color.FromName("DimGray"),28,FontWeight.Heavy,"Verdana");
			tx2dTemps=new RMText2D(iD3DDeviceID,"Temps","",27,13,Color.FromName("DimGray"),12,FontWeight.Bold,"Verdana");
			tx2dScore=new RMText2D(iD3DDeviceID,"Score","",27,45,Color.FromName("DimGray"),12,FontWeight.Bold,"Verdana");
			tx2dAcquisition=new RMText2D(iD3DDeviceID,"Acquisition","",110,261,Color.FromName("SteelBlue"),25,FontWeight.Heavy,"Verdana");
			tx2dEvaluation=new RMText2D(iD3DDeviceID,"Evaluation","",110,286,Color.FromName("SteelBlue"),25,FontWeight.Medium,"Verdana");
			// Shows loading progress through lc.Chargement while Scene.Load runs.
			Logo_chargement lc=new Logo_chargement(iD3DDeviceID,Path.Combine(sD3Ddirectory,"Chargement\\Config.xml"));
			RM3DCore.D3DDeviceReset(ctrlRender,false,800,600);

			Scene.Load(Path.Combine(sD3Ddirectory,"Biosonore\\CfBiosonore.xml"),new ProgressionCallBack(lc.Chargement));

			Scene.AddText2D(tx2dFps);
			Scene.AddText2D(tx2dAide);
			Scene.AddText2D(tx2dRegle0);
			Scene.AddText2D(tx2dRegle1);
			Scene.AddText2D(tx2dTemps);
			Scene.AddText2D(tx2dScore);
			Scene.AddText2D(tx2dAcquisition);
			Scene.AddText2D(tx2dEvaluation);

			tx2dAide.Text		= Constantes.STRING_AIDE;
			tx2dRegle0.Text		= Textes_Biosonore.ResourceManager.GetString("MSG_Regle0",Textes_Biosonore.Culture);
			tx2dRegle1.Text		= Textes_Biosonore.ResourceManager.GetString("MSG_Regle1",Textes_Biosonore.Culture);

			int iTpsRender		= Environment.TickCount;
			// Hidden at Z = -20 until Jouer moves it to Z = 4 for calibration.
			Scene.GetObject("progbar").Position.Z=-20;			// masque la barre
			Scene.Render();
			((RMAnime)Scene.GetObject("HP")).AutoAnimation=true;
			// Kept in a field because Deplace rotates it and both hit tests read its position.
			rmRepresentation=(RMAnime)Scene.GetObject("representation");
			rmRepresentation.AutoAnimation=true;
			rmRepresentation.VitesseAnimation=1;
		}


		/// <summary>
		/// Example: EN = 10, ES = 8, EE = EO = 6 and all diagonals 5 give a largest X of 6 and a
		/// largest Y of 10. That makes fEchelle 5/10 = 0.5, and the north vertex becomes (0, 5).
		/// </summary>
		private void InitaliseLimitesStabilité (float EN,float ES,float EE,float EO,float ENO,float ESO,float ENE,float ESE,float iTailleScene)
		{
			/*
			 * z+
			 *0		1
			 *
			 *3		2
			 * z-
			 **/

			vEnvNord.X=0;
			vEnvNord.Y=EN;
			// Diagonal limits are lengths along the 45° bisectors, so ENE = 5 gives about (3.54,
			// 3.54).
			vEnvNordEst.X=((float)(Math.Cos(Math.PI/4)*ENE));
			vEnvNordEst.Y=((float)(Math.Sin(Math.PI/4)*ENE));
			vEnvEst.X=EE;
			vEnvEst.Y=0;
			vEnvSudEst.X=((float)(Math.Cos(-Math.PI/4)*ESE));
			vEnvSudEst.Y=((float)(Math.Sin(-Math.PI/4)*ESE));
			vEnvSud.X=0;
			// South and west limits arrive as positive numbers and are negated here.
			vEnvSud.Y=-ES;
			vEnvSudOuest.X=((float)(Math.Cos(-3*Math.PI/4)*ESO));
			vEnvSudOuest.Y=((float)(Math.Sin(-3*Math.PI/4)*ESO));
			vEnvOuest.X=-EO;
			vEnvOuest.Y=0;
			vEnvNordOuest.X=((float)(Math.Cos(3*Math.PI/4)*ENO));
			vEnvNordOuest.Y=((float)(Math.Sin(3*Math.PI/4)*ENO));

			//Calcul du rapport maximal parmi les sommets paralléles
			float fMaxX=Math.Max(Math.Max(Math.Max(vEnvNordEst.X,vEnvEst.X),Math.Max(vEnvSudEst.X,Math.Abs(vEnvSudOuest.X))),Math.Max(Math.Abs(vEnvOuest.X),Math.Abs(vEnvNordOuest.X)));
			float fMaxY=Math.Max(Math.Max(Math.Max(vEnvNord.Y,vEnvNordEst.Y),Math.Max(vEnvNordOuest.Y,Math.Abs(vEnvSudEst.Y))),Math.Max(Math.Abs(vEnvSud.Y),Math.Abs(vEnvSudOuest.Y)));
			float fRapportDeReductionPlateformeEnGame=Math.Max(fMaxX,fMaxY);
			fEchelle=iTailleScene/fRapportDeReductionPlateformeEnGame;

			//Mise en echelle
			vEnvNord.X*=fEchelle;
			vEnvNord.Y*=fEchelle;
			vEnvNordEst.X*=fEchelle;
			vEnvNordEst.Y*=fEchelle;
			vEnvEst.X*=fEchelle;
			vEnvEst.Y*=fEchelle;
			vEnvSudEst.X*=fEchelle;
			vEnvSudEst.Y*=fEchelle;
			vEnvSud.X*=fEchelle;
			vEnvSud.Y*=fEchelle;
			vEnvSudOuest.X*=fEchelle;
			vEnvSudOuest.Y*=fEchelle;
			vEnvOuest.X*=fEchelle;
			vEnvOuest.Y*=fEchelle;
			vEnvNordOuest.X*=fEchelle;
			vEnvNordOuest.Y*=fEchelle;

		}


		/*
		 * 
		 * 
		 * Positionne
		 * calcul la position du nouveau son_objet de telle manière à ce que les seuils d'intervalle de bruits à atteindre ne se chevauchent pas
		 * 
		 * 
		 * 
		 * */
		private Vector3 Positionne(float fDistanceVictoire)
		{
			// Picks one of eight wedges between neighbouring vertices and draws the wedge's main
			// coordinate. It then draws the other coordinate so the point stays inside the
			// triangle formed by the origin and the two vertices. Y is always 0.
			Vector3 vPosition=new Vector3(0,0,0);
			double dAngle;
			PointF p1=new PointF(0,0);
			PointF p2=new PointF(0,0);
			// Sectors go clockwise: 1 N-NE, 2 NE-E, 3 E-SE, 4 SE-S, 5 S-SW, 6 SW-W, 7 W-NW, 8
			// NW-N.
			int iSecteur=rmd.Next(1,8);
			vPosition.Y=0;

			int compteur=0;
			switch (iSecteur)
			{
				case 1://Z
					// Redraws until Z reaches the larger of the hit radius and half the north
					// extent; for example, with N.Y = 5 a draw of 1.5 is rejected against 2.5.
					// After five draws compteur is 5 whatever the last value was, so Z is then set
					// to the vertex.
					while (vPosition.Z<Math.Max(fDistanceVictoire*fEchelle,vEnvNord.Y/2) &&compteur<5)
					{
						vPosition.Z=((float)rmd.NextDouble())*vEnvNord.Y;
						compteur++;
					}
					if (compteur>=5)
					{
						vPosition.Z=vEnvNord.Y;
					}

					// Below the NE vertex height the point is inside the 45° wedge, so X is a
					// random fraction of Z, since tan(π/4) = 1.
					if (vPosition.Z<vEnvNordEst.Y)
					{
						vPosition.X=(float)(vPosition.Z*Math.Tan(Math.PI/4)*rmd.NextDouble());
					}
					else
					{
						p1.X=vEnvNord.X;p1.Y=vEnvNord.Y;
						p2.X=vEnvNordEst.X;p2.Y=vEnvNordEst.Y;
						
						// Above that height the N-NE edge is the bound: acos of the vertical drop
						// over the edge length is the edge's angle from vertical. Its tangent
						// times the remaining height gives the edge's X at this Z. With N (0,5)
						// and NE (2.5,2.5) the angle is 45°, so at Z = 4 the bound is 1.
						dAngle=Math.Acos(((vEnvNord.Y-vEnvNordEst.Y)/(RMMath.Distance(p1,p2))));
						vPosition.X=(float)(Math.Tan(dAngle)*(vEnvNord.Y-vPosition.Z)*rmd.NextDouble());
					}
					break;
				// Same scheme on the X axis; the later cases flip signs so each wedge stays in its
				// own quadrant.
				case 2://X
					while (vPosition.X<Math.Max(fDistanceVictoire*fEchelle,vEnvEst.X/2) &&compteur<5)
					{
						vPosition.X=((float)rmd.NextDouble())*vEnvEst.X;
						compteur++;
					}
					if (compteur>=5)
					{
						vPosition.X=vEnvEst.X;
					}

					if (vPosition.X<vEnvNordEst.X)
					{
						vPosition.Z=(float)(vPosition.X*Math.Tan(Math.PI/4)*rmd.NextDouble());
					}
					else
					{
						p1.X=vEnvNordEst.X;p1.Y=vEnvNordEst.Y;
						p2.X=vEnvEst.X;p2.Y=vEnvEst.Y;
						
						dAngle=Math.Acos(((vEnvEst.X-vEnvNordEst.X)/(RMMath.Distance(p1,p2))));
						vPosition.Z=(float)(Math.Tan(dAngle)*(vEnvEst.X-vPosition.X)*rmd.NextDouble());
					}
					break;
				case 3://X
					while (vPosition.X<Math.Max(fDistanceVictoire*fEchelle,vEnvEst.X/2) &&compteur<5)
					{
						vPosition.X=((float)rmd.NextDouble())*vEnvEst.X;
						compteur++;
					}
					if (compteur>=5)
					{
						vPosition.X=vEnvEst.X;
					}

					if (vPosition.X<vEnvSudEst.X)
					{
						vPosition.Z=(float)-(vPosition.X*Math.Tan(Math.PI/4)*rmd.NextDouble());
					}
					else
					{
						p1.X=vEnvSudEst.X;p1.Y=vEnvSudEst.Y;
						p2.X=vEnvEst.X;p2.Y=vEnvEst.Y;
						
						dAngle=Math.Acos(((vEnvEst.X-vEnvSudEst.X)/(RMMath.Distance(p1,p2))));
						vPosition.Z=(float)-(Math.Tan(dAngle)*(vEnvEst.X-vPosition.X)*rmd.NextDouble());
					}
					break;
				case 4://Z
					// South-side coordinates are negative, so the threshold uses Math.Min and the
					// comparisons are reversed.
					while (vPosition.Z>Math.Min(-fDistanceVictoire*fEchelle,vEnvSud.Y/2) &&compteur<5)
					{
						vPosition.Z=((float)rmd.NextDouble())*vEnvSud.Y;
						compteur++;
					}
					if (compteur>=5)
					{
						vPosition.Z=vEnvSud.Y;
					}

					if (vPosition.Z>vEnvSudEst.Y)
					{
						vPosition.X=(float)-(vPosition.Z*Math.Tan(Math.PI/4)*rmd.NextDouble());
					}
					else
					{
						p1.X=vEnvSud.X;p1.Y=vEnvSud.Y;
						p2.X=vEnvSudEst.X;p2.Y=vEnvSudEst.Y;
						
						// The numerator is negative here, so the angle exceeds 90°. Its negative
						// tangent times the negative height difference keeps X positive: S (0,-4),
						// SE (2,-2) and Z = -3 give a bound of 1.
						dAngle=Math.Acos(((vEnvSud.Y-vEnvSudEst.Y)/(RMMath.Distance(p1,p2))));
						vPosition.X=(float)(Math.Tan(dAngle)*(vEnvSud.Y-vPosition.Z)*rmd.NextDouble());
					}
					break;
				case 5://Z
					while ((vPosition.Z>Math.Min(-fDistanceVictoire*fEchelle,vEnvSud.Y/2)) && compteur<5)
					{
						vPosition.Z=((float)rmd.NextDouble())*vEnvSud.Y;
						compteur++;
					}
					if (compteur>=5)
					{
						vPosition.Z=vEnvSud.Y;
					}

					if (vPosition.Z>vEnvSudOuest.Y)
					{
						vPosition.X=(float)(vPosition.Z*Math.Tan(Math.PI/4)*rmd.NextDouble());
					}
					else
					{
						p1.X=vEnvSud.X;p1.Y=vEnvSud.Y;
						p2.X=vEnvSudOuest.X;p2.Y=vEnvSudOuest.Y;
						dAngle=Math.Acos(((vEnvSud.Y-vEnvSudOuest.Y)/(RMMath.Distance(p1,p2))));
						vPosition.X=(float)-(Math.Tan(dAngle)*(vEnvSud.Y-vPosition.Z)*rmd.NextDouble());
					}
					break;
				case 6://X
					while (vPosition.X>Math.Min(-fDistanceVictoire*fEchelle,vEnvOuest.X/2) &&compteur<5)
					{
						vPosition.X=((float)rmd.NextDouble())*vEnvOuest.X;
						compteur++;
					}
					if (compteur>=5)
					{
						vPosition.X=vEnvOuest.X;
					}

					if (vPosition.X>vEnvSudOuest.X)
					{
						vPosition.Z=(float)(vPosition.X*Math.Tan(Math.PI/4)*rmd.NextDouble());
					}
					else
					{
						p1.X=vEnvSudOuest.X;p1.Y=vEnvSudOuest.Y;
						p2.X=vEnvOuest.X;p2.Y=vEnvOuest.Y;
						dAngle=Math.Acos(((vEnvOuest.X-vEnvSudOuest.X)/(RMMath.Distance(p1,p2))));
						vPosition.Z=(float)-(Math.Tan(dAngle)*(vEnvOuest.X-vPosition.X)*rmd.NextDouble());
					}
					break;
				case 7://X
					while (vPosition.X>Math.Min(-fDistanceVictoire*fEchelle,vEnvOuest.X/2) &&((compteur<5)))
					{
						vPosition.X=((float)rmd.NextDouble())*vEnvOuest.X;
						compteur++;
					}
					if (compteur>=5)
					{
						vPosition.X=vEnvOuest.X;
					}

					if (vPosition.X>vEnvNordOuest.X)
					{
						vPosition.Z=(float)-(vPosition.X*Math.Tan(Math.PI/4)*rmd.NextDouble());
					}
					else
					{
						p1.X=vEnvNordOuest.X;p1.Y=vEnvNordOuest.Y;
						p2.X=vEnvOuest.X;p2.Y=vEnvOuest.Y;
						dAngle=Math.Acos(((vEnvOuest.X-vEnvNordOuest.X)/(RMMath.Distance(p1,p2))));
						vPosition.Z=(float)(Math.Tan(dAngle)*(vEnvOuest.X-vPosition.X)*rmd.NextDouble());
					}
					break;
				case 8://Z
					while (vPosition.Z<Math.Max(fDistanceVictoire*fEchelle,vEnvNord.Y/2) &&compteur<5)
					{
						vPosition.Z=(float)rmd.NextDouble()*vEnvNord.Y;
						compteur++;
					}
					if (compteur>=5)
					{
						vPosition.Z=vEnvNord.Y;
					}

					if (vPosition.Z<vEnvNordOuest.Y)
					{
						vPosition.X=(float)-(vPosition.Z*Math.Tan(Math.PI/4)*rmd.NextDouble());
					}
					else
					{
						p1.X=vEnvNord.X;p1.Y=vEnvNord.Y;
						p2.X=vEnvNordOuest.X;p2.Y=vEnvNordOuest.Y;
						dAngle=Math.Acos(((vEnvNord.Y-vEnvNordOuest.Y)/(RMMath.Distance(p1,p2))));
						vPosition.X=(float)-(Math.Tan(dAngle)*(vEnvNord.Y-vPosition.Z)*rmd.NextDouble());
					}
					break;
			}//switch
			return vPosition;

		}//Positionne



		/*
		 * 
		 * 
		 * Deplace
		 * 
		 * 
		 * */
		private bool Deplace(float fDistanceVictoire,Vector3 vPositionInitiale)
		{
			// Reads one platform frame, moves the target, turns the representation, makes the
			// ground, camera and lights follow, and updates the FPS average. Returns true when the
			// representation lies inside the hit square.
			PointF pt;
			pt=new PointF();
			pt=gp.TrameAcquerir().ptCentre;
			Vector2 vecPos;
			vecPos.X=pt.X-fCentreDeReferenceX;
			vecPos.Y=pt.Y-fCentreDeReferenceY;

			// The X offset is subtracted and the Y offset added, so a shift of (+1, +1) with
			// fEchelle 0.5 moves the target by -0.5 in scene X and +0.5 in Z.
			sosCible.rmObjet.Position.X		= +vPositionInitiale.X-vecPos.X*fEchelle;
			sosCible.rmObjet.Position.Z		= +vPositionInitiale.Z+vecPos.Y*fEchelle;

			Vector2 vecOrientation;
			vecOrientation.X=0;
			vecOrientation.Y				= sosCible.rmObjet.Position.Z;
			Vector2 vNorme;
			vNorme.X						= sosCible.rmObjet.Position.X;
			vNorme.Y						= sosCible.rmObjet.Position.Z;
			// acos(|Z|/distance) is the angle between the target direction and the Z axis, and
			// each quadrant applies its own sign and π offset. A target exactly on an axis matches
			// no branch and keeps the previous rotation.
			if ((vNorme.X>0)&&(vNorme.Y<0))
			{
				rmRepresentation.Rotation.Y=(float)-Math.Acos(vecOrientation.Length()/(vNorme.Length()));
			}
			else if ((vNorme.X>0)&&(vNorme.Y>0))
			{
				rmRepresentation.Rotation.Y=(float)(Math.PI+Math.Acos(vecOrientation.Length()/(vNorme.Length())));
			}
			else if ((vNorme.X<0)&&(vNorme.Y>0))
			{
				rmRepresentation.Rotation.Y=(float)-(Math.PI+Math.Acos(vecOrientation.Length()/(vNorme.Length())));
			}
			else if ((vNorme.X<0)&&(vNorme.Y<0))
			{
				rmRepresentation.Rotation.Y=(float)(Math.Acos(vecOrientation.Length()/(vNorme.Length())));
			}
			
			sosCible.rms3dScene.Move(sosCible.rmObjet.Position);
			// The ground takes the displacement since placement; the camera and both lights follow
			// it in X and Z.
			Scene.GetObject("sol").Position= sosCible.rmObjet.Position-vPositionDepart;
			Scene.Camera.Position.X							= Scene.GetObject("sol").Position.X;
			Scene.Camera.Position.Z							= Scene.GetObject("sol").Position.Z;
			Scene.GetLight("Lum").Light.XPosition    	= Scene.GetObject("sol").Position.X;
			Scene.GetLight("Lum").Light.ZPosition	= Scene.GetObject("sol").Position.Z;
			Scene.GetLight("Lum1").Light.XPosition	= Scene.GetObject("sol").Position.X;
			Scene.GetLight("Lum1").Light.ZPosition	= Scene.GetObject("sol").Position.Z;
            
			int iMaintenant=Environment.TickCount;
			ideltaT							= iMaintenant-iRefTempsMvt;
			// A zero delta, from two calls in one tick, is skipped so there is no division by
			// zero, and it is not counted.
			if ( ideltaT>0)
			{
				fps+=1000f/ideltaT;
				fpsi++;
			}
			// Every 50 counted frames the summed rates are averaged: 50 frames of 20 ms sum to
			// 2500, which gives 50.
			if (fpsi==50)
			{
				fps=(float)Math.Floor(fps/50);
				FpsAffiche(fps.ToString()+"Fps");
				fpsi=0;
				fps=0;
			}
			iRefTempsMvt = iMaintenant;
			// Axis-aligned square with strict bounds, not a circle: with a radius of 0.25, a
			// target offset by (0.2, 0.2) counts as reached.
			if ((rmRepresentation.Position.X>sosCible.rmObjet.Position.X-fDistanceVictoire*fEchelle)&&(rmRepresentation.Position.X<sosCible.rmObjet.Position.X+fDistanceVictoire*fEchelle)&&(rmRepresentation.Position.Z>sosCible.rmObjet.Position.Z-fDistanceVictoire*fEchelle)&&(rmRepresentation.Position.Z<sosCible.rmObjet.Position.Z+fDistanceVictoire*fEchelle))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Progress callback with i of nb steps done. The keys are polled first so Escape can
		/// abort. The bar's X scale grows linearly to 0.089 at i = nb; for example, 25 of 100 gives
		/// 0.02225.
		/// </summary>
		private bool EvalCG(int i,int nb)
		{
			ClavierEtat();
			if (bStop)return false;
			if (i>0)
			{
				Scene.GetObject("splash").Position.Z=4f;
				RMObject rmo= Scene.GetObject("progbar");
				if (rmo!=null)
				{
					rmo.Scaling.X	= (0.089f*i)/nb;
					rmo.Position.Y	= -0.005f;	// hauteur de la barre au dessus du sol 
				}
			}
			Scene.Render();
			return true;
		}
		/// <summary>
		/// A lost device makes the read throw DirectXException; the method then tries to reacquire
		/// the device and skips this poll.
		/// </summary>
		private void ClavierEtat()
		{
			KeyboardState keyboardState	= null;
			if (RM3DCore.KeyboardDevice==null)return;
			try
			{
				keyboardState           = RM3DCore.KeyboardDevice.GetCurrentKeyboardState();
			}
			catch (DirectXException)
			{
				try
				{
					// Lost input, so try to reaquire it next frame
					RM3DCore.KeyboardDevice.Acquire();
				}
				catch {}
				return;
			}
			// Escape ends the session through Quitte.
			if( keyboardState[Key.Escape] )		
			{
				Quitte();
			}	
			// The keyboard state is polled every frame, so F9 flips the setting only on the poll
			// where it goes down.
			if( keyboardState[Key.F9] && !bF9Enfonce )		
			{
				bDrawFPS=!bDrawFPS;
			}	
			bF9Enfonce=keyboardState[Key.F9];
			
		}
		/// <summary>
		/// Unlike Close, also sets bStop, which EvalCG checks during calibration.
		/// </summary>
		private void Quitte()
		{
			bStop=true;
			Close();
		}
		private void Close()
		{
			bBoucle=false;
			RM3DCore.D3DDeviceReset(ctrlRender,true,0,0);
		}
		/// <summary>
		/// Adds a point, plays the victory sound at the listener and waits pause ms while rendering
		/// and polling, then places the next target. Deplace is not called during the wait, so the
		/// target does not move.
		/// </summary>
		private void Victoire(int pause)
		{
			iScore++;
			sosCible.rms3dScene.Stop();
			SoundFile=Path.Combine(sD3Ddirectory,Path.Combine("Biosonore\\",sosCible.sSonVictoire));
			sosCible.rms3dVictoire.Move(listener.Listener3D.Position);
			sosCible.rms3dVictoire.Play(BufferPlayFlags.Default);

			int iDebut=Environment.TickCount;
			while ((iDebut+pause>Environment.TickCount) && bBoucle)
			{
				ClavierEtat();
				Scene.Render();
			}

			sosCible.rms3dVictoire.Stop();
			sosCible=NouvelObjet();

		}
		/// <summary>
		/// Same wait pattern as Victoire with a fixed 3000 ms and no score change.
		/// </summary>
		private void Echec()
		{
			sosCible.rms3dScene.Stop();
			rms3dEchec.Move(listener.Listener3D.Position);
			rms3dEchec.Play(BufferPlayFlags.Default);

			int iDebut=Environment.TickCount;
			while (iDebut+3000>Environment.TickCount && bBoucle)
			{
				ClavierEtat();
				Scene.Render();
			}
			rms3dEchec.Stop();

			sosCible=NouvelObjet();
		}

		/// <summary>
		/// Plays for 7 s while rendering and polling keys so Escape stays responsive; the wait ends
		/// early once bBoucle is false.
		/// </summary>
		private void Regle()
		{
			rms3dRegle.Move(listener.Listener3D.Position);
			rms3dRegle.Play(BufferPlayFlags.Default);

			int iDebut=Environment.TickCount;
			while (iDebut+7000>Environment.TickCount && bBoucle)
			{
				ClavierEtat();
				Scene.Render();
			}
			rms3dRegle.Stop();
		}
		/// <summary>
		/// 4 s calibration prompt, same pattern as Regle.
		/// </summary>
		private void Calibration()
		{
			rms3dCalibre.Move(listener.Listener3D.Position);
			rms3dCalibre.Play(BufferPlayFlags.Default);

			int iDebut=Environment.TickCount;
			while (iDebut+4000>Environment.TickCount && bBoucle)
			{
				ClavierEtat();
				Scene.Render();
			}
			rms3dCalibre.Stop();
		}
		/// <summary>
		/// 2 s start sound, same pattern.
		/// </summary>
		private void Debut()
		{
			rms3dDebut.Move(listener.Listener3D.Position);
			rms3dDebut.Play(BufferPlayFlags.Default);

			int iDebut=Environment.TickCount;
			while (iDebut+2000>Environment.TickCount && bBoucle)
			{
				ClavierEtat();
				Scene.Render();
			}
			rms3dDebut.Stop();
		}
		/// <summary>
		/// 3 s end sound, same pattern.
		/// </summary>
		private void Termine()
		{
			rms3dFin.Move(listener.Listener3D.Position);
			rms3dFin.Play(BufferPlayFlags.Default);

			int iDebut=Environment.TickCount;
			while (iDebut+3000>Environment.TickCount && bBoucle)
			{
				ClavierEtat();
				Scene.Render();
			}
			rms3dFin.Stop();
		}


		/*
		 * 
		 * 
		 * NouvelObjet:Nouvelle trame
		 * 
		 * 
		 * */
		private sObjetSonore NouvelObjet()
		{
			// The local variable hides the field; the caller stores the returned copy. With three
			// targets, index 2 wraps to 0. With an empty list the index becomes 0 and tabObjets[0]
			// throws ArgumentOutOfRangeException.
			sObjetSonore sosCible;
			for (int i=0;i<tabObjets.Count;i++)
			{
				// Y = -100 sinks every target object; the chosen one gets Y = 0 back from
				// vPositionDepart.
				tabObjets[i].rmObjet.Position.Y=-100;
			}
			if (iObjetencours<tabObjets.Count-1)
				iObjetencours++;
			else
			{
				iObjetencours=0;
			}
			sosCible=tabObjets[iObjetencours];


			Trame tm;
			int iNbTests=0;
			Vector3 vPosSommet=new Vector3();
			PointF ptf=new PointF();
			Vector2 vecPos=new Vector2();
			vPositionDepart = Positionne(fDistanceVictoire);
			// The current platform offset predicts where the target will appear at the first
			// Deplace.
			tm			= gp.TrameAcquerir();
			ptf=tm.ptCentre;
			vecPos.X=ptf.X-fCentreDeReferenceX;
			vecPos.Y=ptf.Y-fCentreDeReferenceY;
			vPosSommet.X		= vPositionDepart.X-vecPos.X*fEchelle;
			vPosSommet.Z		= vPositionDepart.Z+vecPos.Y*fEchelle;
			// Redraws up to five times while that predicted spot is already in the hit square, so
			// a new target is not reached without moving; after five redraws the last draw is
			// kept.
			while ((rmRepresentation.Position.X>vPosSommet.X-fDistanceVictoire*fEchelle)&&(rmRepresentation.Position.X<vPosSommet.X+fDistanceVictoire*fEchelle)&&(rmRepresentation.Position.Z>vPosSommet.Z-fDistanceVictoire*fEchelle)&&(rmRepresentation.Position.Z<vPosSommet.Z+fDistanceVictoire*fEchelle)&&iNbTests<5)
			{
				iNbTests++;
				vPositionDepart = Positionne(fDistanceVictoire);
				vPosSommet.X		= vPositionDepart.X-vecPos.X*fEchelle;
				vPosSommet.Z		= vPositionDepart.Z+vecPos.Y*fEchelle;

			}
			sosCible.rmObjet.Position=vPositionDepart;

			// Resets the ground, camera and lights to the origin, matching a zero displacement
			// from vPositionDepart.
			Scene.GetObject("sol").Position.X= 0;
			Scene.GetObject("sol").Position.Y= 0;
			Scene.GetObject("sol").Position.Z= 0;
			Scene.Camera.Position.X						= 0;
			Scene.Camera.Position.Z						= 0;
			Scene.GetLight("Lum").Light.XPosition    = 0;
			Scene.GetLight("Lum").Light.ZPosition	= 0;
			Scene.GetLight("Lum1").Light.XPosition= 0;
			Scene.GetLight("Lum1").Light.ZPosition= 0;
			Scene.Render();


			sosCible.rms3dScene.Move(sosCible.rmObjet.Position);

			sosCible.rms3dScene.Play(BufferPlayFlags.Looping);
			// Starts the per-target timeout that the main loop checks before calling Echec.
			iDebutson=Environment.TickCount;
			return sosCible;
		}

		/// <summary>
		/// cette fonction sert a afficher la score en directX
		/// </summary>
		private void ScoreAffiche()
		{
			tx2dScore.Text=iScore.ToString();
		}
		/// <summary>
		/// cette fonction sert à afficher le temps en directX
		/// </summary>
		private void TempsAffiche()
		{
			// Remaining whole seconds: 60 s in total and 12345 ms elapsed give 60 - 12 = 48s.
			tx2dTemps.Text= ""+(iDureeTotale-(Environment.TickCount-iTempsDepart)/1000)+"s";
		}
		/// <summary>
		/// cette fonction sert à afficher la fluidité du jeu en directX
		/// </summary>
		/// <param name="sFps"></param>
		private void FpsAffiche(string sFps)
		{
			// Called only every 50 frames from Deplace, so an F9 toggle appears at the next
			// update; when display is off, the text is cleared.
			if (bDrawFPS)
			{
				tx2dFps.Text = sFps;
			}
			else
			{
				tx2dFps.Text ="";
			}
		}




        /// <summary>
        /// Expects Jouer to have run, because gp and Scene are used without null checks. The
        /// platform is stopped first, and the engine is cleaned last, after the scene.
        /// </summary>
        void IDisposable.Dispose()
        {
            gp.Th_Fin();

            if (rms3dEchec != null)
                rms3dEchec.Dispose();   
            if (listener != null)
                listener.Dispose();  
            if (rms3dDebut != null)
                rms3dDebut.Dispose();      
            if (rms3dFin != null)        
                rms3dFin.Dispose();         
            if (rms3dCalibre != null)     
                rms3dCalibre.Dispose();         
            if (rms3dRegle != null)           
                rms3dRegle.Dispose();  

            foreach (sObjetSonore sos in tabObjets)
            {
                if (sos.rms3dScene != null)
                {
                    sos.rms3dScene.Stop();
                    sos.rms3dScene.Dispose();
                }
                if (sos.rms3dVictoire != null)
                {
                    sos.rms3dVictoire.Stop();
                    sos.rms3dVictoire.Dispose();
                }
            }
            Scene.Dispose();
            RM3DCore.Clean();
        }

    }
}
