/*
 * Runs a globe chase exercise: the player steers a pointer over a 3D globe until it rests on a
 * city drawn at random from the XML level, and each stay of tempstat milliseconds inside the hit
 * radius adds one point and draws a new city. Jouer drives everything in a fixed order:
 * ChargeParams, device and scene setup, sounds, a reference-centre measurement through gp with
 * EvalCG as progress callback, and then a loop. Each pass of that loop runs PousuivantPosition,
 * which turns the point from gp.TrameAcquerir and the arrow keys into a time-scaled step, and then
 * PositionImageSuivante, which reads the keys and renders through Affiche. The loop and the
 * drawing share the flags bBoucle and bStop, which Quitte, Escape and Pause change, and Affiche
 * ends the game once the time limit is over. Jouer returns the score, and Dispose releases gp, the
 * sounds, the scene and the core.
 */
namespace BioRescue.Jeux
{
	#region Using Directives
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;

	using RM3DEngine;
	using RM3DEngine.Tools;
	using RM3D.Chargement;
	using RMTools;
	using RMMathFunction;
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;
	using Microsoft.DirectX.DirectInput;
	using System.IO;
	using Bio.Environnement;
	using BioRescue.Structure;
	using Gplaque;
	#endregion

	/// <summary>Implémentation de IExercice qui correspond à l'exercice Globe,
	/// dans lequel on pourchasse une ville sur un globe</summary>
	public class Globe	:	BioRescue.Jeux.IExercice, System.IDisposable
	{
        #region Constantes
        /// <summary>
        /// Milliseconds, compared with Environment.TickCount differences in InterNiveauAffiche
        /// before the level counter moves on.
        /// </summary>
        const int DUREE_INTER_NIVEAU = 1500;
        /// <summary>
        /// Milliseconds that bDepart stays true, counted by DepartAffiche on the shared iDuree
        /// timer.
        /// </summary>
        const int DUREE_DEPART = 2000;
        /// <summary>
        /// Minimum milliseconds between two drawn frames in Affiche; 20 ms caps drawing at about 50
        /// frames per second.
        /// </summary>
        const int DUREE_AFFICHE = 20;
        /// <summary>
        /// With a value of 1, InterNiveauAffiche always wraps byNiveau back to 0.
        /// </summary>
        const int NB_NIVEAU = 1;
        #endregion

        #region Variables
        /// <summary>
        /// Base folder for the loading-logo config, the scene file, the sounds and the city images.
        /// </summary>
        string sD3Ddirectory;
        string sFicParamXml;
        /// <summary>
        /// fps sums the instantaneous rates over 50 moves and fpsi counts those moves;
        /// PoursuivantAvance averages and resets both.
        /// </summary>
        int fpsi = 0;
        float fps = 0;
        Control ctrlRender;
        RMScene Scene;
        /// <summary>
        /// Device id returned by InitRM3DCore; the scene and every text object are created on it,
        /// so the core must be initialised first.
        /// </summary>
        int iD3DDeviceID;
        /// <summary>
        /// Scene object "Pointeur"; InitialiseEcran fetches the four objects below by name after
        /// the scene is loaded.
        /// </summary>
        RMObject OBPoursuivant;
        RMObject OBPoursuivi;
        RMObject OBAtmos;
        RMObject OBPointeurVille;
        /// <summary>
        /// City currently sought; Touche, PoursuiviAvance and the distance texts all read it.
        /// </summary>
        Ville ActVille;
        /// <summary>
        /// Filled by ChargeParams from the Ville children of the chosen Level node; cities are
        /// drawn from it by index.
        /// </summary>
        List<Ville> Villes = new List<Ville>();
        /// <summary>
        /// City marker position, rebuilt each pass by PoursuiviAvance with radius 1.5 and angles
        /// taken from ActVille.
        /// </summary>
        SphericVector3 PosVille = new SphericVector3(1, 0, 0);
        int iVille;
        RandomPlus rdm;
        /// <summary>
        /// Game length in seconds; remaining time is this minus the whole seconds elapsed since
        /// iTempsDepart.
        /// </summary>
        int iDureeTotale;
        /// <summary>
        /// Tick at which the timed chase began; set once, after the reference centre has been
        /// measured.
        /// </summary>
        int iTempsDepart;
        Bio.Enumeration.GameLevel tdDifficulte;
        /// <summary>
        /// Tick of the last drawn frame, used by Affiche to throttle drawing; 0 means nothing has
        /// been drawn yet.
        /// </summary>
        int iTempsAffiche;
        int iTempsRestant;
        /// <summary>
        /// Set by PositionInitialise and cleared by DepartAffiche once DUREE_DEPART has passed.
        /// </summary>
        bool bDepart;
        GestionPlateforme gp;
        /// <summary>
        /// Speed factor from the level's Vitesse attribute; it stays 0 if the level node is not
        /// found, and then the pointer cannot move.
        /// </summary>
        float fVelocite;
        /// <summary>
        /// Provisional reference point; Jouer first sets it to half the plate width, then to the
        /// measured average centre.
        /// </summary>
        float fCentreDeReferenceX = 16; //location of motor at stop
        float fCentreDeReferenceY = 16; //location of motor at stop
        byte byNiveau = 0;
        /// <summary>
        /// Single timer shared by DepartAffiche and InterNiveauAffiche; 0 means no timing is
        /// running.
        /// </summary>
        int iDuree = 0;
        int iScore = 0;
        /// <summary>
        /// Tick of the previous pointer move; starting at 0 makes the first move use the whole
        /// TickCount as its delta, which Jouer undoes on its first loop pass.
        /// </summary>
        int iRefTempsMvt = 0;
        /// <summary>
        /// Tick of the previous city marker update, kept apart from the pointer's so each has its
        /// own delta.
        /// </summary>
        int iRefTempsMvt2 = 0;
        /// <summary>
        /// Per-direction envelope values from the game descriptor; a larger value slows the pointer
        /// in that direction because PousuivantPosition divides by it.
        /// </summary>
        float EnvNord = 2;
        float EnvSud = 2;
        float EnvEst = 2;
        float EnvOuest = 2;
        float EnvNordEst = 2;
        float EnvSudOuest = 2;
        float EnvSudEst = 2;
        float EnvNordOuest = 2;
        /// <summary>
        /// Milliseconds the pointer must stay inside the hit radius to score; 5000 unless the
        /// level's Tempstat attribute overrides it.
        /// </summary>
        int tempstat = 5000;
        /// <summary>
        /// Envelope per 45° sector, listed counter-clockwise from west; slot 8 repeats west so that
        /// an angle of +π, which lands in sector 9, reads the same value as −π.
        /// </summary>
        float[] tfEnveloppe = new float[9];
        /// <summary>
        /// Arrow key states rebuilt on each ClavierEtat call: [0] right, [1] left, [2] up, [3]
        /// down.
        /// </summary>
        bool[] KeybMask = new bool[4];
        int itickLast = 0;
        RMSound2D sbSonTouche;
        RMSound2D sbSonFond;
        /// <summary>
        /// While true, Affiche draws nothing and EvalCG returns false; Quitte sets it, and Pause
        /// toggles it.
        /// </summary>
        bool bStop = false;
        /// <summary>
        /// Main loop condition in Jouer; only Close clears it.
        /// </summary>
        bool bBoucle = true;
        /// <summary>
        /// Becomes true once the reference centre is known; before that Affiche neither updates the
        /// timer and score nor checks the time limit.
        /// </summary>
        bool bCentreAcq = false;
        /// <summary>
        /// Each text is registered in the scene under the name given at creation; Jouer later
        /// removes the help, rule and acquisition texts by those names.
        /// </summary>
        RMText2D tx2dFps, tx2dAide, tx2dRegle0, tx2dRegle1, tx2dTemps, tx2dScore, tx2dAcquisition, tx2dEvaluation, tx2dDistance, tx2dCible, tx2dPosition, tx2dPays;
        /// <summary>
        /// Measures how long the pointer has stayed inside the hit radius; Touche starts, resets
        /// and stops it.
        /// </summary>
        Stopwatch Chrono = new Stopwatch();
        bool bDrawFPS = false;
        /// <summary>
        /// Key states from the previous pass, so F9 and Pause toggle once per press and not on
        /// every pass while held.
        /// </summary>
        bool bF9Enfonce = false;        // touches tenues au tour précédent
        bool bPauseEnfonce = false;
        /// <summary>
        /// Elapsed milliseconds of the latest move, written by both move methods; the pointer's
        /// value is the last one written each pass.
        /// </summary>
        int ideltaT = 0;
        /// <summary>
        /// Pointer offset added to PV3DepartPoursuivant; its Theta is clamped to ±80° in
        /// PoursuivantAvance.
        /// </summary>
        SphericVector3 PV3Poursuivant = new SphericVector3();
        SphericVector3 PV3DepartPoursuivant = new SphericVector3();
        PointF PFRdmVecteur = new PointF(1, 1);
        /// <summary>
        /// Globe rotation offset; Affiche turns the Terre and atmos objects by its sum with
        /// PV3DepartPoursuivi.
        /// </summary>
        SphericVector3 PV3Poursuivi = new SphericVector3();
        SphericVector3 PV3DepartPoursuivi = new SphericVector3();
        /// <summary>
        /// Hit radius as a chord length between unit vectors (see DistanceSurGlobe); ChargeParams
        /// multiplies it by the level's Rayon factor.
        /// </summary>
        float fRayonTest = 0.03f;
        /// <summary>
        /// Level Rayon factor; it scales both the hit radius and the pointer model, so the two stay
        /// matched.
        /// </summary>
        float factor = 1;
        /// <summary>
        /// True while the pointer is inside the hit radius and the dwell timer is running.
        /// </summary>
        bool btouche = false;
        #endregion

