/*
 * Plays a timed 3D clock interlude: MainLoop loads a scene holding a clock, glass and hands, then
 * repeats a frame step until the time runs out, Escape is pressed or rendering fails. In each
 * frame, TempsAvance turns the remaining seconds (or the wall-clock time in the other mode) into
 * hand angles and advances the animation phase from measured frame times. PositionImageSuivante
 * then reads the keyboard, and Affiche moves the objects, plays the sounds and renders. Quitte
 * ends the loop through bStop and bBoucle, and Dispose afterwards releases the sounds, the scene
 * and the engine.
 */
using System;
using System.IO;
using System.Windows.Forms;
using RM3DEngine;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.DirectSound;
using RM3D.Chargement;

namespace BioRescue.Jeux
{
	/// <summary>
	/// Description résumée de Interlude.
	/// </summary>
    public class Interlude : IDisposable
	{
        /// <summary>
        /// Base folder for the scene, loading-screen and sound files, each joined to it with
        /// Path.Combine.
        /// </summary>
        private string sD3Ddirectory;

        /// <summary>
        /// Controle sur lequel on affiche en 3D
        /// </summary>
        private Control ctrlRender;

        /// <summary>
		/// Le DCore de RM3D
		/// </summary>
        private RMScene Scene;

        /// <summary>
        /// Le D3D pour l'exercice
		/// </summary>
        private int iD3DDeviceID;

        /// <summary>
		/// L'objet trotteuse du TimeToAiguille
		/// </summary>
        private RMObject OBTroteuse;

        /// <summary>
        /// L'objet heures du TimeToAiguille
		/// </summary>
        private RMObject OBHeures;

        /// <summary>
        /// L'objet minutes du TimeToAiguille
		/// </summary>
        private RMObject OBMinutes;

        /// <summary>
        /// Le RandomNumberGenerator
		/// </summary>
        private System.Random rdm;

        #region objets temps des exercices

        /// <summary>
        /// Durée totale de l'exercice
		/// </summary>
        private int iDureeTotale;

        /// <summary>
        /// Instant auquel on démarre le compteur d'exercice
		/// </summary>
        private int iTempsDepart;

        /// <summary>
        /// Le temps restant avant la fin de l'exercice
		/// </summary>
        private int iTempsRestant;

        /// <summary>
        /// Hand angles in radians, written each frame by TimeToAiguille or HeureToAiguille and read
        /// by Affiche; one second or one minute is π/30.
        /// </summary>
        private float TroteuseAng = 0;
        private float HeuresAng = 0;
        private float MinutesAng = 0;

        /// <summary>
        /// Fixed angles added to the hand rotations in Affiche; only the hour hand has an offset,
        /// of π/4.
        /// </summary>
        private float TroteuseAngOff = 0;
        private float HeuresAngOff = (float)Math.PI / 4;
        private float MinutesAngOff = 0;

        /// <summary>
        /// Animation parameter for X_t, Xr_t and the pause text; it grows by 0.0005 per millisecond
        /// of frame time, so about 0.5 per second.
        /// </summary>
        private float phase = 0;
        /// <summary>
        /// Floored average frame rate over the last 50 measured frames; it stays 0 until the first
        /// 50 are counted, and until then raw frame times are used.
        /// </summary>
        private int ilastfps = 0;

        #endregion

        #region objets de gestion des sons

        /// <summary>
        /// Le son du tic tac du metronte
		/// </summary>
        private RM3DEngine.RMSound2D sbSonTicTac;

        /// <summary>
		/// Le son cloche
		/// </summary>
        private RM3DEngine.RMSound2D sbSonDong;

        #endregion

        private RM3DEngine.RMText3D tx3dTemps;
        RMText3D texte3d;

        #region Gestion du rendu temps reel à 30 fps

        /**
         * bmodechrono 
         * TRUE : mode chronomètre
         * FALSE : mode déchronomètre
         * */
        bool bmodechrono = true;

        /// <summary>
        /// Counter and running sum of instantaneous frame rates, used for the 50-frame average in
        /// TempsAvance.
        /// </summary>
        private int fpsi = 0;
        private float fps = 0;


        #endregion

        private int iScore = 0;

        #region Gestion du moteur ( machine à état )

        /// <summary>
        /// Variable de gestion du delta temps
		/// <br />Ici pour faire des mouvements constants
		/// </summary>
        private int iRefTempsMvt = 0;

        /// <summary>
        /// Tick du dernier tour de boucle
		/// </summary>
        private int itickLast = 0;

