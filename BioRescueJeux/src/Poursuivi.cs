/*
 * Runs a chase exercise in which the player steers one boat, by leaning on a force plate or with
 * the arrow keys, while a second boat homes in on it; the player scores one point for every ten
 * seconds without contact. Jouer reads the level speeds from an XML file, builds the 3D scene and
 * sounds, and averages the plate's centre to get a reference point. It then loops until bBoucle is
 * cleared: each pass reads the plate and keyboard, moves both boats, tests for contact and
 * renders. A hit sinks the player's boat for ten seconds and stops the score clock. Dispose
 * releases the platform, scene and sounds that Jouer creates, so it needs Jouer to have run first.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Resources;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectSound;
using Microsoft.DirectX.DirectInput;



using Gplaque;
using RM3D.Chargement;

using RM3DEngine;
using RMMathFunction;
using RMTools;

using Bio;
using Bio.Enumeration;
using Bio.Environnement;

using BioRescue.Structure;



namespace BioRescue.Jeux
{
    /// <summary>
    /// Keeps all game state in fields that the per-frame methods read and write in turn. Jouer
    /// creates the scene, the platform and the objects, and its loop advances the state, so most
    /// methods assume Jouer has already set these up.
    /// </summary>
    public class Poursuivi : IExercice, IDisposable
    {
        // Variables générales
        string sD3Ddirectory;
        /// <summary>
        /// Path of the level file that ChargeParams loads again on each call to Jouer.
        /// </summary>
        string sFicParamXml;
        Control ctrlRender;

        // Variables propre à l'application
        RMScene Scene;
        /// <summary>
        /// Identifier returned by RM3DCore.InitRM3DCore; every scene, object and 2D text built here
        /// is tied to it.
        /// </summary>
        int iD3DDeviceID;
        /// <summary>
        /// OBPoursuivant is the scene object "galley", which chases. OBPoursuivi is "Drackar", the
        /// player's boat.
        /// </summary>
        RMObject OBPoursuivant, OBPoursuivi;
        /// <summary>
        /// The two reflection objects copy their boat's X/Z each frame. OBMedian is a tiny sphere
        /// added to the scene as the point the camera aims at.
        /// </summary>
        RMObject OBRefletPoursuivant, OBRefletPoursuivi, OBMedian;
        RandomPlus rdm;																// Génération de nombres aléatoires

        /// <summary>
        /// Game length in seconds, compared with elapsed milliseconds divided by 1000.
        /// </summary>
        int iDureeTotale;
        /// <summary>
        /// Tick count at which the game clock starts; it is set only while still zero.
        /// </summary>
        int iTempsDepart;

        GameLevel tdDifficulte;
        int iTempsAffiche;
        int iTempsRestant;
        /// <summary>
        /// All durations are in milliseconds. DUREE_AFFICHE limits Affiche to one render every 20
        /// ms, about 50 per second.
        /// </summary>
        const int DUREE_INTER_NIVEAU = 1500;
        const int DUREE_DEPART = 2000;
        const int DUREE_AFFICHE = 20;
        const int NB_NIVEAU = 1;
        /// <summary>
        /// Reference centre of the plate, subtracted from each reading. The value set here is
        /// replaced in Jouer, first by half the plate width and then by the acquired centre.
        /// </summary>
        float fCentreDeReferenceX = 16;
        float fCentreDeReferenceY = 16;

        System.Drawing.Font FontText = new System.Drawing.Font("Times New Roman", 40);

        byte byNiveau = 0;
        int iDuree = 0;
        int iScore = 0;
        /// <summary>
        /// Last tick at which each boat moved. Each boat keeps its own clock, so it measures its
        /// own dt.
        /// </summary>
        int iRefTempsMvt = 0;
        int iRefTempsMvt2 = 0;

        /// <summary>
        /// Reach of the player in eight directions, read from the game descriptor. The default of 2
        /// gives a speed factor of 3 in PousuivantPosition.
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
        /// Counts passes of the main loop; only pass 0 is treated differently.
        /// </summary>
        int pass = 0;
        /// <summary>
        /// Nine envelope values ordered by angle. West appears at both ends so that angles of -π
        /// and π both find a slot.
        /// </summary>
        float[] tfEnveloppe = new float[9];

        /// <summary>
        /// Resting heights of the player's boat and its reflection, taken after the scene loads so
        /// that Affiche can restore them when the boat stops sinking.
        /// </summary>
        float HInitial, HInitialReflet;

        /// <summary>
        /// Arrow keys held this frame: 0 right, 1 left, 2 up, 3 down.
        /// </summary>
        bool[] KeybMask = new bool[4];
        bool bchgdir = true;
        int itickLast = 0;
        bool bcoule = false;

        bool bStop = false;
        bool bBoucle = true;


        /// <summary>
        /// Speed and manoeuvre factors of the player (…Cible) and of the pursuer, loaded per level
        /// by ChargeParams.
        /// </summary>
        float fVmaxCible, fVmax, fManeuvreCible, fManeuvre;

        bool bCentreAcq = false;
        bool bDrawFPS = false;
        bool bF9Enfonce = false;        // touches tenues au tour précédent
        bool bPauseEnfonce = false;

        /// <summary>
        /// Running sum of instantaneous frame rates and the count of samples taken, averaged every
        /// 50 samples.
        /// </summary>
        int fpsi = 0;
        float fps = 0;

        /// <summary>
        /// PFVitesse is the pursuer's velocity and PFVitesseCible the player's, both in plane units
        /// per millisecond.
        /// </summary>
        PointF PFVitesse = new PointF(0, 0);
        PointF PFVitesseCible = new PointF(0, 0);
        /// <summary>
        /// Plane coordinates of each boat relative to its PFDepart… offset. X maps to scene X and Y
        /// maps to scene Z. Both boats are kept within radius 36 of the origin.
        /// </summary>
        PointF PFPoursuivant = new PointF(0, 0);
        /// <summary>
        /// Steering acceleration applied to the pursuer, recomputed in PousuivantPosition from the
        /// gap between the boats.
        /// </summary>
        PointF PFRdmVecteur = new PointF(1, 1);
        PointF PFDepartPoursuivant = new PointF(0, 0);
        PointF PFPoursuivi = new PointF(0, 0);
        PointF PFDepartPoursuivi = new PointF(0, 0);
        bool btouche = true;
        bool bDepart = false;
        float Fgdistance = 0;
        /// <summary>
        /// Headings in radians; only Y, the turn about the vertical axis, is used.
        /// </summary>
        Vector3 VRPoursuivant = new Vector3();
        Vector3 VRPoursuivi = new Vector3();


        // Gestion de la plateforme
        GestionPlateforme gp;
        RMSound2D sbSonTouche, sbSonFond;
        /// <summary>
        /// ChronoCoule times the ten seconds spent sunk. ChronoScore times the ten seconds that
        /// earn each point.
        /// </summary>
        Stopwatch ChronoCoule = new Stopwatch();
        Stopwatch ChronoScore = new Stopwatch();

        RMText2D tx2dFps;
        RMText2D tx2dAide;
        RMText2D tx2dRegle0;
        RMText2D tx2dRegle1;
        RMText2D tx2dTemps;
        RMText2D tx2dScore;
        RMText2D tx2dAcquisition;
        RMText2D tx2dEvaluation;

        // Constructeur
        #region Poursuivi()
        public Poursuivi(Control _ctrlRender, string _sFicParamXml, string _sD3Ddirectory)
        {
            this.ctrlRender = _ctrlRender;
            // Seeds the generator with the current ticks cast to int.
            this.rdm = new RandomPlus((int)DateTime.Now.Ticks);


            this.sD3Ddirectory = _sD3Ddirectory;
            this.sFicParamXml = _sFicParamXml;
        }
        #endregion

        // Méthode principale
        #region Jouer()
        int IExercice.Jouer(DescripteurDeJeu ddj_Parametres)
        {
            // Variables
            tdDifficulte = ddj_Parametres.gameLevel;
            // Writes the four speed fields through ref. If the file has no Level element for this
            // difficulty, they keep their previous values, which are zero on a first game.
            ChargeParams(tdDifficulte, ref fVmaxCible, ref fVmax, ref fManeuvreCible, ref fManeuvre);

            // Mise à jour de la valeur du score
            iScore = 0;

            // Mise à jour des paramètres communs aux jeux
            EnvNord = ddj_Parametres.fEnvNord;
            EnvSud = ddj_Parametres.fEnvSud;
            EnvEst = ddj_Parametres.fEnvEst;
            EnvOuest = ddj_Parametres.fEnvOuest;
            EnvNordEst = ddj_Parametres.fEnvNordEst;
            EnvSudOuest = ddj_Parametres.fEnvSudOuest;
            EnvSudEst = ddj_Parametres.fEnvSudEst;
            EnvNordOuest = ddj_Parametres.fEnvNordOuest;
            // Fills the envelope going from west through south, east and north back to west. This
            // order matches the sector index computed from the input angle in PousuivantPosition.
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
            // A new platform object is created for each game; Dispose later calls Th_Fin on it.
            gp = new GestionPlateforme(ddj_Parametres.plaque, ddj_Parametres.sPlaqueParam);
            gp.TurnAcquisition = ddj_Parametres.turn;
            // The device has to exist before InitialiseEcran, because every text and scene object
            // is created with this id.
            iD3DDeviceID = RM3DCore.InitRM3DCore(this.ctrlRender, RM3DEngine.Device.All);
            this.Scene = new RMScene(iD3DDeviceID);



            // Both axes of the starting reference use half the plate width. The acquisition below
            // overwrites both values.
            fCentreDeReferenceX = gp.PlaqueLargeur / 2;
            fCentreDeReferenceY = gp.PlaqueLargeur / 2;

            InitialiseEcran();
            InitialiseSon();

            // Each stage below runs only while bStop is false. Escape or Pause, read by
            // ClavierEtat during acquisition, can set it.
            if (bStop == false)
            {
                NiveauInitialise(0);
                PositionInitialise();

                itickLast = Environment.TickCount;

                if (bStop == false)
                {
                    // InitialiseEcran left the progress bar at Z = -10; both items are moved to Z
                    // = 4 for the acquisition phase.
                    Scene.GetObject("progbar").Position.Z = 4;
                    Scene.GetObject("splash").Position.Z = 4;

                    // Messages pendant acquisition du centre gravité
                    tx2dAcquisition.Text = Constantes.STRING_ACQUISITION_1;
                    tx2dEvaluation.Text = Constantes.STRING_ACQUISITION_2;

                    // Acquisition du centre de gravité
                    PointF _ptfCentreGravite = gp.CentreMoyenDirect(5000, new DelegateCentreDirect(EvalCG));
                    fCentreDeReferenceX = _ptfCentreGravite.X;
                    fCentreDeReferenceY = _ptfCentreGravite.Y;

                    // After acquisition the progress items are moved to Y = -20. The help and rule
                    // texts are removed from the scene and disposed.
                    Scene.GetObject("progbar").Position.Y = -20;
                    Scene.GetObject("splash").Position.Y = -20;
                    Scene.DelText2D("tx2dAide").Dispose();
                    Scene.DelText2D("Regle1").Dispose();
                    Scene.DelText2D("Regle2").Dispose();
                    Scene.DelText2D("Acquisition").Dispose();
                    Scene.DelText2D("Evaluation").Dispose();

                    // From here on the camera aims at OBMedian, which Affiche places between the
                    // two boats.
                    Scene.Camera.UseTarget = true;
                    Scene.Camera.Target = OBMedian;

                    if (bStop == false)
                    {
                        // These positions are temporary: the first loop pass overwrites them
                        // before any movement.
                        PFPoursuivant.X = 20;
                        PFPoursuivant.Y = 20;

                        PFPoursuivi.X = 0;
                        PFPoursuivi.Y = 0;


                        bCentreAcq = true;

                        // The game clock starts after acquisition, so the time spent averaging the
                        // centre does not count against iDureeTotale.
                        if (iTempsDepart == 0)
                            iTempsDepart = Environment.TickCount;


                        // The first point comes after ten seconds of play following this restart.
                        ChronoScore.Reset();
                        ChronoScore.Start();

                        // Repeats until Close clears bBoucle. Close runs through Quitte on Escape,
                        // when time runs out, or when a render fails.
                        while (bBoucle)
                        {
                            if (pass == 0)
                            {
                                // On pass 0, iRefTempsMvt and iRefTempsMvt2 are still zero, so the
                                // first move uses the whole TickCount as dt. The boats can then
                                // jump to the radius-36 limit. Placing them at the start positions
                                // both before and after that move cancels that jump.
                                PFPoursuivant.X = 0;
                                PFPoursuivant.Y = 0;

                                PFPoursuivi.X = 0;
                                PFPoursuivi.Y = -20;
                            }

                            // Reads input and moves both boats; PositionImageSuivante then reads
                            // the keyboard and draws.
                            PousuivantPosition();

                            if (pass == 0)
                            {
                                PFPoursuivant.X = 0;
                                PFPoursuivant.Y = 0;

                                PFPoursuivi.X = 0;
                                PFPoursuivi.Y = -20;
                            }
                            PositionImageSuivante();

                            pass++;
                        }

                        // Leaves bStop set after the game.
                        bStop = true;
                    }
                }

            }

            // Resets the device, silences both sounds and shows the cursor again. The score
            // returned is the number of ten-second spans survived.
            RM3DCore.D3DDeviceReset(this.ctrlRender, true, 0, 0);
            sbSonTouche.Stop();
            sbSonFond.Stop();
            System.Windows.Forms.Cursor.Show();
            return iScore;
        }
        #endregion

        // Méthodes privées
        #region EvalCG()
        bool EvalCG(int i, int nb)
        {
            // Progress callback during centre acquisition. Returning false reports that the player
            // asked to stop.
            RMObject OBProgbar;
            
            ClavierEtat();

            if (bStop == true)
                return false;

            // Scales the bar in proportion to progress, for example i = 50 of nb = 100 gives 0.089
            // × 50 / 100 = 0.0445. At i = 0 the bar is left unchanged.
            if (i > 0)
            {
                OBProgbar = Scene.GetObject("progbar");
                if (OBProgbar != null)
                {
                    OBProgbar.Scaling.X = ((0.089f) * i) / nb;
                    OBProgbar.Position.Y = -0.005f;
                }
            }

            Scene.Render();

            return true;

        }
        #endregion

        #region PositionInitialise()
        /// <summary>
        /// Puts the pursuer at the plane origin and the player 20 units toward negative Y. bDepart
        /// arms the 2000 ms start timer in DepartAffiche.
        /// </summary>
        void PositionInitialise()
        {
            PFPoursuivant.X = 0;
            PFPoursuivant.Y = 0;

            PFPoursuivi.X = 0;
            PFPoursuivi.Y = -20;
            bDepart = true;
        }

        #endregion

        #region NiveauInitialise()
        /// <summary>
        /// Both boats share the scene offset (9, -11). With the plane positions from
        /// PositionInitialise, the pursuer sits at scene (9, -11) and the player at (9, -31).
        /// </summary>
        void NiveauInitialise(byte pbyNiveau)
        {

            byNiveau = pbyNiveau;

            // Variables pour l'animation
            PFDepartPoursuivant.X = 9;
            PFDepartPoursuivant.Y = -11;

            PFDepartPoursuivi.X = 9;
            PFDepartPoursuivi.Y = -11;


            PositionInitialise();
        }

        #endregion

        #region ChargeParams()
        void ChargeParams(GameLevel _tdDifficulte, ref float VmaxCible, ref float Vmax, ref float ManeuvreCible, ref float Maneuvre)
        {
            XmlDocument Doc = new XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities named in the
            // file.
            Doc.XmlResolver = null;
            Doc.Load(sFicParamXml);

            // Picks the Level element whose ID attribute equals the enum name of the difficulty.
            XmlNode Node = Doc.DocumentElement.SelectSingleNode("/Game/Level[@ID=\"" + _tdDifficulte.ToString() + "\"]");
            if (Node != null)
            {
                // Each missing attribute falls back to its default: 1 for the player's values and
                // 0.5 for the pursuer's. Text that does not parse as a number in the configured
                // numeric culture throws.
                VmaxCible = float.Parse(GetNodeDefault(Node, "VmaxCible", "1"), BioEnvironnement.CultureInfoNumeric);
                Vmax = float.Parse(GetNodeDefault(Node, "Vmax", "0.5"), BioEnvironnement.CultureInfoNumeric);
                ManeuvreCible = float.Parse(GetNodeDefault(Node, "ManeuvreCible", "1"), BioEnvironnement.CultureInfoNumeric);
                Maneuvre = float.Parse(GetNodeDefault(Node, "Maneuvre", "0.5"), BioEnvironnement.CultureInfoNumeric);
            }
        }
        #endregion

        #region GetNodeDefault()
        /// <summary>
        /// Returns the attribute text. If the node or the attribute is null, it returns ValDefault.
        /// </summary>
        string GetNodeDefault(XmlNode Node, string Attibute, string ValDefault)
        {
            if (Node == null)
                return ValDefault;

            if (Node.Attributes[Attibute] == null)
                return ValDefault;

            return Node.Attributes[Attibute].Value;
        }
        #endregion

        #region InitialiseEcran()
        /// <summary>
        /// Sizes the render control to the full screen and hides the cursor. It then creates the 2D
        /// texts, resets the device to the screen size, loads the scene with a loading-logo
        /// progress callback, and adds the texts. The object lookups happen only after the first
        /// render.
        /// </summary>
        void InitialiseEcran()
        {
            // Positionnement de la fenêtre + effacement de la souris
            ctrlRender.Top = 0;
            ctrlRender.Height = Constantes.SCREEN_HEIGHT;
            ctrlRender.Left = 0;
            ctrlRender.Width = Constantes.SCREEN_WIDTH;

            Cursor.Hide();

            tx2dFps = new RMText2D(iD3DDeviceID, "Fps", "", 27, 81, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            tx2dAide = new RMText2D(iD3DDeviceID, "tx2dAide", "", 100, 113, Color.FromName("White"), 25, FontWeight.Normal, "Verdana");
            tx2dRegle0 = new RMText2D(iD3DDeviceID, "Regle1", "", 100, 165, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
            tx2dRegle1 = new RMText2D(iD3DDeviceID, "Regle2", "", 100, 200, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
            tx2dTemps = new RMText2D(iD3DDeviceID, "Temps", "", 27, 13, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            tx2dScore = new RMText2D(iD3DDeviceID, "Score", "", 27, 45, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            tx2dAcquisition = new RMText2D(iD3DDeviceID, "Acquisition", "", 110, 261, Color.FromName("SteelBlue"), 25, FontWeight.Black, "Verdana");
            tx2dEvaluation = new RMText2D(iD3DDeviceID, "Evaluation", "", 110, 286, Color.FromName("SteelBlue"), 25, FontWeight.Medium, "Verdana");

            // The loading logo is used only as the progress callback of Scene.Load and is disposed
            // right after it.
            Logo_chargement logo_chargement = new Logo_chargement(iD3DDeviceID, System.IO.Path.Combine(sD3Ddirectory, "Chargement\\Config.xml"));

            RM3DCore.D3DDeviceReset(this.ctrlRender, false, Constantes.SCREEN_WIDTH, Constantes.SCREEN_HEIGHT);


            // The scene file defines the objects that are fetched by name below: progbar, splash,
            // galley, Drackar and their reflections.
            Scene.Load(Path.Combine(sD3Ddirectory, "Poursuivi\\CfPoursuivi.xml"), new ProgressionCallBack(logo_chargement.Chargement));
            logo_chargement.Dispose();

            Scene.AddText2D(tx2dFps);
            Scene.AddText2D(tx2dAide);
            Scene.AddText2D(tx2dRegle0);
            Scene.AddText2D(tx2dRegle1);
            Scene.AddText2D(tx2dTemps);
            Scene.AddText2D(tx2dScore);
            Scene.AddText2D(tx2dAcquisition);
            Scene.AddText2D(tx2dEvaluation);
            tx2dAide.Text = Constantes.STRING_AIDE;
            tx2dRegle0.Text = BioRescuePoursuivi.Textes_Poursuivi.ResourceManager.GetString("MSG_Regle0", BioRescuePoursuivi.Textes_Poursuivi.Culture);
            tx2dRegle1.Text = BioRescuePoursuivi.Textes_Poursuivi.ResourceManager.GetString("MSG_Regle1", BioRescuePoursuivi.Textes_Poursuivi.Culture);

            Scene.Render();

            // Stops before looking up the boats if the game has already been stopped.
            if (bStop) return;

            Scene.GetObject("progbar").Position.Z = -10;

            OBPoursuivant = Scene.GetObject("galley");
            OBPoursuivi = Scene.GetObject("Drackar");

            OBRefletPoursuivant = Scene.GetObject("galleyReflet");
            OBRefletPoursuivi = Scene.GetObject("DrackarReflet");

            // The camera target is an almost invisible sphere of radius 0.001, so the camera can
            // aim at a computed point rather than at a boat.
            OBMedian = new RMObject(iD3DDeviceID, "median");
            OBMedian.CreateSphere(0.001f, 10);

            // These heights must be read after loading, because sinking lowers Position.Y and
            // Affiche restores these values.
            HInitial = OBPoursuivi.Position.Y;
            HInitialReflet = OBRefletPoursuivi.Position.Y;

            Scene.AddObject(OBMedian);

        }
        #endregion

        #region InitialiseSon()
        void InitialiseSon()
        {
            // creation du son ne pas oublier le Dispose;
            sbSonTouche = new RMSound2D("sbSonTouche", Path.Combine(sD3Ddirectory, "Poursuivi\\sink.wav"));
            sbSonFond = new RMSound2D("sbSonFond", Path.Combine(sD3Ddirectory, "Poursuivi\\ocean.wav"));
        }
        #endregion

        #region PoursuivantAvance()
        /// <summary>
        /// Moves the pursuer one time step along VecteurA. Its speed is held constant and only its
        /// heading changes. It also sets VRPoursuivant from the actual displacement.
        /// </summary>
        void PoursuivantAvance(PointF VecteurA)
        {
            // Variables locales
            PointF VecteurAbs = new PointF(0, 0);
            int dt, ActualTime;
            PointF diffA = new PointF(0, 0);
            PointF ptfPPoursuivant = new PointF(0, 0);
            float fNorme = 0;

            //Calcul le delta avec le compteur
            ActualTime = Environment.TickCount;
            dt = ActualTime - iRefTempsMvt;
            // When less than 1 ms has passed, it returns without updating iRefTempsMvt, so the
            // elapsed time carries over to the next call.
            if (dt < 1) //+nb d'images sec
            {
                return;
            }

            iRefTempsMvt = ActualTime;
            // Adds the acceleration, scaled by dt / 500, to the current velocity.
            PFVitesse.X = PFVitesse.X + VecteurA.X * dt / 500;
            PFVitesse.Y = PFVitesse.Y + VecteurA.Y * dt / 500;


            // Rescaling by fVmax / (200 × length) fixes the speed at fVmax / 200 per ms. For
            // example, fVmax 0.5 gives 0.0025 units per ms, or 2.5 units per second, whatever the
            // acceleration. A zero velocity stays zero.
            fNorme = 200 * (float)Math.Sqrt(PFVitesse.X * PFVitesse.X + PFVitesse.Y * PFVitesse.Y);

            if (fNorme != 0)
            {
                PFVitesse.X = fVmax * PFVitesse.X / fNorme;
                PFVitesse.Y = fVmax * PFVitesse.Y / fNorme;
            }

            ptfPPoursuivant.X = PFPoursuivant.X;
            ptfPPoursuivant.Y = PFPoursuivant.Y;

            PFPoursuivant.X = PFPoursuivant.X + PFVitesse.X * dt;
            PFPoursuivant.Y = PFPoursuivant.Y + PFVitesse.Y * dt;

            // bchgdir is raised when the point one acceleration step ahead lies beyond radius 36.
            VecteurAbs.X = PFPoursuivant.X + VecteurA.X;
            VecteurAbs.Y = PFPoursuivant.Y + VecteurA.Y;
            bchgdir = false;

            fNorme = (float)Math.Sqrt((VecteurAbs.X * VecteurAbs.X) + (VecteurAbs.Y * VecteurAbs.Y));

            if (fNorme > 36)////Cercage
            {
                bchgdir = true;
            }

            // Pulls the pursuer back onto the circle of radius 36. For example, (40, 30) has
            // length 50 and becomes (28.8, 21.6).
            fNorme = (float)Math.Sqrt(PFPoursuivant.X * PFPoursuivant.X + PFPoursuivant.Y * PFPoursuivant.Y);
            if (fNorme > 36)
            {
                PFPoursuivant.X = PFPoursuivant.X * 36 / fNorme;
                PFPoursuivant.Y = PFPoursuivant.Y * 36 / fNorme;
            }

            diffA.X = PFPoursuivant.X - ptfPPoursuivant.X;
            diffA.Y = PFPoursuivant.Y - ptfPPoursuivant.Y;

            // The heading comes from the displacement after clamping. A boat that did not move
            // gets Atan2(0, 0) = 0, and therefore a heading of π/2.
            VRPoursuivant.Y = (float)Math.PI / 2f + (float)Math.Atan2(diffA.X, diffA.Y);
        }
        #endregion

        #region PoursuiviAvance()
        /// <summary>
        /// Moves the player's boat one time step from the input in VecteurA and samples the frame
        /// rate. It follows the same pattern as PoursuivantAvance, with its own clock and speed
        /// factor.
        /// </summary>
        void PoursuiviAvance(PointF VecteurA)
        {
            // Variables locales
            PointF VecteurAbs = new PointF(0, 0);
            int dt, ActualTime;
            float fNorme = 0;
            PointF diffA = new PointF(0, 0);
            PointF PFPPoursuivant = new PointF(0, 0);

            //Calcul le delta avec le compteur
            ActualTime = Environment.TickCount;
            dt = ActualTime - iRefTempsMvt2;

            // Sums 1000 / dt over 50 samples, then shows the floor of their mean. For example,
            // fifty frames of 20 ms give 2500 / 50 = 50 Fps. Calls with dt = 0 add nothing.
            if (dt > 0)
            {
                fps += 1000f / dt;
                fpsi++;
            }

            if (fpsi == 50)
            {
                fps = (float)Math.Floor(fps / 50);
                FpsAffiche(fps.ToString() + "Fps");
                fpsi = 0;
                fps = 0;
            }

            if (dt < 1) //+nb d'images sec
            {
                return;
            }

            iRefTempsMvt2 = ActualTime;


            // The speed is fixed at fVmaxCible / 400 per ms, so input only turns the boat. With no
            // input it keeps going in its last direction. After a hit sets the velocity to zero,
            // it stays still until new input arrives.
            PFVitesseCible.X = PFVitesseCible.X + VecteurA.X * dt / 500;
            PFVitesseCible.Y = PFVitesseCible.Y + VecteurA.Y * dt / 500;

            fNorme = 400 * (float)Math.Sqrt((PFVitesseCible.X * PFVitesseCible.X) + (PFVitesseCible.Y * PFVitesseCible.Y));

            if (fNorme != 0)
            {
                PFVitesseCible.X = fVmaxCible * PFVitesseCible.X / fNorme;
                PFVitesseCible.Y = fVmaxCible * PFVitesseCible.Y / fNorme;
            }

            PFPPoursuivant.X = PFPoursuivi.X;
            PFPPoursuivant.Y = PFPoursuivi.Y;
            PFPoursuivi.X = PFPoursuivi.X + PFVitesseCible.X * dt;
            PFPoursuivi.Y = PFPoursuivi.Y + PFVitesseCible.Y * dt;

            // Keeps the player inside the same radius-36 circle as the pursuer.
            fNorme = (float)Math.Sqrt(PFPoursuivi.X * PFPoursuivi.X + PFPoursuivi.Y * PFPoursuivi.Y);
            if (fNorme > 36)
            {
                PFPoursuivi.X = PFPoursuivi.X * 36 / fNorme;
                PFPoursuivi.Y = PFPoursuivi.Y * 36 / fNorme;
            }

            diffA.X = PFPoursuivi.X - PFPPoursuivant.X;
            diffA.Y = PFPoursuivi.Y - PFPPoursuivant.Y;

            // Uses an offset of π where the pursuer uses π/2, to match the orientation of this
            // model.
            VRPoursuivi.Y = (float)Math.PI + (float)Math.Atan2(diffA.X, diffA.Y);
        }
        #endregion

        #region Affiche()
        /// <summary>
        /// Draws one frame at most every DUREE_AFFICHE ms. It updates time and score, copies plane
        /// positions into the scene, handles sinking and the camera, renders, and then advances the
        /// score and recovery timers.
        /// </summary>
        void Affiche()
        {
            Vector3 v3direction = new Vector3(0, 0, 0);
            Vector3 v3NewAxeX = new Vector3(0, 0, 0);
            Vector3 v3NewAxeZ = new Vector3(0, 0, 0);
            float vlen, wangle;

            // Temps Affiche
            if (bStop == true)
                return;

            // The first call only records the tick. Later calls within 20 ms of the last frame
            // return without drawing.
            if (iTempsAffiche == 0)
                iTempsAffiche = Environment.TickCount;
            else
            {
                if ((Environment.TickCount - iTempsAffiche) < DUREE_AFFICHE)
                    return;
                else
                    iTempsAffiche = Environment.TickCount;
            }

            // Affichage du temps et du score une fois le centre de gravité acquis
            if (bCentreAcq)
            {
                // Any exception from the timer, score or text updates skips the whole frame,
                // including rendering.
                try
                {
                    TempsAffiche();
                    ScoreAffiche();
                    if (bDepart)
                        DepartAffiche();

                    // Integer division counts whole seconds. With 60 s allowed, 60999 ms elapsed
                    // still leaves 0, and the game ends at 61000 ms, when the value reaches -1.
                    iTempsRestant = iDureeTotale - (Environment.TickCount - iTempsDepart) / 1000;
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
            }

            // Position des Objets
            OBPoursuivant.Position.X = PFDepartPoursuivant.X + PFPoursuivant.X;
            OBPoursuivant.Position.Z = PFDepartPoursuivant.Y + PFPoursuivant.Y;

            OBRefletPoursuivant.Position.X = OBPoursuivant.Position.X;
            OBRefletPoursuivant.Position.Z = OBPoursuivant.Position.Z;

            OBPoursuivant.Rotation.Y = VRPoursuivant.Y + (float)Math.PI;
            OBRefletPoursuivant.Rotation.Y = VRPoursuivant.Y;

            // While afloat, the player's boat is set upright at its resting height, so a recovery
            // after sinking snaps it straight back.
            if (!bcoule)
            {
                OBPoursuivi.Rotation.X = 0;
                OBRefletPoursuivi.Rotation.X = 0;

                OBPoursuivi.Position.Y = HInitial;
                OBRefletPoursuivi.Position.Y = HInitialReflet;

                OBPoursuivi.Position.X = PFDepartPoursuivi.X + PFPoursuivi.X;
                OBPoursuivi.Position.Z = PFDepartPoursuivi.Y + PFPoursuivi.Y;

                OBRefletPoursuivi.Position.X = OBPoursuivi.Position.X;
                OBRefletPoursuivi.Position.Z = OBPoursuivi.Position.Z;

                OBPoursuivi.Rotation.Y = VRPoursuivi.Y;
                OBRefletPoursuivi.Rotation.Y = VRPoursuivi.Y;

                if (Scene.Camera.UseTarget)
                {
                    // The camera point is weighted 1:3 toward the player's boat. For example, a
                    // pursuer at X 0 and the player at X 8 give 6.
                    OBMedian.Position.X = (OBPoursuivant.Position.X + 3 * OBPoursuivi.Position.X) / 4;
                    OBMedian.Position.Y = (OBPoursuivant.Position.Y + 3 * OBPoursuivi.Position.Y) / 4;
                    OBMedian.Position.Z = (OBPoursuivant.Position.Z + 3 * OBPoursuivi.Position.Z) / 4;

                    // The camera backs off by 5 plus the larger of 2√|dx| and 4√|dy|. For example,
                    // dx 4 and dy 1 give max(4, 4) = 4, so Z = median Z − 9.
                    Scene.Camera.Position.Z = OBMedian.Position.Z - 5 - (float)Math.Max((Math.Sqrt(Math.Abs(PFPoursuivi.X - PFPoursuivant.X)) * 2),
                                         (Math.Sqrt(Math.Abs(PFPoursuivi.Y - PFPoursuivant.Y)) * 4));

                    Scene.Camera.Position.X = OBMedian.Position.X;
                    Scene.Camera.Target = OBMedian;
                }
            }
            else
            {
                // Mouvement du poursuivi
                OBPoursuivi.Rotation.X += 0.001f;
                OBPoursuivi.Position.Y -= 0.01f;

                OBRefletPoursuivi.Rotation.X -= 0.001f;

                OBRefletPoursuivi.Position.Z = -100;
                Scene.Camera.Position.Z = OBPoursuivi.Position.Z - 5 - (float)Math.Max((Math.Sqrt(Math.Abs(PFPoursuivi.X - PFPoursuivant.X)) * 3),
                                     (Math.Sqrt(Math.Abs(PFPoursuivi.Y - PFPoursuivant.Y)) * 6));

                Scene.Camera.Position.X = OBPoursuivi.Position.X;
                Scene.Camera.Target = OBPoursuivi;
            }


            if (Scene.Camera.UseTarget)
            {
                // Calcul de y,z et de l'axe AilePoursuivi.Y
                v3direction.X = Scene.Camera.Target.Position.X - Scene.Camera.Position.X;
                v3direction.Y = Scene.Camera.Target.Position.Y - Scene.Camera.Position.Y;
                v3direction.Z = Scene.Camera.Target.Position.Z - Scene.Camera.Position.Z;
                wangle = (float)Math.Atan2(v3direction.Z, v3direction.Y);

                vlen = (float)Math.Sqrt(v3direction.X * v3direction.X + v3direction.Y * v3direction.Y + v3direction.Z * v3direction.Z);

                // x,y,z
                v3direction.X = v3direction.X / vlen;
                v3direction.Y = v3direction.Y / vlen;
                v3direction.Z = v3direction.Z / vlen;

                v3NewAxeX.X = 0;
                v3NewAxeX.Y = v3direction.Z;
                v3NewAxeX.Z = -v3direction.Y;
                v3NewAxeZ.X = 1;
                v3NewAxeZ.Y = 0;
                v3NewAxeZ.Z = 0;
            }


            // Rendu du monde...
            if (Scene.Render() == false)
                Quitte();

            // Calcul du score
            if (ChronoScore.ElapsedMilliseconds > 10000)
            {
                iScore++;
                ChronoScore.Reset();
                ChronoScore.Start();
            }

            // Calcul du rétablissement
            if (ChronoCoule.ElapsedMilliseconds > 10000)
            {
                bcoule = false;
                ChronoCoule.Stop();
                ChronoCoule.Reset();
                ChronoScore.Reset();
                ChronoScore.Start();
            }

        }
        #endregion

        #region PousuivantPosition()
        /// <summary>
        /// Turns the plate reading and keys into the player's acceleration, computes the pursuer's
        /// steering toward the player, moves both boats in that order, then tests for contact.
        /// </summary>
        void PousuivantPosition()
        {

            PointF _ptCoord;
            PointF ptVitesse = new PointF(0, 0);

            // On recupere la position en X/Y de l'acquisition
            _ptCoord = gp.TrameAcquerir().ptCentre;

            // On normalise comme X et Y de la vitesse
            ptVitesse.X = (_ptCoord.X - fCentreDeReferenceX) / 3000;
            ptVitesse.Y = -(_ptCoord.Y - fCentreDeReferenceY) / 3000;

            //Code fonction Maneuvre
            {
                float anglevitesse;
                int indice;

                anglevitesse = (float)Math.Atan2(ptVitesse.Y, ptVitesse.X);
                // Chooses one of eight 45° sectors from the input angle. For example, angle 0 (+X)
                // gives (0 + 3.5342917) / 0.7853982 = 4.5, ceiling 5, so tfEnveloppe[4] (east) is
                // used. Angle π/2 gives 6.5, so index 6 (north) is used. Angle π gives 8.5, so
                // index 8 (west again) is used. A zero input gives angle 0.
                indice = (int)Math.Ceiling((anglevitesse + 3.5342917f) / 0.7853982f);

                // Dividing by the envelope value means the same lean produces less acceleration in
                // a direction with a larger reach. With the default 2 and fManeuvreCible 1, the
                // factor is 3.
                ptVitesse.X = fManeuvreCible * ptVitesse.X * 6 / tfEnveloppe[indice - 1];
                ptVitesse.Y = fManeuvreCible * ptVitesse.Y * 6 / tfEnveloppe[indice - 1];
            }

            // A held arrow key sets a minimum acceleration of 0.01 × fManeuvreCible / 3 in its
            // direction. A stronger lean the same way still wins.
            if (KeybMask[1] == true)
            {
                ptVitesse.X = Math.Min(ptVitesse.X, -0.01f * fManeuvreCible / 3);
            }
            if (KeybMask[0] == true)
            {
                ptVitesse.X = Math.Max(ptVitesse.X, 0.01f * fManeuvreCible / 3);
            }
            if (KeybMask[2] == true)
            {
                ptVitesse.Y = Math.Max(ptVitesse.Y, 0.01f * fManeuvreCible / 3);
            }
            if (KeybMask[3] == true)
            {
                ptVitesse.Y = Math.Min(ptVitesse.Y, -0.01f * fManeuvreCible / 3);
            }

            // While sunk, the player's input is ignored.
            if (bcoule == true)
            {
                ptVitesse.X = 0;
                ptVitesse.Y = 0;
            }

            // bchgdir is set just before the test, so the steering vector is recomputed on every
            // call.
            bchgdir = true;

            if (bchgdir == true)
            {
                PFRdmVecteur.X = PFPoursuivi.X - PFPoursuivant.X;
                PFRdmVecteur.Y = PFPoursuivi.Y - PFPoursuivant.Y;

                Fgdistance = (float)Math.Sqrt(PFRdmVecteur.X * PFRdmVecteur.X + PFRdmVecteur.Y * PFRdmVecteur.Y);

                // If the boats sit at the same point, the previous steering vector is kept, which
                // avoids dividing by zero.
                if (Fgdistance != 0)
                {
                    // While the player is sunk, the gap is shifted by 1 in X and the distance is
                    // negated, so the pursuer accelerates away from the wreck.
                    if (bcoule == true)
                    {
                        PFRdmVecteur.X += 1;
                        Fgdistance = -Fgdistance;
                    }

                    // Normalises the gap to a length of fManeuvre × 2 × (level value + 1) / 3000.
                    // For example, fManeuvre 0.5 at level value 0 gives 1/3000.
                    PFRdmVecteur.X = fManeuvre * 2 * ((int)tdDifficulte + 1) * PFRdmVecteur.X / (3000 * Fgdistance);
                    PFRdmVecteur.Y = fManeuvre * 2 * ((int)tdDifficulte + 1) * PFRdmVecteur.Y / (3000 * Fgdistance);
                }
            }

            // The player moves before the pursuer, and Touche sees both new positions.
            PoursuiviAvance(ptVitesse);
            PoursuivantAvance(PFRdmVecteur);
            Touche();
        }
        #endregion

        #region InterNiveauAffiche()
        /// <summary>
        /// Waits DUREE_INTER_NIVEAU ms from its first call, then moves to the next level. Since
        /// NB_NIVEAU is 1, the level always wraps back to 0. It shares iDuree with DepartAffiche,
        /// so their timings would mix if both ran at once.
        /// </summary>
        void InterNiveauAffiche()
        {
            if (iDuree == 0)
                iDuree = Environment.TickCount;
            else
            {
                if ((Environment.TickCount - iDuree) < DUREE_INTER_NIVEAU)
                    return;
                else
                {
                    byNiveau++;
                    if (byNiveau == NB_NIVEAU)
                        byNiveau = 0;

                    NiveauInitialise(byNiveau);
                    iDuree = 0;
                }

            }

        }
        #endregion

        #region FpsAffiche()
        void FpsAffiche(string sFps)
        {
            // F9 in ClavierEtat toggles bDrawFPS; when it is off, the text is cleared rather than
            // left stale.
            if (bDrawFPS)
            {
                tx2dFps.Text = sFps;
            }
            else
            {
                tx2dFps.Text = "";
            }
        }
        #endregion

        #region TempsAffiche()
        void TempsAffiche()
        {
            // Shows the remaining seconds using the same formula as the end-of-time test in
            // Affiche.
            tx2dTemps.Text = "" + (iDureeTotale - (Environment.TickCount - iTempsDepart) / 1000) + "s";
        }
        #endregion

        #region ScoreAffiche()
        void ScoreAffiche()
        {
            // Shows the current score.
            tx2dScore.Text = iScore.ToString();
        }
        #endregion

        #region DepartAffiche()
        void DepartAffiche()
        {
            // Clears bDepart DUREE_DEPART ms after its first call, and returns iDuree to 0 so the
            // next timer starts clean.
            if (iDuree == 0)
                iDuree = Environment.TickCount;
            else
            {
                if ((Environment.TickCount - iDuree) < DUREE_DEPART)
                {
                    return;
                }
                else
                {
                    bDepart = false;
                    iDuree = 0;
                }
            }
        }
        #endregion

        #region PositionImageSuivante()

        void PositionImageSuivante()
        {


            // Reads the keyboard before drawing, so Escape or Pause take effect on this frame. The
            // tick difference is computed but only itickLast is kept.
            int inow = Environment.TickCount;
            int i = (inow - itickLast);
            ClavierEtat();
            itickLast = inow;
            Affiche();
        }
        #endregion

        #region Touche()
        bool Touche()
        {
            // No contact is tested while the boat is already sunk, so one collision cannot score
            // several hits.
            if (true == bcoule)
                return false;

            // Contact counts if either mesh collides with the other, or if either boat's position
            // falls inside the other.
            btouche = false;

            OBPoursuivi.NoCollision = false;
            OBPoursuivant.NoCollision = false;

            // Objet au dessus
            if (OBPoursuivi.CollideObject(OBPoursuivant) ||
                OBPoursuivant.CollideObject(OBPoursuivi))
                btouche = true;
            // Point au dessus
            if (OBPoursuivi.Collide(OBPoursuivant.Position) ||
                OBPoursuivant.Collide(OBPoursuivi.Position))
                btouche = true;

            if (btouche)
            {
                // On a hit, the sink sound restarts from the beginning and the ten-second recovery
                // timer starts. The pursuer keeps a tenth of its velocity, and the player is
                // stopped.
                SonJouer(sbSonTouche, true);

                ChronoCoule.Reset();
                ChronoCoule.Start();
                // No point while sunk: the ten seconds start again at the recovery.
                ChronoScore.Reset();

                PFVitesse.X = PFVitesse.X / 10;
                PFVitesse.Y = PFVitesse.Y / 10;

                PFVitesseCible.X = 0;
                PFVitesseCible.Y = 0;

                bcoule = true;

                return true;
            }
            else
                return false;
        }
        #endregion

        #region EstUnBord()
        /// <summary>
        /// Reports whether a grid point lies outside X 0..11 or Y 0..8.
        /// </summary>
        bool EstUnBord(Point Pres)
        {
            if (Pres.X < 0) return true;
            if (Pres.X > 11) return true;
            if (Pres.Y < 0) return true;
            if (Pres.Y > 8) return true;

            return false;
        }

        #endregion

        #region Quitte()
        /// <summary>
        /// Marks the game as stopped and ends the main loop after the current pass.
        /// </summary>
        void Quitte()
        {
            bStop = true;
            Close();
        }
        #endregion

        #region ClavierEtat()
        /// <summary>
        /// Samples the keyboard once per call. It handles Escape, the F9 and Pause toggles and the
        /// arrow-key mask, and keeps the background sound going.
        /// </summary>
        void ClavierEtat()
        {
            KeyboardState Buffer = null;
            PointF ptVitesse;

            if (RM3DCore.KeyboardDevice == null)
                return;

            try
            {
                // If reading the state throws a DirectX exception, the device is reacquired and
                // the frame's input is dropped, so KeybMask keeps its previous values.
                Buffer = RM3DCore.KeyboardDevice.GetCurrentKeyboardState();
            }
            catch (DirectXException)
            {

                // If it failed, then we can assume that the device has been lost.
                try
                {
                    // Try to acquire the device again
                    RM3DCore.KeyboardDevice.Acquire();
                }
                catch { }

                return;
            }

            // Access to the keyboard is allowed now: Scan the buffer and react to the changed
            // input devices.                                                                                  
            if (Buffer[Key.Escape])
            {
                Quitte();
            }

            // Gestion de l'affichage de FPS en cours d'utilisation
            if (Buffer[Key.F9] && !bF9Enfonce)
            {
                bDrawFPS = !bDrawFPS;
            }
            bF9Enfonce = Buffer[Key.F9];

            ptVitesse = new PointF(0, 0);

            KeybMask[0] = false;
            KeybMask[1] = false;
            KeybMask[2] = false;
            KeybMask[3] = false;

            if (Buffer[Key.RightArrow]) KeybMask[0] = true;
            if (Buffer[Key.LeftArrow]) KeybMask[1] = true;
            if (Buffer[Key.UpArrow]) KeybMask[2] = true;
            if (Buffer[Key.DownArrow]) KeybMask[3] = true;

            // Called every frame, this restarts the ocean sound whenever it has finished, so it
            // plays as a loop.
            SonJouer(sbSonFond, false);

            if (Buffer[Key.Add])
            {
            }

            if (Buffer[Key.Subtract])
            {
            }

            // Pause toggles bStop, which Affiche and EvalCG check.
            if (Buffer[Key.Pause] && !bPauseEnfonce)
                bStop = !bStop;
            bPauseEnfonce = Buffer[Key.Pause];
        }
        #endregion

        #region Close()
        /// <summary>
        /// Ends the main loop in Jouer after the current pass.
        /// </summary>
        void Close()
        {
            bBoucle = false;
        }
        #endregion

        #region Gestion du Son
        //-----------------------------------------------------------------------------
        // Name: PlaySound()
        // Desc: Plays a sound from the start
        //-----------------------------------------------------------------------------
        void SonJouer(RMSound2D psbSon, bool bForce)
        {
            // Restarts the sound from the beginning if it is silent or if bForce is set; otherwise
            // a sound already playing is left alone. Any exception is swallowed.
            try
            {
                if (psbSon.SecondaryBuffer.Status.Playing == false || bForce == true)
                {
                    psbSon.Stop();
                    psbSon.SecondaryBuffer.SetCurrentPosition(0);
                    psbSon.Play(BufferPlayFlags.Default);
                }
            }
            catch { ;}
        }
        //-----------------------------------------------------------------------------
        // Name: PlaySoundAndWait()
        // Desc: Plays a sound from the start and waits for its end
        //-----------------------------------------------------------------------------
        void SonJouerAttendre(RMSound2D psbSon, bool bForce)
        {
            // Plays the sound like SonJouer, then spins until its buffer stops playing, blocking
            // the calling thread for the whole sound.
            try
            {
                if (psbSon.SecondaryBuffer.Status.Playing == false || bForce == true)
                {
                    psbSon.Stop();
                    psbSon.SecondaryBuffer.SetCurrentPosition(0);
                    psbSon.Play(BufferPlayFlags.Default);
                }

                do
                {
                } while (psbSon.SecondaryBuffer.Status.Playing);
            }
            catch { ;}
        }

        #endregion

        // Libération
        #region void IDisposable.Dispose
        void IDisposable.Dispose()
        {
            // Stops the platform acquisition, releases both sounds and the scene, then cleans up
            // RM3DCore. gp and Scene are created in Jouer, so this assumes Jouer has run.
            gp.Th_Fin();
            if (sbSonTouche != null)
                sbSonTouche.Dispose();
            if (sbSonFond != null)
                sbSonFond.Dispose();

            Scene.Dispose();

            RM3DCore.Clean();
        }

        #endregion
    }
}