        #region Methodes Genereales

        /// <summary>Constructeur de la classe</summary>
        /// <param name="_ctrlRender">Le Control MFC pour le rendu</param>
        /// <param name="_sFicParamXml">Fichier .xml qui contient les paramètres du jeu</param>
        /// <param name="_sD3Ddirectory">Répertoire comportant les fichiers image</param>
        public Globe(Control _ctrlRender, string _sFicParamXml, string _sD3Ddirectory)
        {
            // Only stores references here; the device, scene, platform and sounds are all created
            // later in Jouer.
            ctrlRender = _ctrlRender;
            // Seeded from TickCount, so the sequence of drawn cities differs between runs.
            rdm = new RandomPlus(Environment.TickCount, true);
            sD3Ddirectory = _sD3Ddirectory;
            sFicParamXml = _sFicParamXml;
        }

        /// <summary>Fonction appellée en début de jeu</summary>
        int BioRescue.Jeux.IExercice.Jouer(BioRescue.Structure.DescripteurDeJeu ddj_Parametres)
        {
            // ChargeParams must run before InitialiseEcran, because the pointer model is scaled by
            // factor, which it loads.
            tdDifficulte = ddj_Parametres.gameLevel;
            ChargeParams(tdDifficulte);
            iScore = 0;
            EnvNord = ddj_Parametres.fEnvNord;
            EnvSud = ddj_Parametres.fEnvSud;
            EnvEst = ddj_Parametres.fEnvEst;
            EnvOuest = ddj_Parametres.fEnvOuest;
            EnvNordEst = ddj_Parametres.fEnvNordEst;
            EnvSudOuest = ddj_Parametres.fEnvSudOuest;
            EnvSudEst = ddj_Parametres.fEnvSudEst;
            EnvNordOuest = ddj_Parametres.fEnvNordOuest;
            // Maps the eight directions onto the sector order used in PousuivantPosition: index 0
            // is west at −π, 2 south, 4 east, 6 north, and 8 west again at +π.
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
            // The plate and its parameter string come from the descriptor; every position sample
            // later comes from gp.
            gp = new GestionPlateforme(ddj_Parametres.plaque, ddj_Parametres.sPlaqueParam);
            gp.TurnAcquisition = ddj_Parametres.turn;
            // Both axes take half the plate width as a first centre guess, which is replaced once
            // the measurement succeeds.
            fCentreDeReferenceX = gp.PlaqueLargeur / 2;
            fCentreDeReferenceY = gp.PlaqueLargeur / 2;
            // The device must exist before RMScene and the RMText2D objects that InitialiseEcran
            // creates on it.
            iD3DDeviceID = RM3DEngine.RM3DCore.InitRM3DCore(ctrlRender, RM3DEngine.Device.Hal);
            Scene = new RMScene(iD3DDeviceID);
            InitialiseEcran();
            InitialiseSon();
            // Sets the pointer's start radius to 3.3, which becomes the camera distance in
            // Affiche, and zeroes every offset.
            NiveauInitialise(0);
            PositionInitialise();
            itickLast = Environment.TickCount;
            // Everything from acquisition to the end of the game is skipped when bStop is already
            // set.
            if (!bStop)
            {
                // Z = 4 brings the progress bar and splash into view during acquisition; Z = −10
                // hides them again below.
                Scene.GetObject("progbar").Position.Z = 4;
                Scene.GetObject("splash").Position.Z = 4;
                tx2dAcquisition.Text = Constantes.STRING_ACQUISITION_1;
                tx2dEvaluation.Text = Constantes.STRING_ACQUISITION_2;
                // Averages the platform centre while EvalCG runs on each step, keeping the
                // progress bar, Escape and Pause alive during the measurement.
                PointF R = gp.CentreMoyenDirect(5000, new Gplaque.DelegateCentreDirect(EvalCG));
                // Pause or Escape during acquisition sets bStop, and then the measured point is
                // discarded and the game is not played.
                if (!bStop)
                {
                    // From now on PousuivantPosition measures every displacement from this point.
                    fCentreDeReferenceX = R.X;
                    fCentreDeReferenceY = R.Y;
                    // Removes the help, rule and acquisition texts from the scene by name and
                    // disposes the removed objects.
                    Scene.DelText2D("tx2dAide").Dispose();
                    Scene.DelText2D("Regle1").Dispose();
                    Scene.DelText2D("Regle2").Dispose();
                    Scene.DelText2D("Acquisition").Dispose();
                    Scene.DelText2D("Evaluation").Dispose();
                    Scene.GetObject("progbar").Position.Z = -10;
                    Scene.GetObject("splash").Position.Z = -10;
                    // Next(Count - 1) picks any city, the last one included; with one city the
                    // bound is 0. Villes must hold at least one city or the indexer throws.
                    iVille = rdm.Next(Villes.Count - 1);
                    // The drawn city must be set before VilleEntre loads its picture and before
                    // the first pass of the loop reads it.
                    ActVille = Villes[iVille];
                    VilleEntre();
                    bCentreAcq = true;
                    // The countdown starts here, after acquisition, so the measurement time is not
                    // counted against the player.
                    if (iTempsDepart == 0) iTempsDepart = Environment.TickCount;
                    // Each pass moves the pointer from fresh input and then renders; the loop ends
                    // only when Close clears bBoucle.
                    for (int i = 0; bBoucle; i++)
                    {
                        PousuivantPosition();
                        // The first move used a delta since tick 0 and threw the pointer far away,
                        // so the positions and the hit flag are reset before the first frame is
                        // drawn.
                        if (i == 0)
                        {
                            btouche = false;
                            PV3Poursuivant.Phy = 0;
                            PV3Poursuivant.Theta = 0;
                            PV3Poursuivi.Phy = 0;
                            PV3Poursuivi.Theta = 0;
                        }
                        PositionImageSuivante();
                    }
                    bStop = true;
                }
            }
            // Called with different arguments than in InitialiseEcran, once the game loop is over.
            RM3DCore.D3DDeviceReset(ctrlRender, true, 0, 0);
            sbSonTouche.Stop();
            sbSonFond.Stop();
            // Pairs with Cursor.Hide in InitialiseEcran.
            Cursor.Show();
            // Number of cities held long enough to count in Touche.
            return iScore;
        }