        /// <summary>
		/// Le test de fin de la boucle des images
		/// </summary>
        private bool bStop = false;
        private bool bPauseEnfonce = false;   // Pause tenue au tour précédent

        /// <summary>
		/// drapeau de boucle infinie , tant que l'utilisateur ne quitte pas (pour Windows)
		/// </summary>
		private bool bBoucle = true;

        /// <summary>
		/// pour la complexite de l'affichage
		/// </summary>
        private int ideltaT = 0;

        #endregion

        /// <summary>
        /// The long tick count is truncated to int for the random seed. Nothing is loaded here; the
        /// device, scene and sounds are created in MainLoop.
        /// </summary>
        public Interlude(Control _ctrlRender, string _sD3Ddirectory)
        {
            ctrlRender = _ctrlRender;
            rdm = new Random((int)System.DateTime.Now.Ticks);
            sD3Ddirectory = _sD3Ddirectory;
        }

        /// <summary>
        /// piDuree is in seconds. The engine must exist before the scene, and the scene must exist
        /// before InitialiseEcran adds objects to it and loads the scene file.
        /// </summary>
        public int MainLoop(int piDuree)
        {
            iDureeTotale = piDuree;

            iD3DDeviceID = RM3DCore.InitRM3DCore(ctrlRender, RM3DEngine.Device.Software);
            Scene = new RMScene(iD3DDeviceID);

            InitialiseEcran();
            InitialiseSon();

            itickLast = Environment.TickCount;	//<-- init du timer complexité

            // The start tick is taken after loading, so load time does not use up the duration.
            iTempsDepart = Environment.TickCount;

            // Close clears bBoucle to end the inner loop; bStop is then set, so the outer loop
            // makes only one pass.
            while (!bStop)
            {
                // Starting at phase 0 puts the clock at X_t(0) = (-30, 0, 40).
                phase = 0;
                iRefTempsMvt = Environment.TickCount;
                while (bBoucle)      //BoucleInfinie sous Windows
                {
                    /**
					  * 1 avance le deltat
					  */
                    TempsAvance();

                    /**
					 * 2 affiche la position suivante
					 * <br> 
					 */
                    PositionImageSuivante();
                }
                bStop = true;
            }

            // The device is reset with the opposite flag and a zero size, reversing the 800×600
            // reset made in InitialiseEcran, before the sounds are stopped and the cursor is shown
            // again.
            RM3DCore.D3DDeviceReset(ctrlRender, true, 0, 0);

            sbSonTicTac.Stop();
            sbSonDong.Stop();
            Cursor.Show();

            return iScore;
        }


        /// <summary>
        /// Has the shape of a loading-progress callback: it ignores both counts, polls the
        /// keyboard, and returns false once bStop is set; otherwise it renders the scene and
        /// returns true.
        /// </summary>
        private bool Chargement(int i, int nb)
        {
            ClavierEtat();

            if (bStop)
                return false;

            Scene.Render();
            return true;
        }

        private void InitialiseEcran()
        {
            // Named "texte" so that TempsAvance can find it with Scene.GetObject; it shows the
            // localized pause message.
            texte3d = new RMText3D(iD3DDeviceID, "texte",
                BioRescueInterlude.Textes_Interlude.ResourceManager.GetString("MSG_Pause", BioRescueInterlude.Textes_Interlude.Culture),
                System.Drawing.Color.Thistle,
                new System.Drawing.Font("Times New Roman", 32),
                1F, 0.1F);

            tx3dTemps = new RMText3D(iD3DDeviceID, "tx3dTemps",
                BioRescueInterlude.Textes_Interlude.ResourceManager.GetString("MSG_Temps", BioRescueInterlude.Textes_Interlude.Culture),
                System.Drawing.Color.Thistle,
                new System.Drawing.Font("Times New Roman", 28),
                1F, 0.1F);

            // The control is placed at the top left and sized 800×600, the same size the device is
            // reset to below.
            ctrlRender.Top = 0;
            ctrlRender.Height = 600;
            ctrlRender.Left = 0;
            ctrlRender.Width = 800;

            texte3d.Position.X = -6;
            texte3d.Position.Y = -5;
            texte3d.Position.Z = 0.3F;

            Scene.AddObject(texte3d);
            Scene.AddObject(tx3dTemps);

            Cursor.Hide();

            // The loading logo reads its own configuration and reports progress through
            // lc.Chargement while the scene file loads; it is disposed as soon as loading ends.
            Logo_chargement lc = new Logo_chargement(iD3DDeviceID, Path.Combine(sD3Ddirectory, @"Chargement\Config.xml"));
            RM3DCore.D3DDeviceReset(ctrlRender, false, 800, 600);
            /**
             * On passe la barre de chargement
             */
            Scene.Load(Path.Combine(sD3Ddirectory, @"Interlude\CfInterlude.xml"), new ProgressionCallBack(lc.Chargement));

            lc.Dispose();
            // If bStop is set by this point, the hands are not looked up and their fields stay
            // null.
            if (bStop)
                return;
            // The hands are found by their names in the scene file: aig3 is the seconds hand, aig1
            // the minutes and aig2 the hours.
            OBTroteuse = Scene.GetObject("aig3");
            OBMinutes = Scene.GetObject("aig1");
            OBHeures = Scene.GetObject("aig2");
        }

