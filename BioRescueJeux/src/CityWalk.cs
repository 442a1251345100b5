/*
 * Runs a timed walking exercise in which the player's centre of pressure on a force plate drives
 * the view: the forward/back offset sets how fast rows of characters and the scenery scroll toward
 * the camera, and the sideways offset steers the camera between lanes to dodge them. Jouer sets
 * everything up in a fixed order: plate gateway, 3D device, screen, sounds, then a calibration
 * pass that records the resting centre. It then runs the render loop until time runs out or Escape
 * is pressed, and returns the score. The calibrated centre, the stability limits, the character
 * grid and the score are fields shared by the loop and its helpers.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.DirectSound;

using Bio.Enumeration;
using RMTools;
using RM3D.Chargement;
using RM3DEngine;
using Gplaque;
using BioRescue.Structure;

using BioRescue.Jeux.BioRescueCityWalk;

namespace BioRescue.Jeux
{
    /// <summary>
    /// Implements the exercise contract: a single Jouer call blocks for the whole session and
    /// returns the score, and Dispose releases the sounds and the scene afterwards.
    /// </summary>
    public class CityWalk : IExercice
    {
        #region membre

        #region const
        /// <summary>
        /// Depth of one scenery block; the background pieces and ambient sound sources are recycled
        /// in multiples of this length.
        /// </summary>
        const int SCENE_LENGTH = 80;
        /// <summary>
        /// Number of rendered frames between two updates of the frame-rate text.
        /// </summary>
        const int FRAME_TO_FREQUENCE = 50;
        /// <summary>
        /// Number of character rows alive at once, each spaced iSpacing apart in depth.
        /// </summary>
        const int NB_LIGNE = 4;
        /// <summary>
        /// Number of character models present in the loaded scene, named "charact0" to "charact5";
        /// any further character is a clone of one of them.
        /// </summary>
        const int NB_DIFFERENT_CHARACTER = 6;
        /// <summary>
        /// Number of lanes across the road; a row places each of its characters in a distinct lane.
        /// </summary>
        const int NB_DIFFERENT_POSITION_CHARACTER = 7;
        /// <summary>
        /// Depth at which the first row starts; row n starts at this value plus n times iSpacing.
        /// </summary>
        const float START_CHARACTER = 30;
        /// <summary>
        /// Half-width of the walkable road: lanes span -CAMERA_X to +CAMERA_X, and the camera is
        /// clamped to the same range.
        /// </summary>
        const float CAMERA_X = 5.5f;
        #endregion

        #region Variables d'environements
        /// <summary>
        /// Folder holding the 3D resources, combined with relative paths such as "City
        /// Walk\\CfCity.xml".
        /// </summary>
        String sD3Ddirectory;
        /// <summary>
        /// Path of the XML file read by SceneParamLoad for the per-level settings.
        /// </summary>
        String sFicParamXml;
        /// <summary>
        /// Window control the Direct3D device renders into; InitialiseEcran resizes it to 800 by
        /// 600.
        /// </summary>
        private Control ctrlRender;
        #endregion

        #region Variables d'evalution
        /// <summary>
        /// Indexed [row, slot in row], with NB_LIGNE rows and iNbCharacter slots, filled in
        /// SceneAffiche.
        /// </summary>
        StructPersonage[,] rmObjChars;              // Objets personages  (avec l'ADN du pilote)
        /// <summary>
        /// Left edge of each lane; with CAMERA_X 5.5 and 7 lanes the spacing is 11/7 ≈ 1.571,
        /// giving -5.5, -3.93, -2.36, -0.79, 0.79, 2.36, 3.93.
        /// </summary>
        float[] fCharactPositionX;                  // Positions en X des personages
        /// <summary>
        /// Comes from the level's "Personnage" attribute; it must not exceed the lane count, or
        /// CharacterPositionX never finds a free lane.
        /// </summary>
        int iNbCharacter;                           // Nombre de personages par ligne
        int iSpacing;                               // Espace entre chaque Charactere

        /// <summary>
        /// Each row that passes the camera adds iNbCharacter points, or one less if the camera hit
        /// one of its characters.
        /// </summary>
        int iScore;                                 // Score du joueur
        int iDureeTotale;                           // Duree du test en seconde
        /// <summary>
        /// Reset once loading is done so that load and calibration time do not count against the
        /// duration.
        /// </summary>
        int iTickDepart;                            // Tick du debut du test
        #endregion

        #region variable d'acquisition
        /// <summary>
        /// Gateway to the force plate; it supplies calibration and the frames read on every tick,
        /// and is shut down with Th_Fin at the end of Jouer.
        /// </summary>
        GestionPlateforme gp;
        /// <summary>
        /// Baseline set by the calibration in RegleDisplay; every later frame is measured against
        /// it.
        /// </summary>
        PointF ptCentre;                            // point central moyen
        float fLimStabLeft;                         // limite gauche de la zone de stabilisation
        float fLimStabRight;                        // limite droite de la zone de stabilisation
        float fLimStabUp;                           // limite superieur de la zone de stabilisation
        float fLimStabDown;                         // limite inferieur de la zone de stabilisation
        /// <summary>
        /// Set to the level speed divided by the matching limit, so the lateral speed scales with
        /// the player's side limit.
        /// </summary>
        float fCoefSpeedLeft;                       // coefficients de vitesse du regl au deplacement a gauche
        float fCoefSpeedRight;                      // coefficients de vitesse du regl au deplacement a droite
        #endregion

        #region Variables d'affichage
        /// <summary>
        /// Object count after the scene loads, minus the base models and one; CharacterPositionX
        /// sorts from index iPosInsert - 1 to the end of the object list.
        /// </summary>
        int iPosInsert;                             // Indexe d'insertion jusqu'à laquelle ne faire le tri en Z
        #endregion

        #region variables 3D
        RMScene scene;
        /// <summary>
        /// Device identifier returned by RM3DCore.InitRM3DCore and passed to every text and scene
        /// object created afterwards.
        /// </summary>
        int ID3DDeviceID;
        #endregion

        #region variable sonore et card audio
        RMSound2D soundColide1;                     // Son du personage a la collision enfant
        RMSound2D soundColide2;                     // Son du personage a la collision enfant
        RMSound2D soundColide3;                     // Son du personage a la collision enfant
        RMSound2D soundColide4;                     // Son du personage a la collision Femme
        RMSound2D soundWalk;                        // Son du personage qui marche
        RMSound3D soundCity;                        // Son orgine d'ambiance de la ville
        RMSound3D soundPark;                        // Son origine de l'ambiance du pardc
        RMListener listener;
        #endregion

        #region variable de sauvegarde pour text
        private RMText2D tx2dFps;
        private RMText2D tx2dAide;
        private RMText2D tx2dRegle0;
        private RMText2D tx2dRegle1;
        private RMText2D tx2dTemps;
        private RMText2D tx2dScore;
        private RMText2D tx2dAcquisition;
        private RMText2D tx2dEvaluation;
        #endregion

        #region anciennes variables
        /// <summary>
        /// Assigned here but not read by the methods below.
        /// </summary>
        bool bStop = false;
        bool bDrawFPS = false;
        /// <summary>
        /// Holds the F9 state seen on the previous keyboard read, so a held key toggles the
        /// frame-rate display only once.
        /// </summary>
        bool bF9Enfonce = false;                    // F9 tenue au tour précédent
        #endregion

        #endregion

        #region Constructeur
        /// <summary>
        /// Only stores the render target and the two paths; all device, scene and sound setup waits
        /// until Jouer.
        /// </summary>
        public CityWalk(Control _ctrlRender, String _sFicParamXml, String _sD3Ddirectory)
        {
            this.ctrlRender = _ctrlRender;
            this.sD3Ddirectory = _sD3Ddirectory;
            this.sFicParamXml = _sFicParamXml;
        }
        #endregion

        #region Fonction Public

        /// <summary>
        /// Execute le programme
        /// </summary>
        int IExercice.Jouer(DescripteurDeJeu ddj_Parametres)
        {
            // Resets the score so it does not carry over from an earlier session.
            iScore = 0;
            iDureeTotale = ddj_Parametres.iDuree;

            // Maps the compass limits to the stabilisation box: west is left, east is right, north
            // is up and south is down.
            fLimStabLeft = ddj_Parametres.fEnvOuest;
            fLimStabRight = ddj_Parametres.fEnvEst;
            fLimStabUp = ddj_Parametres.fEnvNord;
            fLimStabDown = ddj_Parametres.fEnvSud;

            // Divides the road width 2 × 5.5 = 11 into 7 equal lanes, each about 1.571 wide.
            float fSpace = 2 * CAMERA_X / (float)NB_DIFFERENT_POSITION_CHARACTER;
            fCharactPositionX = new float[NB_DIFFERENT_POSITION_CHARACTER];

            for (int i = 0; i < NB_DIFFERENT_POSITION_CHARACTER; i++)
            {
                fCharactPositionX[i] = -CAMERA_X + i * fSpace;
            }

            // The plate must exist before RegleDisplay calibrates and before the loop reads frames
            // from it.
            gp = new GestionPlateforme(ddj_Parametres.plaque, ddj_Parametres.sPlaqueParam);
            gp.TurnAcquisition = ddj_Parametres.turn;

            // Device and scene must exist before InitialiseEcran, which creates its texts on this
            // device and loads the geometry into the scene.
            ID3DDeviceID = RM3DCore.InitRM3DCore(ctrlRender, RM3DEngine.Device.Hardware);
            scene = new RMScene(ID3DDeviceID);

            this.InitialiseEcran();
            this.InitialiseSon();
            // Calibrates the centre for 5000 ticks while the rules are shown; it must run before
            // SceneAffiche, whose movement code reads ptCentre.
            this.RegleDisplay(5000);
            this.SceneAffiche(ddj_Parametres.gameLevel);

            // Stops the plate's acquisition once the loop has ended, before the score is returned.
            gp.Th_Fin();

            return iScore;
        }

        #endregion

        #region Fonction Private

        #region Chargement de l'exercice

        /// <summary>
        /// chargement des parametres de la simulation à partir d'un fichier xml
        /// </summary>
        private void SceneParamLoad(GameLevel _tdDifficulte,
                                    ref float _fSpeedMinZ,
                                    ref float _fSpeedMaxZ, 
                                    ref float _fSpeedX, 
                                    ref int _iNbCharacter, 
                                    ref int _iSpacing,
                                    ref float _fStable)
        {
            // The file is reloaded on each call, and each value is parsed with the application's
            // numeric culture, so decimal separators follow that culture and not the system's.
            XmlDocument ficParamXml = new XmlDocument();
            ficParamXml.Load(this.sFicParamXml);
            // Selects the Level element whose ID attribute equals the enum name of the level.
            XmlNode levelStandard = ficParamXml.DocumentElement.SelectSingleNode
                ("/Game/Level[@ID=\"" + _tdDifficulte.ToString() + "\"]");

            // If no matching level exists, every ref argument keeps its incoming value;
            // SceneAffiche zeroes them first. A missing attribute inside a found level throws
            // instead.
            if (levelStandard != null)
            {
                _fSpeedMinZ = float.Parse
                    (levelStandard.Attributes["SpeedMinZ"].Value,
                    Bio.Environnement.BioEnvironnement.CultureInfoNumeric);

                _fSpeedMaxZ = float.Parse
                    (levelStandard.Attributes["SpeedMaxZ"].Value,
                    Bio.Environnement.BioEnvironnement.CultureInfoNumeric);

                _fSpeedX = float.Parse
                    (levelStandard.Attributes["SpeedX"].Value,
                    Bio.Environnement.BioEnvironnement.CultureInfoNumeric);

                _iNbCharacter = int.Parse
                    (levelStandard.Attributes["Personnage"].Value,
                    Bio.Environnement.BioEnvironnement.CultureInfoNumeric);

                _iSpacing = int.Parse
                    (levelStandard.Attributes["Espacement"].Value,
                    Bio.Environnement.BioEnvironnement.CultureInfoNumeric);

                _fStable = float.Parse
                    (levelStandard.Attributes["Stable"].Value,
                    Bio.Environnement.BioEnvironnement.CultureInfoNumeric);
            }
        }

        /// <summary>
        /// effectue l'evaluation/chargement d'ecran de chargement
        /// </summary>
        private bool EvalCG(int i, int nb)
        {
            // Progress callback used during calibration: i is the current step and nb the total.
            if (i > 0)
            {
                RMObject rmObj = scene.GetObject("progbar");
                if (rmObj != null)
                {
                    // Grows the progress bar in proportion: halfway (i = 50, nb = 100) gives
                    // 0.0445, and the final step gives 0.089.
                    rmObj.Scaling.X = .089f * i / nb;
                }
            }
            scene.Render();

            // Always returns true.
            return true;
        }

        #endregion

        #region Affichage de la scene
        /// <summary>
        /// Initialise l'affichage de la scene
        /// </summary>
        private void InitialiseEcran()
        {
            // Positionnel'aire d'affichage du render par rapport a la fenetre mère

            ctrlRender.Top = 0;
            // Fixes the render area at 800 by 600, matching the size passed to D3DDeviceReset
            // below.
            ctrlRender.Height = 600;
            ctrlRender.Left = 0;
            ctrlRender.Width = 800;

            // désactivation du curseur de la souris

            Cursor.Hide();

            // creations des textes pour le contenue de la scene

            tx2dFps = new RMText2D(ID3DDeviceID, "Fps", "", 27, 81, Color.DimGray, 12,
                FontWeight.Bold, "Verdana");

            // The texts created here are named; RegleDisplay later removes five of them by these
            // names, so names and removals must stay in step.
            tx2dAide = new RMText2D(ID3DDeviceID, "tx2dAide", "", 100, 113, Color.White, 25,
                FontWeight.Normal, "Verdana");

            tx2dRegle0 = new RMText2D(ID3DDeviceID, "Regle1", "", 100, 165, Color.DimGray, 28,
                FontWeight.Heavy, "Verdana");

            tx2dRegle1 = new RMText2D(ID3DDeviceID, "Regle2", "", 100, 200, Color.DimGray, 28,
                FontWeight.Heavy, "Verdana");

            tx2dTemps = new RMText2D(ID3DDeviceID, "Temps", "", 27, 13, Color.DimGray, 12,
                FontWeight.Bold, "Verdana");

            tx2dScore = new RMText2D(ID3DDeviceID, "Score", "", 27, 45, Color.DimGray, 12,
                FontWeight.Bold, "Verdana");

            tx2dAcquisition = new RMText2D(ID3DDeviceID, "Acquisition", "", 110, 261,
                Color.SteelBlue, 25, FontWeight.Heavy, "Verdana");

            tx2dEvaluation = new RMText2D(ID3DDeviceID, "Evaluation", "", 110, 286,
                Color.SteelBlue, 25, FontWeight.Medium, "Verdana");

            // Chargement de la scene (geometrie)

            Logo_chargement log = new Logo_chargement(ID3DDeviceID, Path.Combine(sD3Ddirectory,"Chargement\\Config.xml"));
            // The device is reset to 800 by 600 before the scene is loaded; the logo's Chargement
            // method reports the load progress.
            RM3DCore.D3DDeviceReset(ctrlRender, false, 800, 600);
            scene.Load(Path.Combine(sD3Ddirectory, "City Walk\\CfCity.xml"), new ProgressionCallBack(log.Chargement));
            log.Dispose();

            // Taken before any clones are added, so clones appended later fall inside the range
            // that CharacterPositionX sorts.
            iPosInsert = scene.Objects.Count - NB_DIFFERENT_CHARACTER - 1;

            // Ajout de text à la scene

            scene.AddText2D(tx2dFps);
            // Texts must be attached to the scene before the first Render, or they are not drawn.
            scene.AddText2D(tx2dAide);
            scene.AddText2D(tx2dRegle0);
            scene.AddText2D(tx2dRegle1);
            scene.AddText2D(tx2dTemps);
            scene.AddText2D(tx2dScore);
            scene.AddText2D(tx2dAcquisition);
            scene.AddText2D(tx2dEvaluation);

            // Ajout du contenue des texts

            tx2dAide.Text = Constantes.STRING_AIDE;
            // Sets the rule texts for the loading screen; RegleDisplay sets them again before
            // calibrating.
            tx2dRegle0.Text = Textes_CityWalk.ResourceManager.GetString("MSG_Regle0",
                                Textes_CityWalk.Culture);
            tx2dRegle1.Text = Textes_CityWalk.ResourceManager.GetString("MSG_Regle1",
                                Textes_CityWalk.Culture);

            // Renders once so the rules and loading visuals are on screen before calibration
            // starts.
            scene.Render();
        }

        /// <summary>
        /// Creates the listener, the one-shot collision and footstep sounds, and two looping
        /// ambient sources placed in depth so that SceneAvance can scroll them past the listener.
        /// </summary>
        private void InitialiseSon()
        {
            listener = new RMListener();
            // Rolloff 2 makes the ambient sources fade faster with distance; Doppler 1 keeps the
            // normal pitch shift as they move.
            listener.RolloffFactor = 2.0f;
            listener.DopplerFactor = 1.0F;

            soundColide1 = new RMSound2D("Collision1", Path.Combine(sD3Ddirectory ,"City Walk\\HUMPF.WAV"));
            soundColide2 = new RMSound2D("Collision2", Path.Combine(sD3Ddirectory, "City Walk\\OH.WAV"));
            soundColide3 = new RMSound2D("Collision3", Path.Combine(sD3Ddirectory, "City Walk\\HUH2.WAV"));
            soundColide4 = new RMSound2D("Collision4", Path.Combine(sD3Ddirectory,"City Walk\\HUH.WAV"));
            soundWalk = new RMSound2D("Walk", Path.Combine(sD3Ddirectory,"City Walk\\walking1a.wav"));

            soundCity = new RMSound3D("soundCity");
            soundCity.LoadWavSoundFile(Path.Combine(sD3Ddirectory,"City Walk\\city1a.wav"), 10, 40, true);
            // The city source starts 120 units ahead and the park source 40 units ahead; both are
            // then moved toward the listener with the scenery.
            soundCity.Position = new Vector3(0, 0, 120);

            soundPark = new RMSound3D("soundPark");
            soundPark.LoadWavSoundFile(Path.Combine(sD3Ddirectory,"City Walk\\park1a.wav"), 10, 40, true);
            soundPark.Position = new Vector3(0, 0, 40);
        }

        /// Methodes d'examen et de jugement des exercices

        /// <summary>
        /// Boucle d'affichage de la scene
        /// </summary>
        private void SceneAffiche(GameLevel _tdDifficulte)
        {

            // Set here and again after loading; only the second value is used for the time limit.
            this.iTickDepart = Environment.TickCount;

            // Initialisation des variables de calcules de fps

            int iFpsTickBeginCount = Environment.TickCount;
            int iTickLast = Environment.TickCount;
            int iFrameCount = 0;
            float fStable = 0;
            int iNumPersonage = 0;

            // Initialisation des variables d'avance de la scene

            float fSpeedMinZ = 0;
            float fSpeedMAxZ = 0;
            float fSpeedX = 0;

            // Zeroed so that a level missing from the XML leaves zero characters and zero spacing
            // rather than stale values.
            this.iNbCharacter = this.iSpacing = 0;

            // Chargement des parametres de mouvement des objets dans la scene

            this.SceneParamLoad(_tdDifficulte,
                                ref fSpeedMinZ, ref fSpeedMAxZ, ref fSpeedX,
                                ref iNbCharacter, ref iSpacing,
                                ref fStable);

            // For example, SpeedX 4 and a left limit of 2 give a coefficient of 2, so the lateral
            // speed is 4 × 2 = 8 units per second.
            this.fCoefSpeedLeft = fSpeedX / fLimStabLeft;
            this.fCoefSpeedRight = fSpeedX / fLimStabRight;

            // Chargement des objets Character

            rmObjChars = new StructPersonage[NB_LIGNE, iNbCharacter];

            // iNumPersonage counts across all rows: the first six characters reuse the scene's
            // models and every later one is a clone appended to the scene.
            for (int nbL = 0; nbL < NB_LIGNE; nbL++)
            {
                for (int nbP = 0; nbP < iNbCharacter; nbP++)
                {
                    // With three characters per row, rows 0 and 1 use charact0 to charact5, and
                    // rows 2 and 3 are made of clones.
                    if (iNumPersonage < NB_DIFFERENT_CHARACTER)
                    {
                        rmObjChars[nbL, nbP].rmObjChar = scene.GetObject("charact" + iNumPersonage.ToString());

                        // Models 3, 4 and 5 are the female characters, which select the female
                        // collision sound.
                        if (iNumPersonage == 3 || iNumPersonage == 4 || iNumPersonage == 5)
                        {
                            rmObjChars[nbL, nbP].bFille = true;
                        }
                        else
                        {
                            rmObjChars[nbL, nbP].bFille = false;
                        }
                    }
                    else
                    {
                        // The clone's model is (row × slot) mod 6; for example row 2, slot 2 gives
                        // model 4, so the clone is female, matching the check below.
                        rmObjChars[nbL, nbP].rmObjChar =
                            scene.GetObject("charact" + ((nbL * nbP)) % NB_DIFFERENT_CHARACTER).Clone("charact" + iNumPersonage.ToString());

                        if (nbL * nbP % NB_DIFFERENT_CHARACTER >= 3 && nbL * nbP % NB_DIFFERENT_CHARACTER <= 5)
                        {
                            rmObjChars[nbL, nbP].bFille = true;
                        }
                        else
                        {
                            rmObjChars[nbL, nbP].bFille = false;
                        }

                        scene.Objects.Add(rmObjChars[nbL, nbP].rmObjChar);
                    }

                    // Rows are staggered in depth: with iSpacing 20, rows start at 30, 50, 70 and
                    // 90.
                    rmObjChars[nbL, nbP].rmObjChar.Position.Z = START_CHARACTER + nbL * iSpacing;

                    iNumPersonage++;
                }

                // Places the finished row in random distinct lanes and re-sorts the character
                // objects by depth.
                this.CharacterPositionX(nbL);

            }

            #region son

            // Sounds start only after the grid is built, just before the timer restarts.
            soundWalk.Play(BufferPlayFlags.Looping);
            soundCity.Play(BufferPlayFlags.Looping);
            soundPark.Play(BufferPlayFlags.Looping);

            #endregion

            this.iTickDepart = Environment.TickCount;

            bool bFin = false;
            // Each pass renders one frame; movement is applied only when more than 25 ms have
            // passed, using the actual time elapsed so speed stays independent of frame rate.
            while (!bFin)
            {

                // Affichage de la scene

                if (Environment.TickCount - iTickLast > 25)
                {
                    this.SceneAvance(fSpeedMinZ, fSpeedMAxZ,
                                     iTickLast, Environment.TickCount);

                    // Camera movement uses the same tick interval as the scenery advance, so both
                    // move for the same span of time.
                    this.CameraPositionne(fSpeedX,
                                          iTickLast, Environment.TickCount,
                                          fStable);
                    // Taken after both updates so the next interval starts from this moment.
                    iTickLast = Environment.TickCount;
                }

                scene.Render();

                // Affichage des informations

                this.TimeDisplay();

                iFrameCount++;
                // After 50 frames the frame rate is computed over the ticks they took, and then
                // the count restarts.
                if (iFrameCount == FRAME_TO_FREQUENCE)
                {
                    this.FrequenceUpdateDisplay(iFrameCount, 
                                                iFpsTickBeginCount, Environment.TickCount);
                                            
                    iFrameCount = 0;
                    iFpsTickBeginCount = Environment.TickCount;
                }

                // Integer seconds: with iDuree 60, the test becomes true only once 61 whole
                // seconds have elapsed. Escape ends the loop at any frame.
                bFin = iDureeTotale - ((Environment.TickCount - iTickDepart) / 1000) < 0 || ClavierEtat();
            }

            // Once the loop ends, sounds stop, the device is reset and the core is cleaned before
            // the cursor returns.
            soundWalk.Stop();
            soundCity.Stop();
            soundPark.Stop();

            RM3DCore.D3DDeviceReset(ctrlRender, true, 0, 0);
            RM3DCore.Clean();
            Cursor.Show();

        }

        /// <summary>
        /// Effectue une avance dans le scene
        /// </summary>
        private void SceneAvance(float _fSpeedMinZ, float _fSpeedMAxZ,
                                 float _fTickLast, float _fTickNow)
        {
            // Si il y a eu un changement dans le temps depuis le dernier test
            if (_fTickNow != _fTickLast)
            {

                // Lane width, about 1.571; it is the width of the collision span to the right of
                // each character's X.
                float fLargeurVoie = fCharactPositionX[1] - fCharactPositionX[0];
                Trame trame = gp.TrameAcquerir();
                float fChangeStatus;
                float fSpeed;
                float fDeltaY;

                #region en acquisition par plaque absolue avec plus viste vers l'avant
                // Distance of the current frame below the calibrated centre shifted by the lower
                // limit, negated so that leaning forward gives a larger value.
                fDeltaY = trame.ptCentre.Y - (this.ptCentre.Y + fLimStabDown);
                fDeltaY = -fDeltaY;
                // Linear map over the box height: with both limits at 5 and a baseline Y of 0, a
                // frame at Y -5 gives a ratio of 1 (maximum speed), and a frame at Y 5 gives 0
                // (minimum speed).
                fSpeed = _fSpeedMinZ + (_fSpeedMAxZ - _fSpeedMinZ)
                               * fDeltaY / (this.fLimStabUp + this.fLimStabDown);
                // Clamps the speed to the level's range, so leaning past the box adds nothing.
                fSpeed = Math.Max(Math.Min(fSpeed, _fSpeedMAxZ), _fSpeedMinZ);
                // Speed in units per second times elapsed seconds: 10 units/s over 40 ms moves the
                // scene 0.4 units.
                fChangeStatus = fSpeed * (_fTickNow - _fTickLast) / 1000;
                #endregion

                #region sons de marches

                if (fSpeed == 0)
                {
                    soundWalk.Stop();
                }
                else
                {
                    if (!soundWalk.SecondaryBuffer.Status.Playing) soundWalk.Play();
                }

                // The speed is truncated before scaling: 4.7 gives 4 × 10000 = 40000, then the
                // result is clamped to 30000–100000, so any speed below 3 plays at 30000.
                soundWalk.SecondaryBuffer.Frequency = Math.Max(Math.Min((int)fSpeed * 10000, 100000), 30000);

                #endregion

                #region deplacement du background

                // Scenery pieces slide toward the camera and jump back ahead once they pass their
                // threshold, giving an endless road; each is looked up by name and skipped if
                // absent.
                if (scene.GetObject("CWScene0") != null)
                {
                    scene.GetObject("CWScene0").Position.Z -= fChangeStatus;

                    // A piece more than one block behind is moved to CWScene2 + 239.
                    if (scene.GetObject("CWScene0").Position.Z < -SCENE_LENGTH)
                        scene.GetObject("CWScene0").Position.Z
                            = scene.GetObject("CWScene2").Position.Z + SCENE_LENGTH * 3 - 1;
                }

                if (scene.GetObject("Arbre") != null)
                {
                    scene.GetObject("Arbre").Position.Z -= fChangeStatus;

                    if (scene.GetObject("Arbre").Position.Z < -SCENE_LENGTH)
                        scene.GetObject("Arbre").Position.Z
                            = scene.GetObject("CWScene2").Position.Z + SCENE_LENGTH * 3 - 0.0f;
                }

                if (scene.GetObject("CWScene1") != null)
                {
                    scene.GetObject("CWScene1").Position.Z -= fChangeStatus;

                    // CWScene1 recycles at two blocks behind, onto CWScene0's depth.
                    if (scene.GetObject("CWScene1").Position.Z < -2 * SCENE_LENGTH)
                        scene.GetObject("CWScene1").Position.Z
                            = scene.GetObject("CWScene0").Position.Z;
                }

                if (scene.GetObject("CWScene2") != null)
                {
                    scene.GetObject("CWScene2").Position.Z -= fChangeStatus;

                    // CWScene2 recycles at three blocks behind, also onto CWScene0's depth.
                    if (scene.GetObject("CWScene2").Position.Z < -3 * SCENE_LENGTH)
                        scene.GetObject("CWScene2").Position.Z
                            = scene.GetObject("CWScene0").Position.Z;
                }

                #endregion

                #region deplacement des objets Charactere et test collision

                // A row's characters move together; when one passes depth 0, it is tested against
                // the camera and put back at the far end.
                for (int i = 0; i < NB_LIGNE; i++)
                {
                    bool bRecalC = false;
                    bool bColide = false;

                    for (int j = 0; j < iNbCharacter; j++)
                    {
                        rmObjChars[i, j].rmObjChar.Position.Z -= fChangeStatus;

                        // Depth 0 is the camera plane; the collision test happens only at the
                        // moment a character crosses it.
                        if (rmObjChars[i, j].rmObjChar.Position.Z < 0)
                        {
                            #region Test de detection de choc avec un personage

                            // A hit means the camera X lies in the character's lane span [X, X +
                            // lane width].
                            if ((scene.Camera.Position.X >= rmObjChars[i, j].rmObjChar.Position.X) &&
                                (scene.Camera.Position.X <= rmObjChars[i, j].rmObjChar.Position.X + fLargeurVoie))
                            {
                                bColide = true;

                                #region Son de collision

                                if (rmObjChars[i, j].bFille)
                                {
                                    soundColide4.Play(BufferPlayFlags.Default);
                                }
                                else
                                {
                                    // Male characters pick among the three male sounds using a
                                    // generator seeded with the current tick.
                                    RandomPlus myRandom = new RandomPlus(Environment.TickCount);
                                    switch (myRandom.Next(1, 3))
                                    {
                                        case 1:
                                            soundColide1.Play(BufferPlayFlags.Default);
                                            break;
                                        case 2:
                                            soundColide2.Play(BufferPlayFlags.Default);
                                            break;
                                        case 3:
                                            soundColide3.Play(BufferPlayFlags.Default);
                                            break;
                                    }
                                }

                                #endregion

                            }

                            #endregion

                            // on replace les objet un avant celui du fond du tunel

                            rmObjChars[i, j].rmObjChar.Position.Z = 4 * iSpacing;
                            // Crossing characters are reset to 4 × iSpacing, the depth just beyond
                            // the last row, so the four rows keep cycling.
                            bRecalC = true;
                        }
                    }

                    // Scoring happens once per row per tick, however many of its characters
                    // crossed; a row of three with a collision adds 2.
                    if (bRecalC)
                    {
                        this.CharacterPositionX(i);
                        if (bColide) this.iScore += iNbCharacter - 1;
                        else this.iScore += iNbCharacter;
                        this.ScoreUpdateDisplay();
                    }

                }
                #endregion

                #region deplacement des sources sonores

                // Ambient sources scroll with the scenery, and once 1.5 blocks behind they are
                // placed ahead relative to CWScene0.
                soundCity.Move(new Vector3(soundCity.Position.X,
                                            soundCity.Position.Y,
                                            soundCity.Position.Z - fChangeStatus));

                if (soundCity.Position.Z < -SCENE_LENGTH * 1.5) soundCity.Move(new Vector3(soundCity.Position.X,
                                                                                            soundCity.Position.Y,
                                                                                            scene.GetObject("CWScene0").Position.Z + SCENE_LENGTH * 1.5f));

                soundPark.Move(new Vector3(soundPark.Position.X,
                                            soundPark.Position.Y,
                                            soundPark.Position.Z - fChangeStatus));

                if (soundPark.Position.Z < -SCENE_LENGTH * 1.5) soundPark.Move(new Vector3(soundPark.Position.X,
                                                                                            soundPark.Position.Y,
                                                                                            scene.GetObject("CWScene0").Position.Z + SCENE_LENGTH * .5f));

                #endregion

            }

        }

        /// <summary>
        /// Permet le positionnement de la camera en fonction des mouvement d'effecteur
        /// </summary>
        private void CameraPositionne(float _fSpeedGlobal,
                                      float _fTickLast, float _fTickNow,
                                      float _fStable)
        {
            // Lateral steering: outside the dead zone _fStable, the camera moves toward the side
            // the centre has shifted to, at the level speed times that side's coefficient.
            float posX = scene.Camera.Position.X;
            // A second plate frame is read here, separate from the one read by SceneAvance on the
            // same tick.
            Trame trame = gp.TrameAcquerir();

            if (Math.Abs(trame.ptCentre.X - this.ptCentre.X) > _fStable)
            {
                if (trame.ptCentre.X > this.ptCentre.X)
                {
                    // For example, speed 4, coefficient 2 and 40 ms give a step of 0.32 to the
                    // right, capped at +5.5.
                    posX += _fSpeedGlobal * fCoefSpeedRight
                            * (_fTickNow - _fTickLast) / 1000f;
                    scene.Camera.Position.X = Math.Min(CAMERA_X, posX);
                }
                else
                {
                    posX -= _fSpeedGlobal * fCoefSpeedLeft
                            * (_fTickNow - _fTickLast) / 1000f;
                    scene.Camera.Position.X = Math.Max(-CAMERA_X, posX);
                }
            }
        }

        /// <summary>
        /// Place au aléatoire une ligne d'objets Character
        /// </summary>
        private void CharacterPositionX(int _iNumLigne)
        {
            // Assigns each character of a row a distinct random lane, then re-sorts the character
            // range of the object list by depth.
            RandomPlus myRandom;
            RMObjCompareZ myRMObjCompareZ = new RMObjCompareZ();
            int iRandNum;

            // The seed mixes the tick count and the row number, so rows placed on the same tick
            // get different seeds.
            myRandom = new RandomPlus(Environment.TickCount / (_iNumLigne + 1), true);

            // Initialisation de la position du personage visité

            bool[] libPosPers = new bool[NB_DIFFERENT_POSITION_CHARACTER];

            for (int i = 0; i < NB_DIFFERENT_POSITION_CHARACTER; i++)
            {
                libPosPers[i] = false;
            }

            // Placement des personage sur la ligne

            for (int iPersonage = 0; iPersonage < iNbCharacter; iPersonage++)
            {
                // The draw is a starting guess; the loop below probes to the right, wrapping to
                // lane 0, until it finds a free lane.
                iRandNum = myRandom.Next(0, NB_DIFFERENT_POSITION_CHARACTER - 1);

                while (libPosPers[iRandNum]) 
                {
                    iRandNum++;

                    if (iRandNum >= NB_DIFFERENT_POSITION_CHARACTER) iRandNum = 0; 
                }

                rmObjChars[_iNumLigne, iPersonage].rmObjChar.Position.X = fCharactPositionX[iRandNum];
                libPosPers[iRandNum] = true;
            }

            // Sorting from iPosInsert - 1 to the end puts the characters in descending depth
            // order, so farther ones are drawn before nearer ones.
            scene.Objects.Sort(iPosInsert - 1, scene.Objects.Count - iPosInsert + 1, myRMObjCompareZ);
        }

        /// <summary>
        /// Affichage des reglers
        /// </summary>
        private void RegleDisplay(int _iNbTick)
        {
            // Shows the rules and the calibration prompts, calibrates, and then removes the
            // loading-screen texts, objects and light.
            tx2dAide.Text = Constantes.STRING_AIDE;
            tx2dRegle0.Text = Textes_CityWalk.ResourceManager.GetString("MSG_Regle0",
                                Textes_CityWalk.Culture);
            tx2dRegle1.Text = Textes_CityWalk.ResourceManager.GetString("MSG_Regle1",
                                Textes_CityWalk.Culture);
            tx2dAcquisition.Text = Constantes.STRING_ACQUISITION_1;
            tx2dEvaluation.Text = Constantes.STRING_ACQUISITION_2;

            // effectue l'acquisition de la plaque
            DelegateCentreDirect delCenDir = new DelegateCentreDirect(EvalCG);
            // Blocks while the plate samples for _iNbTick, calling EvalCG to advance the progress
            // bar and render; the average point becomes the baseline.
            ptCentre = gp.CentreMoyenDirect(_iNbTick, delCenDir);

            // The texts are removed by the names given at creation; the time, score and FPS texts
            // stay for the game.
            scene.DelText2D("tx2dAide").Dispose();
            scene.DelText2D("Regle1").Dispose();
            scene.DelText2D("Regle2").Dispose();
            scene.DelText2D("Acquisition").Dispose();
            scene.DelText2D("Evaluation").Dispose();

            // Walks the list backward so RemoveAt does not shift objects that have not been
            // checked yet.
            for (int i = scene.Objects.Count - 1; i >= 0; i--)
            {
                RMObject rm = scene.Objects[i];
                switch (rm.Name)
                {
                    case "progbar":
                    case "splash":
                        scene.Objects.RemoveAt(i);
                        rm.Dispose();
                        break;
                }
            }

            // Removes only the first light named "lightSplash" found from the end of the list.
            for (int i = scene.Lights.Count - 1; i >= 0; --i)
            {
                if (scene.Lights[i].Name == "lightSplash")
                {
                    scene.Lights.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Mets a jour les informations sur le fps
        /// </summary>
        private void FrequenceUpdateDisplay(int _iNbFrameDisplay, int _iTickLast, int _iTickNow)
        {
            if (bDrawFPS)
            {
                // Frames per second from integer milliseconds: 50 frames in 1000 ms show 50.
                tx2dFps.Text = ((_iNbFrameDisplay * 1000) / (_iTickNow - _iTickLast)).ToString();
            }
            else
            {
                tx2dFps.Text = "";
            }
        }

        /// <summary>
        /// Met a jour l'affichage du score
        /// </summary>
        private void ScoreUpdateDisplay()
        {
            tx2dScore.Text = this.iScore.ToString();
        }

        /// <summary>
        /// Met a jour l'affichage du temps restant
        /// </summary>
        private void TimeDisplay()
        {
            // Remaining whole seconds, which reads -1 on the last frame before the loop ends.
            tx2dTemps.Text = "" + (this.iDureeTotale - ((Environment.TickCount - this.iTickDepart) / 1000)) + 's';
        }

        /// <summary>
        /// Vérification des touches du clavier
        /// </summary>
        private bool ClavierEtat()
        {
            // Returns true when Escape is held, and toggles the frame-rate display on each new
            // press of F9.
            KeyboardState ks = null;

            // Without a keyboard device the exercise can end only by its timer.
            if (RM3DCore.KeyboardDevice == null) return false;

            try
            {
                // Récupère les états du clavier
                ks = RM3DCore.KeyboardDevice.GetCurrentKeyboardState();
            }
            catch (Microsoft.DirectX.DirectXException)
            {
                // Toute erreur et tentative de récupération
                try
                {
                    // A failed read tries to reacquire the device and counts that frame as no key
                    // pressed.
                    RM3DCore.KeyboardDevice.Acquire();
                }
                catch
                {
                    // Impossible de récupérer le clavier, passe le tour
                }

                // Passe le tour
                return false;
            }

            // Utilisation du clavier
            if (ks[Key.F9] && !bF9Enfonce)
            {
                // F9 toggles the frame-rate display once a press.
                bDrawFPS = !bDrawFPS;
            }
            // Stored after the toggle so the next read can detect a new press rather than a held
            // key.
            bF9Enfonce = ks[Key.F9];

            return ks[Key.Escape];
        }

        #endregion

        #region Implementation IDisposable

        /// <summary>
        /// Frees each sound that was created, then the scene and the core; sounds left null,
        /// because Jouer never ran, are skipped.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (this.soundCity != null) this.soundCity.Dispose();
            if (this.soundColide4 != null) this.soundColide4.Dispose();
            if (this.soundColide3 != null) this.soundColide3.Dispose();
            if (this.soundColide2 != null) this.soundColide2.Dispose();
            if (this.soundColide1 != null) this.soundColide1.Dispose();
            if (this.soundPark != null) this.soundPark.Dispose();
            if (this.soundWalk != null) this.soundWalk.Dispose();

            scene.Dispose();
            RM3DCore.Clean();
        }


        #endregion

        #region Imbriquée
        /// <summary>
        /// Comparateur en Z d'objet
        /// </summary>
        private class RMObjCompareZ : IComparer<RMObject>
        {
            public RMObjCompareZ() { }

            /// <summary>
            /// Whole-unit depth comparison, with the farther object first; objects less than half a
            /// unit apart compare as equal.
            /// </summary>
            public int Compare(RMObject x, RMObject y)
            {
                return (int)Math.Round(y.Position.Z - x.Position.Z);
            }
        }
        #endregion

        #region structures

        /// <summary>
        /// Structure d'objet personage
        /// </summary>
        struct StructPersonage
        {
            /// <summary>
            /// Either one of the scene's base models or a clone of one.
            /// </summary>
            public RMObject rmObjChar;          // Object 3d
            public bool bFille;                 // Vrai si fille (plus neutre au choc)
        }
        #endregion

        #endregion
    }
}