        /// <summary>Une methode de l'interface du jeu sur l'acquisition</summary>
        bool EvalCG(int i, int nb)
        {

            // Reads keys first, so Escape or Pause during acquisition take effect right away.
            ClavierEtat();
            if (bStop) return false;
            // i and nb set the bar's fill: for example i = 2500 and nb = 5000 give X scaling 0.089
            // × 0.5 = 0.0445.
            if (i > 0)
            {
				RMObject rmoProgBar =Scene.GetObject("progbar");
				if (rmoProgBar != null)
				{   
					rmoProgBar.Scaling.X = 0.089f * i / nb;
					rmoProgBar.Position.Y = -0.005f;
				}
			}

			// Renders on each callback so the bar and texts update while the measurement runs.
			Scene.Render();
            // Returning false after bStop is how this callback reports a stop to gp.
            return true;
        }

        /// <summary>Initialise la position de départ des entités à l'écran</summary>
        private void PositionInitialise()
        {
            // Offsets return to zero, so the pointer sits at the start position set by
            // NiveauInitialise.
            PV3Poursuivant.Phy = 0;
            PV3Poursuivant.Theta = 0;
            PV3Poursuivi.Phy = 0;
            PV3Poursuivi.Theta = 0;
            // Restarts the start phase, which DepartAffiche ends after DUREE_DEPART.
            bDepart = true;
        }

        /// <summary>Initialise le niveau de départ des entités à l'écran</summary>
        private void NiveauInitialise(byte pbyNiveau)
        {
            byNiveau = pbyNiveau;
            PV3DepartPoursuivant.Phy = 0;
            // Radius 3.3 places the camera outside the globe; Affiche uses this radius for the
            // camera and 1.7 for the pointer model.
            PV3DepartPoursuivant.R = 3.3f;
            PV3DepartPoursuivant.Theta = 0;
            PV3DepartPoursuivi.R = 0;
            PV3DepartPoursuivi.Phy = 0;
            PV3DepartPoursuivi.Theta = 0;
            PositionInitialise();
        }

        /// <summary>Faire une extraction d'informations de façon type-safe d'un XmlNode quelconque</summary>
        private string GetNodeDefault(XmlNode Node, string Attibute, string ValDefault)
        {
            // Returns the default when the node or the attribute is missing; a present but empty
            // attribute returns its empty value.
            if (Node == null) return ValDefault;
            if (Node.Attributes[Attibute] == null) return ValDefault;
            return Node.Attributes[Attibute].Value;
        }

        /// <summary>Charge les differents paramètres du jeu</summary>
        private void ChargeParams(Bio.Enumeration.GameLevel _tdDifficulte)
        {
            // Chargement du fichier XML
            XmlDocument mXmlDocument = new XmlDocument();
            // Load and parse exceptions are not caught here, so a bad file stops Jouer.
            mXmlDocument.Load(sFicParamXml);
            Ville mVille;
            string sLatitude, sLongitude;
            string[] sDecompose = new string[2];
            float fLatitude = 0;
            float fLongitude = 0;
            // Sélection du noeud correspondant au jeu
            XmlNode levelNode = mXmlDocument.DocumentElement.SelectSingleNode("/Game/Level[@ID=\"" + _tdDifficulte.ToString() + "\"]");
            if (levelNode != null)
            {
                // Parsed with the numeric culture so decimal separators do not depend on the
                // system locale.
                fVelocite = float.Parse(GetNodeDefault(levelNode, "Vitesse", "1.0"), BioEnvironnement.CultureInfoNumeric);
                tempstat = int.Parse(GetNodeDefault(levelNode, "Tempstat", "1"), BioEnvironnement.CultureInfoNumeric);
                factor = float.Parse(GetNodeDefault(levelNode, "Rayon", "1"), BioEnvironnement.CultureInfoNumeric);
                // The hit radius scales with the level factor, in step with the pointer scaling in
                // InitialiseEcran.
                fRayonTest *= factor;
                // Children not named Ville are ignored; each Ville gets a name, country,
                // coordinates and image file.
                foreach (XmlNode villeNode in levelNode.ChildNodes)
                {
                    mVille = new Ville();
                    if (villeNode.LocalName == "Ville")
                    {
                        mVille.nom = GetNodeDefault(villeNode, "nom", "");
                        mVille.pays = GetNodeDefault(villeNode, "pays", "");
                        // Coordinates are written as degrees, a hemisphere letter, then minutes:
                        // "45N30" gives 45 + 30/60 = 45.5, and "73W30" gives −73.5; the defaults
                        // "0N0" and "0E0" give 0.
                        sLatitude = GetNodeDefault(villeNode, "Lat", "0N0");
                        sLongitude = GetNodeDefault(villeNode, "Lon", "0E0");
                        //on fait direct un determinitsme pour la lat-log
                        if (sLongitude.IndexOf("e") > 0)
                        {
                            sDecompose = sLongitude.Split('e');
                            fLongitude = float.Parse(sDecompose[0], BioEnvironnement.CultureInfoNumeric) + float.Parse(sDecompose[1], BioEnvironnement.CultureInfoNumeric) / 60;
                        }
                        if (sLongitude.IndexOf("E") > 0)
                        {
                            sDecompose = sLongitude.Split('E');
                            fLongitude = float.Parse(sDecompose[0], BioEnvironnement.CultureInfoNumeric) + float.Parse(sDecompose[1], BioEnvironnement.CultureInfoNumeric) / 60;
                        }
                        // West, in both W and O spellings and either case, gives negative
                        // longitudes; east stays positive.
                        if (sLongitude.IndexOf("W") > 0)
                        {
                            sDecompose = sLongitude.Split('W');
                            fLongitude = float.Parse(sDecompose[0], BioEnvironnement.CultureInfoNumeric) + float.Parse(sDecompose[1], BioEnvironnement.CultureInfoNumeric) / 60;
                            fLongitude = -fLongitude;
                        }
                        if (sLongitude.IndexOf("O") > 0)
                        {
                            sDecompose = sLongitude.Split('O');
                            fLongitude = float.Parse(sDecompose[0], BioEnvironnement.CultureInfoNumeric) + float.Parse(sDecompose[1], BioEnvironnement.CultureInfoNumeric) / 60;
                            fLongitude = -fLongitude;
                        }
                        if (sLongitude.IndexOf("w") > 0)
                        {
                            sDecompose = sLongitude.Split('w');
                            fLongitude = float.Parse(sDecompose[0], BioEnvironnement.CultureInfoNumeric) + float.Parse(sDecompose[1], BioEnvironnement.CultureInfoNumeric) / 60;
                            fLongitude = -fLongitude;
                        }
                        if (sLongitude.IndexOf("o") > 0)
                        {
                            sDecompose = sLongitude.Split('o');
                            fLongitude = float.Parse(sDecompose[0], BioEnvironnement.CultureInfoNumeric) + float.Parse(sDecompose[1], BioEnvironnement.CultureInfoNumeric) / 60;
                            fLongitude = -fLongitude;
                        }
                        // South gives negative latitudes and north positive, matching the Theta
                        // sign used on the globe.
                        if (sLatitude.IndexOf("S") > 0)
                        {
                            sDecompose = sLatitude.Split('S');
                            fLatitude = float.Parse(sDecompose[0], BioEnvironnement.CultureInfoNumeric) + float.Parse(sDecompose[1], BioEnvironnement.CultureInfoNumeric) / 60;
                            fLatitude = -fLatitude;
                        }
                        if (sLatitude.IndexOf("s") > 0)
                        {
                            sDecompose = sLatitude.Split('s');
                            fLatitude = float.Parse(sDecompose[0], BioEnvironnement.CultureInfoNumeric) + float.Parse(sDecompose[1], BioEnvironnement.CultureInfoNumeric) / 60;
                            fLatitude = -fLatitude;
                        }
                        if (sLatitude.IndexOf("N") > 0)
                        {
                            sDecompose = sLatitude.Split('N');
                            fLatitude = float.Parse(sDecompose[0], BioEnvironnement.CultureInfoNumeric) + float.Parse(sDecompose[1], BioEnvironnement.CultureInfoNumeric) / 60;
                        }
                        if (sLatitude.IndexOf("n") > 0)
                        {
                            sDecompose = sLatitude.Split('n');
                            fLatitude = float.Parse(sDecompose[0], BioEnvironnement.CultureInfoNumeric) + float.Parse(sDecompose[1], BioEnvironnement.CultureInfoNumeric) / 60;
                        }
                        mVille.latitude = fLatitude;
                        mVille.longitude = fLongitude;


                        // File name under the Globe folder; VilleEntre swaps it onto the show
                        // object.
                        mVille.imagefile = GetNodeDefault(villeNode, "imagefile", "");
                        Villes.Add(mVille);
                    }
                }
            }
        }