        /// <summary>
        /// Initialise les sons
		/// </summary>
        private void InitialiseSon()
        {
            // Both sounds are loaded once here and are only restarted later, through SonJouer.
            sbSonTicTac = new RM3DEngine.RMSound2D("sbSonTicTac", Path.Combine(sD3Ddirectory, @"Interlude\METRONME.WAV"));
            sbSonDong = new RM3DEngine.RMSound2D("sbSonDong", Path.Combine(sD3Ddirectory, @"Interlude\GONG.WAV"));
        }

        /// <summary>
        /// Returns at once while bStop is set, so a Pause press freezes the picture. The countdown
        /// keeps running, because it is always computed from the start tick.
        /// </summary>
        private void Affiche()
        {
            float fpre, fpost;

            if (bStop)
                return;

            try
            {


                /**
                 * On affiche le temps restant sur un bandeau
                 */
                TempsAffiche();

                // Integer division rounds the elapsed time down to whole seconds. With a 60 s
                // duration the value reaches -1 only at 61000 ms, about one second after the
                // nominal end.
                iTempsRestant = iDureeTotale - (Environment.TickCount - iTempsDepart) / 1000;

                if (iTempsRestant < 0)
                {
                    // The gong is forced to restart even if it is playing, and Quitte then ends
                    // the loop after this frame.
                    SonJouer(sbSonDong, true);
                    Quitte();
                    return;
                }
                // With 19 down to 1 seconds left, the tick restarts whenever the previous one has
                // finished, so the ticks play back to back.
                if ((iTempsRestant < 20) && (iTempsRestant > 0))
                {
                    SonJouer(sbSonTicTac, false);
                }
            }
            catch
            {
                // Any exception from the text or the sounds skips moving and rendering for this
                // frame.
                return;
            }

            // The computed angles are negative, so negating them gives positive Z rotations. With
            // 125 s left, the seconds hand turns by π/6 and the minutes hand by π/10. The hour
            // hand is not moved in this mode, and the seconds hand sits slightly in front.
            if (bmodechrono)
            {
                OBTroteuse.Rotation = Xr_t(phase) + new Vector3(0, 0, -TroteuseAng + TroteuseAngOff);
                OBMinutes.Rotation = Xr_t(phase) + new Vector3(0, 0, -MinutesAng + MinutesAngOff);
                OBTroteuse.Position = X_t(phase) + new Vector3(0, 0, -0.001F);
                OBMinutes.Position = X_t(phase);
            }
            else
            {
                // The hour hand also takes a twelfth of the minute angle: at 3:15 it gets -π/2
                // plus -π/24, plus its π/4 offset.
                OBTroteuse.Rotation = Xr_t(phase) + new Vector3(0, 0, TroteuseAng + TroteuseAngOff);
                OBHeures.Rotation = Xr_t(phase) + new Vector3(0, 0, HeuresAng + HeuresAngOff + MinutesAng / 12);
                OBMinutes.Rotation = Xr_t(phase) + new Vector3(0, 0, MinutesAng + MinutesAngOff);
                OBTroteuse.Position = X_t(phase) + new Vector3(0, 0, -0.01F);
                OBHeures.Position = X_t(phase);
                OBMinutes.Position = X_t(phase);
            }

            // The clock body follows the same path and tilt as the hands, so they move together.
            Scene.GetObject("clock").Position = X_t(phase);
            Scene.GetObject("clock").Rotation = Xr_t(phase);

            if (bmodechrono)
            {
                // The glass's Z before and after its move gives this frame's depth change.
                // Scrolling the texture by a tenth of that change ties its speed to the motion and
                // stops it when the glass is at rest.
                fpre = Scene.GetObject("glass").Position.Z;
                Scene.GetObject("glass").Position = X_t(phase);
                fpost = Scene.GetObject("glass").Position.Z;
                Scene.GetObject("glass").TextureAnimSpeedY = (fpost - fpre) * 0.1F;
                Scene.GetObject("glass").Rotation = Xr_t(phase);
            }

            // A failed render ends the interlude.
            if (!Scene.Render())
                Quitte();
        }

