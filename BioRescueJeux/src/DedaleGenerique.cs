/*
 * Runs a timed maze game steered by the centre point read from a platform, moving a camera at eye
 * height in mode 0 or a Cible marker under a top view in modes 1 and 2. Jouer reads level settings
 * from XML, builds a random grid maze, averages the platform centre into a reference, then loops
 * movement, text, rendering and keyboard polling until time runs out or Escape clears bBoucle.
 * Deplace turns the offset from that reference into motion, stops it at walls kept as right and
 * bottom flags per Cellule, and at the exit scores a point and calls InterLabyrinthe for a new
 * maze.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using RM3DEngine;
using RMTools;
using RMMathFunction;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using Bio.Environnement;
using Bio.Enumeration;
using System.Xml;
using RM3D.Chargement;
using Gplaque;
using BioRescue.Jeux;
using BioRescue.Jeux.BioRescueDedale;

namespace BioRescue.Jeux
{

    /// <summary>
    /// One game session. The constructor only stores the render control, the paths and a random
    /// generator seeded from TickCount. Jouer creates the platform controller, the device and the
    /// scene, and Dispose releases them in turn.
    /// </summary>
    public class DedaleGenerique : IDisposable
    {

        #region Variables
        /// <summary>
        /// Fixe a vrai la variable boucle de jeu pour entrer en vitesse maximal
        /// </summary>
        private bool bBoucle = true;

        /// <summary>
        /// Repertoire des ressources 3D
        /// </summary>
        private string sD3Ddirectory;
        /// <summary>
        /// Ou se trouve le fichier d'init contenant tous les chemins
        /// </summary>
        private string sFicParamXml;
        /// <summary>
        /// Activer la gestion du draw des FPS
        /// </summary>
        private
            bool bDrawFPS = false;
        /// <summary>
        /// F9 tenue au tour précédent
        /// </summary>
        private bool bF9Enfonce = false;
        /// <summary>
        /// controle ou s'effectue le rendu
        /// </summary>
        private Control ctrlRender;

        /// <summary>
        /// La scene du jeu
        /// </summary>
        private RMScene Scene;

        /// <summary>
        /// iD3DDevice
        /// </summary>
        private int iD3DDeviceID;

        /// <summary>
        /// Score du joueur à Dedale
        /// </summary>
        private int iScore = 0;
        /// <summary>
        /// Fourni le Centre de Gravite Reel
        /// </summary>
        Gplaque.GestionPlateforme gp;

        /// <summary>
        /// Evalutation CG Plaque
        /// </summary>
        private float fCentreDeReferenceX;
        /// <summary>
        /// Reference centre that every platform reading is measured against. Jouer first sets it
        /// from half of PlaqueLargeur, then replaces it with the averaged centre returned by
        /// CentreMoyenDirect.
        /// </summary>
        private float fCentreDeReferenceY;
        /// <summary>
        /// Frame counter and summed per-frame rates behind the FPS display. Deplace averages them
        /// every 50 frames and then resets both to zero.
        /// </summary>
        private int fpsi = 0;
        private float fps = 0f;
        /// <summary>
        /// Tick of the previous Deplace call, used only for the frame rate; ideltaT holds the gap
        /// from it in milliseconds.
        /// </summary>
        private int iRefTempsMvt = 0;
        private int ideltaT = 0;
        /// <summary>
        /// Display mode. 0 moves a camera at eye height that turns left and right; 1 moves the
        /// Cible marker by platform offset under a top view; 2 places Cible directly from the
        /// platform position. Other values skip the mode-specific steps.
        /// </summary>
        private int iMode = 0;
        /// <summary>
        /// Base speeds read by ChargeParams for the level: forward and back, sideways in modes 1
        /// and 2, and turning in mode 0.
        /// </summary>
        private float fSpeedZ = 0f;
        private float fSpeedX = 0f;
        private float fSpeedRot = 0f;
        /// <summary>
        /// Dead zone. In modes 0 and 1, an offset component whose absolute value is below this
        /// causes no motion on that axis.
        /// </summary>
        private float fStable = 0f;
        /// <summary>
        /// Speed per unit of offset, each one a base speed divided by the matching envelope value
        /// from the game descriptor. An offset equal to the envelope therefore moves at the base
        /// speed.
        /// </summary>
        private float fCoefSpeedLeft = 0f;
        private float fCoefSpeedRight = 0f;
        private float fCoefSpeedUp = 0f;
        private float fCoefSpeedDown = 0f;
        /// <summary>
        /// Chiffre aleatoires
        /// </summary>
        private RandomPlus rmd;

        /// <summary>
        /// Duree allouée au jeu (en secondes)
        /// </summary>
        private int iDureeTotale;
        /// <summary>
        /// TickCount du début du jeu
        /// </summary>
        private int iTempsDepart;
        /// <summary>
        /// Tick at the end of the last Deplace call. The milliseconds elapsed since then scale
        /// every relative move, so speed does not depend on the frame rate.
        /// </summary>
        private int iTickDeplace;

        /// <summary>
        /// Difficulty whose ToString text selects the Level element in the parameter XML.
        /// </summary>
        private GameLevel tdDifficulte;

        /// <summary>
        /// Texte sur l'ecran pour le nombre de fps
        /// </summary>
        private RMText2D tx2dFps;
        /// <summary>
        /// Texte sur l'ecran pour l'aide
        /// </summary>
        private RMText2D tx2dAide;
        /// <summary>
        /// Texte sur l'ecran pour le message
        /// </summary>
        private RMText2D tx2dRegle0;
        /// <summary>
        /// Texte sur l'ecran pour le message
        /// </summary>
        private RMText2D tx2dRegle1;
        /// <summary>
        /// Le nombre seconde restante
        /// </summary>
        private RMText2D tx2dTemps;
        /// <summary>
        /// Score du joueur
        /// </summary>
        private RMText2D tx2dScore;
        /// <summary>
        /// Message pour le debut de l'acquisition
        /// </summary>
        private RMText2D tx2dAcquisition;
        /// <summary>
        /// Second acquisition line, used for the calibration and victory messages and cleared once
        /// each phase ends.
        /// </summary>
        private RMText2D tx2dEvaluation;

        /// <summary>
        /// Modeles de murs
        /// </summary>
        private RMObject rmoBas;
        /// <summary>
        /// Wall templates. InitialiseEcran takes them from the loaded scene and then removes them,
        /// so they exist only as sources that InitLabyrinthe clones for each cell.
        /// </summary>
        private RMObject rmoDroite;
        private RMObject rmoRien;
        private RMObject rmoBasDroite;
        private RMObject rmoHaut;
        private RMObject rmoGauche;
        private RMObject rmoAngle;

        /// <summary>
        /// Enumeration des directions
        /// </summary>
        private enum Direction
        {
            /// <summary>
            /// Neighbour directions chosen by Creuse. Each value is used on its own; none are
            /// combined here.
            /// </summary>
            aucune = 0, haut = 1, droite = 2, bas = 4, gauche = 8,
        }

        /// <summary>
        /// Enumeration des types de croisements
        /// </summary>
        private enum Croisement
        {
            /// <summary>
            /// Sixteen corner shapes, one for each combination of the four wall segments that meet
            /// at a corner. GetCroisement returns them and Deplace reads them to block diagonal
            /// moves.
            /// </summary>
            aucun, complet, Tdroite, Tgauche, Tinverse, T, Vertical, Horizon,
            Lhautdroite, Lhautgauche, Lbasdroite, Lbasgauche, Verticalhaut,
            Verticalbas, Horizondroit, Horizongauche,
        }

        /// <summary>
        /// Informations sur une cellule du labyrinthe
        /// </summary>
        private class Cellule
        {
            /// <summary>
            /// Each cell starts closed on its right and bottom sides. The left and top walls of a
            /// cell are the right wall of its left neighbour and the bottom wall of the cell above.
            /// </summary>
            private bool bDroite = true;
            private bool bBas = true;
            /// <summary>
            /// Set by InitLabyrinthe on the chosen exit cell. It marks the cell only and does not
            /// record which side is open.
            /// </summary>
            private bool bSortie = false;
            /// <summary>
            /// Grid column and row, equal to the cell's indices in labyrinthe. The world X and Z of
            /// the cell's corner are five times these values.
            /// </summary>
            private int iX = 0;
            private int iY = 0;

            public bool Droite { get { return bDroite; } set { bDroite = value; } }
            public bool Bas { get { return bBas; } set { bBas = value; } }
            public bool Sortie { get { return bSortie; } set { bSortie = value; } }
            public int X { get { return iX; } set { iX = value; } }
            public int Y { get { return iY; } set { iY = value; } }
            public Cellule()
            {
                bDroite = true;
                bBas = true;
                bSortie = false;
                iX = 0;
                iY = 0;
            }

            /// <summary>
            /// Shows the coordinates and both wall flags, one per line.
            /// </summary>
            public override string ToString()
            {
                return "X : " + this.X.ToString() + "\nY : " + this.Y.ToString() + "\nBas : "
                    + this.Bas.ToString() + "\nDroite : " + this.Droite.ToString();
            }
        }

        /// <summary>
        /// Grille simulant les cellules du labyrinthe
        /// </summary>
        private Cellule[,] labyrinthe;

        /// <summary>
        /// Cellule sur laquelle est censée se trouver l'avatar
        /// </summary>
        private Cellule celEnCours;

        /// <summary>
        /// Position de la sortie du labyrinthe
        /// </summary>
        private float fXcelSortie;
        /// <summary>
        /// World X and Z of the exit point on the maze border. In mode 0 the compass needle points
        /// at it.
        /// </summary>
        private float fYcelSortie;

        /// <summary>
        /// Vecteur de mouvement de l'avatar
        /// </summary>
        private Vector3 v3Mouvement;

        /// <summary>
        /// Tableau des cellules vierges du labyrinthe
        /// </summary>
        private bool[,] labyrintheVierge;
        /// <summary>
        /// Maze size in cells, read from the level XML; it is 10 by 10 when the attributes are
        /// absent. Each cell is 5 world units square.
        /// </summary>
        private int iDimentionX;
        private int iDimentionY;
        #endregion
        #region Constructor & Initialisator
        /// <summary>
        /// Constructeur de l'exercice du Dedale
        /// </summary>
        /// <param name="_ctrlRender">controle ou s'effectue le rendu</param>
        public DedaleGenerique(Control _ctrlRender, String _sFicParamXml, String _sD3Ddirectory)
        {
            //Il faut dire ou l'on doit faire le rendu du jeu.
            this.ctrlRender = _ctrlRender;

            //Nombre aleatoire optimisé
            rmd = new RandomPlus(System.Environment.TickCount);

            // The constructor only stores settings. Nothing touches the device, the scene or the
            // platform until Jouer runs.
            sD3Ddirectory = _sD3Ddirectory;
            sFicParamXml = _sFicParamXml;
        }
        #endregion
        // ********************************************************************
        // Fonction Jouer
        // ********************************************************************
        /// <summary>
        /// Lance le jeu ! Le Dedale en 3D
        /// </summary>
        /// <param name="ddj_Parametres">Parametres du jeu (duree, difficulte, plaque)</param>
        /// <param name="_iMode">Mode d'affichage du jeu</param>
        /// <returns>Le score du joueur</returns>
        public int Jouer(BioRescue.Structure.DescripteurDeJeu ddj_Parametres, Int32 _iMode)
        {
            //Affecte la variable avec le parametre de la fonction
            iDureeTotale = ddj_Parametres.iDuree;
            tdDifficulte = ddj_Parametres.gameLevel;
            // iMode must be set before InitialiseEcran, which picks the scene file from it.
            iMode = _iMode;
            //Instanciation du controlleur du GP

            gp = new Gplaque.GestionPlateforme(ddj_Parametres.plaque, ddj_Parametres.sPlaqueParam);

            gp.TurnAcquisition = ddj_Parametres.turn;
            //Evalution CG Plaque
            fCentreDeReferenceX = gp.PlaqueLargeur / 2;
            // Provisional reference at the plate centre. It stays in place only until calibration
            // returns the averaged centre.
            fCentreDeReferenceY = gp.PlaqueLargeur / 2;

            //Initialisation du rendu 3D et de la scene
            iD3DDeviceID = RM3DCore.InitRM3DCore(ctrlRender, RM3DEngine.Device.Emulateur);
            // The device ID must exist before InitialiseEcran, because its text objects and loader
            // sprite are built on it.
            Scene = new RMScene(iD3DDeviceID);

            // InitialiseEcran does not use the maze size, so it can run before ChargeParams. The
            // XML values are needed first by the coefficient lines that follow.
            InitialiseEcran();

            //Chargement des parametres les speed de deplacements

            ChargeParams();

            // Forward and backward coefficients are set in every mode. Example: SpeedZ 1 with a
            // north envelope of 4 gives 0.25, so an offset of 4 moves 1 unit per second. Because
            // fSpeedZ is a float, a zero envelope gives an infinite coefficient rather than an
            // exception.
            fCoefSpeedUp = fSpeedZ / ddj_Parametres.fEnvNord;
            fCoefSpeedDown = fSpeedZ / ddj_Parametres.fEnvSud;

            // Mode 0 turns with the sideways offset, so its left and right coefficients come from
            // the turning speed. Modes 1 and 2 slide sideways and use SpeedX instead.
            switch (iMode)
            {
                case 0:
                    fCoefSpeedLeft = fSpeedRot / ddj_Parametres.fEnvOuest;
                    fCoefSpeedRight = fSpeedRot / ddj_Parametres.fEnvEst;
                    break;
                case 1:
                case 2:
                    fCoefSpeedLeft = fSpeedX / ddj_Parametres.fEnvOuest;
                    fCoefSpeedRight = fSpeedX / ddj_Parametres.fEnvEst;
                    //Position de depart de la cible
                    Scene.GetObject("Cible").Position.X = 2.5f * iDimentionX;
                    Scene.GetObject("Cible").Position.Z = 2.5f * iDimentionY;
                    Scene.GetObject("Cible").Position.Y = 0.0f;

                    Scene.GetObject("Cible").Rotation.X = 0;
                    Scene.GetObject("Cible").Rotation.Y = 0;
                    Scene.GetObject("Cible").Rotation.Z = 0;

                    break;
                default:
                    break;
            }


            // A Y of -20 moves the splash and the progress bar out of view. They are brought back
            // to -0.005 and 0.65 once the maze is built.
            Scene.GetObject("progbar").Position.Y = -20;
            Scene.GetObject("splash").Position.Y = -20;

            //Position de depart de la camera
            Scene.Camera.Position.Y = 5 * System.Math.Max(this.iDimentionX, this.iDimentionY);
            // Overview camera above the maze centre, at five times the larger dimension, looking
            // straight down after the half-pi pitch below. For a 10 by 12 maze it sits 60 units up
            // at X 25, Z 30.
            Scene.Camera.Position.X = 2.5f * iDimentionX;
            Scene.Camera.Position.Z = 2.5f * iDimentionY;

            Scene.Camera.Rotation.X = (float)Math.PI / 2;
            //Initialisation du labyrinthe
            this.InitLabyrinthe();

            // Splash and bar stay visible during calibration, and EvalCG scales the bar with the
            // acquisition progress.
            Scene.GetObject("progbar").Position.Y = -0.005f;
            Scene.GetObject("splash").Position.Y = 0.65f;

            Scene.GetObject("progbar").Position.Z = 4;
            Scene.GetObject("splash").Position.Z = 4;

            tx2dAide.Text = Constantes.STRING_AIDE;
            tx2dRegle0.Text = Textes_Dedale.ResourceManager.GetString("MSG_Regle0", Textes_Dedale.Culture);
            tx2dRegle1.Text = Textes_Dedale.ResourceManager.GetString("MSG_Regle1", Textes_Dedale.Culture);
            tx2dAcquisition.Text = Constantes.STRING_ACQUISITION_1;
            tx2dEvaluation.Text = Constantes.STRING_ACQUISITION_2;


            // One render so the messages appear before the blocking calibration call.
            Scene.Render();

            // Blocks while the platform averages the centre, calling EvalCG back with the frame
            // index and count. The averaged point becomes the neutral position that all later
            // offsets are measured from.
            PointF ptfCGxy = gp.CentreMoyenDirect(5000, new DelegateCentreDirect(this.EvalCG));

            fCentreDeReferenceX = ptfCGxy.X;
            fCentreDeReferenceY = ptfCGxy.Y;

            // Clears the calibration texts so they do not show during play.
            tx2dAide.Text = "";
            tx2dRegle0.Text = "";
            tx2dRegle1.Text = "";
            tx2dAcquisition.Text = "";
            tx2dEvaluation.Text = "";

            Scene.GetObject("progbar").Position.Y = -20;
            Scene.GetObject("splash").Position.Y = -20;

            // Puts the view in its playing position. Mode 0 gets eye height 1.5 at the maze
            // centre; modes 1 and 2 get the overhead view with Cible at the centre.
            switch (iMode)
            {
                case 0:
                    Scene.Camera.Position.X = 2.5f * iDimentionX;
                    Scene.Camera.Position.Z = 2.5f * iDimentionY;
                    Scene.Camera.Position.Y = 1.5f;
                    Scene.Camera.Rotation.X = 0.0f;
                    Scene.Camera.Rotation.Y = 0.0f;
                    Scene.Camera.Rotation.Z = 0.0f;
                    break;

                case 1:
                case 2:
                    //Position de depart de la camera
                    Scene.Camera.Position.Y = 5 * System.Math.Max(this.iDimentionX, this.iDimentionY);
                    Scene.Camera.Position.X = 2.5f * iDimentionX;
                    Scene.Camera.Position.Z = 2.5f * iDimentionY;

                    Scene.Camera.Rotation.X = (float)Math.PI / 2;

                    Scene.GetObject("Cible").Position.X = 2.5f * iDimentionX;
                    Scene.GetObject("Cible").Position.Z = 2.5f * iDimentionY;
                    Scene.GetObject("Cible").Position.Y = 0.0f;

                    Scene.GetObject("Cible").Rotation.X = 0;
                    Scene.GetObject("Cible").Rotation.Y = 0;
                    Scene.GetObject("Cible").Rotation.Z = 0;
                    break;

                default:
                    break;
            }

            //Regle la cellule de depart
            celEnCours = this.labyrinthe[iDimentionX / 2,
                iDimentionY / 2];
            //Positionne l'avatar au centre de la cellule de depart
            v3Mouvement = new Vector3(2.5f * iDimentionX, 1.5f, 2.5f * iDimentionY);
            //Tick du début du jeu
            iTempsDepart = System.Environment.TickCount;
            // Both ticks are taken after calibration. The play time and the first frame's movement
            // therefore exclude the time spent averaging the centre.
            iTickDeplace = System.Environment.TickCount;
            // The loop ends on Escape or when whole elapsed seconds reach the duration. Example:
            // with 60 s it runs until 60000 ms have passed. Time spent in InterLabyrinthe between
            // mazes counts against it.
            while (bBoucle && (System.Environment.TickCount - iTempsDepart) / 1000 < iDureeTotale)
            {
                // Order within a frame: movement and collisions, then the texts, then the render,
                // then the keyboard. Arrow-key nudges are therefore resolved by the next Deplace.
                this.Deplace();
                this.ScoreAffiche();
                this.TempsAffiche();
                this.Scene.Render();
                this.ClavierEtat();





            }//Fin du while


            //Remise en place du viewport d'origine
            RM3DCore.D3DDeviceReset(ctrlRender, true, 0, 0);

            //Show la souris
            Cursor.Show();

            // The score is the number of exits reached before the loop ended.
            return iScore;

        }
        #region GetNode
        /// <summary>
        /// Returns the attribute's text, or the default when either the node or the attribute is
        /// absent.
        /// </summary>
        private string GetNodeDefault(XmlNode Node, string Attibute, string ValDefault)
        {
            if (Node == null)
                return ValDefault;
            if (Node.Attributes[Attibute] == null)
                return ValDefault;
            return Node.Attributes[Attibute].Value;
        }
        #endregion
        #region Parametrage Params des parcours
        private void ChargeParams()
        {
            //Ouverture du parametrage
            XmlDocument xmlPar = new XmlDocument();
            // Reads the level's speeds, dead zone and maze size. Load throws if the file cannot be
            // read. When no Level matches, every field keeps its current value, so before the
            // first call the dimensions stay at zero.
            xmlPar.Load(this.sFicParamXml);

            // Absolute XPath that matches the Level element whose ID attribute equals the
            // difficulty text.
            XmlNode xmlLevel = xmlPar.DocumentElement.SelectSingleNode("/Game/Level[@ID=\"" + this.tdDifficulte.ToString() + "\"]");

            if (xmlLevel != null)
            {
                // Numbers are parsed with BioEnvironnement.CultureInfoNumeric, so the decimal
                // separator follows that culture and not the machine's. A present but malformed
                // value makes Parse throw.
                fSpeedZ = float.Parse(GetNodeDefault(xmlLevel, "SpeedZ", "1"), BioEnvironnement.CultureInfoNumeric);
                fSpeedX = float.Parse(GetNodeDefault(xmlLevel, "SpeedX", "1"), BioEnvironnement.CultureInfoNumeric);
                fSpeedRot = float.Parse(GetNodeDefault(xmlLevel, "SpeedRot", "0.1"), BioEnvironnement.CultureInfoNumeric);
                fStable = float.Parse(GetNodeDefault(xmlLevel, "Stable", "0.4"), BioEnvironnement.CultureInfoNumeric);

                iDimentionX = int.Parse(GetNodeDefault(xmlLevel, "DimentionX", "10"), BioEnvironnement.CultureInfoNumeric);
                iDimentionY = int.Parse(GetNodeDefault(xmlLevel, "DimentionY", "10"), BioEnvironnement.CultureInfoNumeric);
            }
        }
        #endregion
        // ********************************************************************
        // InitialiseEcran
        // ********************************************************************
        private void InitialiseEcran()
        {
            //Re-size du controle qui recoit le rendu
            ctrlRender.Top = 0;
            // The render area is fixed at 800 by 600 at the top-left corner, the same size passed
            // to D3DDeviceReset below. The cursor hidden next is shown again at the end of Jouer.
            ctrlRender.Height = 600;
            ctrlRender.Left = 0;
            ctrlRender.Width = 800;

            //Hide la souris
            Cursor.Hide();

            // *****************************************************************************
            // On cree les RMText2D
            // *****************************************************************************
            tx2dFps = new RMText2D(iD3DDeviceID, "Fps", "", 27, 81, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            // Positions are pixels within the 800 by 600 area. Every text starts empty and is
            // filled later by Jouer, InterLabyrinthe or the display methods.
            tx2dAide = new RMText2D(iD3DDeviceID, "tx2dAide", "", 100, 113, Color.FromName("White"), 25, FontWeight.Regular, "Verdana");
            tx2dRegle0 = new RMText2D(iD3DDeviceID, "Regle1", "", 100, 165, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
            tx2dRegle1 = new RMText2D(iD3DDeviceID, "Regle2", "", 100, 200, Color.FromName("DimGray"), 28, FontWeight.Black, "Verdana");
            tx2dTemps = new RMText2D(iD3DDeviceID, "Temps", "", 27, 13, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            tx2dScore = new RMText2D(iD3DDeviceID, "Score", "", 27, 45, Color.FromName("DimGray"), 12, FontWeight.Bold, "Verdana");
            tx2dAcquisition = new RMText2D(iD3DDeviceID, "Acquisition", "", 110, 261, Color.FromName("SteelBlue"), 25, FontWeight.Black, "Verdana");
            tx2dEvaluation = new RMText2D(iD3DDeviceID, "Evaluation", "", 110, 286, Color.FromName("SteelBlue"), 25, FontWeight.Medium, "Verdana");
            // *****************************************************************************
            // On cree le Sprite de Chargement
            // *****************************************************************************
            Logo_chargement logo = new Logo_chargement(iD3DDeviceID, Path.Combine(sD3Ddirectory, "Chargement\\Config.xml"));

            // *****************************************************************************
            //Chargement de la scene
            // *****************************************************************************
            switch (iMode)
            {
                // Mode 0 loads the full scene file and modes 1 and 2 the light one. The loader
                // sprite reports progress while Scene.Load runs.
                case 0:
                    RM3DCore.D3DDeviceReset(ctrlRender, false, 800, 600);
                    Scene.Load(Path.Combine(sD3Ddirectory, "Dedale\\CfDedale.xml"), new ProgressionCallBack(logo.Chargement));
                    break;
                case 1:
                case 2:
                    RM3DCore.D3DDeviceReset(ctrlRender, false, 800, 600);
                    Scene.Load(Path.Combine(sD3Ddirectory, "Dedale\\CfDedaleLight.xml"), new ProgressionCallBack(logo.Chargement));
                    break;
            }
            // *****************************************************************************
            // Ajout des RMText2D a la scene
            // *****************************************************************************
            Scene.AddText2D(tx2dFps);
            // Registering the texts with the scene makes every Render draw them, so a later change
            // to Text shows on the next render.
            Scene.AddText2D(tx2dAide);
            Scene.AddText2D(tx2dRegle0);
            Scene.AddText2D(tx2dRegle1);
            Scene.AddText2D(tx2dTemps);
            Scene.AddText2D(tx2dScore);
            Scene.AddText2D(tx2dAcquisition);
            Scene.AddText2D(tx2dEvaluation);

            Scene.GetObject("progbar").Position.Z = -20;

            // *****************************************************************************
            // Recup des modeles de murs puis suppression de ceux ci de l'affichage
            // *****************************************************************************
            this.rmoBas = this.Scene.GetObject("Bas");
            // The templates must be fetched before DelObject removes them from the scene. The
            // references kept here are what InitLabyrinthe clones for each cell.
            this.rmoDroite = this.Scene.GetObject("Droite");
            this.rmoRien = this.Scene.GetObject("Rien");
            this.rmoBasDroite = this.Scene.GetObject("BasDroite");
            this.rmoGauche = this.Scene.GetObject("Gauche");
            this.rmoHaut = this.Scene.GetObject("Haut");
            this.rmoAngle = this.Scene.GetObject("Angle");

            // *****************************************************************************
            // On elimine les modeles de cellule inutilisable
            // *****************************************************************************
            this.Scene.DelObject("Bas");
            // Removing the templates keeps them from being drawn themselves; only their clones
            // appear.
            this.Scene.DelObject("Droite");
            this.Scene.DelObject("Rien");
            this.Scene.DelObject("BasDroite");
            this.Scene.DelObject("Gauche");
            this.Scene.DelObject("Haut");
            this.Scene.DelObject("Angle");
        }

        #region Déplacements de l'avatar dans le labyrinthe
        private void Deplace()
        {
            // Called once per frame. Reads one platform frame, turns it into a proposed position
            // in v3Mouvement, applies the border exits and wall collisions against celEnCours,
            // then moves the camera or Cible and updates the frame rate.
            PointF curpos = new PointF();

            //Variables de mouvement
            curpos = gp.TrameAcquerir().ptCentre;

            Vector2 vEcart = new Vector2();

            // Offset of the current centre from the calibrated reference.
            vEcart.X = curpos.X - fCentreDeReferenceX;
            vEcart.Y = curpos.Y - fCentreDeReferenceY;
            // Pour controler le bas et non pas la levée, on inverse Y !
            vEcart.Y = -vEcart.Y;

            //***************************************
            //Mouvement en fonction de la position du CG
            //***************************************

            switch (iMode)
            {
                case 0:
                    // Mode 0: the X offset turns the camera and the Y offset walks along the
                    // heading. Each change is offset times coefficient times elapsed seconds.
                    // Example: offset 2, coefficient 0.5 and 40 ms since the last call give 2 *
                    // 0.5 * 0.04 = 0.04 rad.
                    if (System.Math.Abs(vEcart.X) >= fStable)
                    {
                        if (vEcart.X > 0)
                            Scene.Camera.Rotation.Y += vEcart.X * fCoefSpeedRight * (System.Environment.TickCount - iTickDeplace) / 1000.0f;
                        else
                            Scene.Camera.Rotation.Y += vEcart.X * fCoefSpeedLeft * (System.Environment.TickCount - iTickDeplace) / 1000.0f;
                    }
                    if (System.Math.Abs(vEcart.Y) >= fStable)
                    {
                        if (vEcart.Y > 0)
                        {
                            // Forward motion follows the camera heading: sin gives the X part and
                            // cos the Z part. A heading of 0 walks along +Z and pi/2 along +X.
                            v3Mouvement.X += vEcart.Y * fCoefSpeedUp * (System.Environment.TickCount - iTickDeplace) / 1000.0f *
                                (float)System.Math.Sin(Scene.Camera.Rotation.Y);
                            v3Mouvement.Z += vEcart.Y * fCoefSpeedUp * (System.Environment.TickCount - iTickDeplace) / 1000.0f *
                                (float)System.Math.Cos(Scene.Camera.Rotation.Y);
                        }
                        else
                        {
                            // A negative offset, scaled by the down coefficient, walks backward
                            // along the same heading.
                            v3Mouvement.X += vEcart.Y * fCoefSpeedDown * (System.Environment.TickCount - iTickDeplace) / 1000.0f *
                                (float)System.Math.Sin(Scene.Camera.Rotation.Y);
                            v3Mouvement.Z += vEcart.Y * fCoefSpeedDown * (System.Environment.TickCount - iTickDeplace) / 1000.0f *
                                (float)System.Math.Cos(Scene.Camera.Rotation.Y);
                        }
                    }

                    break;

                case 1:
                    // Mode 1: offsets move Cible along the world axes, X for sideways and Y for Z,
                    // with the same dead zone and time scaling.
                    if (System.Math.Abs(vEcart.X) >= fStable)
                    {
                        if (vEcart.X > 0)
                            v3Mouvement.X += vEcart.X * fCoefSpeedRight * (System.Environment.TickCount - iTickDeplace) / 1000.0f;
                        else
                            v3Mouvement.X += vEcart.X * fCoefSpeedLeft * (System.Environment.TickCount - iTickDeplace) / 1000.0f;
                    }
                    if (System.Math.Abs(vEcart.Y) >= fStable)
                    {
                        if (vEcart.Y > 0)
                            v3Mouvement.Z += vEcart.Y * fCoefSpeedUp * (System.Environment.TickCount - iTickDeplace) / 1000.0f;
                        else
                            v3Mouvement.Z += vEcart.Y * fCoefSpeedDown * (System.Environment.TickCount - iTickDeplace) / 1000.0f;
                    }
                    break;

                case 2:
                    // Mode 2 maps the platform position straight to world space and ignores the
                    // reference and the dead zone. The range spans one cell beyond each side of
                    // the maze. Example with 10 cells and PlaqueLargeur 400: X runs from -5 at 0
                    // to 55 at 400, and Z from 55 at 0 down to -5 at 400.
                    v3Mouvement.X = -5 + curpos.X * (5 * (iDimentionX + 2)) / gp.PlaqueLargeur;
                    v3Mouvement.Z = 5 * (iDimentionY + 1) - curpos.Y * (5 * (iDimentionY + 2)) / gp.PlaqueLargeur;
                    break;
                default:
                    break;
            }

            // Cell indices of the proposed position; each cell covers 5 units, so X 12.3 is column
            // 2. Floor puts positions just below 0 in column -1 rather than 0.
            int iX = (int)System.Math.Floor(v3Mouvement.X / 5);
            int iY = (int)System.Math.Floor(v3Mouvement.Z / 5);
            // A move of more than one cell stops in the middle of the next cell, so that each wall
            // on the way is checked; the rest of the move is left to the following frames.
            if (System.Math.Abs(iX - celEnCours.X) > 1)
            {
                // Example: from column 3, a proposed column 6 becomes 4 and X becomes 22.5, the
                // middle of column 4.
                iX = celEnCours.X + System.Math.Sign(iX - celEnCours.X);
                v3Mouvement.X = iX * 5 + 2.5f;
            }
            if (System.Math.Abs(iY - celEnCours.Y) > 1)
            {
                iY = celEnCours.Y + System.Math.Sign(iY - celEnCours.Y);
                v3Mouvement.Z = iY * 5 + 2.5f;
            }


            //Calcul la cellule sur laquelle se trouve l'avatar
            int iXcelEnCours = 0, iYcelEnCours = 0;
            // The cell that confirms an exit comes from the position shown last frame: the camera
            // in mode 0, Cible otherwise. The avatar must already be shown in the exit cell before
            // crossing the border counts.
            switch (iMode)
            {
                case 0:
                    iXcelEnCours = (int)System.Math.Floor(Scene.Camera.Position.X / 5);
                    iYcelEnCours = (int)System.Math.Floor(Scene.Camera.Position.Z / 5);
                    break;
                case 1:
                case 2:
                    iXcelEnCours = (int)System.Math.Floor(Scene.GetObject("Cible").Position.X / 5);
                    iYcelEnCours = (int)System.Math.Floor(Scene.GetObject("Cible").Position.Z / 5);
                    break;


            }


            //Verifie si l'avatar passe une issue du labyrinthe et donc le fait sortir
            if (v3Mouvement.X < 0.75)
            {
                // Left border. Leaving counts only if row iY is in range, its column-0 cell is the
                // exit, and the avatar was shown in that cell. Otherwise X is held at 0.75,
                // keeping a margin from the outer wall. The row needs both bounds here because Z
                // has not been clamped yet.
                if (iY >= 0 && iY < this.iDimentionY && this.labyrinthe[0, iY].Sortie &&
                    0 == iXcelEnCours && iY == iYcelEnCours)
                {
                    // Scoring rebuilds the maze through InterLabyrinthe, which pauses for up to
                    // five seconds, then restarts at the centre cell. iX and iY are reset so the
                    // collision steps below run on the new maze's start cell.
                    this.iScore++;
                    this.InterLabyrinthe();
                    this.celEnCours = this.labyrinthe[iDimentionX / 2, iDimentionY / 2];
                    this.v3Mouvement = new Vector3(2.5f * iDimentionX, 1.5f, 2.5f * iDimentionY);
                    iX = iDimentionX / 2;
                    iY = iDimentionY / 2;
                }
                else
                {
                    // Holding X at 0.75 puts the position back in column 0.
                    v3Mouvement.X = 0.75f;
                    iX = (int)System.Math.Floor(v3Mouvement.X / 5);
                }
            }

            // Top border, with the same rule along Z. The left-border step has already pulled iX
            // back into the grid, or reset it to the centre.
            if (v3Mouvement.Z < 0.75)
            {
                if (iX >= 0 && iX < this.iDimentionX && this.labyrinthe[iX, 0].Sortie &&
                    iXcelEnCours == iX && 0 == iYcelEnCours)
                {
                    this.iScore++;
                    this.InterLabyrinthe();
                    this.celEnCours = this.labyrinthe[iDimentionX / 2, iDimentionY / 2];
                    this.v3Mouvement = new Vector3(2.5f * iDimentionX, 1.5f, 2.5f * iDimentionY);
                    iX = iDimentionX / 2;
                    iY = iDimentionY / 2;
                }
                else
                {
                    v3Mouvement.Z = 0.75f;
                    iY = (int)System.Math.Floor(v3Mouvement.Z / 5);
                }
            }

            // Right border. A column past the last one either exits through a Sortie cell in the
            // last column or is pulled back to 4.25 inside that column, the same wall margin used
            // within cells. iY needs only an upper check because the top step has ruled out
            // negative rows.
            if (iX >= this.iDimentionX)
            {
                if (iY < this.iDimentionY && this.labyrinthe[this.iDimentionX - 1, iY].Sortie &&
                    this.iDimentionX - 1 == iXcelEnCours && iY == iYcelEnCours)
                {
                    this.iScore++;
                    this.InterLabyrinthe();
                    this.celEnCours = this.labyrinthe[iDimentionX / 2, iDimentionY / 2];
                    this.v3Mouvement = new Vector3(2.5f * iDimentionX, 1.5f, 2.5f * iDimentionY);
                    iX = iDimentionX / 2;
                    iY = iDimentionY / 2;
                }
                else
                {
                    v3Mouvement.X = (this.iDimentionX - 1) * 5 + 4.25f;
                    iX = this.iDimentionX - 1;
                }
            }

            // Bottom border, with the same rule along Z. After the steps above, iX is already
            // within the grid.
            if (iY >= this.iDimentionY)
            {
                if (iX < this.iDimentionX && this.labyrinthe[iX, this.iDimentionY - 1].Sortie &&
                    iXcelEnCours == iX && this.iDimentionY - 1 == iYcelEnCours)
                {
                    this.iScore++;
                    this.InterLabyrinthe();
                    this.celEnCours = this.labyrinthe[iDimentionX / 2, iDimentionY / 2];
                    this.v3Mouvement = new Vector3(2.5f * iDimentionX, 1.5f, 2.5f * iDimentionY);
                    iX = iDimentionX / 2;
                    iY = iDimentionY / 2;
                }
                else
                {
                    v3Mouvement.Z = (this.iDimentionY - 1) * 5 + 4.25f;
                    iY = this.iDimentionY - 1;
                }
            }

            // celSuivante is the cell of the proposed position. Comparing it with celEnCours
            // chooses between staying in the cell, a straight step and a diagonal step across a
            // corner.
            Cellule celSuivante = labyrinthe[iX, iY];

            // Within one cell, X % 5 above 4.25 touches the right wall, and below 0.25 the left
            // one, which is the right wall of the cell to the left. Z works the same way with
            // bottom walls. Example: X 14.6 in column 2 with a right wall becomes 14.25.
            if (celEnCours.X == celSuivante.X && celEnCours.Y == celSuivante.Y)
            {
                //L'avatar est dans la meme cellule en cours
                if (v3Mouvement.X % 5 > 4.25f && celEnCours.Droite)
                {
                    v3Mouvement.X = celEnCours.X * 5 + 4.25f;
                }
                else if (v3Mouvement.X % 5 < 0.25f && celEnCours.X > 0)
                {
                    if (labyrinthe[celEnCours.X - 1, celEnCours.Y].Droite)
                        v3Mouvement.X = celEnCours.X * 5 + 0.25f;
                }
                if (v3Mouvement.Z % 5 > 4.25f && celEnCours.Bas)
                {
                    v3Mouvement.Z = celEnCours.Y * 5 + 4.25f;
                }
                else if (v3Mouvement.Z % 5 < 0.25f && celEnCours.Y > 0)
                {
                    // Here iX and iY equal celEnCours, so this reads the bottom wall of the cell
                    // above.
                    if (labyrinthe[iX, iY - 1].Bas)
                        v3Mouvement.Z = celEnCours.Y * 5 + 0.25f;
                }
            }
            else if (celEnCours.X == celSuivante.X)
            {
                //Il y a un mouvement vertical dans le labyrinthe (Z a variee)
                if (celEnCours.Y < celSuivante.Y)
                {
                    // Moving down, the current cell's bottom wall is the one between the two
                    // cells. A wall holds Z at 4.25 in this cell; an opening makes the lower cell
                    // current. X is then kept off the side walls of whichever cell is current.
                    if (celEnCours.Bas)
                    {
                        v3Mouvement.Z = celEnCours.Y * 5 + 4.25f;
                    }
                    else
                    {
                        celEnCours = celSuivante;
                    }

                    if (v3Mouvement.X % 5 > 4.25f && celEnCours.Droite)
                    {
                        v3Mouvement.X = celEnCours.X * 5 + 4.25f;
                    }
                    else if (v3Mouvement.X % 5 < 0.25f && celEnCours.X > 0)
                    {
                        if (labyrinthe[celEnCours.X - 1, celEnCours.Y].Droite)
                            v3Mouvement.X = celEnCours.X * 5 + 0.25f;
                    }
                }
                else if (celEnCours.Y > celSuivante.Y)
                {

                    // Moving up, the wall between is the upper cell's bottom flag. A wall holds Z
                    // at 0.25 of the current cell.
                    if (celSuivante.Bas)
                    {
                        v3Mouvement.Z = celEnCours.Y * 5 + 0.25f;
                    }
                    else
                    {
                        celEnCours = celSuivante;
                    }

                    if (v3Mouvement.X % 5 > 4.25f && celEnCours.Droite)
                    {
                        v3Mouvement.X = celEnCours.X * 5 + 4.25f;
                    }
                    else if (v3Mouvement.X % 5 < 0.25f && celEnCours.X > 0)
                    {
                        if (labyrinthe[celEnCours.X - 1, celEnCours.Y].Droite)
                            v3Mouvement.X = celEnCours.X * 5 + 0.25f;
                    }
                }
            }
            else if (celEnCours.Y == celSuivante.Y)
            {
                //Il y a un mouvement horizontal dans le labyrinthe (X a variee)
                if (celEnCours.X < celSuivante.X)
                {

                    // Moving right, the current cell's right wall decides. An opening moves
                    // celEnCours, and Z is then kept off that cell's top and bottom walls.
                    if (celEnCours.Droite)
                    {
                        v3Mouvement.X = celEnCours.X * 5 + 4.25f;
                    }
                    else
                    {
                        celEnCours = celSuivante;
                    }

                    if (v3Mouvement.Z % 5 > 4.25f && celEnCours.Bas)
                    {
                        v3Mouvement.Z = celEnCours.Y * 5 + 4.25f;
                    }
                    else if (v3Mouvement.Z % 5 < 0.25f && celEnCours.Y > 0)
                    {
                        if (labyrinthe[celEnCours.X, celEnCours.Y - 1].Bas)
                            v3Mouvement.Z = celEnCours.Y * 5 + 0.25f;
                    }

                }
                else if (celEnCours.X > celSuivante.X)
                {

                    // Moving left, the wall between is the left cell's right flag. A wall holds X
                    // at 0.25 of the current cell.
                    if (celSuivante.Droite)
                    {
                        v3Mouvement.X = celEnCours.X * 5 + 0.25f;
                    }
                    else
                    {
                        celEnCours = celSuivante;
                    }

                    if (v3Mouvement.Z % 5 > 4.25f && celEnCours.Bas)
                    {
                        v3Mouvement.Z = celEnCours.Y * 5 + 4.25f;
                    }
                    else if (v3Mouvement.Z % 5 < 0.25f && celEnCours.Y > 0)
                    {
                        if (labyrinthe[celEnCours.X, celEnCours.Y - 1].Bas)
                            v3Mouvement.Z = celEnCours.Y * 5 + 0.25f;
                    }

                }
            }
            else
            {
                //la cellule est en diagonale (les deux coordonnnées on variées
                bool bX = true, bY = true;
                // Diagonal step across the corner the four cells share. bX false blocks the
                // horizontal part and bY false the vertical part, both read from that corner's
                // shape; shapes not listed leave both open. X is resolved first, so the vertical
                // part starts from the column reached. Down-right: the corner is the bottom-right
                // of celEnCours, which is therefore the cell passed in.
                if (celEnCours.X < celSuivante.X && celEnCours.Y < celSuivante.Y)
                {
                    // Going right crosses the segment above the corner, or, after going down, the
                    // one below it. Going down crosses the segment left of it, or the one right of
                    // it. Lhautgauche, for example, closes the upper and left segments, so both
                    // parts are blocked.
                    switch (this.GetCroisement(celEnCours))
                    {
                        case Croisement.complet:
                        case Croisement.Tgauche:
                        case Croisement.Tinverse:
                        case Croisement.Lhautgauche:
                            bX = false;
                            bY = false;
                            break;
                        case Croisement.Tdroite:
                        case Croisement.Vertical:
                            bX = false;
                            break;
                        case Croisement.T:
                        case Croisement.Horizon:
                            bY = false;
                            break;
                        case Croisement.Lbasdroite:
                            bX = false;
                            bY = false;
                            break;
                    }
                    // An open horizontal part makes the neighbour in the same row current; a
                    // blocked one holds X at 4.25 inside the current column.
                    if (bX)
                    {
                        celEnCours = labyrinthe[celSuivante.X, celEnCours.Y];
                    }
                    else
                    {
                        v3Mouvement.X = celEnCours.X * 5 + 4.25f;
                    }
                    // The vertical part uses the column just reached, so after a horizontal pass
                    // it moves down from the new cell.
                    if (bY)
                    {
                        celEnCours = labyrinthe[celEnCours.X, celSuivante.Y];
                    }
                    else
                    {
                        v3Mouvement.Z = celEnCours.Y * 5 + 4.25f;
                    }

                }
                else if (celEnCours.X > celSuivante.X && celEnCours.Y > celSuivante.Y)
                {
                    // Up-left: the corner is the bottom-right of celSuivante, which is therefore
                    // the cell passed in. Blocked parts hold X and Z at 0.25.
                    switch (this.GetCroisement(celSuivante))
                    {
                        case Croisement.complet:
                        case Croisement.Tdroite:
                        case Croisement.T:
                        case Croisement.Lbasdroite:
                            bX = false;
                            bY = false;
                            break;
                        case Croisement.Tgauche:
                        case Croisement.Vertical:
                            bX = false;
                            break;
                        case Croisement.Tinverse:
                        case Croisement.Horizon:
                            bY = false;
                            break;
                        case Croisement.Lhautgauche:
                            bX = false;
                            bY = false;
                            break;
                    }
                    if (bX)
                    {
                        celEnCours = labyrinthe[celSuivante.X, celEnCours.Y];
                    }
                    else
                    {
                        v3Mouvement.X = celEnCours.X * 5 + 0.25f;
                    }
                    if (bY)
                    {
                        celEnCours = labyrinthe[celEnCours.X, celSuivante.Y];
                    }
                    else
                    {
                        v3Mouvement.Z = celEnCours.Y * 5 + 0.25f;
                    }

                }
                else if (celEnCours.X > celSuivante.X && celEnCours.Y < celSuivante.Y)
                {
                    // Down-left: the cell passed in is the left neighbour in the current row.
                    // Blocked parts hold X at 0.25 and Z at 4.25.
                    switch (this.GetCroisement(labyrinthe[celSuivante.X, celEnCours.Y]))
                    {
                        case Croisement.complet:
                        case Croisement.Tdroite:
                        case Croisement.Tinverse:
                        case Croisement.Lhautdroite:
                            bX = false;
                            bY = false;
                            break;
                        case Croisement.Tgauche:
                        case Croisement.Vertical:
                            bX = false;
                            break;
                        case Croisement.T:
                        case Croisement.Horizon:
                            bY = false;
                            break;
                        case Croisement.Lbasgauche:
                            bX = false;
                            bY = false;
                            break;
                    }
                    if (bX)
                    {
                        celEnCours = labyrinthe[celSuivante.X, celEnCours.Y];
                    }
                    else
                    {
                        v3Mouvement.X = celEnCours.X * 5 + 0.25f;
                    }
                    if (bY)
                    {
                        celEnCours = labyrinthe[celEnCours.X, celSuivante.Y];
                    }
                    else
                    {
                        v3Mouvement.Z = celEnCours.Y * 5 + 4.25f;
                    }
                }
                else if (celEnCours.X < celSuivante.X && celEnCours.Y > celSuivante.Y)
                {
                    // Up-right: the cell passed in is the one above in the current column. Blocked
                    // parts hold X at 4.25 and Z at 0.25.
                    switch (this.GetCroisement(labyrinthe[celEnCours.X, celSuivante.Y]))
                    {
                        case Croisement.complet:
                        case Croisement.Tgauche:
                        case Croisement.T:
                        case Croisement.Lbasgauche:
                            bX = false;
                            bY = false;
                            break;
                        case Croisement.Tdroite:
                        case Croisement.Vertical:
                            bX = false;
                            break;
                        case Croisement.Tinverse:
                        case Croisement.Horizon:
                            bY = false;
                            break;
                        case Croisement.Lhautdroite:
                            bX = false;
                            bY = false;
                            break;
                    }
                    if (bX)
                    {
                        celEnCours = labyrinthe[celSuivante.X, celEnCours.Y];
                    }
                    else
                    {
                        v3Mouvement.X = celEnCours.X * 5 + 4.25f;
                    }
                    if (bY)
                    {
                        celEnCours = labyrinthe[celEnCours.X, celSuivante.Y];
                    }
                    else
                    {
                        v3Mouvement.Z = celEnCours.Y * 5 + 0.25f;
                    }
                }
            }

            switch (iMode)
            {
                case 0:

                    // The camera becomes the avatar. The needle's Z rotation is the angle between
                    // the heading vector (sin and cos of Rotation.Y) and the vector from the
                    // camera to the exit point, converted to radians.
                    Scene.Camera.Position = v3Mouvement;

                    //Rotation de l'aiguille en fonction de l'angle de la camera
                    Vecteur2D vCam = new Vecteur2D(new PointF(Scene.Camera.Position.X, Scene.Camera.Position.Z),
                        new PointF(Scene.Camera.Position.X + (float)System.Math.Sin(Scene.Camera.Rotation.Y),
                        Scene.Camera.Position.Z + (float)System.Math.Cos(Scene.Camera.Rotation.Y)));
                    Vecteur2D vSortie = new Vecteur2D(new PointF(Scene.Camera.Position.X, Scene.Camera.Position.Z),
                        new PointF(fXcelSortie, fYcelSortie));

                    Scene.GetObject("aiguille").Rotation.Z = (float)RMMath.DegresToRadian(RMMath.AngleVecteur2D(vCam, vSortie));


                    break;

                case 1:
                case 2:
                    // Cible is moved instead. Its Y is forced to 0 because v3Mouvement keeps the
                    // 1.5 eye height.
                    Scene.GetObject("Cible").Position = v3Mouvement;
                    Scene.GetObject("Cible").Position.Y = 0;
                    break;

                default:
                    break;
            }

            //Calcul la vitesse de deplacement :
            int iMaintenant = System.Environment.TickCount;
            // Frame rate: each call adds 1000 over the milliseconds since the last call, and every
            // 50 samples the sum is averaged and floored. Example: 20 ms frames add 50 each, 2500
            // in all, shown as 50Fps.
            ideltaT = iMaintenant - iRefTempsMvt;
            //Evite les divisions par 0
            if (ideltaT > 0)
            {
                fps += 1000f / ideltaT;
                fpsi++;
            }

            if (fpsi == 50)
            {
                fps = (float)System.Math.Floor(fps / 50);
                this.FpsAffiche(fps.ToString() + "Fps");
                fpsi = 0;
                fps = 0;
            }

            iRefTempsMvt = iMaintenant;

            // Taken last, after any InterLabyrinthe pause, so the transition time does not turn
            // into one large step on the next frame.
            iTickDeplace = System.Environment.TickCount;
        }

        /// <summary>
        /// La fonction EvalCG est appelée pendant l'evalutation des CG de la plaque
        /// </summary>
        /// <param name="i">Le numéro de l'image d'acquisition</param>
        /// <param name="nb">le nombre d'images pendant l'acquisition</param>
        /// <returns>Faux si le joueur a quitté le jeu</returns>
        private bool EvalCG(int i, int nb)
        {
            // Polls the keyboard during calibration so Escape can stop it. False is returned once
            // bBoucle has been cleared.
            this.ClavierEtat();

            if (!bBoucle) return false;

            // Frame 0 only renders. Later frames widen the bar to 0.089 times the fraction done,
            // for example 0.0445 at i 50 of 100.
            if (i > 0)
            {
                Scene.GetObject("splash").Position.Z = 4;


                RMObject rmoProgBar = Scene.GetObject("progbar");
                if (rmoProgBar != null)
                {
                    rmoProgBar.Scaling.X = 0.089f * i / nb;
                    rmoProgBar.Position.Y = -0.005f;

                }
            }
            this.Scene.Render();
            return true;
        }

        #endregion
        #region Gestion du clavier
        /// <summary>
        /// Gestion du clavier
        /// </summary>
        private void ClavierEtat()
        {
            Microsoft.DirectX.DirectInput.KeyboardState keyState = null;
            // With no keyboard device, nothing is read and every key is ignored.
            if (RM3DCore.KeyboardDevice == null)
            {
            }
            else
            {
                try
                {
                    // If reading fails, the device is acquired again and the whole call returns,
                    // so keys are ignored for that frame.
                    keyState = RM3DCore.KeyboardDevice.GetCurrentKeyboardState();
                }
                catch (Microsoft.DirectX.DirectXException)
                {
                    try { RM3DCore.KeyboardDevice.Acquire(); }
                    catch { }
                    return;
                }
                // Escape only clears bBoucle. The game loop, the calibration callback and the
                // transition loop each check it to finish.
                if (keyState[Microsoft.DirectX.DirectInput.Key.Escape])
                {
                    bBoucle = false;
                }
                if (keyState[Microsoft.DirectX.DirectInput.Key.F9] && !bF9Enfonce)
                {
                    // Toggles once a press, on the call where F9 goes down.
                    bDrawFPS = bDrawFPS ? false : true;
                }
                // Remembering F9 means that holding it toggles only once. The new setting shows or
                // clears the text only at the next 50-frame FPS update.
                bF9Enfonce = keyState[Microsoft.DirectX.DirectInput.Key.F9];

                // Arrow keys nudge v3Mouvement directly, without time scaling; the next Deplace
                // applies the walls and borders to the result. In mode 0, up and down step 0.33
                // along the heading; in modes 1 and 2 they step one unit along Z.
                if (keyState[Microsoft.DirectX.DirectInput.Key.UpArrow])
                {
                    switch (iMode)
                    {
                        case 0:
                            v3Mouvement.X += 0.33f * (float)System.Math.Sin(Scene.Camera.Rotation.Y);
                            v3Mouvement.Z += 0.33f * (float)System.Math.Cos(Scene.Camera.Rotation.Y);
                            break;

                        case 1:
                        case 2:
                            v3Mouvement.Z += 1;
                            break;

                        default:
                            break;
                    }
                }
                if (keyState[Microsoft.DirectX.DirectInput.Key.DownArrow])
                {
                    switch (iMode)
                    {
                        case 0:
                            v3Mouvement.X -= 0.33f * (float)System.Math.Sin(Scene.Camera.Rotation.Y);
                            v3Mouvement.Z -= 0.33f * (float)System.Math.Cos(Scene.Camera.Rotation.Y);
                            break;

                        case 1:
                        case 2:
                            v3Mouvement.Z -= 1;
                            break;

                        default:
                            break;
                    }
                }
                // In mode 0, left and right turn the camera by 0.1 rad; in modes 1 and 2 they step
                // one unit along X. In mode 2, the next Deplace replaces X and Z from the
                // platform, so those steps do not last.
                if (keyState[Microsoft.DirectX.DirectInput.Key.LeftArrow])
                {
                    switch (iMode)
                    {
                        case 0:
                            Scene.Camera.Rotation.Y -= 0.1f;
                            break;

                        case 1:
                        case 2:
                            v3Mouvement.X -= 1;
                            break;

                        default:
                            break;
                    }
                }
                if (keyState[Microsoft.DirectX.DirectInput.Key.RightArrow])
                {
                    switch (iMode)
                    {
                        case 0:
                            Scene.Camera.Rotation.Y += 0.1f;
                            break;

                        case 1:
                        case 2:
                            v3Mouvement.X += 1;
                            break;

                        default:
                            break;
                    }
                }
                if (keyState[Microsoft.DirectX.DirectInput.Key.Space])
                {

                }
            }


        }
        #endregion

        #region Zone d'affichage
        /// <summary>
        /// Fonction de mise a jour du score
        /// </summary>
        private void ScoreAffiche()
        {
            // Shows the number of exits reached so far.
            tx2dScore.Text = this.iScore.ToString();
        }
        /// <summary>
        /// Fonction d'affichage du temps restant
        /// </summary>
        private void TempsAffiche()
        {
            // Whole seconds left, by integer division: with 60 s and 12345 ms elapsed it shows
            // 48s.
            this.tx2dTemps.Text = "" + (iDureeTotale - (Environment.TickCount - iTempsDepart) / 1000) + "s";
        }
        /// <summary>
        /// Fonction d'affichage du nombre d'images par seconde
        /// </summary>
        private void FpsAffiche(string sFps)
        {
            // Deplace calls this only every 50 frames, so the displayed text can lag the F9
            // setting by up to 50 frames.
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

        /// <summary>
        /// Destructor
        /// </summary>
        #region IDisposable Membres
        void IDisposable.Dispose()
        {
            // Stops the platform controller, then disposes the scene, then cleans the engine. gp
            // and Scene are created only in Jouer, so this expects Jouer to have run. As an
            // explicit interface member, it is reached through an IDisposable reference or a using
            // block.
            gp.Th_Fin();
            Scene.Dispose();
            RM3DCore.Clean();
        }
        #endregion

        /// <summary>
        /// Retourne le type de croisement qu'il y a dans la cellule à laquelle on
        /// passe les coordonnées de la cellule
        /// </summary>
        /// <param name="celHautGauche">coordonnées de la cellule</param>
        private Croisement GetCroisement(Cellule celHautGauche)
        {
            // Reads the four wall segments that meet at the given cell's bottom-right corner: its
            // right wall (above the corner), its bottom wall (left of it), the right wall of the
            // cell below (below it) and the bottom wall of the cell to the right (right of it).
            // Each of the 16 combinations returns a different value. The cell needs neighbours to
            // the right and below, which every diagonal step in Deplace provides.
            if (celHautGauche.Droite)
            {
                if (celHautGauche.Bas)
                {
                    // Upper and left segments closed. Example: if the right segment is also closed
                    // but the lower one is open, the result is Tinverse.
                    if (this.labyrinthe[celHautGauche.X, celHautGauche.Y + 1].Droite)
                    {
                        if (this.labyrinthe[celHautGauche.X + 1, celHautGauche.Y].Bas)
                        {
                            return Croisement.complet;
                        }
                        else
                        {
                            return Croisement.Tgauche;
                        }
                    }
                    else
                    {
                        if (this.labyrinthe[celHautGauche.X + 1, celHautGauche.Y].Bas)
                        {
                            return Croisement.Tinverse;
                        }
                        else
                        {
                            return Croisement.Lhautgauche;
                        }
                    }
                }
                else
                {
                    // Upper closed, left open: Tdroite when lower and right are closed, Vertical
                    // with only the lower, Lhautdroite with only the right, Verticalhaut with
                    // neither.
                    if (this.labyrinthe[celHautGauche.X, celHautGauche.Y + 1].Droite)
                    {
                        if (this.labyrinthe[celHautGauche.X + 1, celHautGauche.Y].Bas)
                        {
                            return Croisement.Tdroite;
                        }
                        else
                        {
                            return Croisement.Vertical;
                        }
                    }
                    else
                    {
                        if (this.labyrinthe[celHautGauche.X + 1, celHautGauche.Y].Bas)
                        {
                            return Croisement.Lhautdroite;
                        }
                        else
                        {
                            return Croisement.Verticalhaut;
                        }
                    }
                }
            }
            else
            {
                // Upper open: T, Lbasgauche, Horizon and Horizongauche when the left segment is
                // closed, and Lbasdroite, Verticalbas, Horizondroit and aucun when it is open, in
                // the same order of the lower and right segments.
                if (celHautGauche.Bas)
                {
                    if (this.labyrinthe[celHautGauche.X, celHautGauche.Y + 1].Droite)
                    {
                        if (this.labyrinthe[celHautGauche.X + 1, celHautGauche.Y].Bas)
                        {
                            return Croisement.T;
                        }
                        else
                        {
                            return Croisement.Lbasgauche;
                        }
                    }
                    else
                    {
                        if (this.labyrinthe[celHautGauche.X + 1, celHautGauche.Y].Bas)
                        {
                            return Croisement.Horizon;
                        }
                        else
                        {
                            return Croisement.Horizongauche;
                        }
                    }
                }
                else
                {
                    if (this.labyrinthe[celHautGauche.X, celHautGauche.Y + 1].Droite)
                    {
                        if (this.labyrinthe[celHautGauche.X + 1, celHautGauche.Y].Bas)
                        {
                            return Croisement.Lbasdroite;
                        }
                        else
                        {
                            return Croisement.Verticalbas;
                        }
                    }
                    else
                    {
                        if (this.labyrinthe[celHautGauche.X + 1, celHautGauche.Y].Bas)
                        {
                            return Croisement.Horizondroit;
                        }
                        else
                        {
                            return Croisement.aucun;
                        }
                    }
                }
            }
        }

        #region Construit le labyrinthe et les murs 3D
        /// <summary>
        /// Initialise le labyrinthe (grille simulée du labyrinthe) et modélise le labyrinthe
        /// en 3D a l'aide des modeles de murs RMObject
        /// </summary>
        private void InitLabyrinthe()
        {
            //Création du labyrinthe en matrice vide (juste les bords sont remplis)
            this.labyrinthe = new Cellule[this.iDimentionX, this.iDimentionY];
            //Création du tableau de vérification des cellules vierges
            this.labyrintheVierge = new bool[this.iDimentionX, this.iDimentionY];
            // Every cell starts closed on its right and bottom and marked virgin. Each cell stores
            // its own coordinates, which Deplace compares to detect steps.
            for (int i = 0; i < this.iDimentionX; i++)
            {
                for (int j = 0; j < this.iDimentionY; j++)
                {
                    this.labyrintheVierge[i, j] = true;
                    this.labyrinthe[i, j] = new Cellule();
                    this.labyrinthe[i, j].X = i;
                    this.labyrinthe[i, j].Y = j;
                }
            }
            //creusage du labyrinthe
            for (int i = 0; i < this.iDimentionX; i++)
            {
                for (int j = 0; j < this.iDimentionY; j++)
                {
                    // Each still-virgin cell found by the scan seeds carving. A confirm pass opens
                    // one wall to an already carved neighbour, joining this area to earlier ones;
                    // a random walk then carves through virgin cells; a second confirm pass opens
                    // one more wall to a carved neighbour. Creuse gets the coordinates by value,
                    // so each call starts from (i, j). For the first cell, the first pass finds no
                    // carved neighbour.
                    if (this.labyrintheVierge[i, j])
                    {
                        this.labyrintheVierge[i, j] = false;
                        this.Creuse(i, j, true);
                        this.Creuse(i, j, false);
                        this.Creuse(i, j, true);
                    }
                }
            }


            //savoir si la sortie est a gauche, en haut, a droite ou en bas
            int iSortie = this.rmd.Next(3);
            // Chooses the border holding the exit. Bottom and right exits clear the cell's own
            // wall flag. Top and left exits have no flag; instead, the outer wall model is not
            // placed for a Sortie cell in the first row or column. The exit point is the middle of
            // the opening, for example X 17.5 and Z 50 for a bottom exit in column 3 of a 10-row
            // maze.
            switch (iSortie)
            {
                case 0:
                    iSortie = this.rmd.Next(this.iDimentionX - 1);
                    this.labyrinthe[iSortie, this.iDimentionY - 1].Bas = false;
                    this.labyrinthe[iSortie, this.iDimentionY - 1].Sortie = true;
                    fXcelSortie = iSortie * 5 + 2.5f;
                    fYcelSortie = this.iDimentionY * 5;
                    break;
                case 1:
                    iSortie = this.rmd.Next(this.iDimentionY - 1);
                    this.labyrinthe[this.iDimentionX - 1, iSortie].Droite = false;
                    this.labyrinthe[this.iDimentionX - 1, iSortie].Sortie = true;
                    fXcelSortie = this.iDimentionX * 5;
                    fYcelSortie = iSortie * 5 + 2.5f;
                    break;
                case 2:
                    iSortie = this.rmd.Next(this.iDimentionX - 1);
                    this.labyrinthe[iSortie, 0].Sortie = true;
                    fXcelSortie = iSortie * 5 + 2.5f;
                    fYcelSortie = 0;
                    break;
                case 3:
                    iSortie = this.rmd.Next(this.iDimentionY - 1);
                    this.labyrinthe[0, iSortie].Sortie = true;
                    fXcelSortie = 0;
                    fYcelSortie = iSortie * 5 + 2.5f;
                    break;
                default:
                    break;
            }

            //Enleve tous les elements du labyrinthe
            for (int i = this.Scene.Objects.Count - 1; i >= 0; i--)
            {
                // Walks the object list backward, so deleting an entry does not shift the ones
                // still to visit. Everything except the fixed objects named here is removed, which
                // clears the previous maze's walls.
                if (this.Scene.Objects[i].Name != "progbar" && this.Scene.Objects[i].Name != "panel" && this.Scene.Objects[i].Name != "splash" && this.Scene.Objects[i].Name != "Cible" && this.Scene.Objects[i].Name != "Geo" && this.Scene.Objects[i].Name != "aiguille")
                    if (this.Scene.Objects[i].Name != "boussole")
                        this.Scene.DelObject(this.Scene.Objects[i].Name);
            }

            float fTaillegeo = 0;
            //Redimentionne la géométrie du sol
            switch (iMode)
            {
                case 0:
                    Scene.GetObject("Geo").Position.X = 2.5f * this.iDimentionX;
                    Scene.GetObject("Geo").Position.Z = 2.5f * this.iDimentionY;

                    // The floor is scaled to the maze diagonal: for 10 by 10 cells, sqrt(50² +
                    // 50²) ≈ 70.7. Both mode branches compute the same value.
                    fTaillegeo = (5 * this.iDimentionX) * (5 * this.iDimentionX) + (5 * this.iDimentionY) * (5 * this.iDimentionY);
                    fTaillegeo = (float)System.Math.Sqrt(fTaillegeo);

                    Scene.GetObject("Geo").Scaling = new Vector3(fTaillegeo, fTaillegeo, fTaillegeo);
                    break;

                case 1:
                case 2:

                    Scene.GetObject("Geo").Position.X = 2.5f * this.iDimentionX;
                    Scene.GetObject("Geo").Position.Z = 2.5f * this.iDimentionY;

                    fTaillegeo = (5 * this.iDimentionX) * (5 * this.iDimentionX) + (5 * this.iDimentionY) * (5 * this.iDimentionY);
                    fTaillegeo = (float)System.Math.Sqrt(fTaillegeo);

                    Scene.GetObject("Geo").Scaling = new Vector3(fTaillegeo, fTaillegeo, fTaillegeo);


                    break;

                default:
                    break;
            }

            //Constuction 3d du labyrinthe en fonction de la matrice labyrinthe
            for (int j = 0; j < this.iDimentionY; j++)
            {
                // Each cell's models sit at its corner (5i, 5j). The names pair a prefix with i-j,
                // so every clone is unique and the GetObject calls right after AddObject find it.
                for (int i = 0; i < this.iDimentionX; i++)
                {
                    //Mur de gauche
                    if (i == 0 && !this.labyrinthe[i, j].Sortie)
                    {
                        this.Scene.AddObject(this.rmoGauche.Clone("G" + i + "-" + j));
                        this.Scene.GetObject("G" + i + "-" + j).Position.X = 5 * i;
                        this.Scene.GetObject("G" + i + "-" + j).Position.Z = 5 * j;
                    }
                    //Mur du haut
                    if (j == 0 && !this.labyrinthe[i, j].Sortie)
                    {
                        this.Scene.AddObject(this.rmoHaut.Clone("H" + i + "-" + j));
                        this.Scene.GetObject("H" + i + "-" + j).Position.X = 5 * i;
                        this.Scene.GetObject("H" + i + "-" + j).Position.Z = 5 * j;
                    }
                    //Cellule finale en fonction de si mur de droite / mur du bas / mur des deux a la fois
                    if (this.labyrinthe[i, j].Bas && this.labyrinthe[i, j].Droite)
                    {
                        // One model covers the cell's right and bottom walls: BasDroite for both,
                        // Droite or Bas for one, and none when both are open.
                        this.Scene.AddObject(this.rmoBasDroite.Clone(i + "-" + j));
                        this.Scene.GetObject(i + "-" + j).Position.X = 5 * i;
                        this.Scene.GetObject(i + "-" + j).Position.Z = 5 * j;
                    }
                    else if (this.labyrinthe[i, j].Droite)
                    {
                        this.Scene.AddObject(this.rmoDroite.Clone(i + "-" + j));
                        this.Scene.GetObject(i + "-" + j).Position.X = 5 * i;
                        this.Scene.GetObject(i + "-" + j).Position.Z = 5 * j;
                    }
                    else if (this.labyrinthe[i, j].Bas)
                    {
                        this.Scene.AddObject(this.rmoBas.Clone(i + "-" + j));
                        this.Scene.GetObject(i + "-" + j).Position.X = 5 * i;
                        this.Scene.GetObject(i + "-" + j).Position.Z = 5 * j;
                    }
                    switch (iMode)
                    {
                        // Only mode 0 adds the Rien model under every cell.
                        case 0:

                            //Modele rien ajoute sous chaque cellule
                            this.Scene.AddObject(this.rmoRien.Clone("R" + i + "-" + j));
                            this.Scene.GetObject("R" + i + "-" + j).Position.X = 5 * i;
                            this.Scene.GetObject("R" + i + "-" + j).Position.Z = 5 * j;

                            break;

                        case 1:
                        case 2:
                            break;

                        default:
                            break;
                    }


                    //Si le mur du bas et le mur de droite : mur haut/gauche seul qui ressort
                    if (i < this.iDimentionX - 1 && j < this.iDimentionY - 1)
                    {
                        // An angle piece goes at the cell's bottom-right corner when the segment
                        // below the corner (right wall of the cell below) and the segment right of
                        // it (bottom wall of the cell to the right) are both present. The last row
                        // and column are skipped because those neighbours do not exist.
                        if (this.labyrinthe[i, j + 1].Droite && this.labyrinthe[i + 1, j].Bas)
                        {
                            this.Scene.AddObject(this.rmoAngle.Clone("A" + i + "-" + j));
                            this.Scene.GetObject("A" + i + "-" + j).Position.X = 5 * i;
                            this.Scene.GetObject("A" + i + "-" + j).Position.Z = 5 * j;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fonction qui gère le moment intermédiaire entre chaque labyrinthes (recréer
        /// un labyrinthes et son modèle 3D avec affichage d'un message et d'une évaluation
        /// du centre de gravité)
        /// </summary>
        private void InterLabyrinthe()
        {
            //Affiche le splash et la barre de progression
            this.Scene.GetObject("progbar").Position.Y = -0.005f;
            this.Scene.GetObject("splash").Position.Y = 0.65f;

            this.Scene.GetObject("progbar").Position.Z = 4;
            this.Scene.GetObject("splash").Position.Z = 4;

            this.tx2dAide.Text = Textes_Dedale.MSG_Victoire0;
            this.tx2dRegle0.Text = Textes_Dedale.MSG_Victoire1;
            this.tx2dRegle1.Text = Textes_Dedale.MSG_Victoire2;
            this.tx2dAcquisition.Text = Textes_Dedale.MSG_Victoire3;
            this.tx2dEvaluation.Text = Textes_Dedale.MSG_Victoire4;

            // The new grid is built while the messages show. celEnCours still refers to a cell of
            // the old grid until the caller resets it, as Deplace does right after this returns.
            this.InitLabyrinthe();

            int iTickDepart = Environment.TickCount;
            RMObject rmo = this.Scene.GetObject("progbar");
            // Five-second transition that Escape can end early, since ClavierEtat is polled on
            // each pass. The bar grows to 0.089 over the five seconds.
            while (Environment.TickCount - iTickDepart < 5000 && bBoucle)
            {
                this.ClavierEtat();
                if (rmo != null)
                {
                    rmo.Scaling.X = 0.089f * (Environment.TickCount - iTickDepart) / 5000;
                }
                switch (iMode)
                {
                    case 0:
                        // The mode 0 camera glides along Z from the top edge toward the centre at
                        // height 5, pitched down by pi/4. Example: with 10 rows, halfway through,
                        // Z is 12.5.
                        Scene.Camera.Position.X = 2.5f * iDimentionX;
                        Scene.Camera.Position.Z = 0;
                        Scene.Camera.Position.Y = 5;

                        Scene.Camera.Rotation.X = (float)Math.PI / 4;
                        Scene.Camera.Rotation.Y = 0.0f;
                        Scene.Camera.Rotation.Z = 0.0f;

                        Scene.Camera.Position.Z = 2.5f * iDimentionY * (Environment.TickCount - iTickDepart) / 5000;

                        break;

                    case 1:
                    case 2:
                        Scene.GetObject("Cible").Position.X = 2.5f * iDimentionX;
                        Scene.GetObject("Cible").Position.Z = 2.5f * iDimentionY;
                        Scene.GetObject("Cible").Position.Y = 0.0f;

                        Scene.GetObject("Cible").Rotation.X = 0;
                        Scene.GetObject("Cible").Rotation.Y = 0;
                        Scene.GetObject("Cible").Rotation.Z = 0;


                        // Modes 1 and 2 raise and tilt the camera toward the overhead view, ending
                        // at 5 times the larger dimension with a half-pi pitch. Example: a 10 by
                        // 10 maze at 2500 ms gives Y 27.5, Z 12.5 and pitch pi/4.
                        Scene.Camera.Position.X = 2.5f * iDimentionX;
                        Scene.Camera.Rotation.Y = 0.0f;
                        Scene.Camera.Rotation.Z = 0.0f;
                        Scene.Camera.Position.Z = 2.5f * iDimentionY * (Environment.TickCount - iTickDepart) / 5000;

                        Scene.Camera.Rotation.X = (float)Math.PI / 2 * (Environment.TickCount - iTickDepart) / 5000;
                        Scene.Camera.Position.Y = 5 + (5 * (System.Math.Max(this.iDimentionX, this.iDimentionY) - 1)) * (Environment.TickCount - iTickDepart) / 5000f;

                        break;

                    default:
                        break;
                }

                this.Scene.Render();

            }

            this.tx2dAide.Text = "";
            this.tx2dRegle0.Text = "";
            this.tx2dRegle1.Text = "";
            this.tx2dAcquisition.Text = "";
            this.tx2dEvaluation.Text = "";

            Scene.GetObject("progbar").Position.Y = -20;
            Scene.GetObject("splash").Position.Y = -20;

            // Restores the same playing view Jouer sets after calibration, so play resumes from
            // the maze centre.
            switch (iMode)
            {
                case 0:
                    //Camera revient au point initial
                    Scene.Camera.Position.X = 2.5f * iDimentionX;
                    Scene.Camera.Position.Z = 2.5f * iDimentionY;
                    Scene.Camera.Position.Y = 1.5f;

                    Scene.Camera.Rotation.X = 0.0f;
                    Scene.Camera.Rotation.Y = 0.0f;
                    Scene.Camera.Rotation.Z = 0.0f;

                    break;

                case 1:
                case 2:

                    //Position de depart de la camera
                    Scene.Camera.Position.Y = 5 * System.Math.Max(this.iDimentionX, this.iDimentionY);
                    Scene.Camera.Position.X = 2.5f * iDimentionX;
                    Scene.Camera.Position.Z = 2.5f * iDimentionY;

                    Scene.Camera.Rotation.X = (float)Math.PI / 2;

                    Scene.GetObject("Cible").Position.X = 2.5f * iDimentionX;
                    Scene.GetObject("Cible").Position.Z = 2.5f * iDimentionY;
                    Scene.GetObject("Cible").Position.Y = 0.0f;

                    Scene.GetObject("Cible").Rotation.X = 0;
                    Scene.GetObject("Cible").Rotation.Y = 0;
                    Scene.GetObject("Cible").Rotation.Z = 0;

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Verifie si une case est vierge ou non (si non hors labyrinthe ou case déjà affectée par la fonction de creusage)
        /// </summary>
        private bool CaseVierge(int iX, int iY, bool bCreuseDejaInit)
        {
            // Cells outside the grid never qualify. With bCreuseDejaInit false the test means
            // still virgin; with true it means already carved, which is what the confirm passes of
            // Creuse look for.
            if (this.iDimentionX <= iX || this.iDimentionY <= iY || -1 >= iX || -1 >= iY)
                return false;
            if (bCreuseDejaInit)
                return !labyrintheVierge[iX, iY];
            else
                return labyrintheVierge[iX, iY];

        }

        /// <summary>
        /// Creusage récursif du labyrinthe
        /// bCreuseDejaInit permer de savoir si l'on confirme le creusage et non le premier passage
        /// </summary>
        private void Creuse(int iX, int iY, bool bCreuseDejaInit)
        {
            // In walk mode (flag false), repeatedly picks a qualifying neighbour at random, marks
            // it carved, opens the wall between and moves there, stopping when none qualifies. In
            // confirm mode the do-while runs once, so at most one wall is opened.
            List<Direction> lstDir = new List<Direction>();
            int iAlea = 0;
            do
            {

                //remet la liste a vide
                lstDir.Clear();
                //cherche les cellules vierges (et non déjà creusées lors de l'appel de confirmation
                //de creusage)
                if (CaseVierge(iX, iY - 1, bCreuseDejaInit))
                    lstDir.Add(Direction.haut);
                if (CaseVierge(iX + 1, iY, bCreuseDejaInit))
                    lstDir.Add(Direction.droite);
                if (CaseVierge(iX, iY + 1, bCreuseDejaInit))
                    lstDir.Add(Direction.bas);
                if (CaseVierge(iX - 1, iY, bCreuseDejaInit))
                    lstDir.Add(Direction.gauche);

                if (lstDir.Count > 0)
                {
                    //Si il reste au moins une cellule vierge a côté de la cellule,
                    //en créer et l'y deplacer
                    iAlea = this.rmd.Next(lstDir.Count - 1);
                    // Each wall is stored on the upper or left cell of the pair. Going up clears
                    // the upper cell's Bas, going left clears the left cell's Droite, and going
                    // right or down clears the current cell's own flag.
                    switch ((Direction)lstDir[iAlea])
                    {
                        case Direction.haut:
                            // Marking the neighbour before moving keeps the walk from revisiting
                            // it and keeps the scan in InitLabyrinthe from seeding there again.
                            this.labyrintheVierge[iX, iY - 1] = false;
                            this.labyrinthe[iX, iY - 1].Bas = false;
                            iY--;
                            break;
                        case Direction.droite:
                            this.labyrintheVierge[iX + 1, iY] = false;
                            this.labyrinthe[iX, iY].Droite = false;
                            iX++;
                            break;
                        case Direction.bas:
                            this.labyrintheVierge[iX, iY + 1] = false;
                            this.labyrinthe[iX, iY].Bas = false;
                            iY++;
                            break;
                        case Direction.gauche:
                            this.labyrintheVierge[iX - 1, iY] = false;
                            this.labyrinthe[iX - 1, iY].Droite = false;
                            iX--;
                            break;
                    }
                }

            } while (lstDir.Count > 0 && !bCreuseDejaInit);
        }
        #endregion
    }
}
