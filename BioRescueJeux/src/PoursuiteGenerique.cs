#define ACQUISITION
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.DirectSound;

using Bio.Enumeration;
using Bio.Environnement;

using RM3D.Chargement;
using RM3DEngine;
using RMTools;
using Gplaque;

using BioRescue.Jeux.BioRescuePoursuite;
using BioRescue.Structure;


namespace BioRescue.Jeux
{
	/// <summary>
	/// Description résumée de PoursuiteGenerique.
	/// </summary>
	public class PoursuiteGenerique : IDisposable
	{
		#region Déclarations

		// Durée inter niveau
		////////////////////
		private const int DUREE_INTER_NIVEAU = 1500;
		private const int DUREE_DEPART = 2000;
		// Durée affichage
		/////////////////
		private const int DUREE_AFFICHE = 20; 
		// Nombre de niveau
		//////////////////
		private const int NB_NIVEAU = 1; 	// Nombre de niveaux avec le niveau 0

		private string sD3Ddirectory;
		private string sFicParamXml;

		// Pour le DirectX
		/////////////////
		private Control ctrlRender = null;

		// Scene RMGestion3D
		///////////////////
		RMScene Scene = null;

		// Gere les objets de la scene
		/////////////////////////////
		private int iD3DDeviceID;

		private RMObject				OBPoursuivant;
		private RMObject[]				tabOBPoursuivants;

		private RMObject				OBPoursuivi;
		private RMObject[]				tabOBPoursuivis;

		// Fonction Aleatoire
		////////////////////
		private RandomPlus rdm = null;

		private float					fCentreDeReferenceX = 16;
		private float					fCentreDeReferenceY = 16;

		// Compteur d'images par secondes
		private int						fpsi = 0;
		private float					fps = 0;

		// Niveau du jeu
		///////////////
		private byte					byNiveau = 0;

		// Durée calculée du jeu
		//////////////////////
		private int						iDuree = 0;
		private int						iDureeTotale = 0;

		private int						iTempsDepart = 0;

		// Score
		/////////////////
		private int						iScore = 0;

		private GameLevel				tdDifficulte;

		
		// Affichage du message
		private int						iTempsAffiche = 0;

		// Temps du jeu
		private int						iTempsRestant = 0;

		// Drapeau pour la mise en route du jeu
		private bool					bDepart = true;

		// Rotation des objets
		private Vector3					VRPoursuivant;
		private Vector3					VRPoursuivi;

		// Reference des positions en fonction du temps
		private int						iRefTempsMvt = 0;
		private int						iRefTempsMvt2 = 0;
		// Taille des bord (enveloppe circulaire)
		private float					EnvNord = 2;
		private float					EnvSud = 2;
		private float					EnvEst = 2;
		private float					EnvOuest = 2;
		private float					EnvNordEst = 2;
		private float					EnvSudOuest = 2;
		private float					EnvSudEst = 2;
		private float					EnvNordOuest = 2;
		private float[]					tfEnveloppe = new float[9];


		// Positionnement des images
		/////////////////////////////
		private bool					bchgdir = true;

		// position de reference
		///////////////////////
		private int						itickLast = 0;

		// Drapeau de sortie
		private bool					bStop = false;
		private bool					bBoucle = true;

		private bool					bCentreAcq = false;

		// Inversion pour l'acquisition
		/////////////////////////////
		private bool					bInversionY = true;
		// FPS affichage
		///////////////
		private bool					bDrawFPS = false;
		// Touches tenues au tour précédent
		private bool					bF9Enfonce = false;
		private bool					bPauseEnfonce = false;

		// Simplification pour la cognition de l'espace
		/////////////////////////////
		private bool					bSimplification = false;

		// Masque des touches du clavier
		///////////////////////////////
		private bool[]					KeybMask = new bool[4];

		private Gplaque.GestionPlateforme gp = null;

		// Vitesse du poursuivant
		////////////////////////
		private PointF	PFVitesse = new PointF(0,0);
		private PointF	PFVitesseCible = new PointF(0,0);

		// delta t
		/////////
		private int		ideltaT = 0;

		private float	fVelociteCible;
		private float	fVelocite;

		// Acceleration
		//////////////
		private float	fAccMax = 0.00005f;

		// Position du poursuivant
		/////////////////////////
		private PointF		PFPoursuivant = new PointF(0,0);

		private PointF PFRdmVecteur = new PointF(1f,1f);