        /// <summary>
        /// Recomputes the same remaining seconds as Affiche: with a 60 s duration and 2500 ms
        /// elapsed, it shows MSG_Temps followed by "58s". The position is reset every frame to the
        /// upper left.
        /// </summary>
        private void TempsAffiche()
        {
            tx3dTemps.Text = BioRescueInterlude.Textes_Interlude.ResourceManager.GetString("MSG_Temps", BioRescueInterlude.Textes_Interlude.Culture)
                + (iDureeTotale - (Environment.TickCount - iTempsDepart) / 1000) + "s";

            tx3dTemps.Position.X = -7.5F;
            tx3dTemps.Position.Y = 5.0F;
            tx3dTemps.Position.Z = 0.3F;
        }

        /// <summary>
        /// The fifth power of cos(5t/D) sets Z between 0 and 40 and X between -30 and 30. The
        /// vector is (y, 0, x), so the variable named x is the depth. At t = 0 it returns (-30, 0,
        /// 40), and at t = πD/10 it returns (0, 0, 0); with D = 60 that is t ≈ 18.85, about 38 s of
        /// frames. The fifth power flattens the curve near zero, so the clock lingers near the
        /// origin and swings out briefly.
        /// </summary>
        private Vector3 X_t(float t)
        {
            /**
			 * La position en x
			 */
            float x = 40 * (float)Math.Abs(Math.Pow(Math.Cos(5 * t / iDureeTotale), 5));
            /**
             * La position en y
			 */
            float y = -30 * (float)Math.Pow(Math.Cos(5 * t / iDureeTotale), 5);

            return new Vector3(y, 0, x);

        }

        /// <summary>
        /// X tilt in radians, between 0.5 and 1: it is 1 when the clock is farthest out (cos⁵ = ±1)
        /// and 0.5 at the origin.
        /// </summary>
        private Vector3 Xr_t(float t)
        {
            /**
			 * La position en x
			 */
            float x = 0.5F + 0.5F * (float)Math.Abs(Math.Pow(Math.Cos(5 * t / iDureeTotale), 5));

            return new Vector3(x, 0, 0);

        }


        /// <summary>
        /// isec uses the same whole-second countdown as Affiche; now is read only for clock mode.
        /// </summary>
        private void TempsAvance()
        {
            int ittime;
            System.DateTime now = System.DateTime.Now;
            int isec = iDureeTotale - (Environment.TickCount - iTempsDepart) / 1000;

            /**
             * On avance le temps
             */
            if (bmodechrono)
            {
                TimeToAiguille(isec,
                    ref HeuresAng, ref MinutesAng, ref TroteuseAng);
            }
            else
            {
                HeureToAiguille(now,
                    ref HeuresAng, ref MinutesAng, ref TroteuseAng);
            }

            ittime = Environment.TickCount;
            // Frame time in milliseconds since the previous call. TickCount can return the same
            // value twice, so zero-length frames are left out of the average, which also avoids a
            // division by zero.
            ideltaT = ittime - iRefTempsMvt;
            /**
             * Affichage des fps
             */
            if (ideltaT > 0)
            {
                fps += (1000F / ideltaT);
                fpsi++;
            }
            // After 50 measured frames, the mean rate is floored and kept. For example, fifty 20
            // ms frames sum to 2500, which gives 50 fps, and from then on each frame counts as
            // 1000/50 = 20 ms, which smooths the phase step. Because every counted delta is at
            // least 1 ms, ilastfps is at most 1000 and the division below gives at least 1.
            if (fpsi == 50)
            {
                fps = (float)Math.Floor(fps / 50);
                ilastfps = (int)fps;
                fpsi = 0;
                fps = 0;
            }

            if (ilastfps > 0)
                ideltaT = 1000 / ilastfps;

            iRefTempsMvt = ittime;

            /**
             * le deltaT = ittime - iRefTempsMvt;
             */

            phase += ideltaT * 0.0005F;

            // The pause text pulses and slides: its X scale moves between 1 and 3 as cos(phase)
            // changes, and its X position moves between -3 and -7 with a period of 6π in phase.
            Scene.GetObject("texte").Normalize = true;
            Scene.GetObject("texte").Scaling.X = 2 - (float)Math.Cos(phase);

            Scene.GetObject("texte").Position.X = -3 + -4 * (float)Math.Abs(Math.Cos(phase / 6));
        }

