/*
 * Runs a spelling exercise steered from a platform: a word from a dictionary file is shown with
 * one letter hidden, eight letters sit on a ring of fixed points, and the player moves a pointer
 * to pick up the missing letter and drop it on the gap. Jouer loads level settings from XML,
 * builds the scene, texts and sounds, and averages platform readings into a reference centre. It
 * then loops: PousuivantPosition turns each platform frame into pointer movement and runs the
 * pick-up and drop checks, and PositionImageSuivante polls the keyboard and redraws through
 * Affiche. The flags bSurLettre, bPorteLettre and banimlibellule carry the hover, carry and
 * success-pause state between these methods. Escape, running out of time or a failed render ends
 * the loop, and Jouer returns the score.
 */
namespace BioRescue.Jeux
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using Gplaque;
    using Microsoft.DirectX;
    using Microsoft.DirectX.Direct3D;
    using Microsoft.DirectX.DirectInput;
    using Microsoft.DirectX.DirectSound;
    using RM3D.Chargement;
    using RM3DEngine;
    using RMTools;
    using Bio.Enumeration;
    using Bio.Environnement;
    using BioRescue.Structure;

    /// <summary>
    ///     Class de l'exercice Les Lettres.
    /// </summary>
    public class Lettres : IExercice, IDisposable
    {
        /// <summary>
        /// Milliseconds InterNiveauAffiche waits, counted from the call that finds iDuree at zero,
        /// before it moves to the next level.
        /// </summary>
        private const int DUREE_INTER_NIVEAU = 1500;

        /// <summary>
        /// Milliseconds after which DepartAffiche clears bDepart. It uses the same iDuree timer as
        /// InterNiveauAffiche.
        /// </summary>
        private const int DUREE_DEPART = 2000;

        /// <summary>
        /// Minimum milliseconds between two redraws in Affiche. A call that comes sooner returns
        /// without drawing.
        /// </summary>
        private const int DUREE_AFFICHE = 20;

        /// <summary>
        /// Level count. With 1, InterNiveauAffiche wraps byNiveau back to 0 on every advance.
        /// </summary>
        private const int NB_NIVEAU = 1;

        /// <summary>
        ///     Repertoire de base d'implantation
        /// </summary>
        private string sD3Ddirectory;

        /// <summary>
        ///     Fichier de configuration
        /// </summary>
        private string sFicParamXml;

        /// <summary>
        /// Current word. NouveauMot replaces it from Mots, and ComputeMot then lays out its letters
        /// and picks the hidden one.
        /// </summary>
        private string ActMot = "PLANETE";

        /// <summary>
        ///     Le control.
        /// </summary>
        private Control ctrlRender;

        /// <summary>
        ///     La scène.
        /// </summary>
        private RMScene Scene;

        /// <summary>
        ///     idDevice initialisé.
        /// </summary>
        private int iD3DDeviceID;

        /// <summary>
        /// Animated pointer shown while no letter is carried. Affiche copies PFPoursuivant into its
        /// X/Y. It is shown or hidden by setting Z: 5 shows it, -10 or -100 hides it.
        /// </summary>
        private RMAnime OBPoursuivant;

        /// <summary>
        /// Second pointer model that takes the place of OBPoursuivant while a letter is carried. It
        /// is moved to the same X/Y on every redraw.
        /// </summary>
        private RMObject OBPoursuivant2;

        /// <summary>
        /// Dictionary entries, one per CRLF-separated line of brdico.txt. ChargeParams fills it
        /// only when the level node is found.
        /// </summary>
        private string[] Mots;

        /// <summary>
        /// Ring positions of the letters in play, kept index for index with letens. PlaceLet always
        /// puts the missing letter at index 0.
        /// </summary>
        private List<PointF> alLettres = new List<PointF>();

        /// <summary>
        /// Letter numbers of the letters on screen, with A giving 1. They are used to build the
        /// object names "L" + n. PlaceLet keeps the entries distinct.
        /// </summary>
        private List<int> letens = new List<int>();

        /// <summary>
        /// Index in ActMot of the hidden letter. The word slot named "A" + (ijocker + 1) is the
        /// drop target.
        /// </summary>
        private int ijocker = 0;

        /// <summary>
        /// Hidden letter itself. Subtracting 64 gives the number of its "L" object.
        /// </summary>
        private char cjocker = 'A';

        /// <summary>
        /// Generator for words, hidden-letter index and distractor letters.
        /// </summary>
        private RandomPlus rdm;

        /// <summary>
        /// Generator used only for the starting ring slot in PlaceLet.
        /// </summary>
        private RandomPlus rdm2;

        /// <summary>
        /// Number of frame-rate samples summed so far. At 50 the average is taken and this restarts
        /// at 0.
        /// </summary>
        private int fpsi = 0;

        /// <summary>
        /// Running sum of instantaneous frame rates (1000 / elapsed ms).
        /// </summary>
        private float fps = 0f;

        /// <summary>
        /// Last 50-sample average frame rate, kept as an integer. X_Anim divides by it to pace the
        /// success pause.
        /// </summary>
        private int gifps = 0;

        /// <summary>
        /// True during the pause after a correct drop. While it is set, Touche does nothing and the
        /// failure timeout and ticking sound are suspended.
        /// </summary>
        private bool banimlibellule = false;

        /// <summary>
        /// Pause progress, raised from -0.5 toward 0 by X_Anim. The pause ends once it passes 0.
        /// </summary>
        private float xanimlibellule = -0.5f;

        /// <summary>
        /// Reference centre in platform coordinates, set from the averaged acquisition before play.
        /// Every later reading is taken relative to it.
        /// </summary>
        private float fCentreDeReferenceX = 16f;

        private float fCentreDeReferenceY = 16f;

        /// <summary>
        /// Eight ring slots added by pfAlloc. PlaceLet assigns letters to them.
        /// </summary>
        private List<PointF> listepoints = new List<PointF>();

        /// <summary>
        /// Session length in seconds, taken from the game descriptor.
        /// </summary>
        private int iDureeTotale;

        /// <summary>
        /// Tick when play first started. It is set only while still zero, so the entrance animation
        /// of later words does not reset it.
        /// </summary>
        private int iTempsDepart;

        private byte byNiveau = 0;

        /// <summary>
        /// Shared start tick for the DepartAffiche and InterNiveauAffiche timers. Zero means no
        /// timer is running.
        /// </summary>
        private int iDuree = 0;

        private int iScore = 0;

        /// <summary>
        /// Tick when the current word was laid out. The help delay and the failure delay are both
        /// measured from it.
        /// </summary>
        private int iTempDebutMot;

        /// <summary>
        /// Previous tick seen by PoursuivantAvance, used for its frame delta.
        /// </summary>
        private int iRefTempsMvt = 0;

        /// <summary>
        /// Previous tick seen by PousuivantPosition.
        /// </summary>
        private int iRefTempsMvt2 = 0;

        private int girandom = 0;

        /// <summary>
        /// Difficulty level. Its enum name selects the Level node read in ChargeParams.
        /// </summary>
        private GameLevel tdDifficulte;

        /// <summary>
        ///     Géométrie électromédicale.
        /// </summary>
        private float EnvNord = 2f;

        /// <summary>
        ///     Géométrie électromédicale.
        /// </summary>
        private float EnvSud = 2f;

        /// <summary>
        ///     Géométrie électromédicale.
        /// </summary>
        private float EnvEst = 2f;

        /// <summary>
        ///     Géométrie électromédicale.
        /// </summary>
        private float EnvOuest = 2f;

        /// <summary>
        ///     Géométrie électromédicale.
        /// </summary>
        private float EnvNordEst = 2f;

        /// <summary>
        ///     Géométrie électromédicale.
        /// </summary>
        private float EnvSudOuest = 2f;

        /// <summary>
        ///     Géométrie électromédicale.
        /// </summary>
        private float EnvSudEst = 2f;

        /// <summary>
        ///     Géométrie électromédicale.
        /// </summary>
        private float EnvNordOuest = 2f;

        /// <summary>
        /// Milliseconds the pointer must stay over a letter before Touche picks it up.
        /// </summary>
        private int tempstat = 5000;

        private float[] tfEnveloppe = new float[9];

        /// <summary>
        /// Half-width, in scene units, of the square hit zone used for letters and the gap. With
        /// 0.4 the pointer must be within 0.4 on both X and Y.
        /// </summary>
        private float fSensibilite = 0.4f;

        /// <summary>
        /// Arrow key states from the last poll: index 0 right, 1 left, 2 up, 3 down.
        /// </summary>
        private bool[] KeybMask = new bool[4];

        /// <summary>
        /// Tick of the last redraw accepted by Affiche. Zero means none yet.
        /// </summary>
        private int iTempsAffiche;

        private int iTempsRestant;

        /// <summary>
        /// Milliseconds after the word appears before the hint rack starts tilting in Affiche.
        /// </summary>
        private int iTempsAide = 30000;

        /// <summary>
        /// Milliseconds after the word appears before the word is abandoned and a new one drawn.
        /// </summary>
        private int iTempsEchec = 60000;

        private int itickLast = 0;

        /// <summary>
        /// End request checked by both loops. The Pause key also toggles it, and during play that
        /// only stops Affiche from drawing.
        /// </summary>
        private bool bStop = false;

        /// <summary>
        /// Keeps the calibration entrance and the main play loop running. Close clears it.
        /// </summary>
        private bool bBoucle = true;

        /// <summary>
        /// Set after the reference centre is known. Only then does Affiche update time, score and
        /// the end-of-session check.
        /// </summary>
        private bool bCentreAcq = false;

        /// <summary>
        /// True while the pointer hovers a letter that is not yet picked up.
        /// </summary>
        private bool bSurLettre = false;

        /// <summary>
        /// True while a letter is carried. Touche is skipped, and TestOk looks for a drop on the
        /// gap.
        /// </summary>
        private bool bPorteLettre = false;

        private bool bDepart = false;

        private bool bDrawFPS = false;
        private bool bF9Enfonce = false;      // touches tenues au tour précédent
        private bool bPauseEnfonce = false;

        PointF PFposjocker = new PointF();

        /// <summary>
        /// Platform access, created in Jouer. It supplies the calibration average and each frame's
        /// centre point.
        /// </summary>
        private Gplaque.GestionPlateforme gp;

        private RMSound2D sbSonTouche;

        private RMSound2D sbSonOk;

        private RMSound2D sbSonPasOk;

        private RMSound2D sbSonEchec;

        private RMSound2D sbSonTicTac;

        /// <summary>
        /// Measures how long the pointer has stayed over one letter.
        /// </summary>
        Stopwatch Chrono = new Stopwatch();

        int ideltaT = 0;

        private RMText2D tx2dFps;

        private RMText2D tx2dAide;

        private RMText2D tx2dRegle0;

        private RMText2D tx2dRegle1;

        private RMText2D tx2dTemps;

        private RMText2D tx2dScore;

        private RMText2D tx2dAcquisition;

        private RMText2D tx2dEvaluation;

        PointF PFRdmVecteur = new PointF(1f, 1f);

        /// <summary>
        ///     Position du Poursuivant
        /// </summary>
        PointF PFPoursuivant = new PointF();

        PointF PFDepartPoursuivant = new PointF();

        float factor = 1f;

        /// <summary>
        /// Index into letens/alLettres of the last letter found under the pointer. It is set only
        /// on a hit, so it keeps its previous value otherwise.
        /// </summary>
        int lettretouch = -1;

        /// <summary>
        /// Length of one pointer step per frame in scene units. ChargeParams overrides it from the
        /// XML "Vitesse" attribute.
        /// </summary>
        float Speed = 0.1f;

        float FactEnv = 1f;

        /// <summary>
        /// Stores the render control and file paths. It seeds two generators from the tick count,
        /// with the second one offset by a constant so the two sequences differ.
        /// </summary>
        public Lettres(Control _ctrlRender, string _sFicParamXml, string _sD3Ddirectory)
        {
            this.ctrlRender = _ctrlRender;
            this.rdm = new RandomPlus(Environment.TickCount);
            this.rdm2 = new RandomPlus(Environment.TickCount + 666, true);
            this.sD3Ddirectory = _sD3Ddirectory;
            this.sFicParamXml = _sFicParamXml;
        }

        /// <summary>
        ///     Execute l'exercice avec les paramètres contenus dans ddj_Parametres.
        /// </summary>
        /// <param name="ddj_Parametres">Descripteur de l'exercice.</param>
        /// <returns>Le score.</returns>
        int IExercice.Jouer(DescripteurDeJeu ddj_Parametres)
        {
            // Récup le niveau de Diff.
            tdDifficulte = ddj_Parametres.gameLevel;

            // Must run before the dictionary is used, since it loads Mots along with the level
            // timings and speed.
            ChargeParams(tdDifficulte);

            // Fills the eight ring slots PlaceLet needs. Each call appends eight more points.
            pfAlloc();
            iScore = 0;

            // Géométrie électromédicale
            EnvNord = ddj_Parametres.fEnvNord;
            EnvSud = ddj_Parametres.fEnvSud;
            EnvEst = ddj_Parametres.fEnvEst;
            EnvOuest = ddj_Parametres.fEnvOuest;

            bCentreAcq = false;

            iDureeTotale = ddj_Parametres.iDuree;
            // Travail avec la plaque
            gp = new GestionPlateforme(ddj_Parametres.plaque, ddj_Parametres.sPlaqueParam);

            // Controle dans le sens clockwise
            gp.TurnAcquisition = ddj_Parametres.turn;

            // Récupèration des ressources D3D
            iD3DDeviceID = RM3DCore.InitRM3DCore(ctrlRender, RM3DEngine.Device.Reference);

            // Initialisation de la scène globale.
            Scene = new RMScene(iD3DDeviceID);

            // Initalisation des objets 3D, textures spérites, textes 2d, sons 2d.
            InitialiseEcran();
            InitialiseSon();

            NiveauInitialise(0);

            // Position initiale des objets.
            PositionInitialise();

            // Start Loop
            this.itickLast = Environment.TickCount;

            // Runs at most once: either calibration is abandoned and the loop breaks, or play ends
            // and bStop is set at the bottom.
            while (!bStop)
            {
                // Bringing the progress bar and splash to Z 4 shows them during calibration. Z -10
                // hides them again afterwards.
                Scene.GetObject("progbar").Position.Z = 4f;
                Scene.GetObject("splash").Position.Z = 4f;
                this.tx2dAcquisition.Text = Constantes.STRING_ACQUISITION_1;
                this.tx2dEvaluation.Text = Constantes.STRING_ACQUISITION_2;
                Scene.Render();

                // Averages platform readings while calling EvalCG to draw progress. EvalCG returns
                // false once bStop is set, which is why bStop is checked right after.
                PointF pf = gp.CentreMoyenDirect(
                    5000,
                    new DelegateCentreDirect(EvalCG));

                if (bStop)
                {
                    break;
                }

                fCentreDeReferenceX = pf.X;
                fCentreDeReferenceY = pf.Y;

                // Instruction texts are removed from the scene and disposed, so they are gone
                // during play.
                Scene.DelText2D("tx2dAide").Dispose();
                Scene.DelText2D("Regle1").Dispose();
                Scene.DelText2D("Regle2").Dispose();
                Scene.DelText2D("Acquisition").Dispose();
                Scene.DelText2D("Evaluation").Dispose();
                Scene.GetObject("progbar").Position.Z = -10f;
                Scene.GetObject("splash").Position.Z = -10f;

                // Order matters: NouveauMot picks the word, ComputeMot chooses the hidden letter
                // and its target position, and PlaceLet needs that letter for ring index 0.
                NouveauMot();
                ComputeMot();
                PlaceLet(6);

                // Mouvement d'entrée libellule
                int refTime = Environment.TickCount;
                OBPoursuivant.Position.X = 5f;
                OBPoursuivant.Position.Y = -5f;
                while (bBoucle && OBPoursuivant.Position.X > 0)
                {
                    ClavierEtat();
                    OBPoursuivant.Position.X =
                        5 - ((Environment.TickCount - refTime) / 1000f * (5f / 3f));
                    
                    OBPoursuivant.Position.Y =
                        -5 + ((Environment.TickCount - refTime) / 1000f * (5f / 3f));
                    
                    Scene.Render();
                }

                // The last frame can overshoot past 0, so the position is snapped to the exact
                // origin.
                OBPoursuivant.Position.Y = 0;
                OBPoursuivant.Position.X = 0;

                // On positionne le temps de départ de l'exercice.
                if (iTempsDepart == 0)
                {
                    iTempsDepart = Environment.TickCount;
                }

                bCentreAcq = true;

                int IndiceImage = 0;

                // Each pass restarts the ticking if needed, checks the failure timeout, moves the
                // pointer, and redraws.
                while (this.bBoucle)
                {
                    if (!banimlibellule)
                    {
                        SonJouerBoucle(sbSonTicTac);
                    }
                    // Word failure: after iTempsEchec ms without success (and outside the success
                    // pause), any carried letter is dropped, the plain pointer is restored and a
                    // new word is laid out.
                    if ((Environment.TickCount - iTempDebutMot > this.iTempsEchec) && !banimlibellule)
                    {
                        SonStop(sbSonTicTac);
                        SonJouer(sbSonEchec, false);
                        bPorteLettre = false;
                        OBPoursuivant.Position.Z = 5f;
                        OBPoursuivant2.Position.Z = -100f;
                        NouveauMot();
                        ComputeMot();
                        PlaceLet(6);
                    }

                    PousuivantPosition();
                    // The first movement step is discarded so play starts with the pointer at the
                    // origin whatever the first reading was.
                    if (IndiceImage == 0)
                    {
                        PFPoursuivant.X = 0;
                        PFPoursuivant.Y = 0;
                    }
                    PositionImageSuivante();
                    IndiceImage++;
                }
                bStop = true;
            }

            // Clean-up after play: the device is reset, every sound is stopped, and the cursor
            // hidden in InitialiseEcran is shown again before the score is returned.
            RM3DCore.D3DDeviceReset(ctrlRender, true, 0, 0);

            sbSonTouche.Stop();
            sbSonOk.Stop();
            sbSonPasOk.Stop();
            sbSonEchec.Stop();
            sbSonTicTac.Stop();

            Cursor.Show();

            return iScore;
        }

        private void PositionInitialise()
        {
            PFPoursuivant.X = 0;
            PFPoursuivant.Y = 0;
            bDepart = true;
        }
 
        private void NiveauInitialise(byte pbyNiveau)
        {
            byNiveau = pbyNiveau;
            PFDepartPoursuivant.X = 0;
            PFDepartPoursuivant.Y = 0;

            PositionInitialise();
        }

        /// <summary>
        /// Returns the attribute text when both the node and the attribute exist, and the default
        /// otherwise. An attribute present but empty is returned as an empty string.
        /// </summary>
        private string GetNodeDefault(XmlNode Node, string Attibute, string ValDefault)
        {
            if (Node == null)
            {
                return ValDefault;
            }

            if (Node.Attributes[Attibute] == null)
            {
                return ValDefault;
            }

            return Node.Attributes[Attibute].Value;
        }

        /// <summary>
        /// Reads the Level node whose ID matches the difficulty name. If there is none, every
        /// setting keeps its field initializer and Mots stays unloaded. Missing attributes fall
        /// back to the defaults written here; for example, a missing Vitesse gives Speed 0.01
        /// rather than the 0.1 initializer. Values are parsed with
        /// BioEnvironnement.CultureInfoNumeric, and text that does not parse throws.
        /// </summary>
        private void ChargeParams(GameLevel _tdDifficulte)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(this.sFicParamXml);

            XmlNode xmlnode = xmldoc.DocumentElement.SelectSingleNode("/Game/Level[@ID=\"" + _tdDifficulte.ToString() + "\"]");
            if (xmlnode != null)
            {
                Speed = float.Parse(GetNodeDefault(xmlnode, "Vitesse", "0.01"), BioEnvironnement.CultureInfoNumeric);
                tempstat = int.Parse(GetNodeDefault(xmlnode, "Tempstat", "5000"), BioEnvironnement.CultureInfoNumeric);
                iTempsAide = int.Parse(GetNodeDefault(xmlnode, "TempsAide", "30000"), BioEnvironnement.CultureInfoNumeric);
                iTempsEchec = int.Parse(GetNodeDefault(xmlnode, "TempsSuivant", "60000"), BioEnvironnement.CultureInfoNumeric);
                FactEnv = float.Parse(GetNodeDefault(xmlnode, "Env", "1"), BioEnvironnement.CultureInfoNumeric);
                fSensibilite = float.Parse(GetNodeDefault(xmlnode, "Sensibilite", "0.4"), BioEnvironnement.CultureInfoNumeric);

                StreamReader lsr = File.OpenText(Path.Combine(sD3Ddirectory, "Lettres\\brdico.txt"));

                string sDictionnaire = lsr.ReadToEnd();
                lsr.Close();
                // Each CRLF becomes one separator before the split, so every CRLF-terminated line
                // becomes one entry. A lone LF stays inside an entry.
                sDictionnaire = sDictionnaire.Replace("\r\n", "þ");
                this.Mots = sDictionnaire.Split('þ');
            }
        }

        /// <summary>
        /// Calcul du centre moyen synchronisé sur la plaque.
        /// </summary>
        /// <param name="i">Compteur</param>
        /// <param name="nb">Nb d'acquisitions.</param>
        /// <returns>Est-ce terminé</returns>
        private bool EvalCG(int i, int nb)
        {
            // key Events.
            ClavierEtat();

            if (this.bStop)
            {
                return false;
            }

            if (i>0)
            {
                RMObject rmoProgBar = Scene.GetObject("progbar");
                if (rmoProgBar!=null)
                {
                    rmoProgBar.Scaling.X = 0.089f * i / nb;
                    rmoProgBar.Position.Y = -0.005f;
                }
            }

            Scene.Render();

            return true;
        }

        /// <summary>
        /// Initialisations des objets 3D et textures sprites.
        /// </summary>
        private void InitialiseEcran()
        {
            // Control size is fixed to 800x600 to match the device reset below.
            this.ctrlRender.Top = 0;
            this.ctrlRender.Height = 600;
            this.ctrlRender.Left = 0;
            this.ctrlRender.Width = 800;

            Cursor.Hide();

            tx2dFps = new RMText2D(this.iD3DDeviceID, "Fps", "", 27, 81, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");

            this.tx2dAide = new RMText2D(iD3DDeviceID, "tx2dAide", "", 100, 113, Color.FromName("White"), 25, FontWeight.Normal, "Verdana");
            this.tx2dRegle0 = new RMText2D(iD3DDeviceID, "Regle1", "", 100, 165, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
            this.tx2dRegle1 = new RMText2D(iD3DDeviceID, "Regle2", "", 100, 200, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
            this.tx2dTemps = new RMText2D(iD3DDeviceID, "Temps", "", 27, 13, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            this.tx2dScore = new RMText2D(iD3DDeviceID, "Score", "", 27, 45, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            this.tx2dAcquisition = new RMText2D(iD3DDeviceID, "Acquisition", "", 110, 261, Color.FromName("SteelBlue"), 25, FontWeight.Black, "Verdana");
            this.tx2dEvaluation = new RMText2D(iD3DDeviceID, "Evaluation", "", 110, 286, Color.FromName("SteelBlue"), 25, FontWeight.Medium, "Verdana");

            // Chargement du logo
            Logo_chargement lch = new Logo_chargement(iD3DDeviceID, Path.Combine(sD3Ddirectory, "Chargement\\Config.xml"));
            RM3DCore.D3DDeviceReset(ctrlRender, false, 800, 600);

            Scene.Load(Path.Combine(sD3Ddirectory, "Lettres\\CfLettres.xml"), new ProgressionCallBack(lch.Chargement));
            lch.Dispose();

            Scene.AddText2D(this.tx2dFps);

            Scene.AddText2D(this.tx2dAide);
            Scene.AddText2D(this.tx2dRegle0);
            Scene.AddText2D(this.tx2dRegle1);
            Scene.AddText2D(this.tx2dTemps);
            Scene.AddText2D(this.tx2dScore);
            this.tx2dAide.Text = Constantes.STRING_AIDE;
            this.tx2dRegle0.Text = BioRescueLettres.Textes_Lettres.ResourceManager.GetString("MSG_Regle0", BioRescueLettres.Textes_Lettres.Culture);
            this.tx2dRegle1.Text = BioRescueLettres.Textes_Lettres.ResourceManager.GetString("MSG_Regle1", BioRescueLettres.Textes_Lettres.Culture);

            Scene.AddText2D(this.tx2dAcquisition);
            Scene.AddText2D(this.tx2dEvaluation);

            this.Scene.Render();

            if (bStop)
            {
                return;
            }

            // The scene file must define "Pointeur" as an animated object and "Pointeur2", or
            // these casts fail.
            OBPoursuivant = (RMAnime)Scene.GetObject("Pointeur");
            OBPoursuivant.AutoAnimation = true;
            OBPoursuivant2 = (RMObject)Scene.GetObject("Pointeur2");

            // A factor of 1 leaves the pointer scale unchanged. Any other value scales both
            // pointer models alike.
            OBPoursuivant.Scaling.X *= factor;
            OBPoursuivant.Scaling.Z *= factor;
            OBPoursuivant.Scaling.Y *= factor;

            OBPoursuivant2.Scaling.X *= factor;
            OBPoursuivant2.Scaling.Z *= factor;
            OBPoursuivant2.Scaling.Y *= factor;

            // On cache la progress bar.
            Scene.GetObject("progbar").Position.Z = -10f;
        }

        /// <summary>
        /// Initialisations des objets sons.
        /// </summary>
        private void InitialiseSon()
        {
            this.sbSonTouche = new RMSound2D("sbSonTouche", Path.Combine(sD3Ddirectory, "Lettres\\WOODCHOP.wav"));
            this.sbSonOk = new RMSound2D("sbSonOk", Path.Combine(sD3Ddirectory, "Lettres\\APPLAUS1.WAV"));
            this.sbSonPasOk = new RMSound2D("sbSonPasOk", Path.Combine(sD3Ddirectory, "Lettres\\DOOR1.wav"));
            this.sbSonEchec = new RMSound2D("sbSonEchec", Path.Combine(sD3Ddirectory, "Lettres\\SHUTDOWN.WAV"));
            this.sbSonTicTac = new RMSound2D("sbSonTicTac", Path.Combine(sD3Ddirectory, "Lettres\\METRONME.WAV"));
        }

        /// <summary>
        /// Eases PFPoursuivant toward Vecteur by the fraction elapsed/50 of the remaining gap. For
        /// example, after 20 ms it covers 40 % of the gap and after 50 ms it lands exactly on the
        /// target. It also averages the frame rate over 50 samples: fifty 20 ms frames sum to 2500,
        /// giving 50 fps.
        /// </summary>
        private void PoursuivantAvance(PointF Vecteur)
        {
            // Calcul du delta t
            int iNow = Environment.TickCount;
            this.ideltaT = iNow - iRefTempsMvt;

            // Calcul de la moyenne des fps
            if (this.ideltaT > 0)
            {
                fps += 1000f / this.ideltaT;
                fpsi++;
            }

            if (fpsi == 50)
            {
                fps = (float)Math.Floor(fps / 50f);
                this.gifps = (int)fps;

                FpsAffiche(fps.ToString() + "Fps");
                fpsi = 0;
                fps = 0f;
            }

            iRefTempsMvt = iNow;

            if (this.ideltaT > 0)
            {
                #region Mise à jour de la position
                PFPoursuivant.X = PFPoursuivant.X + ((float)this.ideltaT / 50 * (Vecteur.X - PFPoursuivant.X));
                PFPoursuivant.Y = PFPoursuivant.Y + ((float)this.ideltaT / 50 * (Vecteur.Y - PFPoursuivant.Y));
                #endregion
            }
        }

        /// <summary>
        /// Throttled redraw. It shows time and score, ends the session when time is up, positions
        /// both pointers and the letters, tilts the hint rack once the help delay has passed, and
        /// renders.
        /// </summary>
        private void Affiche()
        {
            if (bStop)
            {
                return;
            }

            if (this.iTempsAffiche == 0)
            {
                this.iTempsAffiche = Environment.TickCount;
            }
            else
            {
                if (Environment.TickCount - this.iTempsAffiche >= DUREE_AFFICHE)
                {
                    this.iTempsAffiche = Environment.TickCount;
                }
                else
                {
                    return;
                }
            }

            if (bCentreAcq)
            {
                // Any exception in the text or time update skips this redraw without ending the
                // session.
                try
                {
                    TempsAffiche();
                    ScoreAffiche();

                    if (bDepart)
                    {
                        DepartAffiche();
                    }

                    // Integer division truncates elapsed seconds. With iDureeTotale 60, the value
                    // is 0 at 60,999 ms and turns negative at 61,000 ms, which calls Quitte.
                    this.iTempsRestant = iDureeTotale - (Environment.TickCount - this.iTempsDepart) / 1000;
                    if (this.iTempsRestant < 0)
                    {
                        Quitte();
                        return;
                    }

                }
                catch { return; }
            }

            X_Anim();

            OBPoursuivant.Position.X = PFPoursuivant.X;
            OBPoursuivant.Position.Y = PFPoursuivant.Y;

            // The carrying pointer always shares the plain pointer's X/Y; only the Z values decide
            // which one is visible.
            OBPoursuivant2.Position.X = OBPoursuivant.Position.X;
            OBPoursuivant2.Position.Y = OBPoursuivant.Position.Y;

            AfficheLet();

            // Hint: after iTempsAide ms the rack and the hint letters H1 to H9 tilt 0.1 per
            // redraw. Starting from ComputeMot's 0.5, they stop after about ten redraws, near
            // -0.5.
            if ((!banimlibellule) && (Environment.TickCount - iTempDebutMot > this.iTempsAide))
            {
                if (Scene.GetObject("chevalet").Rotation.X > -0.5)
                {
                    Scene.GetObject("chevalet").Rotation.X -= 0.1f;
                    Scene.GetObject("H1").Rotation.X -= 0.1f;
                    Scene.GetObject("H2").Rotation.X -= 0.1f;
                    Scene.GetObject("H3").Rotation.X -= 0.1f;
                    Scene.GetObject("H4").Rotation.X -= 0.1f;
                    Scene.GetObject("H5").Rotation.X -= 0.1f;
                    Scene.GetObject("H6").Rotation.X -= 0.1f;
                    Scene.GetObject("H7").Rotation.X -= 0.1f;
                    Scene.GetObject("H8").Rotation.X -= 0.1f;
                    Scene.GetObject("H9").Rotation.X -= 0.1f;
                }
            }

            // A failed render ends the session.
            if (!Scene.Render())
            {
                Quitte();
            }
        }

        // CALCUL DE LA POSITION DU POURSUIVANT A L'ECRAN
        private void PousuivantPosition()
        {
            // Calcul du delta t
            int iNow = Environment.TickCount;
            int deltat = iNow - iRefTempsMvt2;
            iRefTempsMvt2 = iNow;

            PointF pos = new PointF();
            PointF coord = new PointF();
            PointF coord2 = new PointF();
            PointF depl = new PointF();

            pos = gp.TrameAcquerir().ptCentre;
            coord.X = pos.X - this.fCentreDeReferenceX;
            coord.Y = -(pos.Y - this.fCentreDeReferenceY);

            float fDistance;

            // Each side uses its own limit: a shift equal to EnvEst maps to 3.5 units, so with
            // EnvEst = 2 a shift of 1 gives 1.75.
            if (coord.X > 0)
            {
                coord.X = 3.5f * coord.X / EnvEst;
            }
            else
            {
                coord.X = 3.5f * coord.X / EnvOuest;
            }

            if (coord.Y > 0)
            {
                // partie nord.
                coord.Y = 2.5f * coord.Y / EnvNord;
            }
            else
            {
                coord.Y = 2.5f * coord.Y / EnvSud;
            }

            coord2.X = coord.X - this.PFPoursuivant.X;
            coord2.Y = coord.Y - this.PFPoursuivant.Y;

            // A held arrow pushes the step direction to at least 21 units that way, which
            // outweighs the platform offset after normalising. Two arrows held together give a
            // diagonal.
            if (KeybMask[1])
            {
                coord2.X = Math.Min(coord2.X, -21);
            }
            if (KeybMask[0])
            {
                coord2.X = Math.Max(coord2.X, 21);
            }

            if (KeybMask[2])
            {
                coord2.Y = Math.Max(coord2.Y, 21);
            }

            if (KeybMask[3])
            {
                coord2.Y = Math.Min(coord2.Y, -21);
            }
            // A step of length Speed is taken toward the target, or the pointer jumps onto it when
            // it is closer than Speed. For example, with Speed 0.1 and the target 1 unit away, the
            // step moves 0.1 along the line.
            fDistance = (float)Math.Sqrt(coord2.X * coord2.X + coord2.Y * coord2.Y);
            if (fDistance > 0)
            {
                coord2.X = Speed * ((coord2.X) / fDistance);
                coord2.Y = Speed * ((coord2.Y) / fDistance);
            }
            else
            {
                coord2.X = 0;
                coord2.Y = 0;
            }

            if (fDistance > Speed)
            {
                depl.X = PFPoursuivant.X + coord2.X;
                depl.Y = PFPoursuivant.Y + coord2.Y;

            }
            else
            {
                depl.X = coord.X;
                depl.Y = coord.Y;
            }

            // Keeps the step target inside the ±5 square used by the scene.
            if (depl.Y < -5f)
            {
                depl.Y = -5f;
            }

            if (depl.Y > 5f)
            {
                depl.Y = 5f;
            }

            if (depl.X < -5f)
            {
                depl.X = -5f;
            }

            if (depl.X > 5f)
            {
                depl.X = 5f;
            }

            PoursuivantAvance(depl);


            Touche();
            TestOk();
        }
        
        /// <summary>
        /// Uses iDuree as a timer: the first call starts it, and a call at least DUREE_INTER_NIVEAU
        /// ms later advances byNiveau (wrapping at NB_NIVEAU) and reinitialises the level.
        /// </summary>
        private void InterNiveauAffiche()
        {
            if (iDuree == 0)
            {
                iDuree = Environment.TickCount;
            }
            else
            {
                if (Environment.TickCount - iDuree >= DUREE_INTER_NIVEAU)
                {
                    byNiveau++;

                    if (byNiveau == NB_NIVEAU)
                    {
                        byNiveau = 0;
                    }

                    NiveauInitialise(byNiveau);
                    iDuree = 0;
                }
            }
        }

        /// <summary>
        /// Shows the average only while F9 has toggled bDrawFPS on, and clears the text otherwise.
        /// </summary>
        private void FpsAffiche(string sFps)
        {
            if (bDrawFPS)
            {
                this.tx2dFps.Text = sFps;
            }
            else
            {
                this.tx2dFps.Text = "";
            }
        }

        private void TempsAffiche()
        {
            // Uses the same truncated-seconds formula as the end check in Affiche.
            this.tx2dTemps.Text = "" + (iDureeTotale - (Environment.TickCount - iTempsDepart) / 1000)+ "s";
        }

        private void ScoreAffiche()
        {
            this.tx2dScore.Text = iScore.ToString();
        }

        /// <summary>
        /// Keeps bDepart set for DUREE_DEPART ms after the first call, then clears it and frees the
        /// shared iDuree timer.
        /// </summary>
        private void DepartAffiche()
        {
            if (iDuree == 0)
            {
                iDuree = Environment.TickCount;
            }
            else
            {
                if (Environment.TickCount - iDuree >= DUREE_DEPART)
                {
                    bDepart = false;
                    iDuree = 0;
                }
            }
        }

        /// <summary>
        /// Always places eight letters, whatever count is passed. It hides all 26 letter objects,
        /// then fills the ring clockwise in list order from a random start slot. The hidden letter
        /// goes first with flower flow8, then seven distinct other letters follow with flow1 to
        /// flow7. For example, start slot 6 puts the hidden letter on slot 6 and the others on
        /// slots 7, 0, 1 ... 5.
        /// </summary>
        private void PlaceLet(int nbLettres)
        {
            nbLettres = 8;
            
            PointF pos;
            
            int iPlace = rdm2.Next(0, 7);
            this.girandom = iPlace;

            this.alLettres.Clear();
            this.letens.Clear();

            this.letens.Clear();
            for (int i = 1; i < 27; i++)
            {
                Scene.GetObject("L" + i).Position.Z = -5f;
            }

            pos = listepoints[iPlace % nbLettres];
            iPlace++;
            alLettres.Add(pos);
            // 'A' gives 1, matching the object names L1 to L26.
            int let = this.cjocker - 64;
            this.letens.Add(let);
            Scene.GetObject("L" + let).Position.Z = 5.25f;
            Scene.GetObject("L" + let).Position.Y = pos.Y;
            Scene.GetObject("L" + let).Position.X = pos.X;

            Scene.GetObject("flow8").Position.Y = pos.Y;
            Scene.GetObject("flow8").Position.X = pos.X;
            Scene.GetObject("flow8").Position.Z = 5f;

            for (int ijl = 1; ijl < nbLettres; ijl++)
            {
                do
                {
                    // Picks letters 1 to 26; with 26 choices and at most 8 taken, the loop always
                    // ends.
                    let = rdm.Next(25) + 1;
                }
                while (this.letens.Contains(let));

                this.letens.Add(let);

                pos = listepoints[iPlace % nbLettres];
                iPlace++;
                alLettres.Add(pos);

                Scene.GetObject("L" + let).Position.Z = 5.25f;
                Scene.GetObject("L" + let).Position.Y = pos.Y;
                Scene.GetObject("L" + let).Position.X = pos.X;

                Scene.GetObject("flow" + ijl).Position.Y = pos.Y;
                Scene.GetObject("flow" + ijl).Position.X = pos.X;
                Scene.GetObject("flow" + ijl).Position.Z = 5f;
            }
        }

        /// <summary>
        /// Three states per letter. The hovered letter spins, with its flower, and sinks from 5.25
        /// toward 5. The carried letter follows the pointer at Z 5 and swaps which pointer is
        /// shown. Every other letter is reset to its ring slot.
        /// </summary>
        private void AfficheLet()
        {
            for (int i = 0; i < this.letens.Count; i++)
            {
                int let = this.letens[i];

                PointF pos = alLettres[i];

                // Maps list index to the flower PlaceLet used: i = 0 gives flow8, and i = 3 gives
                // flow3.
                int flowId = ((i - 1 + 8) % 8) + 1;

                if (flowId == 0)
                {
                    flowId = 8;
                }

                if (bSurLettre && i == this.lettretouch)
                {
                    Scene.GetObject("L" + let).Rotation.Z += 0.1f;

                    if (Scene.GetObject("L" + let).Position.Z > 5f)
                    {
                        Scene.GetObject("L" + let).Position.Z -= 0.005f;
                    }
                    Scene.GetObject("flow" + flowId).Rotation.Z += 0.1f;
                }
                else
                {
                    if (bPorteLettre && i == this.lettretouch)
                    {
                        Scene.GetObject("L" + let).Rotation.Z = 0;
                        Scene.GetObject("flow" + flowId).Rotation.Z = 0;

                        Scene.GetObject("L" + let).Position
                                = new Microsoft.DirectX.Vector3(
                                                        PFPoursuivant.X,
                                                        PFPoursuivant.Y,
                                                        5);
                        OBPoursuivant2.Position.Z = 5f;
                        OBPoursuivant.Position.Z = -100f;

                    }
                    else
                    {
                        Scene.GetObject("L" + let).Rotation.Z = 0;
                        Scene.GetObject("L" + let).Position.Z = 5.25f;
                        Scene.GetObject("L" + let).Position.Y = pos.Y;
                        Scene.GetObject("L" + let).Position.X = pos.X;
                        Scene.GetObject("flow" + flowId).Rotation.Z = 0;
                    }
                }
            }
        }

        private void PositionImageSuivante()
        {
            // Calcul du delta t
            int iNow = Environment.TickCount;

            int ideltaT = iNow - this.itickLast;

            // Key Events
            ClavierEtat();

            this.itickLast = iNow;

            Affiche();
        }

        /// <summary>
        /// Hover and pick-up state machine, run every frame except during the success pause or
        /// while carrying. The first frame over a letter starts Chrono. Leaving the letter resets
        /// it. Staying tempstat ms (5000 by default) picks the letter up, plays the touch sound and
        /// returns true.
        /// </summary>
        private bool Touche()
        {
            if (banimlibellule)
            {
                return false;
            }

            if (bPorteLettre)
                return false;


            if (!bSurLettre)
            {
                // test de touche d'une lettre parmis les 8
                if (ToucheUneLettre())
                {
                    bPorteLettre = false;

                    // Touche pour la première fois chrono !
                    Chrono.Reset();
                    Chrono.Start();

                    bSurLettre = true;
                    return false;		// premier frame on ne la déplace pas encore
                }
            }
            else
            {
                // test de toutes les lettres.
                if (!ToucheUneLettre())
                {
                    bSurLettre = false;
                    // On s'est chargé d'en libérer une !
                    Chrono.Reset();
                    Chrono.Stop();

                    OBPoursuivant.Position.Z = 5f;
                    OBPoursuivant2.Position.Z = -100f;
                }
                else
                {
                    // test de la durée de pression
                    if (Chrono.ElapsedMilliseconds >= this.tempstat)
                    {
                        Chrono.Reset();
                        Chrono.Stop();
                        this.bSurLettre = false;
                        this.bPorteLettre = true;

                        SonJouer(sbSonTouche, true);

                        OBPoursuivant2.Position.Z = 5f;
                        OBPoursuivant.Position.Z = -10f;

                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only while carrying: if the pointer is inside the gap's hit square, the letter is
        /// dropped. Index 0 is the hidden letter, so dropping it reveals the word slot, adds one
        /// point and starts the success pause. Any other letter plays the wrong-answer sound and is
        /// released, and AfficheLet then returns it to its slot.
        /// </summary>
        private bool TestOk()
        {
            if (!bPorteLettre)
                return false;


            if (
                   Math.Abs(this.PFposjocker.X - OBPoursuivant.Position.X) < fSensibilite
                &&
                   Math.Abs(this.PFposjocker.Y - OBPoursuivant.Position.Y) < fSensibilite
               )
            {
                int let = this.letens[0];
                int let2 = this.cjocker - 64;

                if (this.lettretouch == 0)
                {
                    Scene.GetObject("A" + (this.ijocker + 1)).SwapTexture(this.cjocker + ".bmp");
                    Scene.GetObject("A" + (this.ijocker + 1)).Position.Z = 5.25f;

                    iScore++;
                    bPorteLettre = false;
                    SonJouer(sbSonOk, true);

                    banimlibellule = true;

                    OBPoursuivant.Position.Z = 5f;
                    OBPoursuivant2.Position.Z = -100f;
                }
                else
                {
                    SonJouer(sbSonPasOk, true);
                    bPorteLettre = false;

                    OBPoursuivant.Position.Z = 5f;
                    OBPoursuivant2.Position.Z = -100f;
                }

                return true;
            }
            return false;
        }

        // retourne vrai si touche une lettre
        private bool ToucheUneLettre()
        {
            for (int i = 0; i < alLettres.Count; i++)
            {
                if (ToucheLettre(i))
                {
                    this.lettretouch = i;
                    return true;
                }
            }
            return false;	// false si non touché 
        }

        /// <summary>
        /// Runs the success pause. Each redraw adds 0.1 / gifps, so the pause lasts 5 × gifps
        /// redraws; at 50 fps that is 250 redraws. The next word is then laid out.
        /// </summary>
        private void X_Anim()
        {
            if (banimlibellule)
            {
                SonStop(sbSonTicTac);
                this.xanimlibellule += 0.1f / this.gifps;
                if (this.xanimlibellule > 0)
                {
                    banimlibellule = false;
                    this.xanimlibellule = -0.5f;

                    NouveauMot();
                    ComputeMot();
                    PlaceLet(6);
                }
            }
        }

        /// <summary>
        /// Ends both the entrance glide and the play loop, and makes Affiche stop drawing.
        /// </summary>
        private void Quitte()
        {
            bStop = true;
            Close();
        }
        private void NouveauMot()
        {
            int i;
            // Next(n - 1) can return the last entry of Mots, so the file ends without a line
            // break.
            i = rdm.Next(this.Mots.Length - 1);
            this.ActMot = this.Mots[i];
        }

        /// <summary>
        /// Lays the word out centred at Y 0 with 0.7 units between letters. For 7 letters the first
        /// slot is at -2.45 and the last at 1.75. The hidden slot is sunk to Z -50, and its X/Y
        /// become the drop target. The hint row shows every letter, with the hidden one drawn from
        /// its "v" texture. Scene objects exist for slots 1 to 9 only.
        /// </summary>
        private void ComputeMot()
        {
            int i;
            int iRDMMot = 0;

            // Any letter of the word can be the gap, the last one included.
            ijocker = rdm.Next(this.ActMot.Length - 1);
            this.cjocker = this.ActMot[this.ijocker];

            float pos = -this.ActMot.Length * 0.7f / 2f;


            for (i = 0; i < this.ActMot.Length; i++)
            {
                iRDMMot = i + 1;
                Scene.GetObject("A" + iRDMMot).Position.Z = 5.25f;
                Scene.GetObject("A" + iRDMMot).Position.X = pos + i * 0.7f;
                Scene.GetObject("A" + iRDMMot).Position.Y = 0;

                Scene.GetObject("flf" + iRDMMot).Position.X = pos + i * 0.7f;
                Scene.GetObject("flf" + iRDMMot).Position.Y = 0;
                Scene.GetObject("flf" + iRDMMot).Position.Z = 5;

                if (i != ijocker)
                {
                    Scene.GetObject("A" + iRDMMot).SwapTexture(this.ActMot[i] + ".bmp");

                    Scene.GetObject("H" + iRDMMot).SwapTexture(this.ActMot[i] + ".bmp");
                    Scene.GetObject("H" + iRDMMot).Position.Z = 3;
                    Scene.GetObject("H" + iRDMMot).Rotation.X = 0.5f;
                }
                else
                {
                    Scene.GetObject("A" + iRDMMot).SwapTexture("_.bmp");
                    Scene.GetObject("A" + iRDMMot).Position.Z = -50f;
                    this.PFposjocker.X = Scene.GetObject("A" + iRDMMot).Position.X;
                    this.PFposjocker.Y = Scene.GetObject("A" + iRDMMot).Position.Y;

                    Scene.GetObject("H" + iRDMMot).SwapTexture(this.ActMot[i] + "v.bmp");
                    Scene.GetObject("H" + iRDMMot).Position.Z = 3;
                    Scene.GetObject("H" + iRDMMot).Rotation.X = 0.5f;
                }
            }

            // Hides every slot past the word's length, up to slot 9.
            for (i = iRDMMot + 1; i <= 9; i++)
            {
                Scene.GetObject("A" + i).Position.Z = -50f;
                Scene.GetObject("flf" + i).Position.Z = -50f;
                Scene.GetObject("H" + i).Position.Z = -50f;
            }

            Scene.GetObject("chevalet").Rotation.X = 0.5f;
            iTempDebutMot = Environment.TickCount;
        }

        /// <summary>
        /// Eight ring slots with horizontal radius 3.5 and vertical radius 2.5. The diagonals at
        /// about 0.707 of each radius give 2.47 and 1.75. Order: left, right, upper-left, top,
        /// upper-right, lower-left, bottom, lower-right.
        /// </summary>
        private void pfAlloc()
        {
            PointF pf = new PointF();
            pf.Y = 0;
            pf.X = -3.5f;
            listepoints.Add(pf);

            pf.Y = 0;
            pf.X = 3.5f;
            listepoints.Add(pf);

            pf.Y = 1.75f;
            pf.X = -2.47f;
            listepoints.Add(pf);

            pf.Y = 2.5f;
            pf.X = 0;
            listepoints.Add(pf);

            pf.Y = 1.75f;
            pf.X = 2.47f;
            listepoints.Add(pf);

            pf.Y = -1.75f;
            pf.X = -2.47f;
            listepoints.Add(pf);

            pf.Y = -2.5f;
            pf.X = 0;
            listepoints.Add(pf);

            pf.Y = -1.75f;
            pf.X = 2.47f;
            listepoints.Add(pf);
        }

        /// <summary>
        /// Square hit test: the pointer must be less than fSensibilite from the slot on both axes.
        /// </summary>
        private bool ToucheLettre(int i)
        {
            PointF pos = alLettres[i];

            if (
                    Math.Abs(pos.X - OBPoursuivant.Position.X) < fSensibilite
                    && Math.Abs(pos.Y - OBPoursuivant.Position.Y) < fSensibilite
                )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clears only the loop flag; Quitte also sets bStop.
        /// </summary>
        private void Close()
        {
            bBoucle = false;
        }

        /// <summary>
        /// Polls DirectInput once. If reading the keyboard state fails, it tries to reacquire the
        /// keyboard and skips this poll. Escape quits. F9 and Pause act only on the poll where the
        /// key goes down: F9 toggles the frame-rate text, and Pause toggles bStop, which ends
        /// calibration or, during play, freezes the display until pressed again. The arrow mask is
        /// rebuilt from scratch each poll.
        /// </summary>
        private void ClavierEtat()
        {
            KeyboardState keys = null;

            if (RM3DCore.KeyboardDevice == null)
                return;

            try
            {
                keys = RM3DCore.KeyboardDevice.GetCurrentKeyboardState();
            }
            catch (DirectXException)
            {
                try
                {
                    RM3DCore.KeyboardDevice.Acquire();
                }
                catch { }
                return;
            }

            if (keys[Key.Escape])
            {
                Quitte();
            }

            // Toggles on the poll where the key goes down.
            if (keys[Key.F9] && !bF9Enfonce)
            {
                this.bDrawFPS = !this.bDrawFPS;
            }
            bF9Enfonce = keys[Key.F9];

            KeybMask[0] = false;
            KeybMask[1] = false;
            KeybMask[2] = false;
            KeybMask[3] = false;


            if (keys[Key.RightArrow]) KeybMask[0] = true;
            if (keys[Key.LeftArrow]) KeybMask[1] = true;
            if (keys[Key.UpArrow]) KeybMask[2] = true;
            if (keys[Key.DownArrow]) KeybMask[3] = true;

            if (keys[Key.Pause] && !bPauseEnfonce)
            {
                bStop = !bStop;
            }
            bPauseEnfonce = keys[Key.Pause];
        }

        /// <summary>
        /// Restarts the sound from its start unless it is already playing; bForce restarts it even
        /// then. Errors are swallowed so a sound problem never stops the game.
        /// </summary>
        private void SonJouer(RMSound2D psbSon, bool bForce)
        {
            try
            {
                if (!psbSon.SecondaryBuffer.Status.Playing
                     || bForce)
                {
                    psbSon.Stop();
                    psbSon.SecondaryBuffer.SetCurrentPosition(0);
                    psbSon.Play(BufferPlayFlags.Default);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Same start rule as SonJouer, then busy-waits until the buffer stops playing.
        /// </summary>
        private void SonJouerAttendre(RMSound2D psbSon, bool bForce)
        {
            try
            {
                if (!psbSon.SecondaryBuffer.Status.Playing
                     || bForce)
                {
                    psbSon.Stop();
                    psbSon.SecondaryBuffer.SetCurrentPosition(0);
                    psbSon.Play(BufferPlayFlags.Default);
                }

                while (psbSon.SecondaryBuffer.Status.Playing);
            }
            catch
            { }
        }

        /// <summary>
        /// Starts looped playback only when the sound is not already playing, so calling it every
        /// loop pass keeps one loop going and restarts it after SonStop.
        /// </summary>
        private void SonJouerBoucle(RMSound2D psbSon)
        {
            try
            {
                if (!psbSon.SecondaryBuffer.Status.Playing)
                {
                    psbSon.Stop();
                    psbSon.SecondaryBuffer.SetCurrentPosition(0);
                    psbSon.Play(BufferPlayFlags.Looping);
                }
            }
            catch
            { }
        }

        private void SonStop(RMSound2D psbSon)
        {
            try
            {
                if (psbSon.SecondaryBuffer.Status.Playing)
                {
                    psbSon.Stop();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Needs Jouer to have run, since gp and Scene are used without null checks. It calls
        /// gp.Th_Fin, then disposes the sounds, the scene and the engine, in that order.
        /// </summary>
        void IDisposable.Dispose()
        {
            gp.Th_Fin();

            // sons
            if (this.sbSonTouche != null)
                this.sbSonTouche.Dispose();

            if (this.sbSonOk != null)
                this.sbSonOk.Dispose();

            if (this.sbSonPasOk != null)
                this.sbSonPasOk.Dispose();

            if (this.sbSonEchec != null)
                this.sbSonEchec.Dispose();

            if (this.sbSonTicTac != null)
                this.sbSonTicTac.Dispose();

            // scene
            Scene.Dispose();

            // device
            RM3DCore.Clean();
        }
    }
}