		// position de reference
		///////////////////////
		private PointF		PFDepartPoursuivant = new PointF(0,0);

		// Position du poursuivi
		///////////////////////
		private PointF		PFPoursuivi = new PointF(0,0);


		// Position de reference
		///////////////////////
		private PointF	PFDepartPoursuivi = new PointF(0,0);


		// Pour la detection des collisions
		//////////////////////////////////
		private float	fRayonTest = 1.0f;

		// Pour jouer un son
		///////////////////
		private bool	btouche = true;
		private bool	bproche = false;

		// Objet son
		////////////////////////
		private RMSound2D sbSonTouche = null;
		private RMSound2D sbSonProche = null;
		private RMSound2D sbSonFond = null;

		// Objet texte
		private RMText2D tx2dFps;
		private RMText2D tx2dAide;
		private RMText2D tx2dRegle0;
		private RMText2D tx2dRegle1;
		private RMText2D tx2dTemps;
		private RMText2D tx2dScore;
		private RMText2D tx2dAcquisition;
		private RMText2D tx2dEvaluation;
		#endregion


		#region Fonctions Publique

		// Constructeur
		//////////////
		public PoursuiteGenerique(Control _ctrlRender, string _sFicParamXml, string _sD3Ddirectory)
		{
			ctrlRender = _ctrlRender;

			// Mettre l'identique        
			rdm = new RandomPlus( (int)DateTime.Now.Ticks );
			
			sD3Ddirectory = _sD3Ddirectory;
			sFicParamXml = _sFicParamXml;
		}

		// Gestion du jeu
		////////////////
		public int Jouer(BioRescue.Structure.DescripteurDeJeu ddj_Parametres, bool bSimple)
		{
			tdDifficulte = ddj_Parametres.gameLevel;
			bSimplification = bSimple;
			ChargeParams();

			iScore = 0;

			// Taille de l'enveloppe circulaire
			EnvNord = ddj_Parametres.fEnvNord;
			EnvSud = ddj_Parametres.fEnvSud;
			EnvEst = ddj_Parametres.fEnvEst;
			EnvOuest = ddj_Parametres.fEnvOuest;
			EnvNordEst = ddj_Parametres.fEnvNordEst;
			EnvSudOuest = ddj_Parametres.fEnvSudOuest;
			EnvSudEst = ddj_Parametres.fEnvSudEst;
			EnvNordOuest = ddj_Parametres.fEnvNordOuest;
			tfEnveloppe[0] = EnvOuest;
			tfEnveloppe[1] = EnvSudOuest;
			tfEnveloppe[2] = EnvSud;
			tfEnveloppe[3] = EnvSudEst;
			tfEnveloppe[4] = EnvEst;
			tfEnveloppe[5] = EnvNordEst;
			tfEnveloppe[6] = EnvNord;
			tfEnveloppe[7] = EnvNordOuest;
			tfEnveloppe[8] = EnvOuest;			

			bCentreAcq = false;

			iDureeTotale = ddj_Parametres.iDuree;

			gp = new Gplaque.GestionPlateforme(ddj_Parametres.plaque,ddj_Parametres.sPlaqueParam);
			gp.TurnAcquisition = ddj_Parametres.turn;

			fCentreDeReferenceX = gp.PlaqueLargeur / 2;
			fCentreDeReferenceY = gp.PlaqueLargeur / 2;

			// Initialise le RM3D
			////////////////////
			iD3DDeviceID = RM3DCore.InitRM3DCore(ctrlRender,RM3DEngine.Device.Hardware);

			// Crée la scène
			///////////////
			Scene = new RM3DEngine.RMScene(iD3DDeviceID);

			InitialiseEcran();
			InitialiseSon();
			NiveauInitialise(0);


			// Positionne les objets
			///////////////////////
			PositionInitialise();
			
			itickLast = Environment.TickCount;

			#if ACQUISITION
			if (!bStop)
			{
				Scene.GetObject("progbar").Position.Z= 4;
				Scene.GetObject("splash").Position.Z= 4;
				tx2dAcquisition.Text = Constantes.STRING_ACQUISITION_1;
				tx2dEvaluation.Text = Constantes.STRING_ACQUISITION_2;
				PointF ptCG = gp.CentreMoyenDirect(5000,new Gplaque.DelegateCentreDirect(EvalCG));
				
				if (!bStop)
				{
					fCentreDeReferenceX = ptCG.X;
					fCentreDeReferenceY = ptCG.Y;
					Scene.GetObject("progbar").Position.Z= -10;
					Scene.GetObject("splash").Position.Z= -10;
					Scene.DelText2D("tx2dAide").Dispose();
					Scene.DelText2D("Regle1").Dispose();
					Scene.DelText2D("Regle2").Dispose();
					Scene.DelText2D("Acquisition").Dispose();
					Scene.DelText2D("Evaluation").Dispose();
			#endif
					if (iTempsDepart == 0)
						iTempsDepart = Environment.TickCount;

					bCentreAcq = true;
					iRefTempsMvt = iRefTempsMvt2 = Environment.TickCount;

					// Boucle de rendu
					/////////////////
					while (bBoucle)
					{
						PousuivantPosition();
						PositionImageSuivante();
					}
					bStop = true;
			#if ACQUISITION
				}
			}
			#endif

			RM3DCore.D3DDeviceReset(ctrlRender,true,0,0);
			
			sbSonTouche.Stop();

			if(!bSimplification)
			   sbSonProche.Stop();

			if(!bSimplification)
				 sbSonFond.Stop();


			Cursor.Show();
			return iScore;
		}

