using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bio.Enumeration;
using BioRescue.Jeux;
using BioRescue.Structure;
using Gplaque;
using Xunit;

namespace BioRescue.Tests
{
    /// <summary>
    /// The exercises as the program plays them, on the WinPosturo stand-in, with the shipped data.
    /// Scripts are in cm on the 40 cm plate; the centre is measured during the first seconds.
    /// </summary>
    public class JeuxTests
    {
        static int Jouer(int exercice, int secondes, GameLevel niveau, params string[] script)
        {
            Environment.SetEnvironmentVariable("PLATE_SCRIPT", Plates.Script(script));
            DescripteurDeJeu d = new DescripteurDeJeu { plaque = Plaque.WinPosturo, sPlaqueParam = "", gameLevel = niveau, iDuree = secondes };
            d.fEnvNord = d.fEnvSud = d.fEnvEst = d.fEnvOuest = d.fEnvNordEst = d.fEnvNordOuest = d.fEnvSudEst = d.fEnvSudOuest = 2;
            using (CJeux jeux = new CJeux())
            {
                jeux.Show();
                return jeux.Jouer(exercice, d);
            }
        }

        [Fact]
        public void Bubble3D_ABubbleHeldFiveSecondsScores_AndTheRestPositionJustOutsideItDoesNot()
        {
            // Moyen: bubble radius 0.65; the upper bubbles sit 0.375 above the rest position.
            Assert.Equal(1, Jouer(1, 7, GameLevel.Moyen, "0 20 20", "5500 20 18"));
            Assert.Equal(0, Jouer(1, 7, GameLevel.Moyen, "0 20 20"));
        }

        [Fact]
        public void BubbleSimple_ABubbleAroundTheRestPositionScoresEveryFiveSeconds()
        {
            Assert.Equal(1, Jouer(14, 6, GameLevel.Facile, "0 20 20"));
        }

        [Fact]
        public void Poursuite_TheDolphinCatchesTheTargetOnItsWayBack()
        {
            // Facile: the target stays at the start; the dolphin goes right, comes back through it, stops on the left.
            Assert.Equal(1, Jouer(6, 6, GameLevel.Facile, "0 20 20", "5200 21 20", "6200 19 20", "8200 20 20"));
        }

        [Fact]
        public void Poursuivi_TheBoatKeptClearOfTheGalleyScoresEveryTenSeconds()
        {
            Assert.Equal(1, Jouer(7, 11, GameLevel.Facile, "0 20 20"));
        }

        [Fact]
        public void Biosonore_TheSoundTargetIsReachedByCirclingAroundTheCentre()
        {
            // Rules and calibration take the first 18 s; then the centre circles 1.5 cm around the middle.
            string[] circle = Enumerable.Range(0, 200).Select(i => (17000 + i * 50) + " "
                + (20 + 1.5 * Math.Cos(2 * Math.PI * i / 80)).ToString("F3", System.Globalization.CultureInfo.InvariantCulture) + " "
                + (20 + 1.5 * Math.Sin(2 * Math.PI * i / 80)).ToString("F3", System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(1, Jouer(10, 4, GameLevel.Facile, new[] { "0 20 20" }.Concat(circle).ToArray()));
        }

        [Fact]
        public void Pause_EndsAfterItsSeconds_OrWhenEscapeIsPressed()
        {
            Stopwatch watch = Stopwatch.StartNew();
            using (CJeux jeux = new CJeux())
            {
                jeux.Show();
                jeux.Interlude(2);
            }
            Assert.InRange(watch.ElapsedMilliseconds, 2000, 6000);

            watch.Restart();
            using (CJeux jeux = new CJeux())
            using (Timer escape = new Timer { Interval = 1000 })
            {
                // The key goes to the window, as a key pressed by the person would.
                escape.Tick += delegate { typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(jeux, new object[] { new KeyEventArgs(Keys.Escape) }); };
                jeux.Show();
                escape.Start();
                jeux.Interlude(30);
            }
            Assert.InRange(watch.ElapsedMilliseconds, 500, 10000);
        }
    }
}