        /// <summary>
        /// Converts the remaining seconds into negative angles, rounding the minutes up: 125 s
        /// gives m = 3 and s = 5, so mm = -π/10 and tt = -π/6. hh is left unchanged. With a
        /// negative count, % keeps the sign, so -1 gives s = -1 and m = 0.
        /// </summary>
        private void TimeToAiguille(int seconds, ref float hh, ref float mm, ref float tt)
        {
            int m = seconds / 60;
            int s = seconds % 60;

            if (s > 0)
                m++;
            float pi = (float)Math.PI;

            mm = -m * pi / 30;
            tt = -s * pi / 30;
        }

        /// <summary>
        /// Wall-clock angles: each hour is π/6 and each minute or second is π/30, all negated. So
        /// 3:15:30 gives hh = -π/2, mm = -π/2 and tt = -π. Hour runs from 0 to 23, so 15:00 gives
        /// -5π/2, which is the same dial position as 3:00.
        /// </summary>
        private void HeureToAiguille(System.DateTime when, ref float hh, ref float mm, ref float tt)
        {
            float pi = (float)Math.PI;

            hh = -(when.Hour) * pi / 6;
            mm = -(when.Minute) * pi / 30;
            tt = -(when.Second) * pi / 30;
        }

        /// <summary>
        /// Setting bStop makes Affiche and Chargement skip their work at once. Close ends the inner
        /// loop after the current pass, and MainLoop's outer loop then ends too.
        /// </summary>
        private void Quitte()
        {
            bStop = true;
            Close();
        }

        /// <summary>
        /// If the state cannot be read, the device is reacquired, any failure to do so is ignored,
        /// and this frame has no key handling.
        /// </summary>
        private void ClavierEtat()
        {
            KeyboardState key = null;

            if (RM3DCore.KeyboardDevice == null)
            {
                return;
            }

            try
            {
                key = RM3DCore.KeyboardDevice.GetCurrentKeyboardState();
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

            // Escape quits at any time, including while paused.
            if (key[Key.Escape])
            {
                Quitte();
            }
            // Pause toggles bStop once a press. This only affects Chargement and Affiche; it does
            // not end the inner loop.
            if (key[Key.Pause] && !bPauseEnfonce)
                bStop = !bStop;
            bPauseEnfonce = key[Key.Pause];
        }

        private void Close()
        {
            bBoucle = false;
        }

        /// <summary>
        /// Restarts the sound from the beginning only when it is not playing, or always when bForce
        /// is set. Any sound error is ignored.
        /// </summary>
        private void SonJouer(RM3DEngine.RMSound2D psbSon, bool bForce)
        {
            try
            {
                if ((!psbSon.SecondaryBuffer.Status.Playing) || (bForce))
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
        /// Works like SonJouer, then spins until playback ends, which blocks the caller, including
        /// the frame loop, for the length of the sound.
        /// </summary>
        private void SonJouerAttendre(RM3DEngine.RMSound2D psbSon, bool bForce)
        {
            try
            {
                if ((!psbSon.SecondaryBuffer.Status.Playing) || (bForce))
                {
                    psbSon.Stop();
                    psbSon.SecondaryBuffer.SetCurrentPosition(0);
                    psbSon.Play(BufferPlayFlags.Default);
                }
                do
                {
                } while (psbSon.SecondaryBuffer.Status.Playing);
            }
            catch
            { }
        }

        /// <summary>
        /// The keyboard is read before drawing, so Escape or Pause pressed in this frame already
        /// applies to this Affiche.
        /// </summary>
        private void PositionImageSuivante()
        {
            int ittime;

            ittime = Environment.TickCount;

            ClavierEtat();

            itickLast = ittime;	//<-- fixe le timer compteb

            /**
			 * Affiche l'existant,c'est à dire
			 * le premier tour de boucle
			 * 
			 * positionne un nouveau point
			 */
            Affiche();
        }

        /// <summary>
        /// The sounds may be null if MainLoop never reached InitialiseSon. RM3DCore.Clean runs
        /// last, after the scene created on its device has been disposed.
        /// </summary>
        public void Dispose()
        {
            if (sbSonTicTac != null)
                sbSonTicTac.Dispose();
            if (sbSonDong != null)
                sbSonDong.Dispose();
            Scene.Dispose();
            RM3DCore.Clean();
        }
    }
}