		#endregion


		#region Fonctions Privé

		// Initialise la position des objets
		///////////////////////////////////
		private void PositionInitialise()
		{
			// Position des images
			/////////////////////
			PFPoursuivant.X = 0;
			PFPoursuivant.Y = 0;

			PFPoursuivi.X = 0;
			PFPoursuivi.Y = 0;

			bDepart = true;
		}

		// Initialise les paramètres du jeu
		//////////////////////////////////
		private void NiveauInitialise(byte pbyNiveau)
		{
			byNiveau = pbyNiveau;
			// Position des images
			/////////////////////
			PFDepartPoursuivant.X = 0;
			PFDepartPoursuivant.Y = 15;

			PFDepartPoursuivi.X = 0;
			PFDepartPoursuivi.Y = 15;

			PositionInitialise();
		}

		private string GetNodeDefault(XmlNode Node, string Attibute, string ValDefault)
		{
			if( Node== null)
				return ValDefault;
			if( Node.Attributes[Attibute] == null )
				return ValDefault;
			return Node.Attributes[Attibute].Value;
		}

		private void ChargeParams()
		{
			XmlDocument dxDoc = new XmlDocument();
			dxDoc.Load(sFicParamXml);

			XmlNode niveau = dxDoc.DocumentElement.SelectSingleNode("/Game/Level[@ID=\""+ tdDifficulte.ToString() +"\"]");
			if (niveau != null)
			{
				fVelociteCible = float.Parse(GetNodeDefault(niveau, "VelociteCible", "1.25"), BioEnvironnement.CultureInfoNumeric);
				fVelocite = float.Parse(GetNodeDefault(niveau, "Velocite", "1.0"), BioEnvironnement.CultureInfoNumeric);
				fRayonTest = float.Parse(GetNodeDefault(niveau, "Rayon", "1.0"), BioEnvironnement.CultureInfoNumeric);
				bInversionY = Boolean.Parse(GetNodeDefault(niveau, "InversionY","false"));
			}
		}

		private bool EvalCG(int i, int nb)
		{
			ClavierEtat();
			
			if (bStop)
				return false;

			if (i > 0)
			{
				RMObject scaleBar = Scene.GetObject("progbar");
				if (scaleBar != null)
				{
					scaleBar.Scaling.X = 0.089f * i / nb;
					scaleBar.Position.Y = -0.005f;
				}
			}

			// Rendu des objets de la scène
			///////////////////////////////
			Scene.Render();
			return true;
		}