        /// <summary>Initialiste l'affichage en utilisant 
        /// la fonction scenemanager setup du SceneMgr</summary>
        private void InitialiseEcran()
        {
            // Fixes the control at 800×600, the same size passed to D3DDeviceReset before the
            // scene loads.
            ctrlRender.Top = 0;
            ctrlRender.Height = 600;
            ctrlRender.Left = 0;
            ctrlRender.Width = 800;
            Cursor.Hide();

            // Text positions are pixel coordinates in that 800×600 frame; the scene names given
            // here are the ones later passed to DelText2D.
            tx2dFps = new RMText2D(iD3DDeviceID, "Fps", "", 27, 81, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            tx2dAide = new RMText2D(iD3DDeviceID, "tx2dAide", "", 100, 113, Color.FromName("White"), 25, FontWeight.Normal, "Verdana");
            tx2dRegle0 = new RMText2D(iD3DDeviceID, "Regle1", "", 100, 165, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
            tx2dRegle1 = new RMText2D(iD3DDeviceID, "Regle2", "", 100, 200, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
            tx2dTemps = new RMText2D(iD3DDeviceID, "Temps", "", 27, 13, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            tx2dScore = new RMText2D(iD3DDeviceID, "Score", "", 27, 45, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            tx2dAcquisition = new RMText2D(iD3DDeviceID, "Acquisition", "", 110, 261, Color.FromName("SteelBlue"), 25, FontWeight.Black, "Verdana");
            tx2dEvaluation = new RMText2D(iD3DDeviceID, "Evaluation", "", 110, 286, Color.FromName("SteelBlue"), 25, FontWeight.Medium, "Verdana");
            tx2dCible = new RMText2D(iD3DDeviceID, "Cible", "", 0, 0, Color.White, 32, FontWeight.Normal, "Times New Roman");
            tx2dPosition = new RMText2D(iD3DDeviceID, "Position", "", 0, 0, Color.White, 32, FontWeight.Normal, "Times New Roman");
            tx2dDistance = new RMText2D(iD3DDeviceID, "Distance", "", 0, 0, Color.White, 32, FontWeight.Normal, "Times New Roman");
            tx2dPays = new RMText2D(iD3DDeviceID, "Pays", "", 0, 0, Color.White, 32, FontWeight.Normal, "Times New Roman");
            // Chargement et affichage du logo
            Logo_chargement Logo = new Logo_chargement(iD3DDeviceID, Path.Combine(sD3Ddirectory, "Chargement\\Config.xml"));
            RM3DCore.D3DDeviceReset(ctrlRender, false, 800, 600);
            Scene.Load(Path.Combine(sD3Ddirectory, "Globe\\CfGlobe.xml"), new ProgressionCallBack(Logo.Chargement));
            Logo.Dispose();
            Scene.AddText2D(tx2dFps);
            Scene.AddText2D(tx2dAide);
            Scene.AddText2D(tx2dRegle0);
            Scene.AddText2D(tx2dRegle1);
            Scene.AddText2D(tx2dTemps);
            Scene.AddText2D(tx2dScore);
            Scene.AddText2D(tx2dAcquisition);
            Scene.AddText2D(tx2dEvaluation);
            Scene.AddText2D(tx2dDistance);
            Scene.AddText2D(tx2dCible);
            Scene.AddText2D(tx2dPosition);
            Scene.AddText2D(tx2dPays);
			tx2dAide.Text = Constantes.STRING_AIDE;
			tx2dRegle0.Text = BioRescue.Jeux.BioRescueGlobe.Textes_Globe.ResourceManager.GetString("MSG_Regle0", BioRescue.Jeux.BioRescueGlobe.Textes_Globe.Culture);
			tx2dRegle1.Text = BioRescue.Jeux.BioRescueGlobe.Textes_Globe.ResourceManager.GetString("MSG_Regle1", BioRescue.Jeux.BioRescueGlobe.Textes_Globe.Culture);
            // A first render shows the help and rules before acquisition begins.
            Scene.Render();
            // On an early stop the scene objects below are never fetched.
            if (bStop) return;

            // Pointeur, Terre, atmos, Ville, progbar, show, fleche and panel must all be defined
            // in CfGlobe.xml, since they are fetched by name.
            OBPoursuivant = Scene.GetObject("Pointeur");
            //pour le module de niveau de difficultée
            OBPoursuivant.Scaling.X = OBPoursuivant.Scaling.X * factor;
            OBPoursuivant.Scaling.Z = OBPoursuivant.Scaling.Z * factor;
            OBPoursuivant.Scaling.Y = OBPoursuivant.Scaling.Y * factor;
            OBPoursuivi = Scene.GetObject("Terre");
            OBAtmos = Scene.GetObject("atmos");
            OBPointeurVille = Scene.GetObject("Ville");
            Scene.GetObject("progbar").Position.Z = -10;
        }

        /// <summary>Initialiste le système de sons du jeu en utilisant les objets enveloppes</summary>
        private void InitialiseSon()
        {
            // GONG plays on each scored city; LOOP5 is the background loop that ClavierEtat
            // restarts whenever it has stopped.
            sbSonTouche = new RMSound2D("sbSonTouche", Path.Combine(sD3Ddirectory, "Globe\\GONG.wav"));
            sbSonFond = new RMSound2D("sbSonFond", Path.Combine(sD3Ddirectory, "Globe\\LOOP5.wav"));
        }

        #endregion

        #region Methodes liées à l'affichage

        /// <summary>Avance la position du pointeur en fontion du tick et du vecteur donné</summary>
        private void PoursuivantAvance(SphericVector3 Vecteur)
        {
            int iTemps = Environment.TickCount;
            // The step is time-based: the per-millisecond vector is scaled by the milliseconds
            // since the last move, so speed does not depend on frame rate.
            ideltaT = iTemps - iRefTempsMvt;
            // A zero delta is skipped to avoid dividing by zero, and that pass is then not counted
            // toward the 50.
            if (ideltaT > 0)
            {
                fps = fps + 1000f / ideltaT;
                fpsi++;
            }
            // After 50 samples the mean is shown: for example, 50 moves of 20 ms each sum to 2500,
            // and Floor(2500/50) gives 50 Fps.
            if (fpsi == 50)
            {
                fps = (float)Math.Floor(fps / 50);
                FpsAffiche(fps.ToString() + "Fps");
                fpsi = 0;
                fps = 0;
            }
            iRefTempsMvt = iTemps;
            PV3Poursuivant = PV3Poursuivant.AddAll(Vecteur.MultiplicationAngle(ideltaT));
            // Keeps the pointer between 80° south and 80° north; longitude (Phy) is not limited.
            if (PV3Poursuivant.Theta < RMMath.DegresToRadian(-80)) PV3Poursuivant.Theta = (float)RMMath.DegresToRadian(-80);
            if (PV3Poursuivant.Theta > RMMath.DegresToRadian(80)) PV3Poursuivant.Theta = (float)RMMath.DegresToRadian(80);
        }

        /// <summary>Avance la position du pourchassé en fontion du tick et du vecteur donné</summary>
        private void PoursuiviAvance(SphericVector3 Vecteur)
        {
            int iTemps = Environment.TickCount;
            ideltaT = iTemps - iRefTempsMvt2;
            iRefTempsMvt2 = iTemps;
            PosVille.R = 1.5f;
            // Longitude becomes Phy = π/2 − lon: 0° gives π/2 and 90° east gives 0; latitude
            // becomes Theta in radians.
            PosVille.Phy = (float)Math.PI / 2 - (ActVille.longitude * (float)Math.PI) / 180;
            PosVille.Theta = (ActVille.latitude * (float)Math.PI) / 180;
            OBPointeurVille.Position = PosVille;
        }

        /// <summary>Calcule la nouvelle position du pointeur.</summary>
        private void PousuivantPosition()
        {
            // Local copies of the reference centre fields, read once per pass.
            float fCentreDeReferenceX;
            float fCentreDeReferenceY;
            float fEcartX;
            float fEcartY;
            float fAbs;
            int iQuadrant;
            PointF p = new PointF();
            SphericVector3 NewPoursuivantDeltaPosition = new SphericVector3();
            SphericVector3 NewPoursuiviDeltaPosition = new SphericVector3();
            p = gp.TrameAcquerir().ptCentre;
            fCentreDeReferenceX = this.fCentreDeReferenceX;
            fCentreDeReferenceY = this.fCentreDeReferenceY;
            // First a raw step: offset from the centre divided by 300, with Y negated so that a
            // smaller Y moves Theta up.
            fEcartX = (p.X - fCentreDeReferenceX) / 300;//calcule du deplacement axe des x
            fEcartY = -(p.Y - fCentreDeReferenceY) / 300;// calcule du deplacement axe ys
            NewPoursuivantDeltaPosition.Phy = fEcartX;
            NewPoursuivantDeltaPosition.Theta = fEcartY;
            fEcartX = p.X - fCentreDeReferenceX;// calcule distance axe des x
            fEcartY = -(p.Y - fCentreDeReferenceY);// calcule distance axe des ys
            // The same offset, without the division, gives the direction angle used to choose the
            // envelope sector.
            fAbs = (float)Math.Atan2(fEcartY, fEcartX);		//calcule de l'arc tangente du point X et Y
            // Maps −π..π onto sectors 1..9, each 45° wide and centred on a compass direction: −π
            // gives 1 (west), 0 gives 5 (east), π/2 gives 7 (north), π gives 9 (west again).
            iQuadrant = (int)Math.Ceiling((fAbs + Math.PI + Math.PI / 8) / (Math.PI / 4)); // calcule quadrant 1 a 8
            // Example: a 30-unit X offset with fVelocite 1 and envelope 2 gives 0.003 × 0.1 × 6 /
            // 2 = 0.0009 per millisecond; the minus sign makes a positive X offset lower Phy.
            NewPoursuivantDeltaPosition.Phy = -0.003f * NewPoursuivantDeltaPosition.Phy * fVelocite * 6 / tfEnveloppe[iQuadrant - 1];
            NewPoursuivantDeltaPosition.Theta = 0.003f * NewPoursuivantDeltaPosition.Theta * fVelocite * 6 / tfEnveloppe[iQuadrant - 1];


            // Each arrow key guarantees a minimum speed of 0.001 × fVelocite / 3 in its direction,
            // but keeps a faster plate movement in that same direction.
            if (KeybMask[0]) // si la touche flèche de droite  est utilisée
                NewPoursuivantDeltaPosition.Phy = Math.Min(NewPoursuivantDeltaPosition.Phy, -0.001f * fVelocite / 3);
            if (KeybMask[1])// si la touche flèche de gauche est utilisée
                NewPoursuivantDeltaPosition.Phy = Math.Max(NewPoursuivantDeltaPosition.Phy, +0.001f * fVelocite / 3);
            if (KeybMask[2])// si la touche flèche du haut est utilisée
                NewPoursuivantDeltaPosition.Theta = Math.Max(NewPoursuivantDeltaPosition.Theta, +0.001f * fVelocite / 3);
            if (KeybMask[3])// si la touche flèche du bas est utilisée
                NewPoursuivantDeltaPosition.Theta = Math.Min(NewPoursuivantDeltaPosition.Theta, -0.001f * fVelocite / 3);


            NewPoursuiviDeltaPosition.Phy = 0.00002f;
            // Places the city marker from ActVille on each pass, before the pointer moves.
            PoursuiviAvance(NewPoursuiviDeltaPosition);
            PoursuivantAvance(NewPoursuivantDeltaPosition);
            // Touche returns true only when a dwell has been completed, so one point is added per
            // city reached.
            if (Touche()) iScore += 1;
        }

        /// <summary>Désigne la position du point de vue</summary>
        private void CtrlAffiche()
        {
            Vector3 d, u;
            Vector3 up = new Vector3();
            float dot;
            // direction vector
            d.X = Scene.Camera.Target.Position.X - Scene.Camera.Position.X;
            d.Y = Scene.Camera.Target.Position.Y - Scene.Camera.Position.Y;
            d.Z = Scene.Camera.Target.Position.Z - Scene.Camera.Position.Z;
            float len =
            (float)Math.Sqrt(d.X * d.X + d.Y * d.Y + d.Z * d.Z);
            d.X = d.X / len;
            d.Y = d.Y / len;
            d.Z = d.Z / len;
            up.X = 0;
            up.Y = 1;
            up.Z = 0;
            // With up = (0,1,0) the dot product reduces to d.Y; removing that part makes up
            // perpendicular to d.
            dot = d.Y * up.Y; // scalar
            up = up - dot * d;
            float len2 =
            (float)Math.Sqrt(up.X * up.X + up.Y * up.Y + up.Z * up.Z);
            up.X = up.X / len2;
            up.Y = up.Y / len2;
            up.Z = up.Z / len2;
            // cross product u[] = up[] x d[]
            u.X = up.Y * d.Z - up.Z * d.Y;
            u.Y = up.Z * d.X - up.X * d.Z;
            u.Z = up.X * d.Y - up.Y * d.X;
            RMObject obpanel = Scene.GetObject("panel");
            // The panel turns with the pointer's angles, like the pointer model in Affiche.
            SphericVector3 sv = PV3Poursuivant.AddAll(PV3DepartPoursuivant);
            obpanel.Rotation.Z = (float)Math.PI / 2 + sv.Theta;
            obpanel.Rotation.Y = sv.Phy;
            obpanel.Rotation.X = 0;
            // Placed 4.9 along the view, 2.34 up and 3.48 to the side, so it stays fixed on screen
            // as the camera moves.
            obpanel.Position.X = Scene.Camera.Position.X + 4.9f * d.X + 2.34f * up.X - 3.48f * u.X;
            obpanel.Position.Y = Scene.Camera.Position.Y + 4.9f * d.Y + 2.34f * up.Y - 3.48f * u.Y;
            obpanel.Position.Z = Scene.Camera.Position.Z + 4.9f * d.Z + 2.34f * up.Z - 3.48f * u.Z;

        }

        /// <summary>Fonction globale servant à afficher une image</summary>
        private void Affiche()
        {
            if (bStop) return;
            // The first call only records the tick and draws; after that a frame is drawn once at
            // least DUREE_AFFICHE ms have passed, and earlier calls return without drawing.
            if (iTempsAffiche == 0) iTempsAffiche = Environment.TickCount;
            else
                if (Environment.TickCount - iTempsAffiche >= DUREE_AFFICHE) iTempsAffiche = Environment.TickCount;
                else return;
            if (bCentreAcq)
            {
                try
                {
                    TempsAffiche();
                    ScoreAffiche();
                    if (bDepart) DepartAffiche();
                    // Integer seconds: with iDureeTotale 60, elapsed 60 999 ms leaves 0 and
                    // elapsed 61 000 ms leaves −1, so the game ends about one second after the
                    // display shows 0.
                    iTempsRestant = iDureeTotale - (Environment.TickCount - iTempsDepart) / 1000;
                    if (iTempsRestant < 0)
                    {
                        Quitte();
                        return;
                    }
                }
                catch
                {
                    // Any exception in the text and timer update skips this frame.
                    return;
                }
            }
            OBPoursuivi.TextureAnimSpeedX = 0;
            OBPoursuivi.TextureAnimSpeedY = 0;
            // The camera rides at the pointer's angles and radius 3.3, aimed at the globe; the
            // pointer model uses the same angles at radius 1.7.
            SphericVector3 pv = PV3DepartPoursuivant.AddAll(PV3Poursuivant);
            Scene.Camera.Position = pv;
            pv.R = 1.7f;
            OBPoursuivant.Position = pv;
            Scene.Camera.UseTarget = true;
            Scene.Camera.Target = OBPoursuivi;
            // Unit vector toward the pointer, used for the distance to the city.
            Vector3 vPointeur = new SphericVector3(1, pv.Phy, pv.Theta);
            OBPoursuivant.Rotation.Z = (float)Math.PI / 2 + pv.Theta;
            OBPoursuivant.Rotation.Y = pv.Phy;
            OBPoursuivant.Rotation.X = 0;
            // The globe and atmosphere take the same rotation; ToPitch puts Theta on X and Phy on
            // Y.
            pv = PV3DepartPoursuivi.AddAll(PV3Poursuivi);
            OBPoursuivi.Rotation = ToPitch(pv);
            OBAtmos.Rotation = ToPitch(pv);
            Vector3 vVille = new SphericVector3(1, PosVille.Phy, PosVille.Theta);
            // The dot product of two unit vectors gives the cosine of the angle between them; the
            // angle in radians times 6400 is the kilometre value shown. For example, a right angle
            // gives about 10 053.
            float fCos = vPointeur.X * vVille.X + vPointeur.Y * vVille.Y + vPointeur.Z * vVille.Z;
            float fAngle = (float)Math.Acos(fCos);
            float distance = fAngle * 6400;
            DestinationAffiche(ActVille.nom, ActVille.pays, (float)Math.Floor(distance));
            FlecheAffiche(Math.Floor(distance));
            // A failed render ends the game through Quitte.
            if (!Scene.Render()) Quitte();
        }

        /// <summary>Affiche la direction de la ville sur le globe</summary>
        private void FlecheAffiche(double pdistance)
        {
            //si la distance est de plus de 7500 on affiche la fleche
            if (pdistance >= 7500)
            {
                // Z = 0 shows the arrow; Z = −100 hides it.
                Scene.GetObject("fleche").Position.Z = 0;
                // Both longitudes are taken in whole degrees; C# % keeps the sign, so the pointer
                // is brought into −180..180 afterwards, while the city's value is only lowered
                // when it is above 180.
                int iDegPointeur = (int)Math.Floor((PV3DepartPoursuivant.AddAll(PV3Poursuivant).Phy * 180) / Math.PI);
                int iDegVille = (int)Math.Floor((PosVille.Phy * 180) / Math.PI);
                double dLimite;

                iDegPointeur %= 360;
                iDegVille %= 360;
                if (iDegPointeur > 180) { iDegPointeur -= 360; }
                if (iDegPointeur < -180) { iDegPointeur += 360; }
                if (iDegVille > 180) { iDegVille -= 360; }
                // Chooses a 90° longitude window on the side where the city lies: for example,
                // city −30° and pointer 20° satisfy 20 < 180 − 30, so the east branch scans
                // −70°..20°.
                if (iDegVille < 0) //angle negatif
                {
                    if ((iDegPointeur > 0 && iDegPointeur < 180 + iDegVille) || (iDegPointeur < 0 && iDegPointeur > iDegVille) || iDegPointeur == 0)//ville à l'Est
                    {
                        pdistance = iDegPointeur - RMMath.RadianToDegres(Math.PI / 2);
                        dLimite = iDegPointeur;
                    }
                    else//ville à l'Ouest
                    {
                        pdistance = iDegPointeur;
                        dLimite = pdistance + RMMath.RadianToDegres(Math.PI / 2);
                    }
                }
                else //angle positif
                {
                    if ((iDegPointeur < 0 && iDegPointeur > -180 + iDegVille) || (iDegPointeur > 0 && iDegPointeur < iDegVille) || iDegPointeur == 0)//ville a l'Ouest
                    {
                        pdistance = iDegPointeur;
                        dLimite = pdistance + RMMath.RadianToDegres(Math.PI / 2);
                    }
                    else//ville à l'Est
                    {
                        pdistance = iDegPointeur - RMMath.RadianToDegres(Math.PI / 2);
                        dLimite = iDegPointeur;
                    }
                }
                // The arrow is placed where the 7500 km circle around the pointer crosses the
                // city's parallel, or its meridian if the parallel gives no crossing.
                bool bTrouveLatitude = false;
                bool bTrouveMeridien = false;
                float fRotationLatitude = 0;
                float fRotationMeridien = 0;

                SphericVector3 svPointeur = PV3DepartPoursuivant.AddAll(PV3Poursuivant);
                svPointeur.R = 1.0f;
                SphericVector3 svAvant = new SphericVector3();
                svAvant.R = 1.0f;
                SphericVector3 svApres = new SphericVector3();
                svApres.R = 1.0f;

                svAvant.Theta = PosVille.Theta;
                svApres.Theta = PosVille.Theta;

                // Steps by 0.5° along the city's parallel and compares the distances half a degree
                // on each side with 7500; an outside-to-inside crossing always replaces the
                // result, while an inside-to-outside crossing counts only when none has been found
                // yet.
                for (double i = pdistance; i <= dLimite; i = i + 0.5)
                {

                    svPointeur.R = 1.0f;
                    svAvant.Phy = (float)RMMath.DegresToRadian(i - 0.5);
                    svApres.Phy = (float)RMMath.DegresToRadian(i + 0.5);
                    Vector3 vPointeur = svPointeur;
                    Vector3 vAvant = svAvant;
                    Vector3 vApres = svApres;
                    float fCosAvant = vPointeur.X * vAvant.X + vPointeur.Y * vAvant.Y + vPointeur.Z * vAvant.Z;
                    float fCosApres = vPointeur.X * vApres.X + vPointeur.Y * vApres.Y + vPointeur.Z * vApres.Z;
                    float fDistanceAvant = (float)Math.Acos(fCosAvant) * 6400;
                    float fDistanceApres = (float)Math.Acos(fCosApres) * 6400;
                    if ((fDistanceAvant >= 7500 && fDistanceApres <= 7500) ||
                        (fDistanceApres >= 7500 && fDistanceAvant <= 7500 && !bTrouveLatitude))
                    {
                        fRotationLatitude = (float)RMMath.DegresToRadian(i);
                        bTrouveLatitude = true;
                    }
                }
                // The meridian search runs from the pointer's latitude toward the pole on the
                // city's side: north up to 90° when the pointer is below the city, otherwise from
                // −90° up to the pointer's latitude.
                if (svPointeur.Theta < PosVille.Theta)
                {
                    pdistance = RMMath.RadianToDegres(svPointeur.Theta);
                    dLimite = RMMath.RadianToDegres(Math.PI / 2);
                }
                else
                {
                    dLimite = RMMath.RadianToDegres(svPointeur.Theta);
                    pdistance = -RMMath.RadianToDegres(Math.PI / 2);
                }

                svAvant.Phy = PosVille.Phy;
                svApres.Phy = PosVille.Phy;
                for (double i = pdistance; i <= dLimite; i = i + 0.5)
                {
                    svAvant.Theta = (float)RMMath.DegresToRadian(i - 0.5);
                    svApres.Theta = (float)RMMath.DegresToRadian(i + 0.5);
                    Vector3 vPointeur = svPointeur;
                    Vector3 vAvant = svAvant;
                    Vector3 vApres = svApres;
                    float fCosAvant = vPointeur.X * vAvant.X + vPointeur.Y * vAvant.Y + vPointeur.Z * vAvant.Z;
                    float fCosApres = vPointeur.X * vApres.X + vPointeur.Y * vApres.Y + vPointeur.Z * vApres.Z;
                    float fDistanceAvant = (float)Math.Acos(fCosAvant) * 6400;
                    float fDistanceApres = (float)Math.Acos(fCosApres) * 6400;
                    if ((fDistanceAvant >= 7500 && fDistanceApres <= 7500) ||
                        (fDistanceApres >= 7500 && fDistanceAvant <= 7500 && !bTrouveMeridien))
                    {
                        fRotationMeridien = (float)RMMath.DegresToRadian(i);
                        bTrouveMeridien = true;
                    }
                }

                // A parallel crossing sets the longitude from the search and the latitude from the
                // city; a meridian crossing does the reverse; with no crossing the arrow is
                // hidden.
                if (bTrouveLatitude)
                {
                    Scene.GetObject("fleche").Rotation.Y = fRotationLatitude;
                    Scene.GetObject("fleche").Rotation.Z = PosVille.Theta;
                }
                else
                {
                    if (bTrouveMeridien)
                    {
                        Scene.GetObject("fleche").Rotation.Y = PosVille.Phy;
                        Scene.GetObject("fleche").Rotation.Z = fRotationMeridien;
                    }
                    else
                        Scene.GetObject("fleche").Position.Z = -100;
                }
            }
            else
            {
                // Between 7000 and 7500 km the arrow is turned straight to the city's own angles;
                // at 7000 km or less it is hidden.
                if (pdistance > 7000 && pdistance < 7500)
                {
                    Scene.GetObject("fleche").Rotation.Y = PosVille.Phy;
                    Scene.GetObject("fleche").Rotation.Z = PosVille.Theta;
                }
                else
                    Scene.GetObject("fleche").Position.Z = -100;
            }
        }

        /// <summary>Affiche la tranition entre les différents niveaux de jeu</summary>
        private void InterNiveauAffiche()
        {
            // The first call starts the timer; after DUREE_INTER_NIVEAU it advances and wraps the
            // level, resets the positions and clears the timer.
            if (iDuree == 0)
                iDuree = Environment.TickCount;
            else
                if ((Environment.TickCount - iDuree) >= DUREE_INTER_NIVEAU)
                {
                    byNiveau++;
                    if (byNiveau == NB_NIVEAU) byNiveau = 0;
                    NiveauInitialise(byNiveau);
                    iDuree = 0;
                }
        }
        private void CoordonnéesAffiche(string sCoord)
        {
            // Shown at the bottom right of the 800×600 frame.
            tx2dPosition.Text = sCoord;
            tx2dPosition.X = 650;
            tx2dPosition.Y = 565;
            tx2dPosition.Color = Color.White;
        }
        private void DestinationAffiche(string sVille, string sPays, float sdistance)
        {

            // Texts are built from the localised resources plus the values; the distance arrives
            // already floored to whole kilometres.
            tx2dCible.Text = BioRescue.Jeux.BioRescueGlobe.Textes_Globe.ResourceManager.GetString("MSG_Localiser", BioRescue.Jeux.BioRescueGlobe.Textes_Globe.Culture) + sVille;
            tx2dCible.X = 285;
            tx2dCible.Y = 0;
            tx2dCible.Color = Color.White;
            tx2dPays.Text = BioRescue.Jeux.BioRescueGlobe.Textes_Globe.ResourceManager.GetString("MSG_Pays", BioRescue.Jeux.BioRescueGlobe.Textes_Globe.Culture) + sPays;
            tx2dPays.X = 330;
            tx2dPays.Y = 565;
            tx2dPays.Color = Color.White;
            tx2dDistance.Text = BioRescue.Jeux.BioRescueGlobe.Textes_Globe.ResourceManager.GetString("MSG_Distance", BioRescue.Jeux.BioRescueGlobe.Textes_Globe.Culture) + sdistance + "km";
            tx2dDistance.X = 0;
            tx2dDistance.Y = 565;
            tx2dDistance.Color = Color.White;
        }

        /// <summary>Affiche la nombre d'images par secondes</summary>
        private void FpsAffiche(string sFps)
        {
            // Clears the text when hidden, so toggling F9 off removes it at the next update.
            if (bDrawFPS)
            {
                tx2dFps.Text = sFps;
            }
            else
            {
                tx2dFps.Text = "";
            }
        }
        /// <summary>Affiche le temps restant au jeu</summary>
        private void TempsAffiche()
        {
            // Same formula as the time-limit check in Affiche, so the display and the end of the
            // game agree.
            tx2dTemps.Text = "" + ((iDureeTotale - (Environment.TickCount - iTempsDepart) / 1000) + "s");
        }
        /// <summary>Affiche le score du joueur</summary>
        private void ScoreAffiche()
        {
            tx2dScore.Text = iScore.ToString();
        }

        /// <summary>Affiche la ville de destination sur le globe</summary>
        private void VilleAffiche()
        {
            // Z = 2.4 brings the show object, which carries the city picture, into view; Z = −5
            // hides it.
            Scene.GetObject("show").Position.Z = 2.4f;
        }

        /// <summary>Cache la ville de destination du globe</summary>
        private void VilleCache()
        {
            Scene.GetObject("show").Position.Z = -5.0f;
        }

        /// <summary>Affiche le texte de départ</summary>
        private void DepartAffiche()
        {
            // The first call starts the shared timer; bDepart is cleared once DUREE_DEPART has
            // passed.
            if (iDuree == 0) iDuree = Environment.TickCount;
            else if ((Environment.TickCount - iDuree) >= DUREE_DEPART)
            {
                bDepart = false;
                iDuree = 0;
            }
        }
        /// <summary>Affiche la position suivante du jouer</summary>
        private void PositionImageSuivante()
        {
            int iTemps = Environment.TickCount;
            int idelatT = iTemps - itickLast;
            // Keys are read before drawing, so Escape and Pause act within the same pass.
            ClavierEtat();
            itickLast = iTemps;
            Affiche();
        }
        #endregion
        #region Methodes diverses

        /// <summary>Calcule les coordonées cartésiennes d'un vertice
        /// en fonction des coordonées Polaires</summary>
        private Vector3 Polaire2Cartesien(float r, float phy, float theta)
        {
            Vector3 v;
            // Polar to Cartesian with theta measured from the equator: r = 1, phy = 0, theta = 0
            // gives (0, 1, 0), and theta = π/2 gives (0, 0, 1).
            v.X = -r * (float)Math.Sin(phy) * (float)Math.Cos(theta);
            v.Y = r * (float)Math.Cos(phy) * (float)Math.Cos(theta);
            v.Z = r * (float)Math.Sin(theta);
            return v;
        }

        /// <summary>Calcule la touche.</summary>
        private bool Touche()
        {
            // Target built the same way as PosVille in PoursuiviAvance, at radius 1.5.
            SphericVector3 pv = new SphericVector3(1.5f, (float)Math.PI / 2 - (ActVille.longitude * (float)Math.PI) / 180, (ActVille.latitude * (float)Math.PI) / 180);
            // The −90° offset undoes Phy = 90° − longitude, so the text shows the pointer's real
            // longitude and latitude.
            CoordonnéesAffiche(StringCoordonee(-90, 0, PV3Poursuivant));
            if (!btouche)
            {
                // Entering the radius starts the dwell timer and shows the city picture, but
                // scores nothing yet.
                if (DistanceSurGlobe(PV3DepartPoursuivant.AddAll(PV3Poursuivant), pv) <= fRayonTest)
                {
                    Chrono.Reset();
                    Chrono.Start();
                    VilleAffiche();
                    btouche = true;
                    return false;
                }
            }
            else
            {
                // Leaving the radius before tempstat cancels the dwell and hides the picture
                // again.
                if (DistanceSurGlobe(PV3DepartPoursuivant.AddAll(PV3Poursuivant), pv) >= fRayonTest)
                {
                    btouche = false;
                    Chrono.Reset();
                    Chrono.Stop();
                    VilleCache();
                }
                else
                {
                    // Holding for tempstat ms draws the next city, whose VilleEntre hides the
                    // picture, plays the gong and reports one hit.
                    if (Chrono.ElapsedMilliseconds >= tempstat)
                    {
                        VilleSuivante();
                        Chrono.Reset();
                        Chrono.Stop();
                        btouche = false;
                        SonJouer(sbSonTouche, true);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Choisi la ville suivante</summary>
        private void VilleSuivante()
        {
            Ville acVille = ActVille;
            // A new index is drawn from the whole list, and an index past the end falls back to 0.
            iVille = rdm.Next(Villes.Count - 1);
            //test au cas ou on sort des limites du tableau;
            if (!(iVille < Villes.Count)) iVille = 0;
            ActVille = Villes[iVille];
            VilleEntre();
        }

        /// <summary>Met a jour les informations sur la ville en cours</summary>
        private void VilleEntre()
        {
            Scene.GetObject("show").Position.Z = -5; //on doit d'abord cacher le cache cache quoi!! (ps c'est pour masquer le cube avant de changer la texture)
            // The texture path is the Globe folder plus the city's imagefile attribute.
            Scene.GetObject("show").SwapTexture(Path.Combine(sD3Ddirectory, "Globe\\" + ActVille.imagefile));
        }

        /// <summary>Fonction de Fermuture de l'exercice</summary>
        private void Quitte()
        {
            // bStop halts drawing at once; Close ends Jouer's loop after the current pass.
            bStop = true;
            Close();

        }

        #endregion

        #region Imput Clavier
        
        /// <summary>Actualise l'état du clavier</summary>
        private void ClavierEtat()
        {
            KeyboardState myKeyboardState = null;
            // Without a keyboard device the previous key states stay as they were.
            if (RM3DCore.KeyboardDevice == null) return;
            try
            {
                myKeyboardState = RM3DCore.KeyboardDevice.GetCurrentKeyboardState();
            }
            catch (DirectXException)
            {
                // When reading the state fails, the device is re-acquired and this pass is
                // skipped, keeping the previous mask.
                try
                {
                    RM3DCore.KeyboardDevice.Acquire();
                }
                catch { }
                return;
            }
            // Keys are sampled every loop pass; F9 and Pause toggle only on the pass where they go
            // down.
            if (myKeyboardState[Key.Escape])
            {
                Quitte();
            }
            if (myKeyboardState[Key.F9] && !bF9Enfonce)
            {
                bDrawFPS = !bDrawFPS;
            }
            bF9Enfonce = myKeyboardState[Key.F9];
            PointF PFoint = new PointF(0, 0);
            // The mask is rebuilt on each pass, so a released key stops taking part in the next
            // step.
            KeybMask[0] = false;
            KeybMask[1] = false;
            KeybMask[2] = false;
            KeybMask[3] = false;
            if (myKeyboardState[Key.RightArrow]) KeybMask[0] = true;
            if (myKeyboardState[Key.LeftArrow]) KeybMask[1] = true;
            if (myKeyboardState[Key.UpArrow]) KeybMask[2] = true;
            if (myKeyboardState[Key.DownArrow]) KeybMask[3] = true;


            // Restarts the background loop whenever it has stopped, without forcing it to restart
            // while it is still playing.
            SonJouer(sbSonFond, false);
            // Pause only stops Affiche from drawing; PousuivantPosition still runs and can still
            // score during the pause.
            if (myKeyboardState[Key.Pause] && !bPauseEnfonce) bStop = !bStop;
            bPauseEnfonce = myKeyboardState[Key.Pause];

        }

        #endregion

        #region methodes RMGlobe

        /// <summary>Ferme la boucle d'exécution de l'exercice</summary>
        void Close()
        {
            // Jouer checks this flag at the top of each loop pass.
            bBoucle = false;
        }

        /// <summary>Determine la distance à la surface de la sphère
        /// entre deux points singuliers. Utilise le vecteur polaire
        /// formé depuis l'origine passant par chacun des points</summary>
        private float DistanceSurGlobe(SphericVector3 operand1, SphericVector3 operand2)
        {
            // Both radii are forced to 1, so the result is the chord between unit vectors,
            // 2·sin(a/2) for an angle a: 0.03 matches about 0.03 rad, or roughly 192 km at the
            // 6400 scale.
            operand1.R = 1;
            operand2.R = 1;
            Vector3 v1 = operand1;
            Vector3 v2 = operand2;
            v1.Subtract(v2);
            return (v1.Length());
        } //end DistanceSurGlobe()            

        /// <summary>convertion SphericVector3->Vector3 pour l'orientation du pitch</summary>
        /// <param name="svPosition"> Vecteur Radial</param>
        private Vector3 ToPitch(SphericVector3 svPosition)
        {
            // Theta becomes the X rotation and Phy the Y rotation; Z is always 0.
            Vector3 val;
            val.X = svPosition.Theta;
            val.Y = svPosition.Phy;
            val.Z = 0;
            return val;
        }

        /// <param name="iAngle">L'angle à regrouper</param>
        /// <param name="iModulo">Le modulo, en mode normal: 360</param>
        /// <returns>Un recalcule de l'angle</returns>
        private int AngleModulo(int iAngle, int iModulo)
        {
            // Shifts negative angles up by whole turns before %, so the result is in 0..iModulo-1.
            // Example: -450 with 360 gives coef 2, and (-450+720)%360 = 270.
            int coef = iAngle / iModulo;
            if (coef <= 0)
                coef = -coef + 1;
            else
                coef = 0;
            // A non-negative angle gives coef 0, so the result is plain %, for example 370 % 360 =
            // 10.
            return (iAngle + coef * iModulo) % iModulo;
        }

        /// <summary>
        /// Example: a Phy of 80° with offset −90 gives −10, which AngleModulo turns into 350; that
        /// is above 180, so it becomes 10 with MSG_Est. A Theta of −20° becomes 340 and then 20
        /// with MSG_Sud.
        /// </summary>
        private string StringCoordonee(int iDecalageLongitude, int iDecalageLatitude, SphericVector3 svPosition)
        {
            string xs;
            string ys;
            int x = (int)Math.Floor((svPosition.Phy * 180) / Math.PI) + iDecalageLongitude;
            int y = (int)Math.Floor((svPosition.Theta * 180) / Math.PI) + iDecalageLatitude;
            x = AngleModulo(x, 360);
            if (x > 180)
            {
                x -= 360;
                x = -x;
                xs = "" + x + BioRescue.Jeux.BioRescueGlobe.Textes_Globe.ResourceManager.GetString("MSG_Est", BioRescue.Jeux.BioRescueGlobe.Textes_Globe.Culture);
            }
            else
                xs = "" + x + BioRescue.Jeux.BioRescueGlobe.Textes_Globe.ResourceManager.GetString("MSG_Ouest", BioRescue.Jeux.BioRescueGlobe.Textes_Globe.Culture);
            y = AngleModulo(y, 360);
            if (y > 180)
            {
                y -= 360;
                y = -y;
                ys = "" + y + BioRescue.Jeux.BioRescueGlobe.Textes_Globe.ResourceManager.GetString("MSG_Sud", BioRescue.Jeux.BioRescueGlobe.Textes_Globe.Culture);
            }
            else
                ys = "" + y + BioRescue.Jeux.BioRescueGlobe.Textes_Globe.ResourceManager.GetString("MSG_Nord", BioRescue.Jeux.BioRescueGlobe.Textes_Globe.Culture);
            return (xs + "," + ys);
        }

        /// <summary>Joue un son au besoin</summary>
        private void SonJouer(RMSound2D psbSon, bool bForce)
        {
            try
            {
                // Restarts from position 0 when the sound has stopped or when bForce asks for it;
                // any error from the sound buffer is ignored.
                if (!psbSon.SecondaryBuffer.Status.Playing || bForce)
                {
                    psbSon.Stop();
                    psbSon.SecondaryBuffer.SetCurrentPosition(0);
                    psbSon.Play(0);
                }
            }
            catch { }
        }

        /// <summary>Joue un son au besoin et attend la fin de la lecture</summary>
        private void SonJouerAttendre(RMSound2D psbSon, bool bForce)
        {
            try
            {
                if (!(psbSon.SecondaryBuffer.Status.Playing) || bForce)
                {
                    psbSon.Stop();
                    psbSon.SecondaryBuffer.SetCurrentPosition(0);
                    psbSon.Play(0);
                }
                // Spins until playback ends, so the caller's thread is blocked for the length of
                // the sound.
                while (psbSon.SecondaryBuffer.Status.Playing)
                {
                }
            }
            catch { }
        }

        #endregion

        /// <summary>Destructeur du jeu, fermuture de l'acquisition et libère les ressources</summary>

        void System.IDisposable.Dispose()
		{
			// gp and Scene are created only in Jouer.
			if (gp != null)
				gp.Th_Fin(); 
            // The sounds, like gp and Scene, exist only once Jouer has run.
            if (sbSonFond != null)
                sbSonFond.Dispose();
            if (sbSonTouche != null)
                sbSonTouche.Dispose();
			if (Scene != null)
				Scene.Dispose();
			// Called even when Jouer never ran.
			RM3DCore.Clean();
		}
    
	}

}
