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
            // Moyen: bubble radius 0.625; the upper bubbles sit 0.375 from the rest position.
            Assert.Equal(1, Jouer(1, 8, GameLevel.Moyen, "0 20 20", "5500 20 18"));
            Assert.Equal(0, Jouer(1, 8, GameLevel.Moyen, "0 20 20"));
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
            // Rules and calibration take the first 18 s; then the centre circles around the middle,
            // 1.5 cm away then 2.3 cm away, a turn every 4 s, across every place a target can take.
            string[] circle = Enumerable.Range(0, 400).Select(i => (17000 + i * 50) + " "
                + (20 + (i / 80 % 2 == 0 ? 1.5 : 2.3) * Math.Cos(2 * Math.PI * i / 80)).ToString("F3", System.Globalization.CultureInfo.InvariantCulture) + " "
                + (20 + (i / 80 % 2 == 0 ? 1.5 : 2.3) * Math.Sin(2 * Math.PI * i / 80)).ToString("F3", System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            Assert.InRange(Jouer(10, 9, GameLevel.Facile, new[] { "0 20 20" }.Concat(circle).ToArray()), 1, 2);
        }

        [Fact]
        public void Globe_ThePointerHeldOnTheCityScoresEachTempstat()
        {
            // Facile: one city, near 0N 90E where the pointer starts; Tempstat 2 s.
            Assert.Equal(2, Jouer(8, 5, GameLevel.Facile, "0 20 20"));
        }

        [Fact]
        public void Lettres_ALetterCarriedToTheGapScores()
        {
            // Each of the 8 letter places in turn (1.75 units a cm across, 1.25 up), held, then
            // carried along the word; a wrong letter is put back, the right one scores.
            double[][] letters = { new[] { -3.5, 0 }, new[] { -2.47, 1.75 }, new[] { 0, 2.5 }, new[] { 2.47, 1.75 },
                                   new[] { 3.5, 0 }, new[] { 2.47, -1.75 }, new[] { 0, -2.5 }, new[] { -2.47, -1.75 } };
            var script = new System.Collections.Generic.List<string> { "0 20 20" };
            int t = 9000;
            Func<double, double, string> at = (x, y) => (20 + x / 1.75).ToString("F3", System.Globalization.CultureInfo.InvariantCulture)
                + " " + (20 - y / 1.25).ToString("F3", System.Globalization.CultureInfo.InvariantCulture);
            foreach (double[] l in letters)
            {
                script.Add(t + " " + at(l[0], l[1])); t += 4000;
                script.Add(t + " " + at(-1.2, 0)); t += 1800;
                script.Add(t + " " + at(1.2, 0)); t += 1800;
            }
            script.Add(t + " 20 20");
            Assert.InRange(Jouer(9, 70, GameLevel.Facile, script.ToArray()), 1, 3);
            Assert.Equal(0, Jouer(9, 4, GameLevel.Facile, "0 20 20"));
        }

        [Fact]
        public void CityWalk_EveryRowPassedScores_WhenTheWalkerKeepsOutOfItsLanes()
        {
            // Facile: one passer-by a row, never in the rightmost lane, where the walker leans.
            Assert.Equal(2, Jouer(20, 8, GameLevel.Facile, "0 20 20", "5200 24 20"));
        }

        [Theory]
        [InlineData(21)]
        [InlineData(22)]
        public void Dedale_ThePatientStandingStillReachesNoExit(int exercice)
        {
            Assert.Equal(0, Jouer(exercice, 4, GameLevel.Facile, "0 20 20"));
        }

        [Fact]
        public void Ski_GatesWiderThanTheSlopeArePassedGoingStraight()
        {
            // Facile: gates 40 wide, 30 apart; at the lowest speed the first one is passed at 6 s.
            Assert.Equal(1, Jouer(25, 8, GameLevel.Facile, "0 20 20"));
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