		// Initialise le DirectX
		///////////////////////
		private void InitialiseEcran()
		{
			// Position de la fenêtre
			////////////////////////
			ctrlRender.Top = 0;
			ctrlRender.Height = 600;
			ctrlRender.Left = 0;
			ctrlRender.Width = 800;

			// Cache la souris
			/////////////////
			Cursor.Hide();

			this.tx2dFps = new RMText2D(iD3DDeviceID, "Fps", "", 27, 81, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
			this.tx2dAide = new RMText2D(iD3DDeviceID, "tx2dAide", "", 100, 113, Color.FromName("White"), 25, FontWeight.Normal, "Verdana");
			this.tx2dRegle0 = new RMText2D(iD3DDeviceID, "Regle1", "", 100, 165, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
			this.tx2dRegle1 = new RMText2D(iD3DDeviceID, "Regle2", "", 100, 200, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
			this.tx2dTemps = new RMText2D(iD3DDeviceID, "Temps", "", 27, 13, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
			this.tx2dScore = new RMText2D(iD3DDeviceID, "Score", "", 27, 45, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
			this.tx2dAcquisition = new RMText2D(iD3DDeviceID, "Acquisition", "", 110, 261, Color.FromName("SteelBlue"), 25, FontWeight.Black, "Verdana");
			this.tx2dEvaluation = new RMText2D(iD3DDeviceID, "Evaluation", "", 110, 286, Color.FromName("SteelBlue"), 25, FontWeight.Medium, "Verdana");


			// Chargement de la scène
			////////////////////////
			RM3D.Chargement.Logo_chargement log_Chargement = new RM3D.Chargement.Logo_chargement(iD3DDeviceID, Path.Combine(sD3Ddirectory , "Chargement\\Config.xml"));
			RM3DCore.D3DDeviceReset(ctrlRender,false,800,600);

			if(bSimplification)
			{
				Scene.Load(Path.Combine(sD3Ddirectory , "Poursuite\\CfPoursuiteSimple.xml"),new ProgressionCallBack(log_Chargement.Chargement));
			}
			else
			{
				Scene.Load(Path.Combine(sD3Ddirectory , "Poursuite\\CfPoursuite.xml"),new ProgressionCallBack(log_Chargement.Chargement));
			}

			log_Chargement.Dispose();

			Scene.AddText2D(tx2dFps);
			Scene.AddText2D(tx2dAide);
			Scene.AddText2D(tx2dRegle0);
			Scene.AddText2D(tx2dRegle1);
			Scene.AddText2D(tx2dTemps);
			Scene.AddText2D(tx2dScore);
			Scene.AddText2D(tx2dAcquisition);
			Scene.AddText2D(tx2dEvaluation);

			tx2dAide.Text = Constantes.STRING_AIDE;

			if(!bSimplification)
			   tx2dRegle0.Text = Textes_Poursuite.MSG_Regle0;
			else
			   tx2dRegle0.Text = Textes_Poursuite.MSG_RegleSimple0;

			if(!bSimplification)
			   tx2dRegle1.Text = Textes_Poursuite.MSG_Regle1;
			else
			   tx2dRegle1.Text = Textes_Poursuite.MSG_RegleSimple1;

			// Rendu des objets de la scène
			Scene.Render();
			
			if (bStop)
				return;

			OBPoursuivant = Scene.GetObject("dauphin1");
			tabOBPoursuivants = new RMObject[3];
			tabOBPoursuivants[0] = Scene.GetObject("dauphin1");
			tabOBPoursuivants[1] = Scene.GetObject("dauphin2");
			tabOBPoursuivants[2] = Scene.GetObject("dauphin3");

			OBPoursuivi = Scene.GetObject("Cible1");
			tabOBPoursuivis = new RMObject[3];
			tabOBPoursuivis[0] = Scene.GetObject("Cible1");
			tabOBPoursuivis[1] = Scene.GetObject("Cible2");
			tabOBPoursuivis[2] = Scene.GetObject("Cible3");

			Scene.DelObject("Cible2");
			Scene.DelObject("Cible3");

			Scene.DelObject("dauphin2");
			Scene.DelObject("dauphin3");

			Scene.GetObject("progbar").Position.Z = -10;
		}

		// Initialise les sons
		/////////////////////
		private void InitialiseSon()
		{
			if(bSimplification)
			{
				sbSonTouche = new RMSound2D("sbSonTouche",Path.Combine(sD3Ddirectory , "Poursuite\\bip.wav"));
			}
			else
			{
				sbSonTouche = new RMSound2D("sbSonTouche",Path.Combine(sD3Ddirectory , "Poursuite\\dolphin_1_.wav"));
				sbSonProche = new RMSound2D("sbSonProche",Path.Combine(sD3Ddirectory , "Poursuite\\dolclic.wav"));
				sbSonFond = new RMSound2D("sbSonFond",Path.Combine(sD3Ddirectory , "Poursuite\\ocean.wav"));
			}			
		}

		// Mouvement du poursuivant
		///////////////////////////
		private void PoursuivantAvance(PointF Vecteur)
		{
			int		itickact;
			PointF	VecteurPlus = new PointF(0,0);
			float	fLongueurVecteur = 0;
			float	fv = 0;
			float	fNorme;
			
			itickact = Environment.TickCount;
			ideltaT = itickact - iRefTempsMvt;

			if(ideltaT > 0)
			{
				fps = fps + 1000f/ideltaT;
				fpsi++;
			}
			if(fpsi == 50)
			{
				fps = (float)(System.Math.Floor(fps/50));
				FpsAffiche(fps.ToString()+"Fps");
				fpsi = 0;
				fps = 0;
			}
			iRefTempsMvt = itickact;
			VecteurPlus.X = (Vecteur.X - PFVitesse.X);
			VecteurPlus.Y = (Vecteur.Y - PFVitesse.Y);

			fLongueurVecteur = (float)System.Math.Sqrt(VecteurPlus.X * VecteurPlus.X + VecteurPlus.Y * VecteurPlus.Y);
			fv = 0;
			
			if(fLongueurVecteur != 0)
			{
				fv =  System.Math.Min(1,fAccMax * ideltaT/fLongueurVecteur);
			}
			PFVitesse.X = PFVitesse.X + fv * VecteurPlus.X;
			PFVitesse.Y = PFVitesse.Y + fv * VecteurPlus.Y;
			fNorme = (float)System.Math.Sqrt(PFVitesse.X * PFVitesse.X + PFVitesse.Y * PFVitesse.Y);
			PFPoursuivant.X = (PFPoursuivant.X + PFVitesse.X * ideltaT);
			PFPoursuivant.Y = (PFPoursuivant.Y + PFVitesse.Y * ideltaT);

			if (PFPoursuivant.X < -20)
				PFPoursuivant.X = -20;
			if (PFPoursuivant.X > 20)
				PFPoursuivant.X = 20;
			if (PFPoursuivant.Y < -15)
				PFPoursuivant.Y = -15;
			if (PFPoursuivant.Y > 15)
				PFPoursuivant.Y = 15;

			float	fFacteur;
			
			fFacteur= 200;
			VRPoursuivant.X = 0;
			VRPoursuivant.Z = -fFacteur*PFVitesse.Y * (float)(Math.PI)/20;
			if (PFVitesse.Y != 0)
			{
				VRPoursuivant.X = fFacteur*(float)System.Math.Atan(PFVitesse.X/System.Math.Abs(PFVitesse.Y))/((10/fNorme));
			}
			else
			{
				if (PFVitesse.X != 0)
				{
					VRPoursuivant.X = (float)(Math.PI)*fFacteur/((20/fNorme))*PFVitesse.X/System.Math.Abs(PFVitesse.X);
				}
			}
			VRPoursuivant.Y = (float)(Math.PI/2) + fFacteur*PFVitesse.X*(float)(Math.PI)/20;
		}

		private void PoursuiviAvance(PointF Vecteur)
		{
			int itickact;
			PointF VecteurPlus = new PointF(0,0);
			PointF Vecteur2	= new PointF(0,0);
			float fLongueurVecteur=0; 
			float fNorme=0;

			itickact = Environment.TickCount;
			ideltaT = itickact - iRefTempsMvt2;
			iRefTempsMvt2 = itickact;

			VecteurPlus.X = (Vecteur.X - PFVitesseCible.X);
			VecteurPlus.Y = (Vecteur.Y - PFVitesseCible.Y);
			fLongueurVecteur = (float)System.Math.Sqrt(VecteurPlus.X * VecteurPlus.X + VecteurPlus.Y * VecteurPlus.Y);

			float frapport = 0;
			if(fLongueurVecteur != 0)
			{
				frapport = System.Math.Min(1,fAccMax * ideltaT/fLongueurVecteur);
			}
			PFVitesseCible.X = PFVitesseCible.X + frapport * VecteurPlus.X;
			PFVitesseCible.Y = PFVitesseCible.Y + frapport * VecteurPlus.Y;
			fNorme = (float)System.Math.Sqrt(PFVitesseCible.X * PFVitesseCible.X + PFVitesseCible.Y * PFVitesseCible.Y);
			PFPoursuivi.X = (PFPoursuivi.X + PFVitesseCible.X * ideltaT);
			PFPoursuivi.Y = (PFPoursuivi.Y + PFVitesseCible.Y * ideltaT);
			Vecteur2.X = (PFPoursuivi.X + Vecteur.X * ideltaT);
			Vecteur2.Y = (PFPoursuivi.Y + Vecteur.Y * ideltaT);
			bchgdir = false;
			if (PFPoursuivi.X < -20)
			{
				PFPoursuivi.X = -20;
			}
			if (PFPoursuivi.X > 20)
			{
				PFPoursuivi.X = 20;
			}
			if (PFPoursuivi.Y < -15)
			{
				PFPoursuivi.Y = -15;
			}
			if (PFPoursuivi.Y > 15)
			{
				PFPoursuivi.Y = 15;
			}
			if (Vecteur2.X < -20)
			{
				bchgdir = true;
			}
			if (Vecteur2.X > 20)
			{
				bchgdir = true;
			}
			if (Vecteur2.Y < -15)
			{
				bchgdir = true;
			}
			if (Vecteur2.Y > 15)
			{
				bchgdir = true;
			}

			int ifacteur = 200;
			VRPoursuivi.X = 0;
			VRPoursuivi.Z = -ifacteur*PFVitesseCible.Y * (float)(Math.PI)/20;
			if (PFVitesseCible.Y != 0)
			{
				VRPoursuivi.X = ifacteur*(float)System.Math.Atan(PFVitesseCible.X/System.Math.Abs(PFVitesseCible.Y))/((10/fNorme));
			}
			else
			{
				if (PFVitesseCible.X != 0)
				{
					VRPoursuivi.X = (float)(Math.PI)*ifacteur/((20/fNorme))*PFVitesseCible.X/System.Math.Abs(PFVitesseCible.X);
				}
			}
			VRPoursuivi.Y = (float)(Math.PI/2) + ifacteur*PFVitesseCible.X*(float)(Math.PI)/20;
		}

		// Affichage des objets
		///////////////////////
		private void Affiche()
		{
			// Durée d'une image
			int		iaff;
			
			if (bStop)
				return;

			// Calcul du temps total depuis l' affichage de l'image
			////////////////////////////////////////////
			if (iTempsAffiche == 0)
				iTempsAffiche = Environment.TickCount;
			else
			{
				if (Environment.TickCount- iTempsAffiche >= DUREE_AFFICHE)
					iTempsAffiche = Environment.TickCount;
				else
					return;
			}

			#if ACQUISITION
			if (bCentreAcq)
			#endif
			try
			{
				TempsAffiche();
				ScoreAffiche();


				if (bDepart)
					DepartAffiche();

				// Calcul du temps total du jeu
				/////////////////////////////
				iTempsRestant = iDureeTotale - (Environment.TickCount - iTempsDepart) / 1000;
				
				// Si le temps est depassé quitte le jeu
				///////////////////////////////////////
				if (iTempsRestant < 0)
				{
					Quitte();
					return;
				}
			}
			catch
			{
				return;
			}

			// Positionne les images sur l'aire de jeu
			//////////////////////////////////////////
			OBPoursuivant.Position.X = PFDepartPoursuivant.X + PFPoursuivant.X;
			OBPoursuivant.Position.Y = PFDepartPoursuivant.Y + PFPoursuivant.Y;
			OBPoursuivant.Rotation = VRPoursuivant;

			OBPoursuivi.Position.X = PFDepartPoursuivi.X + PFPoursuivi.X;
			OBPoursuivi.Position.Y = PFDepartPoursuivi.Y + PFPoursuivi.Y;
			OBPoursuivi.Rotation = VRPoursuivi;

			iaff = ((Environment.TickCount - iTempsDepart)/166 ) % 3;

			tabOBPoursuivants[iaff].Position = OBPoursuivant.Position;
			tabOBPoursuivants[iaff].Rotation = OBPoursuivant.Rotation;
			tabOBPoursuivis[iaff].Position = OBPoursuivi.Position;
			tabOBPoursuivis[iaff].Rotation = OBPoursuivi.Rotation;

			Scene.DelObject(OBPoursuivant.Name);
			Scene.DelObject(OBPoursuivi.Name);

			Scene.AddObject(tabOBPoursuivants[iaff]);
			Scene.AddObject(tabOBPoursuivis[iaff]);

			OBPoursuivant = tabOBPoursuivants[iaff];
			OBPoursuivi = tabOBPoursuivis[iaff];
			
			// Rendu des objets de la scène
			///////////////////////////////
			if (!Scene.Render())
				Quitte();
		}

		// Position du poursuivant et du poursuivi en fonction de la cible
		/////////////////////////////////////////////////////////////////
		private void PousuivantPosition()
		{
			PointF Centre;

			Centre = new PointF(0,0);

			PointF CentreCible;

			CentreCible = new PointF(0,0);

			Centre = gp.TrameAcquerir().ptCentre;
			CentreCible.X = (Centre.X - fCentreDeReferenceX)/300;
			CentreCible.Y =-(Centre.Y - fCentreDeReferenceY)/300;

			float fAngle = (float)System.Math.Atan2(CentreCible.Y,CentreCible.X);
			float fDist;
			int iAngleIndex = (int)System.Math.Ceiling((fAngle + (float)(9.0*Math.PI/8))/(float)(Math.PI/4));  // liste de 0 à 8

			CentreCible.X = CentreCible.X * fVelocite * 6 / tfEnveloppe[iAngleIndex-1]; 
			CentreCible.Y = CentreCible.Y * fVelocite * 6 / tfEnveloppe[iAngleIndex-1]; 

			if (KeybMask[1])
				CentreCible.X = System.Math.Min(CentreCible.X ,- 0.1f*fVelocite/3);

			if (KeybMask[0])
				CentreCible.X = System.Math.Max(CentreCible.X , 0.1f*fVelocite/3);

			if (KeybMask[2])
				CentreCible.Y = System.Math.Max(CentreCible.Y , 0.1f*fVelocite/3);

			if (KeybMask[3])
				CentreCible.Y = System.Math.Min(CentreCible.Y ,- 0.1f*fVelocite/3);
			
			if (bInversionY)
				CentreCible.Y = -CentreCible.Y;

			if (bchgdir)
			{
				PFRdmVecteur.X = 12*((float)rdm.NextDouble()-0.5f)/300;
				PFRdmVecteur.Y = 12*((float)rdm.NextDouble()-0.5f)/300;
				// Normalisation
				fDist = (float)System.Math.Sqrt( PFRdmVecteur.X * PFRdmVecteur.X + PFRdmVecteur.Y * PFRdmVecteur.Y );
				PFRdmVecteur.X = 2*fVelociteCible*PFRdmVecteur.X/(300*fDist);
				PFRdmVecteur.Y = 2*fVelociteCible*PFRdmVecteur.Y/(300*fDist);
			}
			// Poursuivi
			PoursuiviAvance(PFRdmVecteur);
			// Poursuivant
			PoursuivantAvance(CentreCible);

			// Vérifie si le poursuivant a touché le poursuivi
			/////////////////////////////////////////////////
			if (Touche())
				iScore++;
		}

		// Gestion de l'affichage entre 2 niveaux
		/////////////////////////////////////////
		private void InterNiveauAffiche()
		{
			if (iDuree == 0)
				iDuree = Environment.TickCount;
			else
			{
				if (Environment.TickCount- iDuree >= DUREE_INTER_NIVEAU)
				{
					byNiveau++;
					if (byNiveau == NB_NIVEAU)
						byNiveau = 0;
					NiveauInitialise(byNiveau);
					iDuree = 0;
				}
			}
		}

		// Affichage du Fps
		//////////////////
		private void FpsAffiche(string sFps)
		{
			if(bDrawFPS)
			{
				tx2dFps.Text = sFps;
			}
			else
			{
				tx2dFps.Text = "";
			}
		}

		// Affichage du temps restant
		////////////////////////////
		private void TempsAffiche()
		{
			tx2dTemps.Text = "" + ((iDureeTotale - (Environment.TickCount - iTempsDepart) / 1000)) + "s";
		}

		// Affichage du score
		////////////////////
		private void ScoreAffiche()
		{
			tx2dScore.Text = iScore.ToString();
		}

		// Affichage du message de démarrage du jeu
		///////////////////////////////////////////
		private void DepartAffiche()
		{
			if (iDuree == 0)
				iDuree = Environment.TickCount;
			else
			{
				if (Environment.TickCount- iDuree >= DUREE_DEPART)
				{
					bDepart = false;
					iDuree = 0;
				}
			}
		}

		// Image suivante
		////////////////
		private void PositionImageSuivante()
		{
			int itick = Environment.TickCount;
			int ideltaT = itick - itickLast;
			ClavierEtat();

			itickLast = itick;

			Affiche();
		}

		// Vérification des collisions
		/////////////////////////////
		private bool Touche()
		{
			float xcible = PFDepartPoursuivant.X + PFPoursuivant.X;
			float ycible = PFDepartPoursuivant.Y + PFPoursuivant.Y;

			float xsource = PFDepartPoursuivi.X + PFPoursuivi.X;
			float ysource = PFDepartPoursuivi.Y + PFPoursuivi.Y;
			
			float xvect = xsource - xcible ;
			float yvect = ysource - ycible  ;
			float fdist = (float)System.Math.Sqrt(xvect*xvect + yvect*yvect);

			if (fdist >= fRayonTest)
				btouche = false;

			if (fdist < fRayonTest && !btouche)
			{
				SonJouer(sbSonTouche,true);
				btouche = true;
				return true;
			}
			if (fdist >= 3* fRayonTest)
				bproche = false;

			if (fdist < 3* fRayonTest && !bproche)
			{
				if(!bSimplification)
				   SonJouer(sbSonProche,true);
				bproche = true;
			}
			return false;
		}

		// Vérification des bords
		///////////////////////	
		private bool EstUnBord(Point Pres)
		{
			if (Pres.X < 0) 
				return true;
			if (Pres.X > 11) 
				return true;
			if (Pres.Y < 0) 
				return true;
			if (Pres.Y > 8) 
				return true;

			return false;
		}

		// Sortie de l'application
		/////////////////////////
		private void Quitte()
		{
			bStop = true;

			Close();
		}

		// Lit le clavier
		////////////////
		private void ClavierEtat()
		{
			KeyboardState KeybState = null;
			PointF Vecteur;
			// Vérifie l'existance du device
			if (RM3DCore.KeyboardDevice == null)
				return;

			// Prend le focus
			/////////////////
			try
			{
				KeybState = RM3DCore.KeyboardDevice.GetCurrentKeyboardState();
			}
			catch (DirectXException)
			{
				try
				{
					RM3DCore.KeyboardDevice.Acquire();
				}
				catch {}
				
				return;
			}

			//Touche sortie
			///////////////
			if (KeybState[Key.Escape])
			{
				Quitte();
			}
			//Fps
			/////
			if(KeybState[Key.F9] && !bF9Enfonce)
				bDrawFPS = !bDrawFPS;
			bF9Enfonce = KeybState[Key.F9];

			Vecteur = new PointF(0,0);
			KeybMask[0]=false;
			KeybMask[1]=false;
			KeybMask[2]=false;
			KeybMask[3]=false;

			if (KeybState[Key.RightArrow])
				KeybMask[0]=true;

			if (KeybState[Key.LeftArrow])
				KeybMask[1]=true;

			if (KeybState[Key.UpArrow])
				KeybMask[2]=true;

			if (KeybState[Key.DownArrow])
				KeybMask[3]=true;

			if (KeybState[Key.Pause] && !bPauseEnfonce)
			{
				bStop = !bStop;
			}
			bPauseEnfonce = KeybState[Key.Pause];
			
		}
		private void Close()
		{
			bBoucle = false;
		}
		// Joue un son
		//////////////
		private void SonJouer(RMSound2D psbSon,bool bForce)
		{
			try
			{
				if (!psbSon.SecondaryBuffer.Status.Playing || bForce)
				{
					psbSon.Stop();
					psbSon.SecondaryBuffer.SetCurrentPosition(0);
					psbSon.Play(BufferPlayFlags.Default);
				}
			}
			catch 
			{}
		}

		private void SonJouerAttendre(RMSound2D psbSon,bool bForce)
		{
			try
			{
				if (!psbSon.SecondaryBuffer.Status.Playing || bForce)
				{
					psbSon.Stop();
					psbSon.SecondaryBuffer.SetCurrentPosition(0);
					psbSon.Play(BufferPlayFlags.Default);
				}
				while(psbSon.SecondaryBuffer.Status.Playing) ;
			}
			catch 
			{}
		}
		#endregion


		void IDisposable.Dispose()
		{
			gp.Th_Fin();
			
			if (sbSonTouche != null)	sbSonTouche.Dispose();
			if (sbSonProche != null)	sbSonProche.Dispose();
			if (sbSonFond != null)		sbSonFond.Dispose();

			Scene.Dispose();
			
			RM3DCore.Clean();
		}	
	}	
}
