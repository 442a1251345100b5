/*
 * Runs a game in which the player steers a fish on screen by moving the centre point reported by a
 * GestionPlateforme, and must keep the fish inside a bubble placed in one of eight compass
 * directions. Jouer loads level settings from XML, builds the Direct3D scene and sound, and
 * calibrates a reference centre on the platform. It then loops until the time limit or Escape:
 * each pass reads a platform frame in PoissonPosition, moves the fish at most once every
 * TempsTrame milliseconds in PoissonAvance, and redraws through PositionImageSuivante. Holding the
 * fish in the bubble for iTempsStab milliseconds scores a point and moves the bubble, and Jouer
 * returns the final score. Keyboard polling writes shared flags (KeybMask, bStop, bDrawFPS) that
 * the movement and display steps read, and the two derived classes only choose the mode and
 * whether the simplified scene is used.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectSound;
using Microsoft.DirectX.DirectInput;
using RM3D;
using RM3DEngine;
using BioRescue.Jeux.BioRescueBubble3D;
using BioRescue.Structure;
using RMTools;
using Gplaque;
using Bio.Environnement;
using Bio.Enumeration;
namespace BioRescue.Jeux
{
    public class Bubble3Dgenerique : IDisposable
    {
        #region "DCI Constantes"
        private const int DUREE_INTER_NIVEAU = 1500;
        private const int DUREE_DEPART = 2000;
        private const int DUREE_AFFICHE = 20;
        private const int NB_NIVEAU = 1;
        #endregion

        #region "DCI Variables bulle et description de plateau"
        private string sD3Ddirectory;
        private string sFicParamXml;
        /// <summary>
        /// Seeded from the tick count in the constructor and used for every bubble draw in
        /// PositionInitialise and PoissonAvance.
        /// </summary>
        private RandomPlus rdm;
        private RandomPlus rdm2;
        private Control ctrlRender;
        private RMScene Scene;
        private int iD3DDeviceID;
        private GestionPlateforme gp;
        /// <summary>
        /// Platform coordinates that map to the screen origin; they start at half the plate width
        /// and are replaced by the calibrated centre in Jouer.
        /// </summary>
        private float fCentreDeReferenceX;
        private float fCentreDeReferenceY;
        private bool bDepart;
        private int iDureeTotale;
        private int iTempsDepart;
        /// <summary>
        /// Arrow-key flags filled by ClavierEtat: index 0 Right, 1 Left, 2 Up, 3 Down;
        /// PoissonPosition reads them to force a move.
        /// </summary>
        private bool[] KeybMask = new bool[4];
        /// <summary>
        /// Set by Escape (through Quitte) or toggled by Pause; while it is true, Affiche draws
        /// nothing and EvalCG returns false.
        /// </summary>
        private bool bStop = false;
        /// <summary>
        /// Cleared only by Close, which ends the main loop in Jouer.
        /// </summary>
        private bool bBoucle = true;
        /// <summary>
        /// Raised once the fish has stayed in the bubble long enough, consumed in the same
        /// PoissonAvance pass.
        /// </summary>
        private bool bBulleSuivante = false;
        private bool bDrawFPS = false;
        /// <summary>
        /// Previous key states let F9 and Pause toggle once per press instead of on every frame
        /// they are held.
        /// </summary>
        private bool bF9Enfonce = false;      // touches tenues au tour précédent
        private bool bPauseEnfonce = false;
        private bool bSimplification = false;
        /// <summary>
        /// Bubbles reached; each completed hold adds one and Jouer returns the total.
        /// </summary>
        private int iScore = 0;
        /// <summary>
        /// fpsi counts samples and fps sums instantaneous rates until 50 samples are averaged in
        /// PoissonAvance.
        /// </summary>
        private int fpsi = 0;
        private float fps = 0; 
        /// <summary>
        /// Tick of the last accepted fish move, used to throttle moves to one per ivitesse
        /// milliseconds.
        /// </summary>
        private int iRefTempsMvt = 0;
        private int iRefTempsMvtFPS = 0;
        private int ideltaT = 0;
        private byte byNiveau = 0;
        private GameLevel tdDifficulte;
        private int iMode = 0;
        /// <summary>
        /// Reach in each of the eight directions; these 2.0 defaults are overwritten by the game
        /// descriptor in Jouer before the bubble table is built.
        /// </summary>
        private float fEnvNord =  2.0f;
        private float fEnvSud = 2.0f;
        private float fEnvEst = 2.0f;
        private float fEnvOuest = 2.0f;
        private float fEnvNordEst = 2.0f;
        private float fEnvSudOuest = 2.0f;
        private float fEnvSudEst = 2.0f;
        private float fEnvNordOuest = 2.0f;
        /// <summary>
        /// Index into TPFBulle of the current target, 0 South then clockwise through SE, E, NE, N,
        /// NW, W to 7 SW.
        /// </summary>
        int iIndexBulle = 0;
        /// <summary>
        /// Milliseconds the fish must stay continuously inside the bubble to score.
        /// </summary>
        int iTempsStab = 5000;
        PointF PFBulle;
        RMObject OBBulle;
        RMAnime OBPoisson, OBchtitbul;
        float fRayonBulle = 1.0f;
        Stopwatch ChronoBulle = new Stopwatch();
        RMSound2D rms2dFond;
        /// <summary>
        /// Minimum milliseconds between fish moves, read from the level's TempsTrame attribute
        /// (default 200).
        /// </summary>
        int ivitesse = 200;
        RMText2D tx2dFps; // 2D stuff
        RMText2D tx2dAide;
        RMText2D tx2dRegle0;
        RMText2D tx2dRegle1;
        RMText2D tx2dTemps;
        RMText2D tx2dScore;
        RMText2D tx2dAcquisition;
        RMText2D tx2dEvaluation;
        /// <summary>
        /// Candidate bubble centres in scene units, one per compass direction, built in
        /// PositionInitialise.
        /// </summary>
        PointF[] TPFBulle = new PointF[8];
        PointF PFPoisson = new PointF(0.0f, 0.0f);
        PointF PFDepartPoisson = new PointF(0.0f, 0.0f);
        /// <summary>
        /// Counts bubble placements; whenever it is a multiple of 5 the directional modes place the
        /// bubble on the opposite side.
        /// </summary>
        private int iCompteurZone = 0;

        #endregion
        #region Bubble3Dgenerique, Jouer,...

        /// <summary>
        /// Only stores the render control, file paths and random generators; the device, scene and
        /// platform are created later in Jouer.
        /// </summary>
        internal Bubble3Dgenerique(Control _ctrlRender, string _sFicParamXml, string _sD3Ddirectory)
        {
            this.ctrlRender = _ctrlRender;
            this.rdm = new RandomPlus(Environment.TickCount);
            this.rdm2 = new RandomPlus(Environment.TickCount + 666);
            this.sD3Ddirectory = _sD3Ddirectory;
            this.sFicParamXml = _sFicParamXml;
        }

        /// <summary>
        /// Lance le jeu et joue le son associé
        /// </summary>
        /// <returns>int score</returns>
        public int Jouer(DescripteurDeJeu ddj_Parametres, int pimode, bool bSimple)
        {
            // Duration is in seconds, as the main loop compares it with elapsed milliseconds
            // divided by 1000.
            this.iDureeTotale = ddj_Parametres.iDuree;
            this.tdDifficulte = ddj_Parametres.gameLevel;
            this.iMode = pimode;
            this.bSimplification = bSimple;
            // Must run after tdDifficulte is set, because the XML level lookup uses it.
            ChargeParams();
            // The reach values must be copied before NiveauInitialise, which builds the bubble
            // table from them.
            this.fEnvNord = ddj_Parametres.fEnvNord;
            this.fEnvSud = ddj_Parametres.fEnvSud;
            this.fEnvEst = ddj_Parametres.fEnvEst;
            this.fEnvOuest = ddj_Parametres.fEnvOuest;
            this.fEnvNordEst = ddj_Parametres.fEnvNordEst;
            this.fEnvSudOuest = ddj_Parametres.fEnvSudOuest;
            this.fEnvSudEst = ddj_Parametres.fEnvSudEst;
            this.fEnvNordOuest = ddj_Parametres.fEnvNordOuest;
            this.gp = new GestionPlateforme(ddj_Parametres.plaque, ddj_Parametres.sPlaqueParam);
            this.gp.TurnAcquisition = ddj_Parametres.turn;
            // Both axes use PlaqueLargeur here; the calibration below replaces these values unless
            // play was stopped during loading.
            this.fCentreDeReferenceX = this.gp.PlaqueLargeur / 2;
            this.fCentreDeReferenceY = this.gp.PlaqueLargeur / 2;
            this.iD3DDeviceID = RM3DCore.InitRM3DCore(ctrlRender, RM3DEngine.Device.Hardware);
            Scene = new RMScene(iD3DDeviceID);
            InitialiseEcran();
            InitialiseSon();
            // Resets the fish start to the origin and places a first bubble; the following
            // PositionInitialise call draws the bubble again, so the zone counter is 2 when play
            // starts.
            NiveauInitialise(0);
            PositionInitialise();
            {
                // Skipped if Escape or Pause was hit during scene loading, in which case the
                // uncalibrated centre is kept.
                if (!bStop)
                {
                    // Barre de progression!
                    // L'objet progbar permettra d'avoir une idee de l'etat du chargement des donnees de la pfpm (ouverture des calques).
                    Scene.GetObject("progbar").Position.Z = 4;
                    Scene.GetObject("splash").Position.Z = 4;
                    tx2dAcquisition.Text = Constantes.STRING_ACQUISITION_1;
                    tx2dEvaluation.Text = Constantes.STRING_ACQUISITION_2;
                    Scene.Render();
                    // Averages the platform centre with 5000 as the first argument, and EvalCG is
                    // called back to move the progress bar, poll keys and render.
                    PointF pt = this.gp.CentreMoyenDirect(5000, this.EvalCG);
                    this.fCentreDeReferenceX = pt.X;
                    this.fCentreDeReferenceY = pt.Y;
                    // The removed names must match those given to the RMText2D objects in
                    // InitialiseEcran.
                    Scene.DelText2D("tx2dAide").Dispose();
                    Scene.DelText2D("Regle1").Dispose();
                    Scene.DelText2D("Regle2").Dispose();
                    Scene.DelText2D("Acquisition").Dispose();
                    Scene.DelText2D("Evaluation").Dispose();
                    // Once calibration is done, the splash and progress bar are moved aside along
                    // Y.
                    Scene.GetObject("progbar").Position.Y = -20;
                    Scene.GetObject("splash").Position.Y = -20;
                }
                if (!bSimplification) 
                    rms2dFond.Play(BufferPlayFlags.Looping);
                iTempsDepart = Environment.TickCount;
                // Integer division means play runs until the whole-second elapsed count reaches
                // the duration; for iDureeTotale 60 the loop ends once 60000 ms have passed.
                while (bBoucle && ((Environment.TickCount - iTempsDepart) / 1000) < iDureeTotale)
                {
                    PoissonPosition();
                    PositionImageSuivante();
                    Scene.Render();
                }
                // Also called when the time runs out, so the device reset in Close happens on
                // every exit path.
                Quitte();
                if (!bSimplification) rms2dFond.Stop();
                Cursor.Show();
            }
            return iScore;
        }

        #endregion
        #region "Gestion_Params"
        /// <summary>
        /// Retourne l'attribut ou la valeur par défaut si absent
        /// </summary>
        /// <param name="Node"> Node XML</param>
        /// <param name="Attibute">Nom de l'attribut</param>
        /// <param name="ValDefault">valeur par défaut</param>
        /// <returns>valeur ou défaut</returns>
        private string GetNodeDefault(XmlNode Node, string Attibute, string ValDefault)
        {
            // A missing level node or attribute falls back to the default, so a partial XML file
            // still gives usable values.
            if (null == Node) return ValDefault;
            if (null == Node.Attributes[Attibute]) return ValDefault;
            return Node.Attributes[Attibute].Value;
        }

        /// <summary>
        /// Initialise les parametres en fonction du fichier Xml passé par le menu des exos
        /// </summary>
        private void ChargeParams()
        {
            // The level's ID attribute must equal tdDifficulte.ToString(); if no Level matches,
            // fRayonBulle stays 1.0 and ivitesse stays 200.
            XmlDocument doc = new XmlDocument();
            doc.Load(this.sFicParamXml);

            XmlNode DimensionsNode = doc.DocumentElement.SelectSingleNode(
                "/Game/Level[@ID=\""
                + this.tdDifficulte.ToString()
                + "\"]"
                );


            if (null != DimensionsNode)
            {
                // Parsing uses the shared numeric culture so a value such as "1.5" reads the same
                // whatever the system locale.
                this.fRayonBulle = Single.Parse(GetNodeDefault(DimensionsNode, "RayonBulle", "1"), Bio.Environnement.BioEnvironnement.CultureInfoNumeric);
                this.ivitesse = Int32.Parse(GetNodeDefault(DimensionsNode, "TempsTrame", "200"), Bio.Environnement.BioEnvironnement.CultureInfoNumeric);
            }
        }
        #endregion

        #region "Gestion_Init"
        /// <summary>
        /// Initialisation de la partie 3D de l'exercice
        /// </summary>
        private void InitialiseEcran()
        {
            // Parameters for windowed mode
            ctrlRender.Top = 0;
            // Text positions below are in pixels of this fixed 800 by 600 window.
            ctrlRender.Height = 600;
            ctrlRender.Left = 0;
            ctrlRender.Width = 800;

            Cursor.Hide();
            #region tx2d_Sstuff
            // The second argument is the name later used by Scene.DelText2D in Jouer, so the names
            // and the references there must match.
            tx2dFps = new RMText2D(iD3DDeviceID, "Fps", "", 27, 81, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            tx2dAide = new RMText2D(iD3DDeviceID, "tx2dAide", "", 100, 113, Color.FromName("White"), 25, FontWeight.Regular, "Verdana");
            tx2dRegle0 = new RMText2D(iD3DDeviceID, "Regle1", "", 100, 165, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
            tx2dRegle1 = new RMText2D(iD3DDeviceID, "Regle2", "", 100, 200, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
            tx2dTemps = new RMText2D(iD3DDeviceID, "Temps", "", 27, 13, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            tx2dScore = new RMText2D(iD3DDeviceID, "Score", "", 27, 45, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            tx2dAcquisition = new RMText2D(iD3DDeviceID, "Acquisition", "", 110, 261, Color.FromName("SteelBlue"), 25, FontWeight.Black, "Verdana");
            tx2dEvaluation = new RMText2D(iD3DDeviceID, "Evaluation", "", 110, 286, Color.FromName("SteelBlue"), 25, FontWeight.Medium, "Verdana");
            #endregion
            // The loading logo receives progress from Scene.Load through the callback and is
            // disposed as soon as loading ends.
            RM3D.Chargement.Logo_chargement lc = new RM3D.Chargement.Logo_chargement(iD3DDeviceID, Path.Combine(sD3Ddirectory, @"Chargement\Config.xml"));
            RM3DCore.D3DDeviceReset(ctrlRender, false, 800, 600);
            // The simplified scene file may lack the chest, small bubbles and ring, which is why
            // every access to those objects is guarded by bSimplification.
            if (bSimplification)
                Scene.Load(Path.Combine(sD3Ddirectory, @"Bubble3D\CfBubbleSimple.xml"), new ProgressionCallBack(lc.Chargement));
            else
                Scene.Load(Path.Combine(sD3Ddirectory, @"Bubble3D\CfBubble3D.xml"), new ProgressionCallBack(lc.Chargement));
            lc.Dispose();
            // Barre de progression!
            // Ne pas agir sur ce calque les menus et autres barres de chargement en dépendent!
            Scene.GetObject("progbar").Position.Z = -20.0f;
            #region CreateText2D
            Scene.AddText2D(tx2dFps);
            Scene.AddText2D(tx2dAide);
            Scene.AddText2D(tx2dRegle0);
            Scene.AddText2D(tx2dRegle1);
            Scene.AddText2D(tx2dTemps);
            Scene.AddText2D(tx2dScore);
            Scene.AddText2D(tx2dAcquisition);
            Scene.AddText2D(tx2dEvaluation);
            #endregion
            tx2dAide.Text = Constantes.STRING_AIDE;
            if (bSimplification)
            {
                tx2dRegle0.Text = Textes_Bubble3D.ResourceManager.GetString("MSG_RegleSimple0", Textes_Bubble3D.Culture);
                tx2dRegle1.Text = Textes_Bubble3D.ResourceManager.GetString("MSG_RegleSimple1", Textes_Bubble3D.Culture);
            }
            else
            {
                tx2dRegle0.Text = Textes_Bubble3D.ResourceManager.GetString("MSG_Regle0", Textes_Bubble3D.Culture);
                tx2dRegle1.Text = Textes_Bubble3D.ResourceManager.GetString("MSG_Regle1", Textes_Bubble3D.Culture);
            }
            // Renders once so the instructions are visible before calibration starts.
            Scene.Render();
            OBPoisson = (RMAnime)Scene.GetObject("poisson");
            OBBulle = Scene.GetObject("bulle");
            // Animations and the small-bubble trail exist only in the full scene; in simple mode
            // OBchtitbul stays null.
            if (!bSimplification)
            {
                OBPoisson.AutoAnimation = true;
                OBchtitbul = (RMAnime)Scene.GetObject("chtitbul");
                OBchtitbul.AutoAnimation = true;
                ((RMAnime)Scene.GetObject("coffre")).AutoAnimation = true;
                ((RMAnime)Scene.GetObject("coffre")).VitesseAnimation = 0.25f;
                ((RMAnime)Scene.GetObject("coffrebulle")).AutoAnimation = true;
                ((RMAnime)Scene.GetObject("coffrebulle")).VitesseAnimation = 0.50f;
            }
        }

        private void InitialiseSon()
        {
            // In simple mode no background sound is created, so rms2dFond stays null and every
            // later use is guarded.
            if (!bSimplification)
                rms2dFond = new RMSound2D("Fond", Path.Combine(sD3Ddirectory, @"Bubble3D\ocean.wav"));
        }

        /// <summary>
        /// Initialisation du niveau courant
        /// </summary>
        /// <param name="pbyNiveau">Numéro du niveau</param>
        private void NiveauInitialise(byte pbyNiveau)
        {
            // Every level begins with the fish at the origin; PositionInitialise then copies this
            // start point into the fish position.
            byNiveau = pbyNiveau;
            PFDepartPoisson.X = 0;
            PFDepartPoisson.Y = 0;
            PositionInitialise();
        }

        /// <summary>
        /// Initialisation des paramètres physiques du niveau courant
        /// </summary>
        private void PositionInitialise()
        {
            // Each bubble sits at its direction's reach scaled by 3/16, the same factor applied to
            // platform readings, and diagonals use sqrt(2)/2 per axis; with fEnvNord 2.0,
            // TPFBulle[4] is (0, 0.375).
            TPFBulle[0].X = 0;
            TPFBulle[0].Y = -fEnvSud * 3.0f / 16.0f;
            TPFBulle[1].X = (float)Math.Sqrt(2) / 2.0f * fEnvSudEst * 3.0f / 16.0f;
            TPFBulle[1].Y = -(float)Math.Sqrt(2) / 2.0f * fEnvSudEst * 3.0f / 16.0f;
            TPFBulle[2].Y = 0;
            TPFBulle[2].X = fEnvEst * 3.0f / 16.0f;
            TPFBulle[3].X = (float)Math.Sqrt(2) / 2.0f * fEnvNordEst * 3.0f / 16.0f;
            TPFBulle[3].Y = (float)Math.Sqrt(2) / 2.0f * fEnvNordEst * 3.0f / 16.0f;
            TPFBulle[4].X = 0;
            TPFBulle[4].Y = fEnvNord * 3.0f / 16.0f;
            TPFBulle[5].X = (float)-Math.Sqrt(2) / 2.0f * fEnvNordOuest * 3.0f / 16.0f;
            TPFBulle[5].Y = (float)Math.Sqrt(2) / 2.0f * fEnvNordOuest * 3.0f / 16.0f;
            TPFBulle[6].Y = 0;
            TPFBulle[6].X = -fEnvOuest * 3.0f / 16.0f;
            TPFBulle[7].X = (float)-Math.Sqrt(2) / 2.0f * fEnvSudOuest * 3.0f / 16.0f;
            TPFBulle[7].Y = (float)-Math.Sqrt(2) / 2.0f * fEnvSudOuest * 3.0f / 16.0f;
            // Incremented before the check, so the third call after start (counter 5) is the first
            // to take the alternate side.
            iCompteurZone++;
            int iSegment = iCompteurZone % 5;
            switch (iMode)
            {
                // Mode 0 picks any of the 8 bubbles, 0 to 7.
                case 0:
                    iIndexBulle = rdm.Next(0, 7);
                    break;
                // Modes 1–4 draw 0, 1 or 2 and add an offset to get three neighbouring directions.
                // In mode 3, offset 7 gives 7, 8 or 9, which wrap to 7, 0 and 1, so the normal
                // bubbles are SW/S/SE. Every fifth bubble uses offset 3, giving NE/N/NW.
                case 3:
                    iIndexBulle = rdm.Next(0, 2);
                    if (iSegment != 0) iIndexBulle += 7;
                    else iIndexBulle += 3;
                    break;
                // Mode 2 normally starts at index 1 (SE) toward the east side; every fifth bubble
                // starts at 5 (NW), the west side.
                case 2:
                    iIndexBulle = rdm.Next(0, 2);
                    if (iSegment != 0) iIndexBulle += 1;
                    else iIndexBulle += 5;
                    break;
                // Mode 1 normally starts at index 3 (NE) toward the north side; every fifth bubble
                // starts at 7 (SW), the south side.
                case 1:
                    iIndexBulle = rdm.Next(0, 2);
                    if (iSegment != 0) iIndexBulle += 3;
                    else iIndexBulle += 7;
                    break;
                // Mode 4 normally starts at index 5 (NW) toward the west side; every fifth bubble
                // starts at 1 (SE), the east side.
                case 4:
                    iIndexBulle = rdm.Next(0, 2);
                    if (iSegment != 0) iIndexBulle += 5;
                    else iIndexBulle += 1;
                    break;
            }
            // The wrap keeps offsets of 7 plus 1 or 2 inside the 0..7 table.
            iIndexBulle %= 8;
            PFBulle = TPFBulle[iIndexBulle];
            PFPoisson.X = PFDepartPoisson.X;
            PFPoisson.Y = PFDepartPoisson.Y;
            // bDepart makes Affiche also run DepartAffiche on each frame.
            this.bDepart = true;
        }
        #endregion

        #region "Mvt"
        private void PoissonPosition()
        {
            float module;
            float DISTANCE_VECTEUR = 0.2f;
            PointF posPoissonNew = new PointF();
            PointF vectPoissonInstant = new PointF();
            PointF vectPoissonForce = new PointF();


            // One frame is read from the platform on every loop pass, even when PoissonAvance then
            // skips the move because of the time throttle.
            posPoissonNew = this.gp.TrameAcquerir().ptCentre;
            // Converts platform offsets into scene units: the offset from the calibrated centre
            // times 3/16, with Y negated so a positive platform Y points down on screen; an offset
            // of 16 gives 3.
            posPoissonNew.X = (posPoissonNew.X - this.fCentreDeReferenceX) * 3 / 16;
            posPoissonNew.Y = -(posPoissonNew.Y - this.fCentreDeReferenceY) * 3 / 16;
            vectPoissonInstant.X = posPoissonNew.X - PFPoisson.X;
            vectPoissonInstant.Y = posPoissonNew.Y - PFPoisson.Y;
            #region "Clavier"
            // A held arrow key forces that component to at least 21 in its direction, so the
            // normalised step below points mostly along the key whatever the platform reads.
            if (KeybMask[1]) vectPoissonInstant.X = Math.Min(vectPoissonInstant.X, -21f);
          if (KeybMask[0]) vectPoissonInstant.X = Math.Max(vectPoissonInstant.X, 21f);
          if (KeybMask[2]) vectPoissonInstant.Y = Math.Max(vectPoissonInstant.Y, 21f);
          if (KeybMask[3]) vectPoissonInstant.Y = Math.Min(vectPoissonInstant.Y, -21f);
            #endregion
            // The raw gap to the target is rescaled to a fixed 0.2 step; a zero gap gives a zero
            // vector, which avoids dividing by zero.
            module = (float)Math.Sqrt(vectPoissonInstant.X * vectPoissonInstant.X + vectPoissonInstant.Y * vectPoissonInstant.Y);
            if (module > 0)
            {
                vectPoissonInstant.X = DISTANCE_VECTEUR * vectPoissonInstant.X / module;
                vectPoissonInstant.Y = DISTANCE_VECTEUR * vectPoissonInstant.Y / module;
            }
            else
            {
                vectPoissonInstant.X = 0;
                vectPoissonInstant.Y = 0;
            }
            // Far targets are approached 0.2 per move, near ones are reached at once: from (0,0),
            // a target (1,0) moves the fish to (0.2,0), while a target (0.1,0) moves it straight
            // there.
            if (module > DISTANCE_VECTEUR)
            {
                vectPoissonForce.X = PFPoisson.X + vectPoissonInstant.X;
                vectPoissonForce.Y = PFPoisson.Y + vectPoissonInstant.Y;
            }
            else
            {
                vectPoissonForce.X = posPoissonNew.X;
                vectPoissonForce.Y = posPoissonNew.Y;
            }

            // The step vector is passed along so PoissonAvance can turn the fish toward its
            // direction of travel.
            PoissonAvance(vectPoissonForce, vectPoissonInstant, false);
        }

        /// <summary>
        /// Applies a move only when more than ivitesse milliseconds have passed since the last
        /// accepted one; the FPS count at the end runs on every call. The third parameter is not
        /// read.
        /// </summary>
        private void PoissonAvance(PointF pt, PointF vt, bool Grand)
        {
            int iTemps = Environment.TickCount;
            int i;
            if (iTemps - iRefTempsMvt > ivitesse)
            {
                PFPoisson.X = pt.X;
                PFPoisson.Y = pt.Y;

                // Rotation changes by 0.5 rad per accepted move and is clamped between -pi and 0,
                // so the fish turns smoothly toward the side it is heading to.
                if (vt.X <= 0)
                {
                    OBPoisson.Rotation.Y = (float)Math.Min(0, OBPoisson.Rotation.Y + 0.5);
                    if (!bSimplification) OBchtitbul.Rotation.Y = OBPoisson.Rotation.Y;
                }
                else
                {
                    OBPoisson.Rotation.Y = (float)Math.Max(-Math.PI, OBPoisson.Rotation.Y - 0.5);
                    if (!bSimplification) OBchtitbul.Rotation.Y = OBPoisson.Rotation.Y;
                }
                #region "Bord_et_position_PFPoisson"
                // Anything at or past ±3 in Y or ±4 in X is pulled back to ±2.675 or ±3.675, which
                // keeps the fish inside the visible area.
                if (PFPoisson.Y >= 3)
                    PFPoisson.Y = 2.675f;
                if (PFPoisson.X >= 4)
                    PFPoisson.X = 3.675f;
                if (PFPoisson.Y <= -3)
                    PFPoisson.Y = -2.675f;
                if (PFPoisson.X <= -4)
                    PFPoisson.X = -3.675f;
                #endregion
                #region "Collision_PFPoisson_Bulle"
                // The hold must be continuous: leaving the bubble resets the stopwatch, and the
                // check only runs on accepted moves, so timing has the resolution of ivitesse.
                if (PoissonDansBulle())
                {
                    if (!ChronoBulle.IsRunning)
                    {
                        ChronoBulle.Reset();
                        ChronoBulle.Start();
                    }
                    if (ChronoBulle.ElapsedMilliseconds >= iTempsStab) bBulleSuivante = true;
                }
                else
                {
                    ChronoBulle.Reset();
                    ChronoBulle.Stop();
                }
                #endregion
                #region "PFBulle suivante(s)"
                // Draws new bubbles, up to 5 tries, while the fish is still inside the chosen one,
                // so the next target is normally somewhere the fish has to move to.
                if (bBulleSuivante)
                {
                    i = 0;
                    // Incremented once per scored bubble rather than once per retry, so all
                    // retries use the same side choice.
                    iCompteurZone++;
                    while (PoissonDansBulle() && (i < 5))
                    {
                        i++;
                        int iSegment = iCompteurZone % 5;
                        switch (iMode)
                        {
                            case 0:
                                iIndexBulle = rdm.Next(0, 7);
                                break;
                            case 3:
                                iIndexBulle = rdm.Next(0, 2);
                                if (iSegment != 0) iIndexBulle += 7;
                                else iIndexBulle += 3;
                                break;
                            case 2:
                                iIndexBulle = rdm.Next(0, 2);
                                if (iSegment != 0) iIndexBulle += 1;
                                else iIndexBulle += 5;
                                break;
                            case 1:
                                iIndexBulle = rdm.Next(0, 2);
                                if (iSegment != 0) iIndexBulle += 3;
                                else iIndexBulle += 7;
                                break;
                            case 4:
                                iIndexBulle = rdm.Next(0, 2);
                                if (iSegment != 0) iIndexBulle += 5;
                                else iIndexBulle += 1;
                                break;
                        }
                        iIndexBulle %= 8;
                        PFBulle = TPFBulle[iIndexBulle];
                    }
                    // The stopwatch is stopped and zeroed so the next hold starts from nothing.
                    ChronoBulle.Reset();
                    ChronoBulle.Stop();
                    bBulleSuivante = false;
                    this.iScore++;
                }
                #endregion
                iRefTempsMvt = iTemps;  //memorise le temps ecoule pour la prochaine fois
            }
            // Averages instantaneous rates over 50 calls and floors the result; 50 calls 20 ms
            // apart add 50 each, giving 2500 / 50 = "50Fps".
            ideltaT = iTemps - iRefTempsMvtFPS;
            if (ideltaT > 0)
            {
                fps += 1000f / ideltaT;
                fpsi++;
            }

            // FpsAffiche is still called when display is off, so the text is cleared rather than
            // left stale.
            if (fpsi == 50)
            {
                fps = (float)Math.Floor(fps / 50);
                FpsAffiche(fps + "Fps");
                fpsi = 0;
                fps = 0;
            }
            iRefTempsMvtFPS = iTemps;
        }

        /// <summary>
        /// Copies the fish's logical position to its model, and in the full scene moves the small
        /// bubbles with it.
        /// </summary>
        private void PoissonAffiche()
        {
            OBPoisson.Position.X = PFPoisson.X;
            OBPoisson.Position.Y = PFPoisson.Y;
            if (!bSimplification)
            {
                OBchtitbul.Position.Y = OBPoisson.Position.Y;
                OBchtitbul.Position.X = OBPoisson.Position.X;
            }
        }

        /// <summary>
        /// The bubble model is scaled by the level radius in X and Y, with Z fixed at 0.5, and the
        /// ring in the full scene takes the same scaling and position.
        /// </summary>
        private void AfficheDecors()
        {
            PoissonAffiche();
            OBBulle.Scaling.X = fRayonBulle;
            OBBulle.Scaling.Y = fRayonBulle;
            OBBulle.Scaling.Z = 0.5f;
            OBBulle.Position.X = PFBulle.X;
            OBBulle.Position.Y = PFBulle.Y;
            if (!bSimplification)
            {
                Scene.GetObject("bulleanneau").Scaling = OBBulle.Scaling;
                Scene.GetObject("bulleanneau").Position = OBBulle.Position;
            }
        }
        #endregion

        #region "Gestion_Affichage"
        /// <summary>
        /// Fonction d'affichage du niveau
        /// </summary>
        private void Affiche()
        {
            // While bStop is set, nothing on screen updates, yet the main loop keeps reading the
            // platform and moving the fish.
            if (bStop)
                return;
            // Exceptions from any display step are caught and ignored so the loop keeps running.
            try
            {
                TempsAffiche();
                ScoreAffiche();
                if (bDepart)
                    DepartAffiche();
                AfficheDecors();
            }
            catch { }
        }

        /// <summary>
        /// AnimPosn et position image
        /// </summary>
        private void PositionImageSuivante()
        {
            // Keys are polled before drawing so that Escape, Pause and F9 take effect on the
            // current frame.
            ClavierEtat();
            Affiche();
        }

        /// <summary>
        /// affichage depart
        /// </summary>
        private void DepartAffiche()
        {
            // Only refreshes the fish; AfficheDecors, called right after in Affiche, does the same
            // and more.
            PoissonAffiche();
        }
        #endregion

        #region "Mvt_et_Collisions"
        /// <summary>
        /// Gère la colision entre le PFPoisson et la PFBulle attitrée.
        /// </summary>
        /// <returns>vrai si le poisson est entièrement dans la bulle</returns>
        private bool PoissonDansBulle()
        {
            // Tests four points 0.325 from the fish centre on each axis, and all four must lie
            // within the bubble radius; with radius 1, bubble (0, 0.375) and fish at (0, 0.375),
            // each distance is 0.325, so it returns true.
            PointF O1, O2, O3, O4;
            O1 = new PointF(PFPoisson.X + 0.325f, PFPoisson.Y);
            O2 = new PointF(PFPoisson.X - 0.325f, PFPoisson.Y);
            O3 = new PointF(PFPoisson.X, PFPoisson.Y + 0.325f);
            O4 = new PointF(PFPoisson.X, PFPoisson.Y - 0.325f);
            float dx = O1.X - PFBulle.X, dy = O1.Y - PFBulle.Y;
            float d = (float)Math.Sqrt(dx * dx + dy * dy);
            dx = O2.X - PFBulle.X; dy = O2.Y - PFBulle.Y;
            float d2 = (float)Math.Sqrt(dx * dx + dy * dy);
            dx = O3.X - PFBulle.X; dy = O3.Y - PFBulle.Y;
            float d3 = (float)Math.Sqrt(dx * dx + dy * dy);
            dx = O4.X - PFBulle.X; dy = O4.Y - PFBulle.Y;
            float d4 = (float)Math.Sqrt(dx * dx + dy * dy);
            if ((d <= fRayonBulle) && (d2 <= fRayonBulle) && (d3 <= fRayonBulle) && (d4 <= fRayonBulle))
            {
                // Also shows the small-bubble model at Z 0 while the fish is inside and pushes it
                // to Z -100 otherwise, so every call changes the display in the full scene.
                if (!bSimplification) OBchtitbul.Position.Z = 0;
                return true;
            }
            if (!bSimplification) OBchtitbul.Position.Z = -100;
            return false;
        }

        /// <summary>
        /// Progress callback used during calibration: it polls the keys, returns false once play is
        /// stopped, and otherwise widens the progress bar to 0.089 × i / nb, so i = nb / 2 gives
        /// 0.0445.
        /// </summary>
        private bool EvalCG(int i, int nb)
        {
            RMObject oRMO;

            ClavierEtat();
            if (bStop)
                return false;
            if (i > 0)
            {
                oRMO = Scene.GetObject("progbar");

                if (oRMO != null)
                {
                    oRMO.Scaling.X = (0.089f * i) / nb;
                    oRMO.Position.Y = -0.005f;
                }
            }

            Scene.Render();

            return true;
        }
        #endregion

        #region "Commandes_Clavier"
        /// <summary>
        /// Controle le clavier
        /// </summary>
        private void ClavierEtat()
        {
            KeyboardState keys = null;

            // Without a keyboard device no key is handled, so KeybMask, Escape and Pause keep
            // their last state.
            if (RM3DCore.KeyboardDevice == null) return;
            // Reading can fail when the device has lost focus; a reacquire is tried and the frame
            // is skipped, leaving the previous flags in place.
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
            // Toggles only on the first frame F9 is down, as bF9Enfonce remembers that it was
            // already held.
            if (keys[Key.F9] && !bF9Enfonce)
            {
                bDrawFPS = !bDrawFPS;
            }
            bF9Enfonce = keys[Key.F9];
            // The flags are cleared every poll so that a released key stops forcing movement on
            // the next move.
            this.KeybMask[0] = false;
            this.KeybMask[1] = false;
            this.KeybMask[2] = false;
            this.KeybMask[3] = false;
            if (keys[Key.Right]) this.KeybMask[0] = true;
            if (keys[Key.Left]) this.KeybMask[1] = true;
            if (keys[Key.Up]) this.KeybMask[2] = true;
            if (keys[Key.Down]) this.KeybMask[3] = true;

            // Pause flips bStop on press only, so one press pauses and the next resumes.
            if (keys[Key.Pause] && !bPauseEnfonce)
            {
                this.bStop = !this.bStop;
            }
            bPauseEnfonce = keys[Key.Pause];
        }
        #endregion

        #region "Sortie"
        /// <summary>
        /// Lance la séquence de sortie 
        /// </summary>
        private void Quitte()
        {
            // bStop is set before Close so that the display and the calibration callback stop as
            // soon as the loop ends.
            bStop = true;
            Close();
        }
        #endregion

        private void Close()
        {
            // Ends the main loop in Jouer, then resets the Direct3D device through RM3DCore.
            this.bBoucle = false;
            RM3DCore.D3DDeviceReset(ctrlRender, true, 0, 0);
        }

        #region "Gestion_Affichage"
        private void ScoreAffiche()
        {
            // affichage du score
            tx2dScore.Text = iScore.ToString();
        }

        /// <summary>
        /// Shows the remaining whole seconds; with iDureeTotale 60 and 12500 ms elapsed, this is 60
        /// - 12 = "48s".
        /// </summary>
        private void TempsAffiche()
        {
            // affichage du temps
            tx2dTemps.Text = "" + (iDureeTotale - ((Environment.TickCount - iTempsDepart) / 1000)) + "s";
        }

        private void FpsAffiche(string sFps)
        {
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
        #region Dispose
        /// <summary>
        /// Explicit interface member, reachable only through IDisposable, such as a using block; it
        /// needs Jouer to have run, because gp and Scene are created there.
        /// </summary>
        void IDisposable.Dispose()
        {
            gp.Th_Fin();
            // rms2dFond is null in simple mode, hence the check.
            if (this.rms2dFond != null) rms2dFond.Dispose();
            Scene.Dispose();
            RM3DCore.Clean();
        }
        #endregion
    }
    /// <summary>
    /// Plays the simplified scene in mode 2, where bubbles fall on the east side and every fifth on
    /// the west.
    /// </summary>
    public class BubbleSimpleDroite : Bubble3Dgenerique , IExercice , IDisposable 
    {
        public BubbleSimpleDroite(Form _fFormRender, string _sFicParamXml, string _sD3Ddirectory)
            : base(_fFormRender, _sFicParamXml, _sD3Ddirectory)
        {
        }
        /// <summary>
        /// Lancement BioRescue Bubble3D simple droite
        /// </summary>
        /// <returns></returns>
        public int Jouer(DescripteurDeJeu ddj_Parametres)
        {
            return Jouer(ddj_Parametres, 2, true);
        }




    }//fin class
    /// <summary>
    /// Plays the full scene with sound, passing the FPS_TRANSF value of ModeRepereParRapportAuPlan
    /// as the mode number.
    /// </summary>
    public class Bubble3D : Bubble3Dgenerique, IExercice
    {
        public Bubble3D(Form _fFormRender, string _sFicParamXml,string _sD3Ddirectory)
            : base(_fFormRender, _sFicParamXml, _sD3Ddirectory)
        {
        }
        /// <summary>
        /// Gere la boucle du jeu avec une repere FPS_Transf
        /// </summary>
        /// <param name="ddj_Parametres"></param>
        /// <returns></returns>
        public int Jouer(DescripteurDeJeu ddj_Parametres)
        {
            return base.Jouer(ddj_Parametres, (int)ModeRepereParRapportAuPlan.FPS_TRANSF, false);
        }

    }
}//fin namespace
