/*
 * Drives one pressure plate (plActive) to acquire, replay and analyse sequences of
 * centre-of-gravity frames, and draws each frame with selected overlays into a bitmap the caller
 * supplies. Acquisition and replay run on one worker thread at a time. Each Th_ starter stops the
 * current worker through Th_Fin, stores its parameters in fields, sets bThreadOn and
 * threadCourrantEtat, then starts a loop that calls SequenceAcquerir (plate read, then
 * TrameInfoDraw) and appends frames to sequenceInfo. Workers poll the volatile bThreadOn flag and
 * set threadCourrantEtat to Inactif as their last step, which is what Th_Fin waits for.
 * Statistics, text formatting, serialization and trail drawing read the stored sequenceInfo, often
 * by loading a frame back into plActive.TrameInfo and reading the plate's computed values. The
 * Bitmap setter must run before any drawing, because it creates graphImage, the trail bitmap and
 * the pixel step fPasCapteur.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Unit;
using RMMathFunction;

namespace Gplaque
{
    /// <summary>
    /// Classe de gestion des plateformes
    /// </summary>
    public class GestionPlateforme
    {
        #region variable de GestionPlateforme
        /// <summary>
        /// Set true by each Th_ starter and cleared by Th_Fin or by the worker itself; every worker
        /// loop polls it to know when to stop. It is volatile so the worker sees a write made on
        /// the UI thread without any lock.
        /// </summary>
        volatile bool bThreadOn = false;
        /// <summary>
        /// Handshake for Th_Fin: each worker sets this to Inactif as its very last step, so once
        /// Th_Fin sees Inactif the loop has left the shared drawing and sequence state.
        /// </summary>
        volatile ThreadEtat threadCourrantEtat = ThreadEtat.Inactif;

        private const int DELAY_MIN_INTER_ACQUISITION = 16;    // 1000/60 C'est environ le temps mini nécessaire pour capturer une trame
        /// <summary>
        /// Largest centre move, in sensor cells, that DebutStabiliteEnFinAcquisition still treats
        /// as stable compared with the last frame.
        /// </summary>
        private const float ETAT_STABLE = 0.6f;

        //event de la plateforme
        /// <summary>
        /// événement définition de l'arret de l'acquisition
        /// </summary>
        public event SequenceStopHandler SequenceStopped;
        /// <summary>
        /// événement définition de la trame chargée
        /// </summary>
        public event TrameLoadedHandler TrameLoaded;
        /// <summary>
        /// événement pour avertir qu'un bitmap est affiché
        /// </summary>
        public event BitmapReadyHandler BitmapReady;
        /// <summary>
        /// événement pour démarrer l'analyse
        /// </summary>
        public event EventHandler<EvtSequenceStartAcquire> AnalyseAcquiredStarted;

        /// <summary>
        /// Capture duration in ms (seconds × 1000 from the Th_ starters). InformationImage also
        /// reads it to show the remaining time. Th_Fin sets it to 0, which also ends the timed
        /// loops whose condition is iDelaiCapture &gt; time.
        /// </summary>
        int iDelaiCapture = 0;
        /// <summary>
        /// Waiting time in ms used only by ThreadCaptureSequenceAttenteDelai; frames read during it
        /// are drawn but not stored.
        /// </summary>
        int iDelaiAttente = 0;  // ms
        /// <summary>
        /// Start band: a pressure-triggered capture begins once Pression leaves dPressionBase ±
        /// dPressionDelta. The auto and end-on-pressure modes reuse the same band as their stop
        /// condition.
        /// </summary>
        double dPressionDelta;
        double dPressionBase = 0;
        /// <summary>
        /// End band used only by ThreadCaptureSequencePressionDepartFinDelai: that capture stops
        /// when Pression comes back within dPressionBaseFin ± dPressionDeltaFin.
        /// </summary>
        double dPressionDeltaFin;
        double dPressionBaseFin = 0;
        /// <summary>
        /// Side selector for ThreadCaptureSequencePressionDepartCoteNull: 1 watches PressionDroite,
        /// 2 watches PressionGauche, and 0 starts as soon as either side drops to the threshold.
        /// </summary>
        byte byCote = 0;            //pression droite left

        /// <summary>
        /// Bit mask of ElementSauve flags passed to TrameInfoToSequenceInfo for each stored frame;
        /// it is written only through the EltSauve property.
        /// </summary>
        int iEltSauve = 3;
        /// <summary>
        /// Bit mask of ElementAffiche overlays drawn by TrameInfoDraw. Some capture modes remove
        /// the DelaiAcquisition bit while they wait for their trigger and add it back afterwards.
        /// </summary>
        ElementAffiche iEltAffiche = 0;
        Turn turnAcquisition = Turn.None;
        /// <summary>
        /// Choix du sens de l'acquisition
        /// </summary>
        public Turn TurnAcquisition 
        {
            get 
            {
                return turnAcquisition;
            }
            set
            {
                // Forwarded to the current plate at once. A plate created later by PlaqueActiveNew
                // does not receive this value from here.
                turnAcquisition = value;
                if (plActive != null)
                    plActive.TurnAcquisition = value;
            }
        }
        /// <summary>
        /// Inclusive frame range for replay. SequenceInfoPlay clamps it before ThreadSequenceJouer
        /// reads it.
        /// </summary>
        int iTrameDebut = 0;
        int iTrameFin = 0;
        ModeAffichage modeAffichage = ModeAffichage.Antialiasé;
        /// <summary>
        /// Number of frames for ThreadCaptureSequence. ThreadCaptureSequenceAttenteDelai sets it to
        /// 1 when no capture duration is given.
        /// </summary>
        int iACapturer = 0;
        /// <summary>
        /// Informations sur la séquence actuelle. 
        /// Utilisé pour le rejeux et les get ou set de séquence.
        /// </summary>
        SequenceInfo sequenceInfo;
        public SequenceInfo SequenceInfo 
        {
            get 
            {
                return sequenceInfo;
            }
            set
            {
                // The cached ellipse area is cleared. The plate is rebuilt only when the new
                // sequence comes from a different plate type, so loading a sequence of the same
                // type keeps the existing plate object and its settings.
                sequenceInfo = value;
                ResetValueCalcul();
                if (sequenceInfo != null)
                {
                    if ((plActive == null) || (value.Plaque != plActive.PlaqueType))
                        PlaqueActiveNew(value.Plaque, "");
                    // Replay and the time overlay restart from the first frame of the newly
                    // assigned sequence.
                    sequenceInfo.CurrentPosition = 0;
                }
                else
                    PlaqueActiveNew(Plaque.NonDefini, "");
            }
        }
        Plateforme plActive;
        /// <summary>
        /// Reports NonDefini instead of failing when no plate exists.
        /// </summary>
        public Plaque Plaque
        {
            get
            {
                if (plActive == null)
                    return Plaque.NonDefini;
                else
                    return plActive.PlaqueType;
            }
        }
        public int PlaqueLargeur
        {
            get
            {
                if (plActive == null)
                    return 0;
                else
                    return plActive.PlaqueLargeur;
            }
        }

        /// <summary>
        /// Elements sauvegardé de l'acquisition
        /// </summary>
        public ElementSauve EltSauve
        {
            // The numeric flags are stored as given; nothing checks the combination.
            set 
            {
                iEltSauve = (int)value;
            }
        }

        /// <summary>
        /// Lets callers poll whether a worker (capture, live display or replay) is still running.
        /// </summary>
        public ThreadEtat Th_Etat
        {
            get 
            {
                return threadCourrantEtat;
            }
        }
        /// <summary>
        /// These four bounds read plActive directly and throw when no plate is set.
        /// </summary>
        public float xMax 
        {
            get
            {
                return plActive.xMax();
            }
        }
        public float xMin 
        {
            get
            {
                return plActive.xMin();
            }
        }
        public float yMax
        {
            get
            {
                return plActive.yMax();
            }
        }
        public float yMin
        {
            get
            {
                return plActive.yMin();
            }
        }
        public float Pointure
        {
            set
            {
                // Linear mapping of the given value to a distance in sensor cells above the right
                // heel, used by the Pointure overlay. Example: 40 gives (0.6636×40+0.07)×0.43−1 ≈
                // 10.44. While fPointure stays 0 that overlay is not drawn.
                fPointure = (0.6636f * value + 0.07f) * 43F / 100F - 1f;
            }
        }

        /// <summary>
        /// Holds only the most recent worker. SequenceInfoPlay joins it, while the other starters
        /// rely on the Th_Fin handshake.
        /// </summary>
        public Thread threadCourant = null;
        #endregion

        #region variable d'affichage
        public Font FontInfo = new Font("Arial", 8);
        public Font FontAcquisition = new Font("Arial", 10, FontStyle.Bold);
        public SolidBrush brEtiq = new SolidBrush(Color.White);        //pour texte des étiquettes
        public SolidBrush brTexte = new SolidBrush(Color.Black);       //pour texte des étiquettes
        public Font FontTexte = new Font("arial", 8, FontStyle.Italic);
        public SolidBrush BrushInfo = new SolidBrush(Color.Red);
        /// <summary>
        /// Overlay labels are read once, when the object is built, from GestPlaque's message
        /// constants.
        /// </summary>
        private string sMsgAcquire = GestPlaque.MSG_Acquire;
        private string sMsgTime = GestPlaque.MSG_Time;
        private string sMsgDecal = GestPlaque.MSG_Decal;
        private string sMsgPressure = GestPlaque.MSG_Pressure;
        private string sMsgSurface = GestPlaque.MSG_Surface;
        private string sMsgZoom = GestPlaque.MSG_Zoom;
        #endregion
        #region variable de calcul
        float fPointure = 0;
        #endregion
        #region variables pour SequenceInfoPlay
        /// <summary>
        /// Scale applied to each stored frame time during replay. Waits become Temps × this value,
        /// so 0.5 halves every wait and 2 doubles it.
        /// </summary>
        float fCoeffAccelerationPlay;
        #endregion

        #region Image 
        /// <summary>
        /// Image sur laquelle toutes les informations seront affichées
        /// </summary>
        private Graphics graphImage = null;
        /// <summary>
        /// Square drawing area in pixels whose side is the smaller bitmap dimension; all overlays
        /// and the sensor step are sized from it.
        /// </summary>
        private Rectangle rectImg = new Rectangle();
        /// <summary>
        /// Image dont sera extraite les informations de la plaque.
        /// </summary>
        public Bitmap Bitmap
        {
            set
            {
                if (value != null)
                {
                    // Example: a 300×200 bitmap gives a 200×200 area at the top-left corner, so
                    // the extra 100 px strip is never drawn on.
                    rectImg.Height = rectImg.Width = Math.Min(value.Width, value.Height);
                    rectImg.X = 0;
                    rectImg.Y = 0;
                    if (plActive != null)
                    {
                        // Pixel size of one sensor cell for this area. All the drawing code uses
                        // it to turn sensor coordinates into pixels.
                        fPasCapteur = plActive.PasCapteur(rectImg.Height);
                        plActive.bitmap = value;
                    }
                    // The Graphics of the previous bitmap is released before a new one is created
                    // on the new bitmap.
                    if (graphImage != null)
                        graphImage.Dispose();
                    graphImage = Graphics.FromImage(value);
                    // The trail bitmap and its Graphics are recreated at the new size, so any
                    // trail drawn so far is lost.
                    if (graphChenille != null)
                        graphChenille.Dispose();
                    if (bmpChenille != null)
                        bmpChenille.Dispose();
                    bmpChenille = new Bitmap(rectImg.Width, rectImg.Height);
                    graphChenille = Graphics.FromImage(bmpChenille);
                }
                else
                    graphImage = null;
            }
        }
        #endregion

        /// <summary>
        /// Pixels per sensor cell. It stays 0 until a bitmap is assigned while a plate exists;
        /// until then every drawn position collapses to the origin.
        /// </summary>
        private float fPasCapteur;
        /// <summary>
        /// Remembers only the last table passed to EmpreinteCouleur. PlaqueActiveNew applies
        /// CouleurStandard to new plates without updating this field.
        /// </summary>
        private TableDeCouleur tdcEmpreinte;

        #region initialisation de la plaque

        /// <summary>
        /// Off-screen trail of the centre of gravity. Segments build up here across frames and are
        /// drawn onto graphImage with black as the transparent key, which is why this bitmap is
        /// always cleared to black and not to the background colour.
        /// </summary>
        private Bitmap bmpChenille = null;
        private Graphics graphChenille=null;
        /// <summary>
        /// Last trail point in pixels. X = -1 means there is no previous point, so the next frame
        /// only records its position and draws no segment. Every capture loop resets it on exit.
        /// </summary>
        private PointF ptChenilleOld = new PointF(-1, -1);
        private Pen penChenille = new Pen(Color.Red, 2);
        private Pen penTalon = new Pen(Color.White, 2);
        /// <summary>
        /// Last result of PeloteSurfaceEllipse. -1 means not computed; ResetValueCalcul restores -1
        /// whenever the sequence changes or a capture starts.
        /// </summary>
        private double dPeloteSurfaceEllipse = -1;
        private Pen penCP = new Pen(Color.White, 2);
        private Pen penGrille = new Pen(new HatchBrush(HatchStyle.ZigZag, Color.Transparent, Color.Beige), 1);
        private Brush brushBackGround = Brushes.Black;
        private BackGroundColor backGroundColor=BackGroundColor.Black;
        /// <summary>
        /// Constructeur avec le type de plaque. <see cref="GestionPlateforme(Plaque, string)"/>
        /// </summary>
        /// <param name="_plaque">Type de plaque</param>
        public GestionPlateforme(Plaque _plaque): this(_plaque, "")
        {
        }

        /// <summary>
        /// Constructeur avec le type de plaque et des informations suplémentaires. Permet de charger en même temps une analyse
        /// </summary>
        /// <param name="_plaque">Type de plaque à utiliser</param>
        /// <param name="_sParam">Informations suplémentaire</param>
        public GestionPlateforme(Plaque _plaque, string _sParam)
        {
            // A fresh empty sequence is tagged with the plate type before the plate is built.
            sequenceInfo = new SequenceInfo();
            sequenceInfo.Plaque = _plaque;
            GestionPlateformeInit(_plaque, _sParam);
        }

        /// <summary>
        /// Constructeur avec Informations sur la séquence actuelle. <see cref="GestionPlateforme(SequenceInfo, string)"/>
        /// </summary>
        /// <param name="_seq">Informations sur la séquence actuelle</param>
        public GestionPlateforme(SequenceInfo _seq): this(_seq, "")
        {
        }

        /// <summary>
        /// Constructeur avec Informations sur la séquence actuelle. Permet de charger des informations suplémentaires
        /// </summary>
        /// <param name="_seq">Informations sur la séquence actuelle</param>
        /// <param name="_sParam">Informations suplémentaire</param>
        public GestionPlateforme(SequenceInfo _seq, string _sParam)
        {
            sequenceInfo = _seq;
            // A null sequence still builds an object, but one with no plate.
            if (sequenceInfo != null)
                GestionPlateformeInit(sequenceInfo.Plaque, _sParam);
            else
                GestionPlateformeInit(Plaque.NonDefini, _sParam);
        }

        /// <summary>
        /// Initialisation de la plaque à utiliser
        /// </summary>
        /// <param name="_plaque">Plaque à utiliser</param>
        /// <param name="_sParam">informations suplémentaires (chemin du msr)</param>
        private void GestionPlateformeInit(Plaque _plaque, string _sParam)
        {
            // All constructors end here, so plate construction has a single path shared with the
            // SequenceInfo setter.
            PlaqueActiveNew(_plaque, _sParam);
        }
        /// <summary>
        /// Builds the plate object for the given type and makes it ready to draw: resources,
        /// initialisation, standard colours, then black background. That order matters because the
        /// BackGroundColor setter writes to plActive. A type missing from the switch leaves
        /// plActive as it was before the call.
        /// </summary>
        private void PlaqueActiveNew(Plaque _plaque, string _sParam)
        {
            //initialise la plaque
            switch (_plaque)
            {
                case Plaque.Dune:
                    plActive = new DuneSerie(_sParam);
                    break;
                case Plaque.MediCapteur32:
                    plActive = new MediCapteur(32);
                    break;
                case Plaque.MediCapteur40:
                    plActive = new MediCapteur(40);
                    break;
                case Plaque.NonDefini:
                    plActive = null;
                    break;
                case Plaque.WinPosturo:
                    plActive = new WinPosturo();
                    break;
                case Plaque.WinPod:
                    plActive = new WinPod();
                    break;
            }
            if (_plaque != Plaque.NonDefini)
            {
                plActive.RessourcesCharge();
                plActive.Initialise();
                plActive.ColorTableInitialize(TableDeCouleur.CouleurStandard);
                this.BackGroundColor = BackGroundColor.Black;
                // fPasCapteur is recomputed only when a bitmap was already assigned; otherwise the
                // Bitmap setter computes it later.
                if (rectImg.Height != 0)
                    fPasCapteur = plActive.PasCapteur(rectImg.Height);
            }
        }
        /// <summary>
        /// Prevents construction from outside the class without a plate type or a sequence.
        /// </summary>
        private GestionPlateforme()
        {
        }
        /// <summary>
        /// Calibration de la plaque actuelle
        /// </summary>
        /// <returns>True si la calibration est réussie</returns>
        public bool Calibration()
        {
            //pour calibrer la plaque
            if (plActive != null)
                return plActive.Calibration();
            // Without a plate, calibration reports failure instead of throwing.
            return false;
        }

        /// <summary>
        /// Verification de si la plateforme est bien connectée.
        /// </summary>
        /// <returns>True = la plateforme est connectée</returns>
        public bool IsConnected()
        {
            // Requires a plate. With NonDefini this throws instead of returning false.
            return plActive.IsConnected();
        }

        /// <summary>
        /// Destructeur
        /// </summary>
        ~GestionPlateforme()
        {
            // Stops any running worker first, so it no longer uses the plate or the drawing
            // objects released below. A finalizer runs on the runtime's finalizer thread, not on
            // the UI thread.
            Th_Fin();
            if (plActive != null)
                plActive.RessourcesDecharge();
            if (bmpChenille != null)
                bmpChenille.Dispose();
            if (penChenille != null)
                penChenille.Dispose();
            if (penTalon != null)
                penTalon.Dispose();
            if (penCP != null)
                penCP.Dispose();
            if (penGrille != null)
                penGrille.Dispose();
            if (FontInfo != null)
                FontInfo.Dispose();
            if (FontAcquisition != null)
                FontAcquisition.Dispose();
            if (brEtiq != null)
                brEtiq.Dispose();
            if (brTexte != null)
                brTexte.Dispose();
            if (FontTexte != null)
                FontTexte.Dispose();
            if (BrushInfo != null)
                BrushInfo.Dispose();
        }
        #endregion

        #region Méthodes à gérer les événements
        /// <summary>
        /// Dessine les informations sélectionnées
        /// </summary>
        /// <param name="e">Argument de l'evenement</param>
        protected virtual void OnTrameLoaded(EvtTrameLoadedArgs e)
        {
            // e is filled only when someone is listening, and in that case plActive must be
            // non-null. This overload always passes frame index 0.
            if (TrameLoaded != null)
            {
                e.Init(plActive.CentreGravite, plActive.CentreGraviteGauche, plActive.CentreGraviteDroit,
                    plActive.TalonDroit, plActive.TalonGauche,
                    plActive.PressionDroite, plActive.PressionGauche,
                    plActive.SurfaceDroite, plActive.SurfaceGauche,0,
                    plActive.Temps, plActive.Pression, plActive.xEmpreinteMin, plActive.xEmpreinteMax);
                TrameLoaded(this, e);
            }
        }

        /// <summary>
        /// Dessine les informations sélectionnées depuis une trame
        /// </summary>
        /// <param name="e">argument de l'evenement</param>
        /// <param name="trame">numéro de la trame</param>
        protected virtual void OnTrameLoaded(EvtTrameLoadedArgs e, int trame)
        {
            // Same as the overload above, but carries the given frame index into the event data.
            if (TrameLoaded != null)
            {
                e.Init(plActive.CentreGravite, plActive.CentreGraviteGauche, plActive.CentreGraviteDroit,
                    plActive.TalonDroit, plActive.TalonGauche,
                    plActive.PressionDroite, plActive.PressionGauche,
                    plActive.SurfaceDroite, plActive.SurfaceGauche,trame,
                    plActive.Temps, plActive.Pression, plActive.xEmpreinteMin, plActive.xEmpreinteMax);
                TrameLoaded(this, e);
            }
        }

        /// <summary>
        /// Signale fin de séquence
        /// </summary>
        /// <param name="e">Argument de l'evenement</param>
        protected virtual void OnSequenceStopped(EvtSequenceStopArgs e)
        {
            if (SequenceStopped != null)
            {
                // During capture and replay this is raised from the worker thread, so handlers run
                // on that thread.
                SequenceStopped(this, e);
            }
        }
        /// <summary>
        /// Signale un frame du bitmap est prêt
        /// </summary>
        protected virtual void OnBitmapReady()
        {
            // Raised after every redraw, from whichever thread did the drawing: the worker thread
            // during capture and replay, the caller's thread otherwise.
            if (BitmapReady != null)
            {
                BitmapReady(this);
            }
        }
        protected virtual void OnAnalyseAcquiredStarted()
        {
            if (AnalyseAcquiredStarted != null)
            {
                // Raised on the worker thread when a capture really begins; in pressure-triggered
                // modes that is after the trigger frame, not when the thread starts.
                AnalyseAcquiredStarted(this, new EvtSequenceStartAcquire());
            }
        }
        #endregion

        #region récupération des informations sur la séquence

        #region traitement d'une séquence (rejeu)
        private void SequenceInfoDrawTrame(int _iIndex, bool _bEmpreinte) // paramètres
        {
            // The sequence cursor is moved first, so the time and delay overlays drawn next read
            // the frame being shown.
            sequenceInfo.CurrentPosition = _iIndex;
            SequenceInfoDrawCurrentTrame(_bEmpreinte);
        }

        /// <summary>
        /// Afficher la trame spécifique de la séquence de trame
        /// </summary>
        /// <param name="_iIndex">Numéro de la trame à afficher</param>
        public void SequenceInfoDrawTrame(int _iIndex)  
        {
            SequenceInfoDrawTrame(_iIndex, true);
        }

        private void SequenceInfoDrawCurrentTrame(bool _bEmpreinte)
        {
            // Without a target bitmap nothing is drawn and no TrameLoaded event is raised.
            if (graphImage == null)                              
                return;
            if (plActive == null)
                return;
            // The stored frame is handed to the plate, so every plate-computed value (centres,
            // heels, pressures) describes this frame before drawing.
            plActive.TrameInfo = sequenceInfo.CurrentTrameInfo;     
            TrameInfoDraw(_bEmpreinte);
        }

        /// <summary>
        /// Afficher la trame en cours de la séquence de trame
        /// </summary>
        public void SequenceInfoDrawCurrentTrame()
        {
            SequenceInfoDrawCurrentTrame(true);
        }

        /// <summary>
        /// Rejouer la séquence de trame selon le temps
        /// </summary>
        public int SequenceInfoPlay()  
        {
            // Full replay. The end index TrameCount is clamped to the last frame inside the
            // three-argument overload.
            return SequenceInfoPlay(0, sequenceInfo.TrameCount);
        }

        /// <summary>
        /// Rejouer la séquence de trame selon le temps en le rapidifiant
        /// </summary>
        /// <param name="_fCoeffAcceleration">Facteur de vitesse</param>
        public int SequenceInfoPlay(float _fCoeffAcceleration)  
        {
            return SequenceInfoPlay(0, sequenceInfo.TrameCount, _fCoeffAcceleration);
        }

        /// <summary>
        /// Rejouer un morceau de la séquence de trame selon le temps
        /// </summary>
        /// <param name="_iDebut">Numéro de la trame de départ</param>
        /// <param name="_iFin">Fin du rejeu</param>
        public int SequenceInfoPlay(int _iDebut, int _iFin)
        {
            return SequenceInfoPlay(_iDebut, _iFin, 1);
        }

        /// <summary>
        /// Rejouer un morceau de la séquence de trame selon le temps en le rapidifiant
        /// </summary>
        /// <param name="_iDebut">Numéro de la trame de départ</param>
        /// <param name="_iFin">Fin du rejeu</param>
        /// <param name="_fCoeffAcceleration">Facteur de vitesse</param>
        public int SequenceInfoPlay(int _iDebut, int _iFin, float _fCoeffAcceleration)
        {
            // Returns -1 without a plate; otherwise returns 0 as soon as the replay thread has
            // started, not when replay ends (SequenceStopped reports the end).
            if (plActive == null)
                return -1;
            // Stops whatever is running (live display, capture or an earlier replay) and waits for
            // it to go idle before the range fields are overwritten.
            Th_Fin();
            iTrameDebut = _iDebut;
            iTrameFin = _iFin;
            // Example: with 50 frames and _iFin 80, iTrameFin becomes 49; a negative start becomes
            // 0.
            if (iTrameFin >= sequenceInfo.TrameCount)
                iTrameFin = sequenceInfo.TrameCount - 1;
            if (iTrameDebut < 0)
                iTrameDebut = 0;
            // A replay thread may still be raising its last event after its state became Inactif,
            // so it is joined before a new one starts.
            if ((threadCourant != null) && threadCourant.IsAlive)
                threadCourant.Join();
            fCoeffAccelerationPlay = _fCoeffAcceleration;
            threadCourant = new Thread(new ThreadStart(ThreadSequenceJouer));
            threadCourant.Name = "SequenceJouer";
            threadCourant.Start();
            return 0;
        }

        /// <summary>
        /// Enlever la trame en cours
        /// </summary>
        /// <returns>0 si ok sinon -1</returns>
        public int SequenceStop()
        {
            // Always returns 0, whether or not anything was running.
            Th_Fin();
            return 0;
        }
        /// <summary>
        /// Replay loop on its own thread. It waits until each frame's scaled time is reached, skips
        /// frames when drawing falls behind, draws through SequenceInfoDrawTrame, then raises
        /// SequenceStopped. The start frame only sets the time origin; drawing begins with the next
        /// frame.
        /// </summary>
        void ThreadSequenceJouer()
        {
            int i, iDelaiAE, iDelaiAO;

            bThreadOn = true;
            threadCourrantEtat = ThreadEtat.EnCours;

            //effacer le chenille
            if ((bmpChenille != null) && (iTrameDebut == 0))
            {
                // The trail is wiped only when replay starts at frame 0, so a replay resumed
                // mid-sequence continues the existing trail.
                graphChenille.Clear(Color.Black);
                ptChenilleOld.X = -1;
                ptChenilleOld.Y = -1;
            }
            //effacer l'image
            graphImage.Clear(plActive.BackgroundColor);

            // The clock is offset by the start frame's time, so TickCount − iDelaiAE equals
            // elapsed ms plus that time and can be compared directly with later frames' scaled
            // times. Example: start frame at 2000 ms, coefficient 1; a frame at 2100 ms is drawn
            // 100 ms after the loop begins.
            iDelaiAO = (int)(this.sequenceInfo[iTrameDebut].Temps * fCoeffAccelerationPlay);
            iDelaiAE = Environment.TickCount - iDelaiAO;               //affichage du premier trame;

            //boucle pour l'affichage du rejeu
            for (i = iTrameDebut + 1; i <= iTrameFin; i++)
            {
                iDelaiAO = ((int)(this.sequenceInfo[i].Temps * fCoeffAccelerationPlay));
                // Early: Windows messages are pumped until the frame is due, and the wait ends at
                // once if Th_Fin clears bThreadOn.
                if (Environment.TickCount - iDelaiAE < iDelaiAO)
                {
                    while ((Environment.TickCount - iDelaiAE < iDelaiAO) && bThreadOn)
                        Application.DoEvents();
                }
                else
                {
                    //si le temps pour calculer l'image et l'afficher est supérieur au temps spécifié et s'il
                    //reste des images à afficher, on affiche l'image suivante au lieu de perdre du temps
                    if ((i + 1 < this.sequenceInfo.TrameCount) && 
                        ((Environment.TickCount - iDelaiAE) > ((int)(this.sequenceInfo[i + 1].Temps * fCoeffAccelerationPlay))))
                    {
                        // Late, and the following frame is also already due: this frame is skipped
                        // without drawing, so replay keeps real time at the cost of dropped
                        // frames.
                        if (!bThreadOn)
                            break;
                        continue;
                    }
                }
                // Checked again after waiting, because Th_Fin may have stopped replay during the
                // wait.
                if (!bThreadOn)
                    break;
                SequenceInfoDrawTrame(i);
            }
            // The flag is cleared before the state, so Th_Fin, once it sees Inactif, finds nothing
            // left to stop.
            bThreadOn = false;
            threadCourrantEtat = ThreadEtat.Inactif;
            // The first argument is true only when the loop left early with i below iTrameFin. A
            // full run ends with i = iTrameFin + 1 and reports false.
            OnSequenceStopped(new EvtSequenceStopArgs(i < iTrameFin, i));
        }

        /// <summary>
        /// Stops the current worker and blocks until it reports Inactif, pumping Windows messages
        /// meanwhile so the UI keeps processing events. Does nothing when no worker is flagged as
        /// running. iDelaiCapture is zeroed too, which also ends the timed capture loops.
        /// </summary>
        public void Th_Fin()
        {
            if (bThreadOn)
            {
                bThreadOn = false;
                iDelaiCapture = 0;
                while (threadCourrantEtat != ThreadEtat.Inactif)
                    Application.DoEvents();
            }
        }
        #endregion

        #endregion

        #region Affichage Continu (appelé depuis thread)
        /// <summary>
        /// Affiche en continu les images de la plateforme.
        /// </summary>
        /// <param name="_Priority">Priorité d'execution du thread</param>
        public void Th_Affiche(ThreadPriority _Priority)
        {
            //pour lancer l'affichage du thread
            if (plActive == null)
                return;
            // Order matters: the previous worker is stopped first, and flag and state are set
            // before the new thread starts, so a Th_Fin issued right after this call already waits
            // for the new thread.
            Th_Fin();
            threadCourrantEtat = ThreadEtat.EnCours;
            bThreadOn = true;
            threadCourant = new Thread(new ThreadStart(ThreadAffichage));
            threadCourant.Priority = _Priority;
            threadCourant.Name = "Affichage";
            threadCourant.Start();
        }

        /// <summary>
        /// Affiche en continu les images de la plateforme.
        /// </summary>
        public void Th_Affiche()
        {
            // Live display at normal thread priority.
            Th_Affiche(ThreadPriority.Normal);
        }
        #endregion

        #region Affichage une fois (appelé depuis thread)
        public void Th_CaptureSequence(int _iNbTrame)                             //_iNbTrame nombre de trame à capturer & méthode
        {
            // The cached ellipse area is reset even when no plate exists and nothing starts.
            ResetValueCalcul();
            if (plActive == null)
                return;
            Th_Fin();
            threadCourrantEtat = ThreadEtat.EnCours;
            bThreadOn = true;
            iACapturer = _iNbTrame;
            threadCourant = new Thread(new ThreadStart(ThreadCaptureSequence));
            threadCourant.Name = "CaptureSequence";
            threadCourant.Start();
        }

        public void Th_CaptureSequenceDelai(int _iNbSecondes)
        {
            ResetValueCalcul();
            if (plActive == null)
                return;
            // Zero seconds is treated as a single-frame capture.
            if (_iNbSecondes == 0)
                Th_CaptureSequence(1);
            else
            {
                Th_Fin();
                threadCourrantEtat = ThreadEtat.EnCours;
                bThreadOn = true;
                // Seconds become ms: 5 gives 5000.
                iDelaiCapture = _iNbSecondes * 1000;
                threadCourant = new Thread(new ThreadStart(ThreadCaptureSequenceDelai));
                threadCourant.Name = "CaptureSequenceDelai";
                threadCourant.Start();
            }
        }
        /// <summary>
        /// Waits _iNbSecAttente seconds while showing live frames, then captures for _iNbSecTemps
        /// seconds, or a single frame when that is 0.
        /// </summary>
        public void Th_CaptureSequenceAttenteDelai(int _iNbSecAttente, int _iNbSecTemps)
        {
            ResetValueCalcul();
            if (plActive == null)
                return;
            Th_Fin();
            threadCourrantEtat = ThreadEtat.EnCours;
            bThreadOn = true;
            iDelaiCapture = _iNbSecTemps * 1000;
            iDelaiAttente = _iNbSecAttente * 1000;
            threadCourant = new Thread(new ThreadStart(ThreadCaptureSequenceAttenteDelai));
            threadCourant.Name = "CaptureSequenceAttenteDelai";
            threadCourant.Start();
        }

        /// <summary>
        /// Capture de l'acquisition débutant à partir d'une différente de pression
        /// </summary>
        /// <param name="_dPressionBase">pression de référence</param>
        /// <param name="_dPressionDelta">ecart de pression mini à partir duquel démarre l'acquisition</param>
        /// <param name="_iNbSecondes">Temps de l'acquisition</param>
        public void Th_CaptureSequencePressionDepartDelai(double _dPressionBase, double _dPressionDelta, int _iNbSecondes)
        {
            // Waits for the pressure to leave base ± delta, then captures for the full duration
            // whatever the pressure does afterwards.
            ResetValueCalcul();
            if (plActive == null)
                return;
            Th_Fin();
            threadCourrantEtat = ThreadEtat.EnCours;
            bThreadOn = true;
            iDelaiCapture = _iNbSecondes * 1000;
            // Example: base 10 and delta 5 start the capture at the first frame whose Pression is
            // at least 15 or at most 5.
            dPressionDelta = _dPressionDelta;
            dPressionBase = _dPressionBase;

            threadCourant = new Thread(new ThreadStart(ThreadCaptureSequencePressionDepartDelai));
            threadCourant.Name = "CaptureSequencePressionDepartDelai";
            threadCourant.Start();
        }
        /// <summary>
        /// Capture de l'acquisition débutant à partir d'une différente de pression pied droit null
        /// </summary>
        /// <param name="_iNbSecondes">Temps de l'acquisition</param>
        public void Th_CaptureSequencePressionDepartPiedDroitNull(int _iNbSecondes)
        {
            ResetValueCalcul();
            if (plActive == null)
                return;
            Th_Fin();
            threadCourrantEtat = ThreadEtat.EnCours;
            bThreadOn = true;
            iDelaiCapture = _iNbSecondes * 1000;
            // byCote chooses which side ThreadCaptureSequencePressionDepartCoteNull watches. The
            // three public starters differ only by this value and the thread name.
            byCote = 1;
            threadCourant = new Thread(new ThreadStart(ThreadCaptureSequencePressionDepartCoteNull));
            threadCourant.Name = "CaptureSequencePressionDepartDroitNull";
            threadCourant.Start();
        }
        /// <summary>
        /// Capture de l'acquisition débutant à partir d'une différente de pression pied gauche null
        /// </summary>
        /// <param name="_iNbSecondes">Temps de l'acquisition</param>
        public void Th_CaptureSequencePressionDepartPiedGaucheNull(int _iNbSecondes)
        {
            ResetValueCalcul();
            if (plActive == null)
                return;
            Th_Fin();
            threadCourrantEtat = ThreadEtat.EnCours;
            bThreadOn = true;
            iDelaiCapture = _iNbSecondes * 1000;
            byCote = 2;
            threadCourant = new Thread(new ThreadStart(ThreadCaptureSequencePressionDepartCoteNull));
            threadCourant.Name = "CaptureSequencePressionDepartGaucheNull";
            threadCourant.Start();
        }
        /// <summary>
        /// Capture de l'acquisition débutant à partir d'une différente de pression null
        /// </summary>
        /// <param name="_iNbSecondes">Temps de l'acquisition</param>
        public void Th_CaptureSequencePressionDepartCoteNull(int _iNbSecondes)
        {
            ResetValueCalcul();
            if (plActive == null)
                return;
            Th_Fin();
            threadCourrantEtat = ThreadEtat.EnCours;
            bThreadOn = true;
            iDelaiCapture = _iNbSecondes * 1000;
            byCote = 0;
            threadCourant = new Thread(new ThreadStart(ThreadCaptureSequencePressionDepartCoteNull));
            threadCourant.Name = "CaptureSequencePressionDepartCoteNull";
            threadCourant.Start();
        }
        /// <summary>
        /// Capture de l'acquisition débutant à partir d'une différente de pression
        /// </summary>
        /// <param name="_dPressionBase">pression de référence</param>
        /// <param name="_dPressionDelta">ecart de pression mini à partir duquel démarre l'acquisition</param>
        /// <param name="_iNbSecondes">Temps de l'acquisition</param>
        public void Th_CaptureSequencePressionFinDelai(double _dPressionBase, double _dPressionDelta, int _iNbSecondes)
        {
            // Captures at once and stops when Pression comes back inside dPressionBase ±
            // dPressionDelta or the duration runs out.
            ResetValueCalcul();
            if (plActive == null)
                return;
            Th_Fin();
            threadCourrantEtat = ThreadEtat.EnCours;
            bThreadOn = true;
            iDelaiCapture = _iNbSecondes * 1000;
            dPressionDelta = _dPressionDelta;
            dPressionBase = _dPressionBase;

            threadCourant = new Thread(new ThreadStart(ThreadCaptureSequencePressionFinDelai));
            threadCourant.Name = "CaptureSequencePressionFinDelai";
            threadCourant.Start();
        }

        /// <summary>
        /// Capture jusqu'a ce que pression soit &lt; valeur mini ou valeur maxi atteind
        /// </summary>
        /// <param name="_dPressionBase">pression de référence</param>
        /// <param name="_dPressionDelta">ecart de pression mini à partir duquel démarre l'acquisition</param>
        /// <param name="_iDelaiCaptureMax">Temps maxi de l'acquisition</param>
        public void Th_CaptureSequencePressionAuto(double _dPressionBase, double _dPressionDelta, int _iDelaiCaptureMax)
        {
            ResetValueCalcul();
            if (plActive == null)
                return;
            Th_Fin();
            threadCourrantEtat = ThreadEtat.EnCours;
            bThreadOn = true;
            dPressionDelta = _dPressionDelta;
            dPressionBase = _dPressionBase;
            // Here the duration is only a maximum; the capture usually ends when the pressure
            // returns to the band.
            iDelaiCapture = _iDelaiCaptureMax * 1000;

            threadCourant = new Thread(new ThreadStart(ThreadCaptureSequencePressionAuto));
            threadCourant.Name = "CaptureSequencePressionAuto";
            threadCourant.Start();
        }
        /// <summary>
        /// Begins capture at first pressure difference and ends at second pressure difference
        /// </summary>
        /// <param name="_dPressionBaseDepart">pression de référence départ</param>
        /// <param name="_dPressionDeltaDepart">ecart de pression mini à partir duquel démarre l'acquisition</param>
        /// <param name="_dPressionBaseFin">pression de référence fin</param>
        /// <param name="_dPressionDeltaFin">ecart de pression mini en dessous duquel s'arrête l'acquisition</param>
        /// <param name="_iNbSecondes">Temps de l'acquisition</param>
        public void Th_CaptureSequencePressionDebutFinDelai(double _dPressionBaseDepart, double _dPressionDeltaDepart, double _dPressionBaseFin, double _dPressionDeltaFin, int _iNbSecondes)
        {
            ResetValueCalcul();
            if (plActive == null)
                return;
            Th_Fin();
            threadCourrantEtat = ThreadEtat.EnCours;
            bThreadOn = true;
            iDelaiCapture = _iNbSecondes * 1000;
            dPressionDelta = _dPressionDeltaDepart;
            dPressionBase = _dPressionBaseDepart;
            // Separate end band; the start band stays in dPressionBase and dPressionDelta.
            dPressionDeltaFin = _dPressionDeltaFin;
            dPressionBaseFin = _dPressionBaseFin;
            threadCourant = new Thread(new ThreadStart(ThreadCaptureSequencePressionDepartFinDelai));
            threadCourant.Name = "CaptureSequencePressionDepartFinDelai";
            threadCourant.Start();
        }

        /// <summary>
        /// Capture d'un nombre de trame.
        /// </summary>
        private void ThreadCaptureSequence()
        {
            // Frame times are ms since the loop began, read just before each acquisition.
            int time, timeDepart, i;
            // With the Temps flag set, the first frame is stored through plActive.TrameInfo
            // itself; later frames go through TrameInfoToSequenceInfo with the iEltSauve mask.
            bool bMettreTime = ((iEltSauve & (int)ElementSauve.Temps) != 0);

            if (bmpChenille != null)
                graphChenille.Clear(Color.Black);
            // A new sequence replaces the previous one at the start, so a capture stopped by
            // Th_Fin keeps only the frames read so far.
            sequenceInfo = new SequenceInfo();
            sequenceInfo.Plaque = plActive.PlaqueType;
            OnAnalyseAcquiredStarted();
            timeDepart = System.Environment.TickCount;
            // Stops after iACapturer frames or as soon as bThreadOn is cleared; an iACapturer of 0
            // or less stores no frame.
            for (i = 0; (i < iACapturer) && bThreadOn; i++)
            {
                time = System.Environment.TickCount - timeDepart;
                SequenceAcquerir();
                plActive.TrameInfo.Temps = time;
                if (bMettreTime)
                {
                    sequenceInfo.Add(plActive.TrameInfo);
                    bMettreTime = false;
                }
                else
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(time, (ElementSauve)iEltSauve));
            }
            // End-of-worker steps shared by all capture loops: clear the flag, forget the last
            // trail point, then report Inactif last for Th_Fin.
            bThreadOn = false;
            ptChenilleOld.X = -1;
            ptChenilleOld.Y = -1;
            threadCourrantEtat = ThreadEtat.Inactif;
        }
        /// <summary>
        /// Capture jusqu'a ce que le delai soit atteind
        /// </summary>
        private void ThreadCaptureSequenceDelai()
        {
            // Timed capture: stores frames at least DELAY_MIN_INTER_ACQUISITION ms apart until
            // iDelaiCapture ms have passed.
            int time = 0;
            // Starting at −16 makes the first frame pass the 16 ms spacing test immediately, at
            // time 0.
            int timeOld = -DELAY_MIN_INTER_ACQUISITION;
            int timeDepart;
            bool bMettreTime = ((iEltSauve & (int)ElementSauve.Temps) != 0);
            bool bArret = false;

            if (bmpChenille != null)
                graphChenille.Clear(Color.Black);
            sequenceInfo = new SequenceInfo();
            sequenceInfo.Plaque = plActive.PlaqueType;
            OnAnalyseAcquiredStarted();
            timeDepart = System.Environment.TickCount;
            // Runs while elapsed time is below iDelaiCapture. Th_Fin ends it both through
            // bThreadOn and by zeroing iDelaiCapture.
            while (iDelaiCapture > time)
            {
                // Busy-wait that keeps at least DELAY_MIN_INTER_ACQUISITION ms between stored
                // frames. Example: after a frame at 40 ms the next is read at 56 ms or later.
                do
                {
                    if (!bThreadOn)
                    {
                        bArret = true;
                        break;
                    }
                    time = System.Environment.TickCount - timeDepart;
                }
                while (time - timeOld < DELAY_MIN_INTER_ACQUISITION);
                if (bArret)
                    break;
                SequenceAcquerir();
                if (bMettreTime)
                {
                    // Here the first frame is stored with all elements (ElementSauve.Tous), not
                    // through plActive.TrameInfo as in ThreadCaptureSequence.
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(time, ElementSauve.Tous));
                    bMettreTime = false;
                }
                else
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(time, (ElementSauve)iEltSauve));
                // Spacing is measured from the time read before acquiring, so acquisition and
                // drawing time count toward the 16 ms.
                timeOld = time;
            }
            bThreadOn = false;
            ptChenilleOld.X = -1;
            ptChenilleOld.Y = -1;
            threadCourrantEtat = ThreadEtat.Inactif;
        }

        /// <summary>
        /// Capture en attendant le bd après un delai spécifié.
        /// </summary>
        private void ThreadCaptureSequenceAttenteDelai()
        {
            // Live frames for iDelaiAttente ms, then a capture on this same thread.
            int time = 0; //affiche
            int timeCapture = System.Environment.TickCount;
            // The DelaiAcquisition overlay is hidden while waiting. It is restored only when the
            // wait completes, so a stop during the wait leaves the bit removed.
            bool bMettreTime = ((iEltAffiche & ElementAffiche.DelaiAcquisition) != 0);
            bool bArret = false;
            if (bMettreTime)
                iEltAffiche -= ElementAffiche.DelaiAcquisition;
            // Waiting phase: frames are read and drawn but not stored. A Th_Fin during it skips
            // the capture altogether.
            while (time < iDelaiAttente)
            {
                if (!bThreadOn)
                {
                    bArret = true;
                    break;
                }
                SequenceAcquerir();
                time = System.Environment.TickCount - timeCapture;
            }
            if (!bArret)
            {
                if (bMettreTime)
                    iEltAffiche |= ElementAffiche.DelaiAcquisition;
                // The capture runs inline on this same thread. The called loop sets Inactif
                // itself, and the lines below repeat that reset.
                if (iDelaiCapture == 0)
                {
                    iACapturer = 1;
                    ThreadCaptureSequence();
                }
                else
                {
                    ThreadCaptureSequenceDelai();
                }
            }
            ptChenilleOld.X = -1;
            ptChenilleOld.Y = -1;
            bThreadOn = false;
            threadCourrantEtat = ThreadEtat.Inactif;
        }

        /// <summary>
        /// Capture à partir d'un écart de pression jusqu'à ce que la pression revienne à la pression de fin ou que le delai soit atteind
        /// </summary>
        private void ThreadCaptureSequencePressionDepartFinDelai()
        {
            // timeMS stays 0 until the trigger frame is stored, so that frame has time 0.
            int timeMS = 0; //time
            int timeMSOld = -DELAY_MIN_INTER_ACQUISITION;
            int timeDepart;
            bool bMettreTime = ((iEltSauve & (int)ElementSauve.Temps) != 0);
            bool bArret = false;

            if (bmpChenille != null)
                graphChenille.Clear(Color.Black);
            // sequenceInfo is null while waiting for the trigger, so overlays and statistics
            // called meanwhile see no sequence. Stopping before the trigger leaves it null.
            sequenceInfo = null;
            timeDepart = System.Environment.TickCount;
            double diff = -1;
            // Trigger wait: timeDepart is read again on each pass, so time 0 ends up at the
            // trigger frame. The loop continues while Pression stays strictly inside base ± delta.
            do
            {
                //find the first point
                timeDepart = System.Environment.TickCount;
                if (!bThreadOn)
                {
                    bArret = true;
                    break;
                }
                SequenceAcquerir();
                diff = plActive.Pression - dPressionBase;
            } while ((diff < dPressionDelta) && (diff > -dPressionDelta));

            if (!bArret)
            {
                //start the process
                OnAnalyseAcquiredStarted();
                sequenceInfo = new SequenceInfo();
                sequenceInfo.Plaque = plActive.PlaqueType;
                // The trigger frame becomes the first stored frame, at time 0.
                if (bMettreTime)
                {
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, ElementSauve.Tous));
                    bMettreTime = false;
                }
                else
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, (ElementSauve)iEltSauve));
                // A zero duration stops right after the trigger frame: clearing bThreadOn makes
                // the inner spacing loop break at once.
                if (iDelaiCapture == 0)
                    bThreadOn = false;
                do
                {
                    //normal capture
                    do
                    {
                        if (!bThreadOn)
                        {
                            bArret = true;
                            break;
                        }
                        timeMS = System.Environment.TickCount - timeDepart;
                    } while (timeMS - timeMSOld < DELAY_MIN_INTER_ACQUISITION);
                    if (bArret)
                        break;

                    SequenceAcquerir();
                    // The stop test uses the end band. Example: baseFin 2 and deltaFin 1 stop
                    // after the first stored frame whose Pression lies between 1 and 3 inclusive,
                    // unless time runs out first.
                    diff = plActive.Pression - dPressionBaseFin;
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, (ElementSauve)iEltSauve));
                    timeMSOld = timeMS;
                } while ((iDelaiCapture > timeMS) && ((diff > dPressionDeltaFin) || (diff < -dPressionDeltaFin)));
            }
            bThreadOn = false;
            ptChenilleOld.X = -1;
            ptChenilleOld.Y = -1;
            threadCourrantEtat = ThreadEtat.Inactif;
        }

        /// <summary>
        /// Capture à partir d'un écart de pression jusqu'à ce que le delai soit atteind
        /// </summary>
        private void ThreadCaptureSequencePressionDepartDelai()
        {
            // Same trigger wait as the start-and-end mode, but capture then runs for the full
            // duration regardless of pressure.
            int timeMS = 0; //time
            int timeMSOld = -DELAY_MIN_INTER_ACQUISITION;
            int timeDepart;
            bool bMettreTime = ((iEltSauve & (int)ElementSauve.Temps) != 0);
            bool bArret = false;

            if (bmpChenille != null)
                graphChenille.Clear(Color.Black);
            sequenceInfo = null;
            timeDepart = System.Environment.TickCount;
            double diff = -1;
            do
            {
                //find the first point
                timeDepart = System.Environment.TickCount;
                if (!bThreadOn)
                {
                    bArret = true;
                    break;
                }
                SequenceAcquerir();
                diff = plActive.Pression - dPressionBase;
            } while ((diff < dPressionDelta) && (diff > -dPressionDelta));

            if (!bArret)
            {
                //start the process
                OnAnalyseAcquiredStarted();
                sequenceInfo = new SequenceInfo();
                sequenceInfo.Plaque = plActive.PlaqueType;
                if (bMettreTime)
                {
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, ElementSauve.Tous));
                    bMettreTime = false;
                }
                else
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, (ElementSauve)iEltSauve));
                if (iDelaiCapture == 0)
                    bThreadOn = false;

                // A while loop and not a do-while: with iDelaiCapture 0 only the trigger frame is
                // stored.
                while (iDelaiCapture > timeMS)
                {
                    //normal capture
                    do
                    {
                        if (!bThreadOn)
                        {
                            bArret = true;
                            break;
                        }
                        timeMS = System.Environment.TickCount - timeDepart;
                    } while (timeMS - timeMSOld < DELAY_MIN_INTER_ACQUISITION);
                    if (bArret)
                        break;

                    SequenceAcquerir();
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, (ElementSauve)iEltSauve));
                    timeMSOld = timeMS;
                }
            }
            bThreadOn = false;
            ptChenilleOld.X = -1;
            ptChenilleOld.Y = -1;
            threadCourrantEtat = ThreadEtat.Inactif;
        }

        /// <summary>
        /// Capture à partir du moment où la pression du côté choisi devient nulle jusqu'à ce que le delai soit atteind
        /// </summary>
        private void ThreadCaptureSequencePressionDepartCoteNull()
        {
            // Waits until the chosen side carries almost no pressure, then captures for the
            // duration.
            int timeMS = 0; //time
            int timeMSOld = -DELAY_MIN_INTER_ACQUISITION;
            int timeDepart;
            bool bMettreTime = ((iEltSauve & (int)ElementSauve.Temps) != 0);
            bool bArret = false;
            // Threshold for an unloaded side: a side counts as off the plate once its pressure is
            // 2 or less.
            float fPressionMin = 2f;
            if (bmpChenille != null)
                graphChenille.Clear(Color.Black);
            sequenceInfo = null;
            timeDepart = System.Environment.TickCount;
            do
            {
                //find the first point
                timeDepart = System.Environment.TickCount;
                if (!bThreadOn)
                {
                    bArret = true;
                    break;
                }
                // Example with byCote 0: capture starts when either PressionGauche or
                // PressionDroite falls to 2 or less. With 1 only the right side matters, with 2
                // only the left. Any other byCote value starts at once.
                SequenceAcquerir();
            } while (
                    ((byCote == 1) && (plActive.PressionDroite > fPressionMin)) ||
                    ((byCote == 2) && (plActive.PressionGauche > fPressionMin)) ||
                    ((byCote == 0) && (plActive.PressionGauche > fPressionMin) && (plActive.PressionDroite > fPressionMin)));

            if (!bArret)
            {
                //start the process
                OnAnalyseAcquiredStarted();
                sequenceInfo = new SequenceInfo();
                sequenceInfo.Plaque = plActive.PlaqueType;
                if (bMettreTime)
                {
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, ElementSauve.Tous));
                    bMettreTime = false;
                }
                else
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, (ElementSauve)iEltSauve));

                if (iDelaiCapture == 0)
                    bThreadOn = false;

                while (iDelaiCapture > timeMS)
                {
                    //normal capture
                    do
                    {
                        if (!bThreadOn)
                        {
                            bArret = true;
                            break;
                        }
                        timeMS = System.Environment.TickCount - timeDepart;
                    } while (timeMS - timeMSOld < DELAY_MIN_INTER_ACQUISITION);
                    if (bArret)
                        break;

                    SequenceAcquerir();
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, (ElementSauve)iEltSauve));
                    timeMSOld = timeMS;
                }
            }
            bThreadOn = false;
            ptChenilleOld.X = -1;
            ptChenilleOld.Y = -1;
            threadCourrantEtat = ThreadEtat.Inactif;
        }

        /// <summary>
        /// Capture jusqu'à ce que le delai soit atteind
        /// </summary>
        private void ThreadCaptureSequencePressionAuto()
        {
            // Waits for Pression to leave base ± delta, then captures until it comes back inside
            // that same band or iDelaiCapture ms pass.
            bool bMettreTime = ((iEltSauve & (int)ElementSauve.Temps) != 0);

            int timeMS = 0; //affiche
            int timeMSOld = -DELAY_MIN_INTER_ACQUISITION;
            int timeDepart;
            bool bMettreTime2 = false;
            bool bArret = false;
            double diff = -1;
            if (bmpChenille != null)
                graphChenille.Clear(Color.Black);
            sequenceInfo = null;

            // The remaining-time overlay is hidden while waiting for the trigger and restored once
            // capture begins. A stop before the trigger leaves the bit removed.
            if ((EltAffiche & ElementAffiche.DelaiAcquisition) != 0)
            {
                EltAffiche -= ElementAffiche.DelaiAcquisition;
                bMettreTime2 = true;
            }

            // Unlike the other trigger loops the bounds here are inclusive, so a Pression exactly
            // at base ± delta keeps waiting.
            do
            {
                if (!bThreadOn)
                {
                    bArret = true;
                    break;
                }
                SequenceAcquerir();
                diff = plActive.Pression - dPressionBase;
            } while ((diff <= dPressionDelta) && (diff >= -dPressionDelta));

            if (!bArret)
            {
                OnAnalyseAcquiredStarted();

                sequenceInfo = new SequenceInfo();
                sequenceInfo.Plaque = plActive.PlaqueType;
                if (bMettreTime)
                {
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, ElementSauve.Tous));
                    bMettreTime = false;
                }
                else
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, (ElementSauve)iEltSauve));

                if (bMettreTime2)
                    EltAffiche |= ElementAffiche.DelaiAcquisition;

                //traitement pour le reste de l'acquisition
                timeDepart = System.Environment.TickCount;

                // The time origin is taken after the trigger frame, and timeMSOld still starts at
                // −16, so the next frame is stored immediately, also near 0 ms. A zero duration
                // still stores that frame, because the test comes at the end of this do-while.
                do
                {
                    do
                    {
                        if (!bThreadOn)
                        {
                            bArret = true;
                            break;
                        }
                        timeMS = System.Environment.TickCount - timeDepart;
                    } while (timeMS - timeMSOld < DELAY_MIN_INTER_ACQUISITION);
                    if (bArret)
                        break;

                    SequenceAcquerir();
                    diff = plActive.Pression - dPressionBase;
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, (ElementSauve)iEltSauve));
                    timeMSOld = timeMS;
                } while ((iDelaiCapture > timeMS) && ((diff > dPressionDelta) || (diff < -dPressionDelta)));
            }
            bThreadOn = false;

            ptChenilleOld.X = -1;
            ptChenilleOld.Y = -1;
            threadCourrantEtat = ThreadEtat.Inactif;
        }

        /// <summary>
        /// Capture jusqu'à ce que le delai soit atteind
        /// </summary>
        private void ThreadCaptureSequencePressionFinDelai()
        {
            // Captures from the start and stops once the pressure returns inside the base ± delta
            // band.
            int timeMS = 0;         //affiche
            int timeMSOld = -DELAY_MIN_INTER_ACQUISITION; //acquisition
            int timeDepart;
            bool bMettreTime = ((iEltSauve & (int)ElementSauve.Temps) != 0);
            bool bArret = false;

            if (bmpChenille != null)
                graphChenille.Clear(Color.Black);
            // The sequence is created before AnalyseAcquiredStarted is raised, so handlers already
            // see the new empty sequence.
            sequenceInfo = new SequenceInfo();
            sequenceInfo.Plaque = plActive.PlaqueType;
            double diff = -1;
            timeDepart = System.Environment.TickCount;
            OnAnalyseAcquiredStarted();
            do
            {
                //normal capture
                do
                {
                    if (!bThreadOn)
                    {
                        bArret = true;
                        break;
                    }
                    timeMS = System.Environment.TickCount - timeDepart;
                } while (timeMS - timeMSOld < DELAY_MIN_INTER_ACQUISITION);
                if (bArret)
                    break;
                SequenceAcquerir();
                // The stop test comes after storing, so at least one frame is always kept. A
                // pressure already inside the band ends the capture after that first frame.
                diff = plActive.Pression - dPressionBase;
                if (bMettreTime)
                {
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, ElementSauve.Tous));
                    bMettreTime = false;
                }
                else
                    sequenceInfo.Add(plActive.TrameInfoToSequenceInfo(timeMS, (ElementSauve)iEltSauve));
                timeMSOld = timeMS;

            } while ((iDelaiCapture > timeMS) && ((diff > dPressionDelta) || (diff < -dPressionDelta)));
            bThreadOn = false;
            ptChenilleOld.X = -1;
            ptChenilleOld.Y = -1;
            threadCourrantEtat = ThreadEtat.Inactif;
        }

        /// <summary>
        /// Affichage en continu en appelant SequenceAcquerir()
        /// </summary>
        void ThreadAffichage()
        {
            // Live view: frames are drawn but never stored. Only Th_Fin ends this loop, and the
            // loop does not clear bThreadOn itself.
            if (bmpChenille != null)
                graphChenille.Clear(Color.Black);
            while (bThreadOn)
                SequenceAcquerir();
            ptChenilleOld.X = -1;
            ptChenilleOld.Y = -1;
            threadCourrantEtat = ThreadEtat.Inactif;
        }

        /// <summary>
        /// Acquisition et affichage d'une trame.
        /// </summary>
        void SequenceAcquerir()
        {
            // Blocking read from the plate, then drawing and the TrameLoaded and BitmapReady
            // events. Every acquisition loop goes through here.
            plActive.EmpreinteAcquerir();
            TrameInfoDraw();
        }
        #endregion

        #region infos pour la séquence de la plateforme
        /// <summary>
        /// Position en X de l'image s'il la plaque était élargie
        /// </summary>
        /// <param name="_fEcartGauche">ecart en X avec le bord gauche</param>
        /// <param name="_fEcartDroit">ecart en X avec le bord droit</param>
        public void EcartXCentreMax(out float _fEcartGauche, out float _fEcartDroit)
        {
            // Spread of the centre's X around its mean: left is mean − min and right is max −
            // mean. Both are -1 without a plate or frames.
            float xMoy;
            int i;

            if (plActive == null || sequenceInfo == null || sequenceInfo.TrameCount == 0)
            {
                _fEcartGauche = -1;
                _fEcartDroit = -1;
            }
            else
            {
                _fEcartDroit = 0;
                // Starting min at the plate width and max at 0 expects centres to lie inside the
                // plate.
                _fEcartGauche = plActive.PlaqueLargeur;


                xMoy = 0;
                for (i = 0; i < sequenceInfo.TrameCount; i++)
                {

                    _fEcartDroit = Math.Max(_fEcartDroit, sequenceInfo[i].Centre.X);
                    _fEcartGauche = Math.Min(_fEcartGauche, sequenceInfo[i].Centre.X);
                    xMoy += sequenceInfo[i].Centre.X;
                }
                // Example: X values 2, 4, 6 give mean 4, left gap 2 and right gap 2.
                xMoy /= sequenceInfo.TrameCount;
                _fEcartGauche = xMoy - _fEcartGauche;
                _fEcartDroit = _fEcartDroit - xMoy;
            }
        }

        /// <summary>
        /// Calcul de la longueur de  la pelote 
        /// </summary>
        /// <returns>La longueur</returns>
        public double PeloteLongueur()
        {
            int i;
            double d;
            PointF pt, ptOld;

            // At least two frames are needed, because the length is a sum over consecutive pairs.
            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount < 2))
                return -1;
            d = 0;
            pt = new PointF();
            ptOld = new PointF(); ;
            ptOld = sequenceInfo[0].Centre;
            for (i = 1; i < sequenceInfo.TrameCount; i++)
            {
                pt = sequenceInfo[i].Centre;
                // Example: centres (0,0) then (3,4) add 5, which is returned as 50 after the final
                // ×10.
                d += RMMathFunction.RMMath.Distance(ptOld, pt);
                ptOld = pt;
            }
            return d * 10;
        }

        /// <summary>
        /// Calcul de la longueur de la pelote en x et Y
        /// </summary>
        /// <param name="_dDistx">Valeur en X</param>
        /// <param name="_dDisty">Valeur en Y</param>
        public void PeloteLongueurPlus(out double _dDistx, out double _dDisty)
        {

            // Same walk as PeloteLongueur, but |dx| and |dy| are summed separately and no ×10 is
            // applied (SequenceValueToText applies it). Example: (0,0), (3,4), (1,4) give X 5 and
            // Y 4.
            PointF pt1, pt;
            int i;
            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount < 2))
            {
                _dDistx = -1;
                _dDisty = -1;
            }
            else
            {
                _dDistx = 0;
                _dDisty = 0;
                pt1 = new PointF();
                pt = new PointF();

                pt1 = sequenceInfo[0].Centre;
                for (i = 1; i < sequenceInfo.TrameCount; i++)
                {
                    pt = sequenceInfo[i].Centre;
                    _dDistx += Math.Abs(pt.X - pt1.X);
                    _dDisty += Math.Abs(pt.Y - pt1.Y);
                    pt1 = pt;
                }
            }
        }

        /// <summary>
        /// Surface de l'acquisition avec un rectangle correspondant à l'extrême de l'acquisition
        /// </summary>
        /// <returns>La surface</returns>
        public double PeloteSurfaceRectangle()
        {
            // Area of the bounding box of all centres, times 100. Example: X from 2 to 5 and Y
            // from 1 to 3 give 3 × 2 × 100 = 600.
            int i;
            PointF pt1, pt2;

            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount < 2))
                return -1;
            pt1 = new PointF();
            pt2 = new PointF();
            pt1 = pt2 = sequenceInfo[0].Centre;
            for (i = 1; i < sequenceInfo.TrameCount; i++)
            {
                pt1.X = Math.Min(pt1.X, sequenceInfo[i].Centre.X);
                pt1.Y = Math.Min(pt1.Y, sequenceInfo[i].Centre.Y);

                pt2.X = Math.Max(pt2.X, sequenceInfo[i].Centre.X);
                pt2.Y = Math.Max(pt2.Y, sequenceInfo[i].Centre.Y);
            }
            return ((pt2.X - pt1.X) * (pt2.Y - pt1.Y) * 100.0f);
        }

        /// <summary>
        /// Extrait une partie de la séquence en origine du temps
        /// </summary>
        /// <param name="_iDebutmms">Départ en ms</param>
        /// <param name="_iFinmms">Fin en ms</param>
        /// <returns>La nouvelle séquence</returns>
        public SequenceInfo SequenceExtraitTemps(int _iDebutmms, int _iFinmms)
        {
            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount == 0))
                return null;
            // Delegates to the sequence's own time-based extraction.
            return sequenceInfo.SequenceExtraitTemps(_iDebutmms, _iFinmms);
        }

        /// <summary>
        /// Extraire une partie de la séquence selon les numéros de trames
        /// </summary>
        /// <param name="_iDebutTrame">Numéro de la trame de début de l'erxtraction</param>
        /// <param name="_iFinTrame">Numéro de la trame de fin de l'erxtraction</param>
        /// <returns>La nouvelle séquence </returns>
        public SequenceInfo SequenceExtrait(int _iDebutTrame, int _iFinTrame)
        {
            int _iFin;
            SequenceInfo seq;
            int i;

            // Refuses an empty sequence, an inverted range or a start past the end. A start equal
            // to TrameCount passes and yields an empty sequence.
            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount == 0) || 
                (sequenceInfo.TrameCount < _iDebutTrame) || (_iDebutTrame > _iFinTrame))
                return null;
            // The end is inclusive and clamped: 10 frames with range 3..20 give frames 3 to 9.
            _iFin = Math.Min(sequenceInfo.TrameCount - 1, _iFinTrame);

            //positionne les trames dans SequenceInfo
            seq = new SequenceInfo();
            // The extract keeps the plate type, so it can be replayed through the SequenceInfo
            // setter.
            seq.Plaque = sequenceInfo.Plaque;
            for (i = _iDebutTrame; i <= _iFin; i++)
                seq.Add(sequenceInfo[i]);

            return seq;
        }

        /// <summary>
        /// Calcul du temps total de l'acquisition
        /// </summary>
        /// <returns>Le temps en ms</returns>
        public int SequenceDelai()
        {
            // At least two frames are needed for a duration.
            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount <= 1))
                return -1;
            return sequenceInfo.Delay();
        }

        /// <summary>
        /// Nombre de foix où la pelote est passé par le centre.
        /// </summary>
        /// <param name="_bEnX">True = passage en X; False = passage en Y</param>
        /// <returns>Nombre de passage</returns>
        public int SequenceNbPassageCentre(bool _bEnX)
        {
            // Counts how often the centre crosses the plate's middle line between consecutive
            // frames.
            int nb;
            float fCentre;
            int i;

            if (plActive == null)
                return -1;

            nb = 0;
            // Middle in cell coordinates: a width of 40 gives 19.5. The same value serves for the
            // Y axis.
            fCentre = (plActive.PlaqueLargeur - 1) / 2f;


            // With one frame or none there is nothing to cross.
            if (sequenceInfo.TrameCount <= 1)
                return 0;

            if (_bEnX)
            {
                for (i = 1; i < sequenceInfo.TrameCount; i++)
                {
                    // A frame exactly on the middle counts only when the next frame moves off it.
                    // With middle 19.5, the path 19 → 19.5 → 20 counts one crossing, on the second
                    // step.
                    if (((sequenceInfo[i - 1].Centre.X <= fCentre) && (sequenceInfo[i].Centre.X > fCentre))
                        || ((sequenceInfo[i - 1].Centre.X >= fCentre) && (sequenceInfo[i].Centre.X < fCentre)))
                    {
                        nb = nb + 1;
                    }
                }
            }
            else
            {
                for (i = 1; i < sequenceInfo.TrameCount; i++)
                {
                    if (((sequenceInfo[i - 1].Centre.Y <= fCentre) && (sequenceInfo[i].Centre.Y > fCentre))
                            || ((sequenceInfo[i - 1].Centre.Y >= fCentre) && (sequenceInfo[i].Centre.Y < fCentre)))
                    {
                        nb = nb + 1;
                    }
                }
            }
            return nb;
        }

        /// <summary>
        /// Moyenne en X du centre de gravité
        /// </summary>
        /// <returns>la valeur</returns>
        public float SequenceXMoyenne()
        {
            float xMoy;
            int i;
            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount == 0))
                return -1;

            xMoy = 0;
            for (i = 0; i < sequenceInfo.TrameCount; i++)
            {
                xMoy = xMoy + sequenceInfo[i].Centre.X;
            }
            // Example: X values 2, 4 and 9 give 5.
            return xMoy / sequenceInfo.TrameCount;
        }

        /// <summary>
        /// Calcul de la variance en X du centre de gravité
        /// </summary>
        /// <returns>La valeur</returns>
        public float SequenceXVariance()
        {
            float xMoy;
            double vari;
            int i;
            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount == 0))
                return -1;

            // Population variance, divided by N and not N − 1. X values 2, 4, 9 with mean 5 give
            // (9 + 1 + 16)/3 ≈ 8.67.
            xMoy = SequenceXMoyenne();
            vari = 0;
            for (i = 0; i < sequenceInfo.TrameCount; i++)
                vari += Math.Pow(sequenceInfo[i].Centre.X - xMoy, 2);
            return (float)(vari / sequenceInfo.TrameCount);
        }

        /// <summary>
        /// Calcul de l'écart-type en X du centre de gravité
        /// </summary>
        /// <returns>La valeur</returns>
        public float SequenceXEcartType()
        {
            float variance;

            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount == 0))
                return -1;
            variance = SequenceXVariance();
            // A -1 from the variance is passed through. A real variance is never negative, so the
            // marker cannot collide with a result.
            if (variance != -1)
                return (float)Math.Sqrt(variance);
            else
                return -1;
        }

        /// <summary>
        /// Surface de l'empreinte s'il la plaque était elliptique
        /// </summary>
        /// <returns>La surface</returns>
        public double PeloteSurfaceEllipse()
        {
            // Estimates the area of an ellipse around the centre path. It keeps the first 90 % of
            // points after sorting them by distance to the mean centre (the order comes from
            // PointValeurCompare). The farthest kept point sets the semi-major axis and its
            // direction, which is rotated onto X. The semi-minor axis is the largest one needed
            // for the ellipse to pass through a kept point. The result is π·a·b, also stored in
            // dPeloteSurfaceEllipse.
            int i;
            PointD ptMoyen;
            double a, xVal, yVal, rayon;
            List<PointValeur> lPt;
            CouplePoint cpCouple;
            int iNbPoint;                               //90% des points

            if (plActive == null)
                return -1;

            lPt = new List<PointValeur>(sequenceInfo.TrameCount);
            // Example: 20 frames keep 18 points. 3 frames give 2, below the minimum of 3, so the
            // method returns 0.
            iNbPoint = (int)(sequenceInfo.TrameCount * 0.9);
            if (iNbPoint < 3)
                return 0;
            for (i = 0; i < sequenceInfo.TrameCount; i++)
                lPt.Add(new PointValeur(sequenceInfo[i].Centre));
            ptMoyen = CentreMoyen(lPt);
            // These distances to the first mean drive the sort; RemoveRange then drops every entry
            // after the first iNbPoint.
            DistancePoint(lPt, ptMoyen);

            lPt.Sort(new PointValeurCompare());
            lPt.RemoveRange(iNbPoint, lPt.Count - iNbPoint);

            // Mean and distances are recomputed on the kept points only.
            ptMoyen = CentreMoyen(lPt);
            DistancePoint(lPt, ptMoyen);
            cpCouple = DistanceMaxPoint(lPt, ptMoyen);

            // Semi-major length: half of the couple's dDistance. The couple joins the farthest
            // kept point and its mirror image through the mean.
            rayon = cpCouple.dDistance / 2;
            TranslationCentre(lPt, ptMoyen);
            // The farthest point's offset from the mean, divided by rayon, serves as the cosine
            // and sine of the rotation.
            xVal = (cpCouple.pt1.X - ptMoyen.X) / rayon;
            yVal = (cpCouple.pt1.Y - ptMoyen.Y) / rayon;
            // Passing the negated sine rotates by the opposite angle, which turns the major axis
            // onto X so RayonMin can use the axis-aligned ellipse formula.
            RotationCentre(lPt, xVal, -yVal);
            a = RayonMin(lPt, rayon);
            dPeloteSurfaceEllipse = Math.PI * rayon * a;
            return dPeloteSurfaceEllipse;
        }
        /// <summary>
        /// Picks the point with the largest dValeur (the first one on ties) and its mirror 2·mean −
        /// point, forming a segment through the mean.
        /// </summary>
        private CouplePoint DistanceMaxPoint(List<PointValeur> _lPT, PointD _ptMoyen)
        {
            PointValeur ptMax = _lPT[0];
            for (int i = 1; i < _lPT.Count; i++)
                if (_lPT[i].dValeur > ptMax.dValeur)
                    ptMax = _lPT[i];

            PointD ptOppose = new PointD();
            ptOppose.X = 2 * _ptMoyen.X - ptMax.pt.X;
            ptOppose.Y = 2 * _ptMoyen.Y - ptMax.pt.Y;

            return new CouplePoint(ptMax.pt, ptOppose);
        }
        /// <summary>
        /// Plain mean of the points; PeloteSurfaceEllipse calls it with at least 3 points.
        /// </summary>
        private PointD CentreMoyen(List<PointValeur> _lPT)
        {
            PointD retPt = new PointD();
            retPt.X = 0;
            retPt.Y = 0;
            foreach (PointValeur p in _lPT)
            {
                retPt.X += p.pt.X;
                retPt.Y += p.pt.Y;
            }
            retPt.X /= _lPT.Count;
            retPt.Y /= _lPT.Count;
            return retPt;
        }
        /// <summary>
        /// Stores each point's Euclidean distance to _pt in dValeur, replacing earlier values.
        /// </summary>
        private void DistancePoint(List<PointValeur> _lPT, PointD _pt)
        {
            for (int i = 0; i < _lPT.Count; i++)
                _lPT[i].dValeur = Math.Sqrt(Math.Pow(_pt.X - _lPT[i].pt.X, 2) + Math.Pow(_pt.Y - _lPT[i].pt.Y, 2));
        }
        /// <summary>
        /// Moves the points in place so the given centre becomes the origin.
        /// </summary>
        private void TranslationCentre(List<PointValeur> _lPt, PointD _ptCentre)
        {
            for (int i = 0; i < _lPt.Count; i++)
            {
                _lPt[i].pt.X -= _ptCentre.X;
                _lPt[i].pt.Y -= _ptCentre.Y;
            }
        }
        /// <summary>
        /// Standard 2D rotation, done in place with the given cosine and sine. X is saved first
        /// because the Y formula needs the X value before rotation.
        /// </summary>
        private void RotationCentre(List<PointValeur> _lPt, double _dCos, double _dSin)
        {
            double x;
            for (int i = 0; i < _lPt.Count; i++)
            {
                x = _lPt[i].pt.X;
                _lPt[i].pt.X = _lPt[i].pt.X * _dCos - _lPt[i].pt.Y * _dSin;
                _lPt[i].pt.Y = x * _dSin + _lPt[i].pt.Y * _dCos;
            }
        }
        /// <summary>
        /// For a point (x, y), the semi-minor axis of the centred ellipse with semi-major a =
        /// _dRayonMax that passes through it is |y| / √(1 − (x/a)²); the largest value wins.
        /// Example: a = 5 and point (3, 2) give √(1 − 0.36) = 0.8, so 2.5. Points at x = ±a, or
        /// beyond a where the root gives NaN, count as 0.
        /// </summary>
        private double RayonMin(List<PointValeur> _lPT, double _dRayonMax)
        {
            double dValeur;
            for (int i = 0; i < _lPT.Count; i++)
            {
                if ((_lPT[i].pt.X != -_dRayonMax) && (_lPT[i].pt.X != _dRayonMax))
                {
                    dValeur = Math.Abs(_lPT[i].pt.Y / Math.Sqrt(1 - Math.Pow(_lPT[i].pt.X / _dRayonMax, 2)));
                    if (double.IsNaN(dValeur))
                        _lPT[i].dValeur = 0;
                    else
                        _lPT[i].dValeur = dValeur;
                }
                else
                    _lPT[i].dValeur = 0;
            }
            // Starts at -1, so an empty list returns -1.
            double dResult = -1;
            foreach (PointValeur pVar in _lPT)
                if (dResult < pVar.dValeur)
                    dResult = pVar.dValeur;

            return dResult;
        }

        /// <summary>
        /// Pression du pied droit pour une trame spécifique
        /// </summary>
        /// <param name="_iNumTrame">Numéro de la trame</param>
        /// <returns>La pression</returns>
        public float TramePressionDroite(int _iNumTrame)
        {
            // Loads the stored frame into the plate, which then computes the pressure; the plate
            // keeps that frame afterwards.
            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount == 0))
                return -1;
            plActive.TrameInfo = sequenceInfo[_iNumTrame];
            return plActive.PressionDroite;
        }

        /// <summary>
        /// Pression du pied gauche pour une trame spécifique
        /// </summary>
        /// <param name="_iNumTrame">Numéro de la trame</param>
        /// <returns>La pression</returns>
        public float TramePressionGauche(int _iNumTrame)
        {
            // Same as TramePressionDroite, reading the left side.
            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount == 0))
                return -1;
            plActive.TrameInfo = sequenceInfo[_iNumTrame];
            return plActive.PressionGauche;
        }

        /// <summary>
        /// A la fin de l'acquisidtion sur quel coté est la laterale.
        /// </summary>
        public Lateral LateralFin   //propriété
        {
            get
            {
                // Compares only the last two frames: a centre X that decreased gives Gauche, one
                // that increased gives Droite, an unchanged one gives Indefini.
                if (sequenceInfo == null || sequenceInfo.TrameCount < 2)
                    return Lateral.Indefini;

                //hauteur du centre de gravité
                if (sequenceInfo[sequenceInfo.TrameCount - 2].Centre.X > sequenceInfo[sequenceInfo.TrameCount - 1].Centre.X)
                    return Lateral.Gauche;
                else
                {
                    if (sequenceInfo[sequenceInfo.TrameCount - 2].Centre.X < sequenceInfo[sequenceInfo.TrameCount - 1].Centre.X)
                        return Lateral.Droite;
                    else
                    {
                        return Lateral.Indefini;
                    }
                }
            }
        }

        /// <summary>
        /// A la fin de l'acquisition sur quel coté est la pression.
        /// </summary>
        public Lateral PressionFin
        {
            get
            {
                if (sequenceInfo == null || sequenceInfo.TrameCount == 0)
                    return Lateral.Indefini;
                // Loads the last frame into the plate, so a plate is required. The side with the
                // higher pressure wins; equal pressures give Indefini.
                plActive.TrameInfo = sequenceInfo[sequenceInfo.TrameCount - 1];
                if (plActive.PressionDroite > plActive.PressionGauche)
                    return Lateral.Droite;
                else
                {
                    if (plActive.PressionGauche > plActive.PressionDroite)
                        return Lateral.Gauche;
                    else
                        return Lateral.Indefini;
                }
            }
        }

        /// <summary>
        /// A la fin de l'acquisition sur quel coté est la pression. (inversé à l'acquisition).
        /// </summary>
        public Lateral LongitudinalFin
        {
            get
            {
                if (sequenceInfo == null || sequenceInfo.TrameCount == 0)
                    return Lateral.Indefini;
                // Same comparison as PressionFin with the sides swapped: more pressure on the
                // right gives Gauche.
                plActive.TrameInfo = sequenceInfo[sequenceInfo.TrameCount - 1];
                if (plActive.PressionDroite > plActive.PressionGauche)
                    return Lateral.Gauche;
                else
                {
                    if (plActive.PressionGauche > plActive.PressionDroite)
                        return Lateral.Droite;
                    else
                        return Lateral.Indefini;
                }
            }
        }

        /// <summary>
        /// Récupération du centre de gravité moyenné à partir de 2 seconde d'acquisition depuis l'appel de la fonction
        /// </summary>
        /// <returns>Le centre de gravité</returns>
        public PointF CentreMoyenDirect()
        {
            // Two seconds of live averaging.
            return CentreMoyenDirect(2000);
        }

        /// <summary>
        /// Récupération du centre de gravité moyenné en ms depuis l'appel de la fonction
        /// </summary>
        /// <param name="_iDureeMMS">Durée d'acquisition en ms</param>
        /// <returns>Le centre de gravité</returns>
        public PointF CentreMoyenDirect(int _iDureeMMS)
        {
            // Averages live centre readings for a duration while a progress form is shown, all on
            // the calling thread. Nothing is stored in sequenceInfo and nothing is drawn.
            PointF pt;
            int chrono = 0, iDepart, iNbMesure;
            if (plActive == null)
                return new PointF(-1, -1);
            pt = new PointF(0, 0);
            chrono = 0;
            iDepart = System.Environment.TickCount;
            iNbMesure = 0;
            fCentreGravite f = new fCentreGravite();
            f.pgbCG.Maximum = _iDureeMMS;
            f.pgbCG.Minimum = 0;
            f.Show();
            Application.DoEvents();
            while (_iDureeMMS > chrono)
            {
                chrono = System.Environment.TickCount - iDepart;
                // The bar is set only below its Maximum. The last pass, where chrono reaches the
                // duration, still takes one more reading.
                if (chrono < _iDureeMMS)
                    f.pgbCG.Value = chrono;
                plActive.EmpreinteAcquerir();
                pt.X += plActive.CentreGravite.X;
                pt.Y += plActive.CentreGravite.Y;
                iNbMesure++;
            }
            f.Close();
            // Only a duration of 0 or less leaves no measure.
            if (iNbMesure == 0)
                return new PointF(-1, -1);
            pt.X /= iNbMesure;
            pt.Y /= iNbMesure;
            return pt;
        }

        /// <summary>
        /// Récupération du centre de gravité moyenné en ms depuis l'appel de la fonction avec déclenchement d'événement callback
        /// </summary>
        /// <param name="_iDureeMMS">Durée d'acquisition en ms</param>
        /// <param name="_FonctionCallBack">Fonction callback annonçant la fin de l'acquisition</param>
        /// <returns>Le centre de gravité</returns>
        public PointF CentreMoyenDirect(int _iDureeMMS, DelegateCentreDirect _FonctionCallBack)
        {
            // Same averaging without a form; the callback decides whether each reading is taken.
            PointF pt;
            int chrono = 0, iDepart, iNbMesure;
            if (plActive == null)
                return new PointF(-1, -1);
            pt = new PointF(0, 0);
            chrono = 0;
            iDepart = System.Environment.TickCount;
            iNbMesure = 0;
            while (_iDureeMMS > chrono)
            {
                chrono = System.Environment.TickCount - iDepart;
                if (chrono < _iDureeMMS)
                {
                    // The callback receives elapsed and total ms and returns false to stop early.
                    // The average then covers the frames read so far, or (-1,-1) if there were
                    // none.
                    if (_FonctionCallBack.Invoke(chrono, _iDureeMMS))
                    {
                        plActive.EmpreinteAcquerir();
                        pt.X += plActive.CentreGravite.X;
                        pt.Y += plActive.CentreGravite.Y;
                        iNbMesure++;
                    }
                    else
                        break;
                }
            }
            if (iNbMesure == 0)
                return new PointF(-1, -1);
            pt.X /= iNbMesure;
            pt.Y /= iNbMesure;
            return pt;
        }

        /// <summary>
        /// Récupère la pression moyennée en ms depuis l'appel de la fonction
        /// </summary>
        /// <param name="_iDureeMMS">Durée d'acquisition</param>
        /// <param name="_fMin">Minimum de la pression</param>
        /// <param name="_fMax">Maximum de la pression</param>
        /// <returns>Moyenne de la pression</returns>
        public double PressionMoyenneDirect(int _iDureeMMS, out float _fMin, out float _fMax)
        {
            // Like CentreMoyenDirect, but averages the overall pressure and tracks its smallest
            // and largest reading.
            double dSomme;
            int chrono = 0, iDepart, iNbMesure;
            double dMin, dMax;
            if (plActive == null)
            {
                _fMin = -1;
                _fMax = -1;
                return -1;
            }
            dSomme = 0;
            chrono = 0;
            iDepart = System.Environment.TickCount;
            iNbMesure = 0;
            dMin = double.MaxValue;
            dMax = double.MinValue;
            fCentreGravite f = new fCentreGravite();
            f.pgbCG.Maximum = _iDureeMMS;
            f.pgbCG.Minimum = 0;
            f.Show();
            f.Text = GestPlaque.MSG_WaitPressure;
            while (_iDureeMMS > chrono)
            {
                chrono = System.Environment.TickCount - iDepart;
                if (chrono < _iDureeMMS)
                    f.pgbCG.Value = chrono;
                plActive.EmpreinteAcquerir();
                dSomme += plActive.Pression;
                iNbMesure++;
                dMin = Math.Min(dMin, plActive.Pression);
                dMax = Math.Max(dMax, plActive.Pression);
            }
            f.Close();

            _fMin = (float)dMin;
            _fMax = (float)dMax;
            // -1 when no reading was taken.
            if (iNbMesure != 0)
                return dSomme / iNbMesure;
            return -1;
        }

        /// <summary>
        /// Calcul du centre de gravité moyen
        /// </summary>
        /// <returns>Point moyen</returns>
        public PointF CentreMoyen()
        {
            // The mean over the whole sequence, since every frame time is at least 0.
            return CentreMoyenExtreme(0);
        }

        /// <summary>
        /// Calcul du centre de gravité moyen
        /// </summary>
        /// <param name="_iDureeDepartMMS">Durée en ms avant le calcul</param>
        /// <returns>Point moyen</returns>
        public PointF CentreMoyenExtreme(int _iDureeDepartMMS)
        {
            // Averages the centres of the frames whose Temps is at least _iDureeDepartMMS.
            // Example: with times 0, 500, 1000 and a start of 400, the last two frames are
            // averaged. Returns (-1,-1) when no frame qualifies.
            PointF pt;
            int i;
            if ((sequenceInfo == null) || (sequenceInfo.TrameCount == 0))
                return new PointF(-1, -1);
            pt = new PointF();
            i = 0;
            while (i < sequenceInfo.TrameCount && sequenceInfo[i].Temps < _iDureeDepartMMS)
                i++;
            if (i == sequenceInfo.TrameCount)
                return new PointF(-1, -1);
            pt = sequenceInfo[i].Centre;
            for (int j = i + 1; j < sequenceInfo.TrameCount; j++)
            {
                pt.X = pt.X + sequenceInfo[j].Centre.X;
                pt.Y = pt.Y + sequenceInfo[j].Centre.Y;
            }
            pt.X = pt.X / (sequenceInfo.TrameCount - i);
            pt.Y = pt.Y / (sequenceInfo.TrameCount - i);
            return pt;
        }

        /// <summary>
        /// Position du centre de gravité pour une trame spécifique
        /// </summary>
        /// <param name="_iNumTrame">Numéro de la trame</param>
        /// <returns>Point du centre de gravité</returns>
        public PointF CentreGravite(int _iNumTrame)
        {
            // Returns (-1,-1) for an index past the end or an empty sequence.
            if ((sequenceInfo == null) || (sequenceInfo.TrameCount == 0) || (sequenceInfo.TrameCount <= _iNumTrame))
                return new PointF(-1, -1);
            return sequenceInfo[_iNumTrame].Centre;
        }

        /// <summary>
        /// Récupére la trame spécifique de la séquence
        /// </summary>
        /// <param name="_iNumTrame">Numéro de la trame</param>
        /// <returns>La trame</returns>
        public Trame SequenceTrameInfo(int _iNumTrame)
        {
            if (plActive == null)
                return new Trame();
            // Needs a sequence; the plate turns the loaded frame into a Trame and keeps that frame
            // afterwards.
            plActive.TrameInfo = sequenceInfo[_iNumTrame];
            return plActive.ToTrame();
        }

        /// <summary>
        /// Récupére la trame en cour de la plateforme
        /// </summary>
        /// <returns>La trame</returns>
        public Trame TrameEnCours()
        {
            // Reads whatever frame the plate holds now, either live or loaded from a sequence.
            return plActive.ToTrame();
        }

        /// <summary>
        /// Espace entre 2 capteurs + l'espace entre la dernière capteurs et le bord à la valeur de la longueur.
        /// Attention retour/plateforme.PlaqueLargeur
        /// </summary>
        /// <param name="_fLongueur">largeur en mm de l'image</param>
        /// <returns></returns>
        public float PasCapteur(float _fLongueur)
        {
            // Pixels per sensor cell for a drawing of the given size; 0 without a plate.
            if (plActive == null)
                return 0.0f;
            return plActive.PasCapteur(_fLongueur);
        }

        #region Empreinte Tangente
        /// <summary>
        /// Converts the plate's tangent points from sensor cells to pixels for the heel line and
        /// the two foot side lines. One cell is added to a coordinate so each line runs along the
        /// outer edge of its cells: the heel on the bottom edge, the left foot on the left edge,
        /// the right foot on the right edge. The other coordinate gets the extra cell depending on
        /// how the two points are ordered.
        /// </summary>
        private void EmpreinteTangente(ref PointF _ptfGaucheHaut, ref PointF _ptfGaucheBas, ref PointF _ptfDroitHaut, ref PointF _ptfDroitBas, ref PointF _ptfTalonGauche, ref PointF _ptfTalonDroit)
        {
            PointF ptTemp, ptTemp2;

            //talon
            ptTemp = new PointF();
            ptTemp2 = new PointF();
            plActive.TalonLien(ref ptTemp, ref ptTemp2);
            // Example with 10 px cells: heel points (3,20) and (30,22). The first point is higher,
            // so X stays at 30 and 300 px, and Y becomes 210 and 230 px.
            if (ptTemp.Y < ptTemp2.Y)
            {
                ptTemp.X *= fPasCapteur;           //Y pas nécessaire
                ptTemp2.X *= fPasCapteur;
            }
            else
            {
                ptTemp.X = (ptTemp.X + 1) * fPasCapteur;           //Y pas nécessaire
                ptTemp2.X = (ptTemp2.X + 1) * fPasCapteur;
            }
            ptTemp.Y = (ptTemp.Y + 1) * fPasCapteur;
            ptTemp2.Y = (ptTemp2.Y + 1) * fPasCapteur;
            // The first heel point becomes TalonGauche and the second TalonDroit.
            _ptfTalonDroit = ptTemp2;
            _ptfTalonGauche = ptTemp;

            // The same two temporaries are reused for each pair. The heel results were already
            // copied out, since PointF is a value type.
            plActive.PiedGaucheHautBasLien(ref ptTemp, ref ptTemp2);
            if (ptTemp.X > ptTemp2.X)
            {
                ptTemp.Y *= fPasCapteur;           //X pas nécessaire
                ptTemp2.Y *= fPasCapteur;
            }
            else
            {
                ptTemp.Y = (ptTemp.Y + 1) * fPasCapteur;           //X pas nécessaire
                ptTemp2.Y = (ptTemp2.Y + 1) * fPasCapteur;
            }
            ptTemp.X *= fPasCapteur;
            ptTemp2.X *= fPasCapteur;
            _ptfGaucheHaut = ptTemp;
            _ptfGaucheBas = ptTemp2;

            plActive.PiedDroitHautBasLien(ref ptTemp, ref ptTemp2);
            if (ptTemp.X < ptTemp2.X)
            {
                ptTemp.Y *= fPasCapteur;           //X pas nécessaire
                ptTemp2.Y *= fPasCapteur;
            }
            else
            {
                ptTemp.Y = (ptTemp.Y + 1) * fPasCapteur;          //X pas nécesaire
                ptTemp2.Y = (ptTemp2.Y + 1) * fPasCapteur;
            }

            ptTemp.X = (ptTemp.X + 1) * fPasCapteur;
            ptTemp2.X = (ptTemp2.X + 1) * fPasCapteur;
            _ptfDroitHaut = ptTemp;
            _ptfDroitBas = ptTemp2;
        }

        /// <summary>
        /// Same tangents as the drawing code, but for a stored frame, which stays loaded in the
        /// plate afterwards.
        /// </summary>
        public void TrameEmpreinteTangente(int _iNumTrame, ref PointF _ptfGaucheHaut, ref PointF _ptfGaucheBas, ref PointF _ptfDroitHaut, ref PointF _ptfDroitBas, ref PointF _ptfTalonGauche, ref PointF _ptfTalonDroit)
        {
            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount == 0))
                return;
            plActive.TrameInfo = sequenceInfo[_iNumTrame];
            EmpreinteTangente(ref _ptfGaucheHaut, ref _ptfGaucheBas, ref _ptfDroitHaut, ref _ptfDroitBas, ref _ptfTalonGauche, ref _ptfTalonDroit);
        }
        #endregion

        #region Trame
        /// <summary>
        /// Récupération de la trame en cours avec recupération en attendant la réponse de la plateforme
        /// </summary>
        /// <returns>La trame</returns>
        public Trame TrameAcquerir()
        {
            if (plActive == null)
                return new Trame();
            // Non-blocking read; no drawing and no events.
            plActive.EmpreinteAcquerirNonBloc();
            return plActive.ToTrame();
        }

        /// <summary>
        /// Récupération des informations de la trame en cours
        /// </summary>
        /// <returns>La trame</returns>
        public TrameInfo TrameInfoAcquerir()
        {
            if (plActive == null)
                return null;
            // Blocking read plus drawing and the TrameLoaded and BitmapReady events, like one step
            // of the live display.
            plActive.EmpreinteAcquerir();
            TrameInfoDraw();
            return plActive.TrameInfo;
        }

        /// <summary>
        /// Récupération des informations de la trame en cours
        /// </summary>
        /// <returns>La trame</returns>
        public TrameInfo TrameInfoAcquerir2()
        {
            if (plActive == null)
                return null;
            // Blocking read without drawing or events.
            plActive.EmpreinteAcquerir();
            return plActive.TrameInfo;
        }

        /// <summary>
        /// recherche la fin de l'etat stable du debut d'acquisition
        /// </summary>
        /// <param name="_axe">défini le sens de l'analyse: (X)> droit->gauche </param>
        /// <param name="_iTempsLimite">temps en ms à partir duquel la trame sera récupéré au plus tard</param>
        /// <param name="_trame">trame trouvé </param>
        /// <param name="_iIndice">Sur la séquence, position de la trame trouvé</param>
        public bool DebutStabiliteEnFinAcquisition(Axe _axe, int _iTempsLimite, ref Trame _trame, ref int _iIndice)
        {
            // Walks backward from the second-last frame, while frame times are at or after
            // _iTempsLimite, looking for the first frame (from the end) whose centre differs from
            // the last frame's by more than ETAT_STABLE. The frame after it, where stability
            // begins, is loaded into the plate and returned. Example on X: …, 3.0, 5.0, 5.2, 5.1.
            // Here 5.2 and 5.0 are within 0.6 of 5.1 but 3.0 is not, so the 5.0 frame is returned.
            float fValDernier, fValCourant;
            int i;
            if ((plActive == null) || (sequenceInfo == null) || (sequenceInfo.TrameCount == 0))
                return false;

            if (_axe == Axe.X)
                fValDernier = sequenceInfo[sequenceInfo.TrameCount - 1].Centre.X;
            else
                fValDernier = sequenceInfo[sequenceInfo.TrameCount - 1].Centre.Y;
            for (i = sequenceInfo.TrameCount - 2; (i >= 0) && (sequenceInfo[i].Temps >= _iTempsLimite); i--)
            {
                if (_axe == Axe.X)
                    fValCourant = sequenceInfo[i].Centre.X;
                else
                    fValCourant = sequenceInfo[i].Centre.Y;
                if (Math.Abs(fValCourant - fValDernier) > ETAT_STABLE)
                {
                    // ++i steps back to the first stable frame, so _iIndice matches the returned
                    // frame.
                    plActive.TrameInfo = sequenceInfo[++i];
                    break;
                }
            }
            // When no jump is found, the plate keeps whatever frame it held before, and _iIndice
            // is where the scan stopped (−1, or the first frame before the time limit). True is
            // returned in both cases as long as a sequence exists.
            _trame = plActive.ToTrame();
            _iIndice = i;
            return true;
        }

        /// <summary>
        /// Récupération du texte contenant les données de l'acquisition sous un format spécifié
        /// </summary>
        /// <param name="_tdInfo">défini l'information à sortir en mode text</param>
        /// <param name="_iUnit">unité de sortie (voir dans Unit.Longueur, Unit.LongSurf, Unit.Surface, Unit.Temps, Unit.Vitesse)</param>
        /// <param name="_iRound">Nombre de chiffre après la virgule</param>
        /// <returns>Donnée de l'acqui dans une chaine de caractère</returns>
        public string SequenceValueToText(TextDisplay _tdInfo, int _iUnit, int _iRound)
        {
            // Computes the requested statistic and formats it with _iRound decimals ("F" +
            // _iRound), followed by a space and the unit label. _iUnit is cast to the unit enum
            // that fits the statistic, and an unknown unit gives an empty string. The length
            // statistics break out of the switch and share the length-unit switch at the end.
            double dVal;
            if ((sequenceInfo == null) || (sequenceInfo.TrameCount == 0))
                return "";

            dVal = 0;
            switch (_tdInfo)
            {
                case TextDisplay.TranslationX:
                    // Crossings are a plain count and carry no unit.
                    return SequenceNbPassageCentre(true).ToString();
                case TextDisplay.EcartX:
                    // ×10, as in PeloteLongueur; the value then goes to the length-unit switch
                    // below.
                    dVal = SequenceXEcartType() * 10;
                    break;
                case TextDisplay.MoyenneX:
                    dVal = SequenceXMoyenne() * 10;
                    break;
                case TextDisplay.Longueur:
                    dVal = PeloteLongueur();
                    break;
                case TextDisplay.LongueurX:
                    double dY;
                    PeloteLongueurPlus(out dVal, out dY);
                    dVal *= 10;
                    break;
                case TextDisplay.LongueurY:
                    double dX;
                    PeloteLongueurPlus(out dX, out dY);
                    dVal = dY * 10;
                    break;
                case TextDisplay.LS:
                    // Length divided by ellipse area. A zero area (fewer than 4 frames) gives an
                    // empty string.
                    dVal = PeloteSurfaceEllipse();
                    if (dVal == 0)
                        return "";
                    dVal = PeloteLongueur() / dVal;
                    switch ((Unit.LongSurf)_iUnit)
                    {
                        case Unit.LongSurf.Cm_Cm2:
                            return Unit.Unit.Mm_Cm2ToCm_Cm2(dVal).ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.LongSurf.Cm_Cm2);
                        case Unit.LongSurf.Cm_Mm2:
                            return Unit.Unit.Cm_Cm2ToCm_Mm2(Unit.Unit.Mm_Cm2ToCm_Cm2(dVal)).ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.LongSurf.Cm_Mm2);
                        case Unit.LongSurf.Mm_Cm2:
                            return dVal.ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.LongSurf.Mm_Cm2);
                        default:
                            return "";
                    }
                case TextDisplay.VarianceX:
                case TextDisplay.Surface:
                    // Variance and area share the surface units: cm2 prints the raw value and mm2
                    // converts it.
                    dVal = _tdInfo == TextDisplay.VarianceX ? SequenceXVariance() : PeloteSurfaceEllipse();
                    switch ((Unit.Surface)_iUnit)
                    {
                        case Unit.Surface.mm2:
                            return Unit.Unit.Cm2ToMm2(dVal).ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.Surface.mm2);
                        case Unit.Surface.cm2:
                            return dVal.ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.Surface.cm2);
                        default:
                            return "";
                    }
                case TextDisplay.Temps:
                    dVal = SequenceDelai();
                    switch ((Unit.Temps)_iUnit)
                    {
                        case Unit.Temps.s:
                            return Unit.Unit.MmSecToSec(dVal).ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.Temps.s);
                        case Unit.Temps.ms:
                            return dVal.ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.Temps.ms);
                        default:
                            return "";
                    }
                case TextDisplay.Vitesse:
                    dVal = SequenceDelai();
                    // A zero duration gives an empty string.
                    if (dVal == 0)
                        return "";
                    dVal = PeloteLongueur() / dVal;
                    switch ((Unit.Vitesse)_iUnit)
                    {
                        case Unit.Vitesse.cm_s:
                            return Unit.Unit.Mm_MmsToCm_s(dVal).ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.Vitesse.cm_s);
                        case Unit.Vitesse.m_s:
                            return Unit.Unit.Mm_MmsToM_s(dVal).ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.Vitesse.m_s);
                        case Unit.Vitesse.mm_s:
                            return Unit.Unit.Mm_MmsToMm_s(dVal).ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.Vitesse.mm_s);
                        default:
                            return "";
                    }
                default:
                    return "";
            }
            // Reached only by EcartX, MoyenneX, Longueur, LongueurX and LongueurY; mm prints the
            // raw value. Example: 123.456 with _iRound 1 gives "123.5" followed by the mm label.
            switch ((Unit.Longueur)_iUnit)
            {
                case Unit.Longueur.mm:
                    return dVal.ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.Longueur.mm);
                case Unit.Longueur.cm:
                    return Unit.Unit.MmToCm(dVal).ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.Longueur.cm);
                case Unit.Longueur.m:
                    return Unit.Unit.MmToM(dVal).ToString("F" + _iRound) + " " + Unit.Unit.ToString(Unit.Longueur.m);
            }
            return "";
        }

        /// <summary>
        /// Clears the cached ellipse area. It is called before each capture and on every
        /// SequenceInfo assignment.
        /// </summary>
        private void ResetValueCalcul()
        {
            dPeloteSurfaceEllipse = -1;
        }

        /// <summary>
        /// Sauvegarde la séquence en fichier binaire
        /// </summary>
        /// <param name="_sFileName">Chemin d'accès</param>
        /// <returns>True si ok</returns>
        public bool SaveToDisk(string _sFileName)
        {
            // Writes sequenceInfo with BinaryFormatter; FileMode.Create replaces any existing
            // file. Any exception returns false.
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            try
            {
                using (Stream open = File.Open(_sFileName, FileMode.Create))
                    bf.Serialize(open, sequenceInfo);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Chargement d'un séquence depuis un fichier binaire
        /// </summary>
        /// <param name="_sFileName">Chemin d'accès</param>
        /// <returns>True si ok</returns>
        public bool LoadFromDisk(string _sFileName)
        {
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // Deserialization resolves types through SequenceInfoBinder.
                bf.Binder = new SequenceInfoBinder();
                using (FileStream open = File.Open(_sFileName, FileMode.Open))
                {
                    open.Position = 0;
                    // Assigned through the property, so the plate is rebuilt if needed, the cursor
                    // is reset and the ellipse cache is cleared.
                    SequenceInfo = (SequenceInfo)(bf.Deserialize(open));
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sauvegarde la séquence en array
        /// </summary>
        /// <returns>Données à sauvegarder</returns>
        public byte[] SequenceToByteArray()
        {
            if (sequenceInfo == null)
                return null;
            try
            {
                // Serializes into one memory stream, then gzips that buffer into a second one.
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                MemoryStream ms = new MemoryStream();
                MemoryStream msComp = new MemoryStream();
                bf.Serialize(ms, sequenceInfo);
                // leaveOpen is true, so msComp stays usable after the GZipStream is closed.
                // Closing the GZipStream first flushes the compressed data, which must happen
                // before msComp.ToArray.
                System.IO.Compression.GZipStream csComp = new System.IO.Compression.GZipStream(msComp, System.IO.Compression.CompressionMode.Compress, true);
                byte[] byArray = ms.ToArray();
                ms.Close();
                ms.Dispose();
                csComp.Write(byArray, 0, byArray.Length);
                csComp.Close();
                byArray = msComp.ToArray();
                msComp.Close();
                msComp.Dispose();
                return byArray;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Chargement d'une séquence depuis un tableau de byte
        /// </summary>
        /// <param name="byArrays">Données sauvegardées</param>
        /// <returns>La séquence restorée</returns>
        public static SequenceInfo ByteArrayToSequence(byte[] byArrays)
        {
            // Inverse of SequenceToByteArray: gunzip into memory, then deserialize through
            // SequenceInfoBinder. Exceptions are not caught here. Being static, it does not touch
            // any plate.
            MemoryStream msFF = new MemoryStream(byArrays);
            System.IO.Compression.GZipStream csComp = new System.IO.Compression.GZipStream(msFF, System.IO.Compression.CompressionMode.Decompress);
            MemoryStream msS = new MemoryStream();
            csComp.CopyTo(msS);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new SequenceInfoBinder();
            // Rewound, because CopyTo leaves the position at the end of the stream.
            msS.Position = 0; ;
            SequenceInfo seq = (SequenceInfo)(bf.Deserialize(msS));
            msS.Close();
            msS.Dispose();
            msFF.Close();
            msFF.Dispose();
            csComp.Dispose();
            return seq;
        }

        #endregion Trame

        #endregion

        #region Images
        /// <summary>
        /// Recupére l'image générée 
        /// </summary>
        public ElementAffiche EltAffiche
        {
            get
            {
                return iEltAffiche;
            }
            set
            {
                iEltAffiche = value;
            }
        }

        /// <summary>
        /// Récupère le mode de l'affichage de l'empreinte
        /// Affichage de l'empreinte : N&amp;B ou Antialiasé, (inversé = seulement pour N&amp;B)
        /// </summary>
        public ModeAffichage ModeAffichage
        {
            get
            {
                return modeAffichage;
            }
            set
            {
                modeAffichage = value;
            }
        }

        /// <summary>
        /// Récupère la couleur de l'affichage de l'empreinte
        /// </summary>
        public TableDeCouleur EmpreinteCouleur
        {
            get
            {
                return tdcEmpreinte;
            }
            set
            {
                // Applied to the plate first, so without a plate it throws before the field
                // changes.
                plActive.ColorTableInitialize(value);
                tdcEmpreinte = value;
            }
        }

        public BackGroundColor BackGroundColor
        {
            get
            {
                return backGroundColor;
            }
            set
            {
                // Both cases use the same grid pen; only the heel and pressure-centre pens, the
                // plate background and the brush differ. A plate is required. Values other than
                // Black or White change only the field.
                switch (value)
                {
                    case BackGroundColor.Black:
                        penGrille = new System.Drawing.Pen(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.ZigZag, System.Drawing.Color.Transparent, System.Drawing.Color.Gray), 1);
                        penTalon = new Pen(Color.White, 2);
                        penCP = new Pen(Color.White, 2);
                        plActive.BackgroundColor = Color.Black;
                        brushBackGround = Brushes.Black;
                        break;
                    case BackGroundColor.White:                                                //blanc
                        penGrille = new System.Drawing.Pen(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.ZigZag, System.Drawing.Color.Transparent, System.Drawing.Color.Gray), 1);
                        penTalon = new Pen(Color.Black, 2);
                        penCP = new Pen(Color.Black, 2);
                        plActive.BackgroundColor = Color.White;
                        brushBackGround = Brushes.White;
                        break;
                }
                backGroundColor = value;
            }
        }

        /// <summary>
        /// Clears the image and the trail and announces it. The trail point is forgotten even when
        /// there was nothing to clear.
        /// </summary>
        public void ImageClear()
        {
            if ((plActive != null) && (graphImage != null))
            {
                graphImage.Clear(plActive.BackgroundColor);
                if (graphChenille != null)
                    graphChenille.Clear(Color.Black);
                OnBitmapReady();
            }
            ptChenilleOld.X = -1;
            ptChenilleOld.Y = -1;
        }

        /// <summary>
        /// Affiche les informations choisit par l'utilisateur
        /// </summary>
        void TrameInfoDraw()
        {
            TrameInfoDraw(true);
        }

        /// <summary>
        /// Redraws the whole image for the frame the plate holds: background, then the footprint
        /// when requested, then overlays, then BitmapReady. TrameLoaded is raised even when there
        /// is no bitmap.
        /// </summary>
        void TrameInfoDraw(bool _bEmpreinte)
        {
            if (graphImage != null)
            {
                //effacement de l'image
                graphImage.Clear(plActive.BackgroundColor);
                if (_bEmpreinte && ((iEltAffiche & ElementAffiche.Empreinte) != 0))
                {
                    plActive.EmpreinteImage(graphImage, rectImg, modeAffichage);
                }
                // Enum subtraction: overlays are drawn unless the mask is exactly Empreinte alone.
                // A mask without Empreinte also enters, since the subtraction is non-zero.
                if ((iEltAffiche - ElementAffiche.Empreinte) != 0)
                {
                    // A drawing failure drops graphImage, so later frames draw nothing until the
                    // Bitmap setter is used again.
                    if (!InformationImage(graphImage, (int)iEltAffiche, graphChenille, bmpChenille))
                        graphImage = null;
                }
                OnBitmapReady();
            }
            OnTrameLoaded(new EvtTrameLoadedArgs());
        }
        #endregion

        #region fonction de dessin
        /// <summary>
        /// Dessine les informations sélectionnées dans un graphique
        /// </summary>
        /// <param name="_graph">Graphique de destination</param>
        /// <param name="_iInfoAffiche">Affichage des informations en cour</param>
        /// <param name="_graphChenille">Graphique pour la chenille</param>
        /// <param name="_bmpChenille">Bitmap pour la chenille</param>
        /// <returns>False en cas d'erreur de dessin</returns>
        private bool InformationImage(Graphics _graph, int _iInfoAffiche, Graphics _graphChenille, Bitmap _bmpChenille)
        {
            // Draws each overlay selected in _iInfoAffiche onto _graph; the first failure stops
            // and returns false. Centres become pixels as (c − 0.5) × fPasCapteur, so a centre at
            // cell 3 with 10 px cells lands at 25 px.
            PointF ptfCgDroit, ptfCgGauche, ptfCg;
            ptfCgDroit = new PointF();
            ptfCgGauche = new PointF();
            ptfCg = new PointF();

            System.Drawing.Imaging.ImageAttributes imgAttribut;
            float xx;
            string sTexte;
            SizeF size;


            //grille de l'empreinte
            if ((_iInfoAffiche & (int)ElementAffiche.Grille) != 0)
                if (!GrilleAffiche(_graph)) return false;

            //affiche La dalle
            if ((_iInfoAffiche & (int)ElementAffiche.Pression4) != 0)
                if (!Pression4Affiche(_graph)) return false;

            //dessine le centre de gravité en croix
            if ((_iInfoAffiche & (int)ElementAffiche.CentreCroix) != 0)
            {
                try
                {
                    ptfCg = plActive.CentreGravite;
                    // ptfCg is reused below by the pressure-centre lines and by nothing else in
                    // that block. Without CentreCroix those lines end at (0,0).
                    ptfCg.X = (ptfCg.X - 0.5f) * fPasCapteur;           //Y pas nécessaire
                    ptfCg.Y = (ptfCg.Y - 0.5f) * fPasCapteur;
                    _graph.DrawEllipse(penChenille, ptfCg.X - 5, ptfCg.Y - 5, 10, 10);
                    _graph.DrawEllipse(penChenille, ptfCg.X - 1, ptfCg.Y - 1, 2, 2);
                }
                catch
                {
                    return false;
                }
            }

            //dessine le centre de pression en croix
            if ((_iInfoAffiche & (int)ElementAffiche.CentrePressionCroix) != 0)
            {
                try
                {
                    ptfCgDroit = plActive.CentreGraviteDroit;
                    ptfCgDroit.X = (ptfCgDroit.X - 0.5f) * fPasCapteur;           //Y pas nec
                    ptfCgDroit.Y = (ptfCgDroit.Y - 0.5f) * fPasCapteur;
                    ptfCgGauche = plActive.CentreGraviteGauche;
                    ptfCgGauche.X = (ptfCgGauche.X - 0.5f) * fPasCapteur;           //Y pas nec
                    ptfCgGauche.Y = (ptfCgGauche.Y - 0.5f) * fPasCapteur;

                    _graph.DrawEllipse(penCP, ptfCgDroit.X - 5, ptfCgDroit.Y - 5, 10, 10);
                    _graph.DrawEllipse(penCP, ptfCgDroit.X - 1, ptfCgDroit.Y - 1, 2, 2);
                    _graph.DrawEllipse(penCP, ptfCgGauche.X - 5, ptfCgGauche.Y - 5, 10, 10);
                    _graph.DrawEllipse(penCP, ptfCgGauche.X - 1, ptfCgGauche.Y - 1, 2, 2);

                    // Joins each side's pressure centre to the overall centre computed in the
                    // CentreCroix block.
                    if ((_iInfoAffiche & (int)ElementAffiche.CentreGravite) != 0)
                    {
                        _graph.DrawLine(penChenille, ptfCgDroit.X, ptfCgDroit.Y, ptfCg.X, ptfCg.Y);
                        _graph.DrawLine(penChenille, ptfCgGauche.X, ptfCgGauche.Y, ptfCg.X, ptfCg.Y);
                    }
                }
                catch
                {
                    return false;
                }
            }

            //dessine les talons
            if ((_iInfoAffiche & (int)ElementAffiche.Talon) != 0)
            {
                try
                {
                    ptfCgDroit = plActive.TalonDroit;
                    // Heels use the bottom edge of their cell (Y + 1). Each line spans only its
                    // own half of the image, the right heel on the right half.
                    ptfCgDroit.X *= fPasCapteur;
                    ptfCgDroit.Y = (ptfCgDroit.Y + 1) * fPasCapteur;
                    ptfCgGauche = plActive.TalonGauche;
                    ptfCgGauche.X *= fPasCapteur;
                    ptfCgGauche.Y = (ptfCgGauche.Y + 1) * fPasCapteur;
                    _graph.DrawLine(penTalon, rectImg.X + rectImg.Width / 2, ptfCgDroit.Y, rectImg.X + rectImg.Width, ptfCgDroit.Y);
                    _graph.DrawLine(penTalon, rectImg.X, ptfCgGauche.Y, rectImg.X + rectImg.Width / 2, ptfCgGauche.Y);
                }
                catch
                {
                    return false;
                }
            }

            //chenille
            if ((_iInfoAffiche & ((int)ElementAffiche.Chenille)) != 0)
            {
                try
                {
                    ptfCg = plActive.CentreGravite;
                    //centre de gravité
                    ptfCg.X = (ptfCg.X - 0.5f) * fPasCapteur;           //Y pas nécessaire
                    ptfCg.Y = (ptfCg.Y - 0.5f) * fPasCapteur;
                    // The first point after a reset only seeds the trail. From the second frame
                    // on, one segment is added to the trail bitmap and the whole trail is drawn
                    // over the image with black as the transparent key.
                    if (ptChenilleOld.X == -1)
                        ptChenilleOld = ptfCg;
                    else
                    {
                        imgAttribut = new System.Drawing.Imaging.ImageAttributes();
                        imgAttribut.SetColorKey(Color.Black, Color.Black);
                        // Errors while drawing the trail are ignored, so the remaining overlays
                        // still draw.
                        try
                        {
                            _graphChenille.DrawLine(penChenille, ptChenilleOld, ptfCg);
                            _graph.DrawImage(_bmpChenille, new Rectangle(0, 0, _bmpChenille.Width, _bmpChenille.Height), 0, 0, _bmpChenille.Width, _bmpChenille.Height, System.Drawing.GraphicsUnit.Pixel, imgAttribut);
                        }
                        catch
                        {
                        }
                        imgAttribut.Dispose();
                        ptChenilleOld = ptfCg;
                    }
                }
                catch
                {
                    return false;
                }
            }
            //affiche le delai
            if ((_iInfoAffiche & (int)ElementAffiche.DelaiAcquisition) != 0 && (iDelaiCapture != 0))
            {
                try
                {
                    // Remaining time is iDelaiCapture minus the current frame's time, shown in
                    // seconds: 10000 ms with a frame at 4000 ms shows 6 s. Without frames the full
                    // duration is shown.
                    if (sequenceInfo != null && sequenceInfo.TrameCount > 0 && sequenceInfo[sequenceInfo.CurrentPosition] != null)
                        _graph.DrawString(sMsgAcquire + ": " + (((iDelaiCapture - sequenceInfo[sequenceInfo.CurrentPosition].Temps) / 1000)).ToString() + " s", FontAcquisition, BrushInfo, rectImg.Width - 120, rectImg.Height - 30);
                    else
                        _graph.DrawString(sMsgAcquire + ": " + ((iDelaiCapture / 1000)).ToString() + " s", FontAcquisition, BrushInfo, rectImg.Width - 120, rectImg.Height - 30);
                }
                catch
                {
                    return false;
                }
            }



            //affiche le temps
            if (((_iInfoAffiche & (int)ElementAffiche.Temps) != 0) && sequenceInfo != null && sequenceInfo.TrameCount > 0)
            {
                try
                {
                    // Time of the frame at the sequence cursor, shown in whole seconds.
                    _graph.DrawString(sMsgTime + ": " + (sequenceInfo[sequenceInfo.CurrentPosition].Temps / 1000).ToString("F0") + " s", FontInfo, BrushInfo, rectImg.Width - 90, rectImg.Height - 30);
                }
                catch
                {
                    return false;
                }
            }

            //axe de la plaque en X
            if ((_iInfoAffiche & ((int)ElementAffiche.AxeEnX)) != 0)
            {
                try
                {
                    // Middle of the footprint's X extent, on the outer cell edges: min 5 and max
                    // 14 give (5 + 14 + 1)/2 = 10 cells.
                    xx = (plActive.xEmpreinteMin + plActive.xEmpreinteMax + 1) / 2f * fPasCapteur;
                    using (Pen pen = new Pen(Color.LightGray, 1))
                        _graph.DrawLine(pen, xx, 5, xx, rectImg.Height - 5);
                }
                catch
                {
                    return false;
                }
            }
            //axe de la pointure
            if ((_iInfoAffiche & ((int)ElementAffiche.Pointure)) != 0 && (fPointure != 0))
            {
                try
                {
                    // Horizontal line fPointure cells above the bottom edge of the right heel.
                    xx = (plActive.TalonDroit.Y - fPointure + 1) * fPasCapteur;
                    using (Pen pen = new Pen(Color.LightGray, 1))
                        _graph.DrawLine(pen, 5, xx, rectImg.Width - 5, xx);
                }
                catch
                {
                    return false;
                }
            }

            //tangente d'affichage
            if ((_iInfoAffiche & ((int)ElementAffiche.Tangent)) != 0)
            { 
                try
                {
                    PointF ptfBasTrameAffiche = new PointF();
                    PointF ptfBasTalonAffiche = new PointF();
                    PointF ptfHautTrameAffiche = new PointF();
                    PointF ptfHautTalonAffiche = new PointF();
                    PointF ptfDroitTrameAffiche = new PointF();
                    PointF ptfDroitTalonAffiche = new PointF();
                    // With this argument order, the heel line comes from the last two points and
                    // the left and right foot lines from the first four. Each line is drawn across
                    // the full image by the private DroiteDessine.
                    EmpreinteTangente(ref ptfHautTrameAffiche, ref ptfBasTrameAffiche, ref ptfDroitTrameAffiche, ref ptfDroitTalonAffiche, ref ptfHautTalonAffiche, ref ptfBasTalonAffiche);
                    Pen pBleu1 = new Pen(Color.Cyan, 1);

                    //ligne
                    DroiteDessine(_graph, pBleu1, ptfHautTalonAffiche, ptfBasTalonAffiche);
                    DroiteDessine(_graph, pBleu1, ptfHautTrameAffiche, ptfBasTrameAffiche);
                    DroiteDessine(_graph, pBleu1, ptfDroitTrameAffiche, ptfDroitTalonAffiche);
                    pBleu1.Dispose();
                }
                catch
                {
                    return false;
                }
            }

            //affiche angle
            if ((_iInfoAffiche & ((int)ElementAffiche.Angle)) != 0)
            {
                try
                {
                    PointF ptHautTA = new PointF();
                    PointF ptBasTA = new PointF();
                    PointF ptHautTT = new PointF();
                    PointF ptBasTT = new PointF();
                    PointF ptD_T_T = new PointF();
                    PointF ptD_T_A = new PointF();
                    PointF ptRet = new PointF();

                    float rayon;
                    // Radius in pixels of half the plate width, using integer halving: a width of
                    // 41 gives 20 cells.
                    rayon = ((plActive.PlaqueLargeur) / 2) * fPasCapteur;

                    double e, f;
                    double dAngleT = 0, dAngleA = 0;                                //angle des tangeantes
                    Pen pBleu, pPointilles;

                    e = f = 0;
                    if ((backGroundColor & BackGroundColor.Black) != 0)
                    {
                        pBleu = new Pen(Color.Blue, 1);
                        pPointilles = new Pen(new HatchBrush(HatchStyle.ZigZag, Color.Transparent, Color.Gray), 1);
                    }
                    else
                    {
                        pBleu = new Pen(Color.Blue, 1);
                        pPointilles = new Pen(new HatchBrush(HatchStyle.ZigZag, Color.Transparent, Color.Gray), 1);
                    }
                    EmpreinteTangente(ref ptHautTT, ref ptBasTT, ref ptD_T_T, ref ptD_T_A, ref ptHautTA, ref ptBasTA);
                    DroiteDessine(_graph, pBleu, ptHautTA, ptBasTA);
                    DroiteDessine(_graph, pBleu, ptHautTT, ptBasTT);
                    DroiteDessine(_graph, pBleu, ptD_T_T, ptD_T_A);
                    RMMath.DroiteEquation(ptHautTT, ptBasTT, ref e, ref f);
                    // First angle: where the left foot line meets the heel line, measured against
                    // the vertical through that point. The arc is drawn only when the intersection
                    // lies below rayon.
                    if (RMMath.DroiteIntersection(ptHautTT, ptBasTT, ptHautTA, ptBasTA, ref ptRet))
                    {
                        dAngleT = -RMMath.Round(RMMath.AngleVecteur2D(ptRet, ptHautTT, ptRet, new PointF(ptRet.X, 0)), 1);
                        DroiteDessine(_graph, pPointilles, ptRet, new PointF(ptRet.X, 10));
                        if (ptRet.Y > rayon)
                            _graph.DrawArc(pPointilles, ptRet.X - (ptRet.Y - rayon), rayon, (ptRet.Y - rayon) * 2, (ptRet.Y - rayon) * 2, 270, (float)dAngleT);
                        sTexte = dAngleT.ToString("F1") + "°";
                        size = _graph.MeasureString(sTexte, FontTexte);
                        _graph.FillRectangle(brEtiq, Math.Max(0, ptRet.X - size.Width - 2), rayon - size.Height - 2, size.Width, size.Height);
                        _graph.DrawString(sTexte, FontTexte, brTexte, Math.Max(0, ptRet.X - size.Width - 2), rayon - size.Height - 2);
                    }
                    // Second angle: the line from the left foot's lower point to the right foot's
                    // upper point, measured against the same vertical at its intersection with the
                    // heel line.
                    if (RMMath.DroiteIntersection(ptBasTT, ptD_T_T, ptHautTA, ptBasTA, ref ptRet))
                    {
                        dAngleA = -RMMath.Round(RMMath.AngleVecteur2D(ptRet, ptBasTT, ptRet, new PointF(ptRet.X, 0)), 1);
                        DroiteDessine(_graph, pPointilles, ptRet, new PointF(ptRet.X, 10));
                        if (ptRet.Y > rayon)
                            _graph.DrawArc(pPointilles, ptRet.X - (ptRet.Y - rayon), rayon, (ptRet.Y - rayon) * 2, (ptRet.Y - rayon) * 2, 270, (float)dAngleA);
                        sTexte = dAngleA.ToString("F1") + "°";
                        size = _graph.MeasureString(sTexte, FontTexte);
                        // Keeps the label inside the plate's right edge.
                        ptD_T_T.X = Math.Min(ptRet.X + 1, ((plActive.PlaqueLargeur) - 1) * fPasCapteur - size.Width);
                        ptD_T_T.Y = rayon - size.Height - 2;
                        _graph.FillRectangle(brEtiq, ptD_T_T.X, ptD_T_T.Y, size.Width, size.Height);
                        _graph.DrawString(sTexte, FontTexte, brTexte, ptD_T_T.X, ptD_T_T.Y);
                    }
                    // Both heel labels need a found intersection. PointF.IsEmpty is true only for
                    // (0,0).
                    if (!ptRet.IsEmpty && !ptHautTA.IsEmpty)
                    {
                        //décalage entre les talons
                        sTexte = sMsgDecal + ": " + Math.Abs(RMMath.Round((ptBasTT.Y - ptBasTA.Y) / fPasCapteur, 1)).ToString("F1") + " cm";
                        // Vertical gap in sensor cells between the left foot's lower point and the
                        // right heel point.
                        size = _graph.MeasureString(sTexte, FontTexte);
                        _graph.FillRectangle(brEtiq, 1, 1, size.Width, size.Height);
                        _graph.DrawString(sTexte, FontTexte, brTexte, 1, 1);
                        //angle entre les 2 limites latérales
                        ptRet = new PointF();

                        // The heel line's tilt is measured against the horizontal at its higher
                        // endpoint. The arc and label go to the right of that point when it is the
                        // left heel, and to the left otherwise.
                        if (ptHautTA.Y <= ptBasTA.Y)
                            ptRet = ptHautTA;
                        else
                            ptRet = ptBasTA;
                        DroiteDessine(_graph, pPointilles, ptRet, new PointF(0, ptRet.Y));
                        dAngleA = RMMath.Round(RMMath.AngleVecteur2D(ptBasTA, ptHautTA, ptRet, new PointF(0, ptRet.Y)), 1);
                        sTexte = dAngleA.ToString("F1") + "°";
                        size = _graph.MeasureString(sTexte, FontTexte);
                        ptD_T_T = new PointF();
                        if (ptRet == ptHautTA)
                        {
                            _graph.DrawArc(pPointilles, ptRet.X - rayon, ptRet.Y - rayon, rayon * 2, rayon * 2, 0, -(float)(dAngleA));
                            if (RMMath.DroiteIntersection(ptBasTA, ptHautTA, new PointF(ptRet.X + rayon, ptRet.Y), new PointF(ptRet.X + rayon, 0), ref ptD_T_T))
                            {
                                ptD_T_T.Y = Math.Min(ptD_T_T.Y, ((plActive.PlaqueLargeur) - 1) * fPasCapteur - size.Height);
                                _graph.FillRectangle(brEtiq, ptD_T_T.X, ptD_T_T.Y, size.Width, size.Height);
                                _graph.DrawString(sTexte, FontTexte, brTexte, ptD_T_T);
                            }
                        }
                        else
                        {
                            _graph.DrawArc(pPointilles, ptRet.X - rayon, ptRet.Y - rayon, rayon * 2, rayon * 2, 180, -(float)(dAngleA));
                            if (RMMath.DroiteIntersection(ptBasTA, ptHautTA, new PointF(ptRet.X - rayon, ptRet.Y), new PointF(ptRet.X - rayon, 0), ref ptD_T_T))
                            {
                                ptD_T_T.Y = Math.Min(ptD_T_T.Y, ((plActive.PlaqueLargeur) - 1) * fPasCapteur - size.Height);
                                ptD_T_T.X = Math.Max(0, ptRet.X - rayon - size.Width);
                                _graph.FillRectangle(brEtiq, ptD_T_T.X, ptD_T_T.Y, size.Width, size.Height);
                                _graph.DrawString(sTexte, FontTexte, brTexte, ptD_T_T);
                            }
                        }
                    }

                    pPointilles.Dispose();
                    pBleu.Dispose();
                }
                catch
                {
                    return false;
                }
            }

            //affiche les pressions droites et gauchent
            if ((_iInfoAffiche & ((int)ElementAffiche.AffichePression)) != 0)
            {
                try
                {
                    // Left value first, then right.
                    sTexte = sMsgPressure + ": " + Math.Round(plActive.PressionGauche, 1).ToString("F1") + " / " + Math.Round(plActive.PressionDroite, 1).ToString("F1");
                    size = _graph.MeasureString(sTexte, FontTexte);
                    _graph.FillRectangle(brEtiq, 3, rectImg.Height - 17, size.Width, size.Height);
                    _graph.DrawString(sTexte, FontTexte, brTexte, 3, rectImg.Height - 17);
                }
                catch
                {
                    return false;
                }
            }

            //affiche les superficies des talons 
            if ((_iInfoAffiche & ((int)ElementAffiche.AfficheSuperficie)) != 0)
            {
                try
                {
                    // Left surface first, then right, with no decimals.
                    sTexte = sMsgSurface + ": " + plActive.SurfaceGauche.ToString("F0") + " / " + plActive.SurfaceDroite.ToString("F0");
                    size = _graph.MeasureString(sTexte, FontTexte);
                    _graph.FillRectangle(brEtiq, 3, rectImg.Height - 30, size.Width, size.Height);
                    _graph.DrawString(sTexte, FontTexte, brTexte, 3, rectImg.Height - 30);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Dessine les 4 pressions par quart de plaque
        /// </summary>
        /// <param name="_graph">Canvas</param>
        /// <returns>False en cas d'erreur de dessin</returns>
        private bool Pression4Affiche(System.Drawing.Graphics _graph)
        {
            string sTexte;
            SizeF size;
            try
            {
                // Half the width splits the image into four quadrants, each labelled with the
                // plate's quadrant pressure followed by %.
                int i = rectImg.Width / 2;
                _graph.DrawLine(penGrille, 0, i, rectImg.Width, i);
                _graph.DrawLine(penGrille, i, 0, i, rectImg.Width);
                sTexte = plActive.PressionUpLeft.ToString("F1") + "%";
                size = _graph.MeasureString(sTexte, FontTexte);
                _graph.FillRectangle(brEtiq, 3, i - size.Height - 2, size.Width, size.Height);
                _graph.DrawString(sTexte, FontTexte, brTexte, 3, i - size.Height - 2);
                sTexte = plActive.PressionUpRight.ToString("F1") + "%";
                size = _graph.MeasureString(sTexte, FontTexte);
                _graph.FillRectangle(brEtiq, rectImg.Width - size.Width - 3, i - size.Height - 2, size.Width, size.Height);
                _graph.DrawString(sTexte, FontTexte, brTexte, rectImg.Width - size.Width - 3, i - size.Height - 2);
                sTexte = plActive.PressionDownLeft.ToString("F1") + "%";
                size = _graph.MeasureString(sTexte, FontTexte);
                _graph.FillRectangle(brEtiq, 3, i + 2, size.Width, size.Height);
                _graph.DrawString(sTexte, FontTexte, brTexte, 3, i + 2);
                sTexte = plActive.PressionDownRight.ToString("F1") + "%";
                size = _graph.MeasureString(sTexte, FontTexte);
                _graph.FillRectangle(brEtiq, rectImg.Width - size.Width - 3, i + 2, size.Width, size.Height);
                _graph.DrawString(sTexte, FontTexte, brTexte, rectImg.Width - size.Width - 3, i + 2);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// affiche une grille
        /// </summary>
        /// <param name="_Graph">Canvas</param>
        private bool GrilleAffiche(System.Drawing.Graphics _Graph)
        {
            try
            {
                // One horizontal and one vertical line at each cell boundary, from 0 to (width −
                // 1) × step, inset 5 px at the ends.
                for (int i = 0; i < plActive.PlaqueLargeur; i++)
                {
                    _Graph.DrawLine(penGrille, 5, i * fPasCapteur, rectImg.Width - 5, i * fPasCapteur);
                    _Graph.DrawLine(penGrille, i * fPasCapteur, 5, i * fPasCapteur, rectImg.Width - 5);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dessine une ligne sur l'image principal
        /// </summary>
        /// <param name="_pPen">Stylo à utiliser</param>
        /// <param name="_ptA">Première extrémitée</param>
        /// <param name="_ptB">Deuxième extrémitée</param>
        public void DroiteDessine(Pen _pPen, PointF _ptA, PointF _ptB)
        {
            if (plActive == null)
                return;
            // Sensor coordinates are scaled without the half-cell offset used for centres. An
            // assigned bitmap is required.
            graphImage.DrawLine(_pPen, _ptA.X * fPasCapteur, _ptA.Y * fPasCapteur, _ptB.X * fPasCapteur, _ptB.Y * fPasCapteur);
            OnBitmapReady();
        }

        /// <summary>
        /// Dessine un point sur l'image principal
        /// </summary>
        /// <param name="_brBrush">Ecran à utiliser</param>
        /// <param name="_ptA">Première extrémitée</param>
        /// <param name="_ptB">Deuxième extrémitée</param>
        /// <param name="_fTaillePoint">Taille du point</param>
        public void PointDessine(Brush _brBrush, PointF _ptA, PointF _ptB, float _fTaillePoint)
        {
            if (plActive == null)
                return;
            // _ptA is the centre of the dot and _fTaillePoint its diameter in pixels.
            graphImage.FillEllipse(_brBrush, _ptA.X * fPasCapteur - _fTaillePoint / 2, _ptA.Y * fPasCapteur - _fTaillePoint / 2, _fTaillePoint, _fTaillePoint);
            OnBitmapReady();
        }

        /// <summary>
        /// Dessine un point sur l'image principal
        /// </summary>
        /// <param name="_ptA">Première extrémitée</param>
        /// <param name="_ptB">Deuxième extrémitée</param>
        public void PointDessine(PointF _ptA, PointF _ptB)
        {
            if (plActive == null)
                return;
            // Yellow dot, 4 px across.
            PointDessine(new SolidBrush(Color.Yellow), _ptA, _ptB, 4f);
        }

        /// <summary>
        /// Dessine un texte sur l'image principal
        /// </summary>
        /// <param name="_sTexte">Texte à afficher</param>
        /// <param name="_pt">Position du texte</param>
        public void TexteDessine(string _sTexte, PointF _pt)
        {
            if (plActive == null)
                return;
            // Draws black text on a white box at _pt, in pixels. Unlike the other public drawing
            // calls, it does not raise BitmapReady.
            Font drawFont = new Font("arial", 8);
            SizeF sTailleTexte = graphImage.MeasureString(_sTexte, drawFont);
            graphImage.FillRectangle(new SolidBrush(Color.White), _pt.X, _pt.Y, sTailleTexte.Width, sTailleTexte.Height);
            graphImage.DrawString(_sTexte, drawFont, new SolidBrush(Color.Black), _pt.X, _pt.Y);
            drawFont.Dispose();
        }

        /// <summary>
        /// Dessine une droite de Graphique à Graphique spécifié
        /// </summary>
        /// <param name="_Graph">Le graph où dessiner</param>
        /// <param name="_Pen">A dessiner</param>
        /// <param name="_ptA">Une extremité</param>
        /// <param name="_ptB">Autre extrmité</param>
        private void DroiteDessine(Graphics _Graph, Pen _Pen, System.Drawing.PointF _ptA, System.Drawing.PointF _ptB)
        {
            // Extends the line through two pixel points across the image, from x = 5 to width − 5.
            // Example: (10,10) and (20,30) give slope 2 and intercept −10, so a 200 px image gets
            // a line from (5,0) to (195,380), which may run past the bitmap. Vertical and
            // horizontal lines are handled apart to avoid dividing by zero.
            float coefDee, ordOriDes;
            PointF pt1, pt2;
            if (_ptA.X == _ptB.X)
                _Graph.DrawLine(_Pen, _ptA.X, 5, _ptA.X, rectImg.Width - 5);
            else
                if (_ptA.Y == _ptB.Y)
                _Graph.DrawLine(_Pen, 5, _ptA.Y, rectImg.Width - 5, _ptA.Y);
            else
            {
                coefDee = (_ptA.Y - _ptB.Y) / (_ptA.X - _ptB.X);
                ordOriDes = _ptA.Y - coefDee * _ptA.X;
                pt1 = new PointF();
                pt1.X = 5;
                pt1.Y = coefDee * pt1.X + ordOriDes;
                pt2 = new PointF();
                pt2.X = rectImg.Width - 5;
                pt2.Y = coefDee * pt2.X + ordOriDes;
                _Graph.DrawLine(_Pen, pt1, pt2);
            }
        }

        /// <summary>
        /// Affiche la chenille
        /// </summary>
        public void PeloteAffichePoint()
        {
            if (plActive == null)
                return;
            // Draws every stored centre as a small violet square.
            System.Drawing.SolidBrush brBrush = new System.Drawing.SolidBrush(System.Drawing.Color.BlueViolet);
            PeloteAffichePoint(graphImage, rectImg, brBrush, fPasCapteur);
            OnBitmapReady();
        }

        /// <summary>
        /// Affiche en point la chenille
        /// </summary>
        /// <param name="pGraph">Graphique où dessiner</param>
        /// <param name="pRectImg">Rectangle de l'empreinte</param>
        /// <param name="_brBrush">Pinceau à utiliser</param>
        /// <param name="_fPas">Espace entre chaque capteur</param>
        /// <returns>True si ok</returns>
        private bool PeloteAffichePoint(System.Drawing.Graphics pGraph, Rectangle pRectImg, Brush _brBrush, float _fPas)
        {
            int i;
            PointF pt;
            float fTaillePointille;

            if (plActive == null)
                return false;

            pt = new PointF();
            // Squares are 6 px wide, centred on the cell-centre pixel.
            fTaillePointille = 6;
            for (i = 0; i < sequenceInfo.TrameCount; i++)
            {
                pt = sequenceInfo[i].Centre;
                pt.X = (pt.X - 0.5f) * _fPas - fTaillePointille / 2;           //Y pas nécessaire
                pt.Y = (pt.Y - 0.5f) * _fPas - fTaillePointille / 2;

                pGraph.FillRectangle(_brBrush, pt.X, pt.Y, fTaillePointille, fTaillePointille);
            }
            return true;
        }

        /// <summary>
        /// Affiche la trajectoire en continue du centre de gravité dans une image
        /// </summary>
        /// <param name="_iPosStart">Premiere position dans la séquence</param>
        /// <param name="_iPosEnd">derniere position dans la séquence</param>
        public void PeloteAffiche(int _iPosStart, int _iPosEnd)
        {
            if (plActive == null)
                return;
            // The range is inclusive, and the trail restarts from empty only when it starts at
            // frame 0.
            PeloteAffiche(graphImage, penChenille, fPasCapteur, _iPosStart, _iPosEnd, graphChenille, bmpChenille);
            OnBitmapReady();
        }

        /// <summary>
        /// Affiche la trajectoire en continue du centre de gravité dans une image
        /// </summary>
        public void PeloteAffiche()
        {
            if (plActive == null)
                return;
            // Passing TrameCount as the end is clamped to the last frame by the +1 and Math.Min in
            // the private overload.
            PeloteAffiche(graphImage, penChenille, fPasCapteur, 0, sequenceInfo.TrameCount, graphChenille, bmpChenille);
            OnBitmapReady();
        }

        /// <summary>
        /// Crée un image de trajectoire de la pelote à partir des X/Y du centre de gravité à partir dans le temps
        /// </summary>
        /// <param name="_graph">Canvas qui contient le résultat</param>
        /// <param name="pPen">Pinceau choisit</param>
        /// <param name="_fPas">Espace entre chaque capteur</param>
        /// <param name="_iPosStart">Premiere position dans la séquence</param>
        /// <param name="_iPosEnd">derniere position dans la séquence</param>
        /// <returns> true si ok</returns>
        private bool PeloteAffiche(Graphics _graph, Pen pPen, float _fPas, int _iPosStart, int _iPosEnd, Graphics _graphChenille, Bitmap _bmpChenille)
        {
            // Redraws the trail for a range of frames onto the trail bitmap and draws it, with
            // black transparent, onto _graph. The grid goes underneath when it is selected.
            // ptChenilleOld ends at the last point, so a live trail can continue from there.
            int i;
            PointF ptOld, pt;
            int _iPosEndTemp;
            ImageAttributes attr;

            if (plActive == null)
                return false;
            ptOld = new PointF();
            pt = new PointF();
            // Example: 100 frames with end 99 give 100, so frames up to 99 are drawn.
            _iPosEndTemp = Math.Min(sequenceInfo.TrameCount, _iPosEnd + 1);
            //effecter le chenille
            if (_iPosStart == 0)
                _graphChenille.Clear(Color.Black);

            attr = new ImageAttributes();
            attr.SetColorKey(Color.Black, Color.Black);
            if ((EltAffiche & ElementAffiche.Grille) != 0)
                GrilleAffiche(_graph);
            ptChenilleOld.X = -1;
            ptChenilleOld.Y = -1;
            ptOld = sequenceInfo[_iPosStart].Centre;
            ptOld.X = (ptOld.X - 0.5f) * _fPas;           //Y pas nécessaire
            ptOld.Y = (ptOld.Y - 0.5f) * _fPas;
            for (i = _iPosStart + 1; i < _iPosEndTemp; i++)
            {
                pt = sequenceInfo[i].Centre;
                pt.X = (pt.X - 0.5f) * _fPas;           //Y pas nécessaire
                pt.Y = (pt.Y - 0.5f) * _fPas;
                _graphChenille.DrawLine(pPen, ptOld, pt);
                ptOld = pt;
            }
            ptChenilleOld = pt;
            _graph.DrawImage(_bmpChenille, new Rectangle(0, 0, _bmpChenille.Width, _bmpChenille.Height), 0, 0, _bmpChenille.Width, _bmpChenille.Height, System.Drawing.GraphicsUnit.Pixel, attr);
            return true;
        }

        /// <summary>
        /// Affiche la direction de déplacement globale de la pelote
        /// </summary>
        /// <returns>True si ok</returns>
        public bool PeloteAfficheDirection()
        {
            return PeloteAfficheDirection(0);
        }

        /// <summary>
        /// Affiche la direction de déplacement globale de la pelote
        /// </summary>
        /// <param name="_fZoom">Zoom de l'image</param>
        /// <returns>True si ok</returns>
        public bool PeloteAfficheDirection(float _fZoom)
        {
            if (plActive == null)
                return false;
            // The pen is released after drawing.
            Pen pen1 = new Pen(Brushes.Blue, 1);
            PeloteAfficheDirection(graphImage, pen1, fPasCapteur, _fZoom);
            OnBitmapReady();
            pen1.Dispose();
            return true;
        }

        /// <summary>
        /// Affiche la direction de déplacement globale de la pelote
        /// </summary>
        /// <param name="_graph">Canvas qui contient le résultat</param>
        /// <param name="pPen">Pinceau choisit</param>
        /// <param name="_fPas">Espace entre chaque capteur</param>
        /// <param name="_fZoom">Zoom de l'image</param>
        private void PeloteAfficheDirection(Graphics _graph, Pen pPen, float _fPas, float _fZoom)
        {
            // Draws the mean direction of movement at the mean centre: a vertical reference line,
            // a line tilted by the angle (both 10 cells long), an arc between them, and the angle
            // label on the side of the tilt.
            double dAngle = 0;
            PointF ptMoyen;
            ptMoyen = new PointF();
            float fTaillePoint = 8 * _fPas;
            float fLongueurTrait = 10 * _fPas;
            dAngle = PeloteDirectionMoyenne(out ptMoyen);
            ptMoyen.X = (ptMoyen.X - 0.5f) * _fPas;           //Y pas nécesaire
            ptMoyen.Y = (ptMoyen.Y - 0.5f) * _fPas;
            if (_fZoom != 0)
            {
                // With zoom, the marker goes to the middle used by PeloteAfficheZoom to centre the
                // path. Both coordinates come from the X extent.
                ptMoyen.X = ((plActive.xMax() - plActive.xMin() - 0.5f) / 2f) * _fPas;
                ptMoyen.Y = ((plActive.xMax() - plActive.xMin() - 0.5f) / 2f) * _fPas;
            }
            // The angle is measured from vertical, so 90 − angle gives the angle from the X axis.
            // Y is subtracted because screen Y grows downward.
            double _radAngle = RMMath.DegresToRadian(90 - dAngle);
            Font drawFont = new Font("Arial", 8);
            _graph.DrawLine(pPen, ptMoyen, new PointF(ptMoyen.X, ptMoyen.Y - fLongueurTrait));
            _graph.DrawLine(pPen, ptMoyen, new PointF(ptMoyen.X + (float)(fLongueurTrait * Math.Cos(_radAngle)), ptMoyen.Y - (float)(fLongueurTrait * Math.Sin(_radAngle))));
            string s = Math.Round(dAngle, 1).ToString("F1") + "°";
            _graph.DrawArc(pPen, ptMoyen.X - fTaillePoint, ptMoyen.Y - fTaillePoint, fTaillePoint * 2, fTaillePoint * 2, 270, (float)dAngle);
            SizeF sTaille = _graph.MeasureString(s, drawFont);
            if (dAngle > 0)
            {
                _graph.FillRectangle(Brushes.White, ptMoyen.X + 1, ptMoyen.Y - fTaillePoint - sTaille.Height - 1, sTaille.Width, sTaille.Height);
                _graph.DrawString(s, drawFont, Brushes.Black, ptMoyen.X + 1, ptMoyen.Y - fTaillePoint - sTaille.Height);
            }
            else
            {
                _graph.FillRectangle(Brushes.White, ptMoyen.X - 1 - sTaille.Width, ptMoyen.Y - fTaillePoint - sTaille.Height - 1, sTaille.Width, sTaille.Height);
                _graph.DrawString(s, drawFont, Brushes.Black, ptMoyen.X - 1 - sTaille.Width, ptMoyen.Y - fTaillePoint - sTaille.Height);
            }


            drawFont.Dispose();
        }

        /// <summary>
        /// Afficher la pelote en zoomant
        /// </summary>
        /// <param name="_fZoom">Zoom de l'image</param>
        public void PeloteAfficheZoom(float _fZoom)
        {
            if (plActive == null)
                return;
            PeloteAfficheZoom(graphImage, rectImg, penChenille, fPasCapteur, _fZoom);
            OnBitmapReady();
        }

        /// <summary>
        /// Affiche la trajectoire en continue du centre de gravité dans une image et sans le bouger (seul le zoom bouge!)
        /// </summary>
        /// <param name="_graph">Canvas qui contient le résultat</param>
        /// <param name="_rectImg">Rectangle de l'image</param>
        /// <param name="pPen">Pinceau choisit</param>
        /// <param name="_fPas">Espace entre chaque capteur</param>
        /// <param name="_fZoom">Zoom de l'image</param>
        /// <returns>True si ok</returns>
        public bool PeloteAfficheZoom(Graphics _graph, Rectangle _rectImg, Pen pPen, float _fPas, float _fZoom)
        {
            // Draws the whole path scaled by step × zoom and shifted so its mean lands at xMoy ×
            // step on both axes. Example: step 10, zoom 2: a centre at cell 3.5 maps to 60 px
            // before the shift. At least one frame is needed.
            int i;
            PointF ptOld, pt;
            float xMoy;
            PointF[] tptChemin;
            PointF ptMoy;

            if (plActive == null)
                return false;
            ptOld = new PointF();
            pt = new PointF();
            // Example: xMax 16 and xMin 0 give 7.75.
            xMoy = (plActive.xMax() - plActive.xMin() - 0.5f) / 2f;

            tptChemin = new PointF[sequenceInfo.TrameCount];
            ptMoy = new PointF(0, 0);
            for (i = 0; i < sequenceInfo.TrameCount; i++)
            {
                tptChemin[i].X = (sequenceInfo[i].Centre.X - 0.5f) * _fPas * _fZoom;
                tptChemin[i].Y = (sequenceInfo[i].Centre.Y - 0.5f) * _fPas * _fZoom;
                ptMoy.X += tptChemin[i].X;
                ptMoy.Y += tptChemin[i].Y;
            }
            // Offset = target − mean of the scaled points; it is added to every point below.
            ptMoy.X = xMoy * _fPas - ptMoy.X / tptChemin.Length;
            ptMoy.Y = xMoy * _fPas - ptMoy.Y / tptChemin.Length;

            ptOld.X = tptChemin[0].X + _rectImg.X + ptMoy.X;           //Y pas nécessaire
            ptOld.Y = tptChemin[0].Y + _rectImg.Y + ptMoy.Y;
            for (i = 1; i < tptChemin.Length; i++)
            {
                pt.X = tptChemin[i].X + _rectImg.X + ptMoy.X;           //Y pas nécessaire
                pt.Y = tptChemin[i].Y + _rectImg.Y + ptMoy.Y;
                _graph.DrawLine(pPen, ptOld, pt);
                ptOld = pt;
            }
            _graph.DrawString(sMsgZoom + " X" + _fZoom.ToString(), FontInfo, BrushInfo, _rectImg.Width - 60, _rectImg.Height - 15);
            return true;
        }

        /// <summary>
        /// Calcul la direction globale de la pelote
        /// </summary>
        /// <param name="_ptMoyen">Centre de la plaque</param>
        /// <returns>Angle moyen entre les points</returns>
        public double PeloteDirectionMoyenne(out PointF _ptMoyen)
        {
            // Returns the mean direction of movement in degrees relative to vertical, within ±90,
            // and the mean centre in cells through _ptMoyen.
            int i;
            double x, y, dAngle;

            if (plActive == null)
            {
                _ptMoyen = new PointF(-1, -1);
                return -1;
            }
            x = 0;
            y = 0;
            for (i = 0; i < sequenceInfo.TrameCount; i++)
            {
                x += sequenceInfo[i].Centre.X;
                y += sequenceInfo[i].Centre.Y;
            }
            _ptMoyen = new PointF((float)x / sequenceInfo.TrameCount, (float)y / sequenceInfo.TrameCount);

            x = 0;
            y = 0;
            // Each offset from the mean is flipped to the side with Y below the mean, so swings in
            // opposite directions along the same axis add up instead of cancelling. The first
            // frame is left out of this sum.
            for (i = 1; i < sequenceInfo.TrameCount; i++)
            {
                if (sequenceInfo[i].Centre.Y > _ptMoyen.Y)
                {
                    y += _ptMoyen.Y - sequenceInfo[i].Centre.Y;
                    x += _ptMoyen.X - sequenceInfo[i].Centre.X;
                }
                else
                {
                    y += sequenceInfo[i].Centre.Y - _ptMoyen.Y;
                    x += sequenceInfo[i].Centre.X - _ptMoyen.X;
                }


            }
            dAngle = RMMath.AngleVecteur2D(new PointF(_ptMoyen.X, 0), _ptMoyen, _ptMoyen, new PointF((float)x, (float)y));

            // Folds the angle by 180 degrees: −120 becomes 60 and 135 becomes −45.
            if ((-90 > dAngle) && (dAngle > -180))
                dAngle += 180;
            if ((90 < dAngle) && (dAngle < 180))
                dAngle -= 180;
            return dAngle;
        }
        /// <summary>
        /// Affichage de l'axe du centre de gravité en Y
        /// </summary>
        /// <param name="pGraph">Canvas pour dessiner</param>
        /// <param name="pRectImg">Rectangle de l'image</param>
        /// <param name="pPen">Stylo à utiliser</param>
        /// <param name="piPas">Espace entre chaque capteur</param>
        /// <param name="_fZoom">Zoom de l'image</param>
        /// <returns>True si ok</returns>
        public bool CentreGraviteAfficheAxeY(Graphics pGraph, Rectangle pRectImg, Pen pPen, float piPas,
            float _fZoom)
        {
            // Vertical line at the mean centre X in pixels (X × step × zoom, plus the rectangle
            // offset), without the half-cell offset used by the other centre drawings.
            int i;
            float xMoy;
            if (plActive == null)
                return false;
            xMoy = 0;
            for (i = 0; i < sequenceInfo.TrameCount; i++)
                xMoy += sequenceInfo[i].Centre.X * piPas * _fZoom;
            xMoy = xMoy / sequenceInfo.TrameCount + pRectImg.X;
            pGraph.DrawLine(pPen, xMoy, 5, xMoy, pRectImg.Height - 5);
            return true;
        }
        public bool CentreGraviteAfficheAxeY(Graphics pGraph, Rectangle pRectImg, Pen pPen, float piPas)
        {
            return CentreGraviteAfficheAxeY(pGraph, pRectImg, pPen, piPas, 1.0f);
        }

        /// <summary>
        /// Affiche l'axe du centre de gravité en Y
        /// </summary>
        public void CentreGraviteAfficheAxeY()
        {
            if (plActive == null)
                return;
            // Blue 1 px line on the main image.
            Pen pen1 = new Pen(Color.Blue, 1);
            CentreGraviteAfficheAxeY(graphImage, rectImg, pen1, fPasCapteur);
            OnBitmapReady();
        }

        /// <summary>
        /// Affiche l'axe du centre de gravité en Y
        /// </summary>
        /// <param name="_fZoom">Zoom de l'image</param>
        public void CentreGraviteAfficheAxeY(float _fZoom)
        {
            if (plActive == null)
                return;
            Pen pen1 = new Pen(Color.Blue, 1);
            CentreGraviteAfficheAxeY(graphImage, rectImg, pen1, fPasCapteur, _fZoom);
            OnBitmapReady();
        }
        /// <summary>
        /// Retourne un image de l'empreinte à la trame demandée
        /// </summary>
        /// <param name="_iNumTrame">Numéro de la trame</param>
        /// <returns>Image de la trame</returns>
        public Bitmap GetTrameBitmap(int _iNumTrame, int _iSize, ModeAffichage _modeAffichage, ElementAffiche _eltAffiche)
        {
            // Replaces the main bitmap through the Bitmap setter, so graphImage, the trail bitmap
            // and plActive.bitmap all switch to this new image, and later live drawing goes there
            // too. The frame stays loaded in the plate.
            if (_iNumTrame > sequenceInfo.TrameCount - 1)
                return null;

            Bitmap = new Bitmap(_iSize, _iSize);
            plActive.TrameInfo = sequenceInfo[_iNumTrame];

            if ((_eltAffiche & ElementAffiche.Empreinte) != 0)
            {
                plActive.EmpreinteImage(graphImage, new Rectangle(0, 0, _iSize, _iSize), _modeAffichage);
            }
            if ((_eltAffiche - ElementAffiche.Empreinte) != 0)
            {
                if (!InformationImage(graphImage, (int)_eltAffiche, null,null))
                    plActive.bitmap = null;
            }
            // Null when an overlay failed.
            return plActive.bitmap;
        }

        /// <summary>
        /// Retourne un image des trajectoires en continue du centre de gravité dans une image
        /// </summary>
        /// <remarks>Important on retourne du noir sur blanc</remarks>
        /// <param name="_iSize">Taille de l'image</param>
        /// <param name="_fZoom">Zoom de l'image</param>
        /// <returns>Image de la pelote</returns>
        public Bitmap GetPeloteBitmap(int _iSize, float _fZoom)
        {
            Bitmap bmp;
            Graphics graph;

            if ((plActive == null) || (sequenceInfo.TrameCount == 0))
                return null;
            bmp = new Bitmap(_iSize, _iSize);
            // Uses the step for _iSize rather than fPasCapteur, so the main image's scale is
            // untouched.
            using (graph = Graphics.FromImage(bmp))
            {
                graph.Clear(plActive.BackgroundColor);
                if (PeloteAfficheZoom(graph, new Rectangle(0, 0, _iSize, _iSize), penChenille, PasCapteur(_iSize), _fZoom))
                    return bmp;
            }
            return null;
        }
        /// <summary>
        /// Retourne un image des trajectoires en continue du centre de gravité dans une image
        /// </summary>
        /// <remarks>Important on retourne du noir sur blanc</remarks>
        /// <param name="_iSize">Taille de l'image</param>
        /// <returns>Image de la pelote</returns>
        public Bitmap GetPeloteBitmap(int _iSize)
        {
            // Local bitmaps hide the trail fields, so the main trail is not touched, although
            // PeloteAffiche still moves ptChenilleOld.
            Bitmap bmp, bmpChenille;
            Graphics graph, graphChenille;

            if ((sequenceInfo == null) || (sequenceInfo.TrameCount == 0))
                return null;

            bmp = new Bitmap(_iSize, _iSize);
            bmpChenille = new Bitmap(_iSize, _iSize);

            graph = Graphics.FromImage(bmp);
            graphChenille = Graphics.FromImage(bmpChenille);

            graph.Clear(plActive.BackgroundColor);
            // PeloteAffiche clears the trail surface to black again because it starts at frame 0,
            // so the black key still applies.
            graphChenille.Clear(plActive.BackgroundColor);

            if (!PeloteAffiche(graph, penChenille, plActive.PasCapteur(_iSize), 0, sequenceInfo.TrameCount - 1, graphChenille, bmpChenille))
            {
                bmp = null;
                return null;
            }
            graph.Dispose();
            graphChenille.Dispose();
            bmpChenille.Dispose();
            return bmp;
        }

        /// <summary>
        /// Affiche la trajectoire en continue du centre de gravité dans une image
        /// </summary>
        /// <remarks>Important on retourne du noir sur blanc</remarks>
        /// <param name="_iSize">Taille de l'image</param>
        /// <param name="_fZoom">Zoom de l'image</param>
        /// <returns>Image de la pelote</returns>
        public Bitmap GetPeloteBitmapDirection(int _iSize, float _fZoom)
        {
            Pen pen1;
            Bitmap bmp;
            Graphics graph;
            float fPas;
            Bitmap bmpChenille;
            Graphics graphChenille;

            if (plActive == null)
                return null;
            pen1 = new Pen(Brushes.Blue, 1);
            bmp = new Bitmap(_iSize, _iSize);
            graph = Graphics.FromImage(bmp);
            graph.Clear(plActive.BackgroundColor);
            fPas = plActive.PasCapteur(_iSize);
            // Zoom 0 draws the trail at natural scale; any other zoom uses PeloteAfficheZoom. The
            // direction marker is added only when that drawing succeeded.
            if (_fZoom == 0)
            {
                bmpChenille = new Bitmap(_iSize, _iSize);
                graphChenille = Graphics.FromImage(bmpChenille);

                if (!PeloteAffiche(graph, penChenille, fPas, 0, sequenceInfo.TrameCount - 1, graphChenille, bmpChenille))
                {
                    bmp = null;
                }
                graphChenille.Dispose();
                bmpChenille.Dispose();
            }
            else
            {
                if (!PeloteAfficheZoom(graph, new Rectangle(0, 0, _iSize, _iSize), penChenille, fPas, _fZoom))
                {
                    bmp = null;
                }
            }

            if (bmp != null)
            {
                PeloteAfficheDirection(graph, pen1, fPas, _fZoom);
            }
            graph.Dispose();
            pen1.Dispose();
            return bmp;
        }

        /// <summary>
        /// Dessiner une ligne
        /// </summary>
        /// <param name="_bmp">Bitmap où dessiner</param>
        /// <param name="_pPen">Pinceau à utiliser</param>
        /// <param name="_ptA">Premiere extrémitée</param>
        /// <param name="_ptB">Deuxième extrémitée</param>
        public void DrawLine(Bitmap _bmp, Pen _pPen, PointF _ptA, PointF _ptB)
        {
            if (plActive == null)
                return;
            Graphics graph = Graphics.FromImage(_bmp);
            // The step comes from the bitmap width, so _ptA and _ptB are in sensor cells.
            float fPas = plActive.PasCapteur(_bmp.Width);
            graph.DrawLine(_pPen, _ptA.X * fPas, _ptA.Y * fPas, _ptB.X * fPas, _ptB.Y * fPas);
            graph.Dispose();
        }
        #endregion
    }
}
