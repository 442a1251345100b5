using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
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
        static DescripteurDeJeu Descripteur(int secondes, GameLevel niveau, params string[] script)
        {
            Environment.SetEnvironmentVariable("PLATE_SCRIPT", Plates.Script(script));
            DescripteurDeJeu d = new DescripteurDeJeu { plaque = Plaque.WinPosturo, sPlaqueParam = "", gameLevel = niveau, iDuree = secondes };
            d.fEnvNord = d.fEnvSud = d.fEnvEst = d.fEnvOuest = d.fEnvNordEst = d.fEnvNordOuest = d.fEnvSudEst = d.fEnvSudOuest = 2;
            return d;
        }

        static int Jouer(int exercice, int secondes, GameLevel niveau, params string[] script)
        {
            using (CJeux jeux = new CJeux())
            {
                jeux.Show();
                return jeux.Jouer(exercice, Descripteur(secondes, niveau, script));
            }
        }

        /// <summary> Plays the simple maze (exercise 22) on a parameter file of one level, and runs during its calibration. </summary>
        static int JouerDedale(string dimensions, int secondes, Action<DedaleSimple> pendantLaCalibration, params string[] script)
        {
            string file = Plates.Script("<Game><Level ID=\"Facile\" " + dimensions + "/></Game>");
            bool fait = false;
            return JouerAvec(j => new DedaleSimple(j, file, D3DDirectory), (fenetre, dedale, ms) =>
            {
                if (fait || ms < 500) return;
                fait = true;
                pendantLaCalibration(dedale);
            }, Descripteur(secondes, GameLevel.Facile, script));
        }

        /// <summary> Plays an exercise built on the game window, while a timer looks at it every 10 ms with the milliseconds played. </summary>
        static int JouerAvec<T>(Func<CJeux, T> exercice, Action<CJeux, T, long> pendant, DescripteurDeJeu d) where T : IExercice
        {
            using (CJeux jeux = new CJeux())
            using (Timer regard = new Timer { Interval = 10 })
            {
                T jeu = exercice(jeux);
                Stopwatch watch = Stopwatch.StartNew();
                regard.Tick += delegate { pendant(jeux, jeu, watch.ElapsedMilliseconds); };
                jeux.Show();
                regard.Start();
                int score = jeu.Jouer(d);
                regard.Stop();
                jeu.Dispose();
                return score;
            }
        }

        /// <summary> A key pressed or released on the game window, as the person would. </summary>
        static void Touche(Control fenetre, Keys touche, bool enfoncee)
        {
            typeof(Control).GetMethod(enfoncee ? "OnKeyDown" : "OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(fenetre, new object[] { new KeyEventArgs(touche) });
        }

        /// <summary> Holds Pause down for a second from the given time, records the pause flag meanwhile, then presses Escape. </summary>
        static void PauseTenue(Control fenetre, object jeu, long ms, long debut, System.Collections.Generic.List<bool> enPause)
        {
            Touche(fenetre, Keys.Pause, ms > debut && ms < debut + 1000);
            if (ms > debut + 100 && ms < debut + 1000) enPause.Add((bool)Champ(jeu, "bStop"));
            if (ms > debut + 1500) Touche(fenetre, Keys.Escape, true);
        }

        static object Champ(object o, string nom)
        {
            for (Type t = o.GetType(); ; t = t.BaseType)
            {
                FieldInfo champ = t.GetField(nom, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (champ != null) return champ.GetValue(o);
            }
        }

        static string UserDirectory { get { return Bio.Environnement.BioEnvironnement.UserDirectory; } }
        static string D3DDirectory { get { return BioRescue.Environnement.BioRescueEnvironnement.D3DDirectory; } }

        static bool Mur(object cellule, string cote)
        {
            return (bool)cellule.GetType().GetProperty(cote).GetValue(cellule, null);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(14)]
        public void Bubble_AnUpperBubbleHeldFiveSecondsScores_AndTheRestPositionDoesNot(int exercice)
        {
            // Moyen: bubble radius 0.625; the upper bubbles (NW, N, NE) sit 0.375 from the rest
            // position, 2 cm of lean: each is held in turn, so the one drawn is held whichever it is.
            Assert.InRange(Jouer(exercice, 20, GameLevel.Moyen, "0 20 20", "5500 18.586 18.586", "11500 20 18", "17500 21.414 18.586", "23500 20 20"), 1, 3);
            Assert.Equal(0, Jouer(exercice, 8, GameLevel.Facile, "0 20 20"));
        }

        [Fact]
        public void Bubble_TheUpArrowMovesTheFishUp()
        {
            // The patient stands still; the Up arrow is held from 7 s to 8 s.
            float depart = float.NaN, fin = float.NaN;
            JouerAvec(j => new Bubble3Dhaut(j, Path.Combine(UserDirectory, "PBulle3D.xml"), D3DDirectory), (fenetre, bulle, ms) =>
            {
                float y = ((PointF)Champ(bulle, "PFPoisson")).Y;
                if (ms < 7000) depart = y;
                else if (ms < 8000) { Touche(fenetre, Keys.Up, true); fin = y; }
                else Touche(fenetre, Keys.Up, false);
            }, Descripteur(6, GameLevel.Moyen, "0 20 20"));
            Assert.True(fin > depart + 1, depart + " -> " + fin);
        }

        [Fact]
        public void Poursuite_TheDolphinCatchesTheTargetOnItsWayBack()
        {
            // Facile: the target stays at the start; the dolphin goes right, comes back through it, stops on the left.
            Assert.Equal(1, Jouer(6, 6, GameLevel.Facile, "0 20 20", "5200 21 20", "6200 19 20", "8200 20 20"));
        }

        [Fact]
        public void Poursuivi_TheBoatKeptClearOfTheGalleyScoresEveryTenSeconds_AndNotWhileSunk()
        {
            Assert.Equal(1, Jouer(7, 11, GameLevel.Facile, "0 20 20"));
            // Steered forward into the galley, the boat sinks for ten seconds: no point meanwhile.
            Assert.Equal(0, Jouer(7, 13, GameLevel.Facile, "0 20 20", "5200 20 17"));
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
        public void Globe_ThePointerLedOntoTheCityScoresEachTempstat_AndStandingStillDoesNot()
        {
            // Facile: one city, Manila, 34 degrees from 0N 90E where the pointer starts; leaning
            // right turns the pointer east onto it; Tempstat 2 s.
            Assert.InRange(Jouer(8, 10, GameLevel.Facile, "0 20 20", "5500 23 20", "12500 20 20"), 1, 5);
            Assert.Equal(0, Jouer(8, 5, GameLevel.Facile, "0 20 20"));

            // Pause held down for a second pauses once, however many frames pass.
            var enPause = new System.Collections.Generic.List<bool>();
            JouerAvec(j => new Globe(j, Path.Combine(UserDirectory, "PGlobe.xml"), D3DDirectory),
                (fenetre, globe, ms) => PauseTenue(fenetre, globe, ms, 7000, enPause), Descripteur(10, GameLevel.Facile, "0 20 20"));
            Assert.True(enPause.Count > 10);
            Assert.DoesNotContain(false, enPause);
        }

        [Fact]
        public void Lettres_ALetterCarriedToTheGapScores()
        {
            // Each of the 8 letter places in turn (1.75 units a cm across, 1.25 up), held, then
            // carried along the word; a wrong letter is put back, the right one scores.
            double[][] letters = { new[] { -3.5, 0 }, new[] { -2.47, 1.75 }, new[] { 0, 2.5 }, new[] { 2.47, 1.75 },
                                   new[] { 3.5, 0 }, new[] { 2.47, -1.75 }, new[] { 0, -2.5 }, new[] { -2.47, -1.75 } };
            // The plate starts before the scene loads: the first place is reached at 12 s, well
            // after the calibration and the entry animation, even on a slow load.
            var script = new System.Collections.Generic.List<string> { "0 20 20" };
            int t = 12000;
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

            // A decimal setting is read the same where the culture writes decimals with a comma.
            string parametres = Plates.Script("<Game><Level ID=\"Facile\" Env=\"1.5\"/></Game>");
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                Assert.Equal(0, JouerAvec(j => new Lettres(j, parametres, D3DDirectory), (f, l, ms) => { }, Descripteur(4, GameLevel.Facile, "0 20 20")));
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void CityWalk_EveryRowPassedScores_UnlessItsPasserByWalksIntoTheWalker()
        {
            // Facile: one passer-by a row, in one of 7 lanes drawn at random; the walker leans right.
            // Each row that passes the walker is seen with the lane of its passer-by.
            int passages = 0, heurts = 0;
            float[] z = { float.NaN, float.NaN, float.NaN, float.NaN }, x = new float[4];
            using (CJeux jeux = new CJeux())
            {
                CityWalk city = new CityWalk(jeux, System.IO.Path.Combine(Bio.Environnement.BioEnvironnement.UserDirectory, "PCity.xml"), BioRescue.Environnement.BioRescueEnvironnement.D3DDirectory);
                Action regarde = () =>
                {
                    Array rangs = (Array)typeof(CityWalk).GetField("rmObjChars", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(city);
                    var scene = (RM3DEngine.RMScene)typeof(CityWalk).GetField("scene", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(city);
                    for (int i = 0; rangs != null && i < 4; i++)
                    {
                        object p = rangs.GetValue(i, 0);
                        var o = (RM3DEngine.RMObject)p.GetType().GetField("rmObjChar").GetValue(p);
                        if (o.Position.Z > z[i] + 1)
                        {
                            passages++;
                            // The rule: a hit when the walker stands in the passer-by's lane, 11/7 wide.
                            if (scene.Camera.Position.X >= x[i] && scene.Camera.Position.X <= x[i] + 11f / 7) heurts++;
                        }
                        z[i] = o.Position.Z;
                        x[i] = o.Position.X;
                    }
                };
                using (Timer regard = new Timer { Interval = 10 })
                {
                    regard.Tick += delegate { regarde(); };
                    jeux.Show();
                    regard.Start();
                    int score = ((IExercice)city).Jouer(Descripteur(8, GameLevel.Facile, "0 20 20", "5200 24 20"));
                    regarde();
                    Assert.InRange(passages, 2, 3);
                    Assert.Equal(passages - heurts, score);
                }
            }
        }

        [Fact]
        public void Dedale3D_ThePatientStandingStillReachesNoExit()
        {
            Assert.Equal(0, Jouer(21, 4, GameLevel.Facile, "0 20 20"));
        }

        [Fact]
        public void Dedale_LeaningThroughTheExitOfTheMazeScores()
        {
            // A maze of one cell: leaning right, left, forward then back crosses each of its sides.
            Assert.InRange(JouerDedale("DimentionX=\"1\" DimentionY=\"1\"", 15, d => { }, "0 20 20", "7000 23 20", "10000 17 20", "13000 20 17", "16000 20 23", "19000 20 20"), 1, 3);
        }

        [Fact]
        public void Dedale_AQuickLeanStopsAtTheFirstWallOnTheWay()
        {
            // Direct positioning over a row of five cells, all closed but the side between the
            // start (cell 2) and cell 3; cell 4 holds the exit. The patient leans at once from the
            // middle onto cell 4, then through its right side: the wall after cell 3 stops him.
            string file = Plates.Script("<Game><Level ID=\"Facile\" DimentionX=\"5\" DimentionY=\"1\"/></Game>");
            Assert.Equal(0, JouerAvec(j => new DedaleSimpleMain(j, file, D3DDirectory), (fenetre, dedale, ms) =>
            {
                if (ms < 1000 || ms > 1200) return;
                Array cellules = (Array)Champ(dedale, "labyrinthe");
                foreach (object c in cellules)
                    foreach (string cote in new[] { "Droite", "Bas" })
                        c.GetType().GetProperty(cote).SetValue(c, true, null);
                object depart = cellules.GetValue(2, 0), sortie = cellules.GetValue(4, 0);
                depart.GetType().GetProperty("Droite").SetValue(depart, false, null);
                sortie.GetType().GetProperty("Sortie").SetValue(sortie, true, null);
            }, Descripteur(8, GameLevel.Facile, "0 20 20", "7000 30 20", "9000 36 20")));
        }

        [Fact]
        public void Dedale_EveryMazeJoinsAllItsCellsToTheStart_AndItsExitsTakeEveryPlaceOfTheBorder()
        {
            // 300 mazes of 4 x 4 built by the game during its calibration: their walls and exits.
            // Each draw builds a new grid of cells, so the grids of earlier draws stay as they were.
            var labyrinthes = new System.Collections.Generic.List<Array>();
            var sorties = new System.Collections.Generic.HashSet<string>();
            JouerDedale("DimentionX=\"4\" DimentionY=\"4\"", 1, dedale =>
            {
                for (int tirage = 0; tirage < 300; tirage++)
                {
                    typeof(DedaleGenerique).GetMethod("InitLabyrinthe", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dedale, null);
                    labyrinthes.Add((Array)Champ(dedale, "labyrinthe"));
                    float xs = (float)Champ(dedale, "fXcelSortie"), ys = (float)Champ(dedale, "fYcelSortie");
                    sorties.Add(xs == 0 ? "gauche " + ys : xs == 20 ? "droite " + ys : ys == 0 ? "haut " + xs : "bas " + xs);
                }
            }, "0 20 20");

            Assert.Equal(300, labyrinthes.Count);
            foreach (Array cellules in labyrinthes)
            {
                // The cells reached from the start (2, 2) through the open walls.
                var atteintes = new System.Collections.Generic.HashSet<Tuple<int, int>> { Tuple.Create(2, 2) };
                var aVoir = new System.Collections.Generic.Stack<Tuple<int, int>>(atteintes);
                while (aVoir.Count > 0)
                {
                    Tuple<int, int> c = aVoir.Pop();
                    int x = c.Item1, y = c.Item2;
                    var voisines = new System.Collections.Generic.List<Tuple<int, int>>();
                    if (x < 3 && !Mur(cellules.GetValue(x, y), "Droite")) voisines.Add(Tuple.Create(x + 1, y));
                    if (y < 3 && !Mur(cellules.GetValue(x, y), "Bas")) voisines.Add(Tuple.Create(x, y + 1));
                    if (x > 0 && !Mur(cellules.GetValue(x - 1, y), "Droite")) voisines.Add(Tuple.Create(x - 1, y));
                    if (y > 0 && !Mur(cellules.GetValue(x, y - 1), "Bas")) voisines.Add(Tuple.Create(x, y - 1));
                    foreach (var v in voisines) if (atteintes.Add(v)) aVoir.Push(v);
                }
                Assert.Equal(16, atteintes.Count);
            }
            // Four sides of four cells each: every place of the border holds an exit in some maze.
            Assert.Equal(16, sorties.Count);
            Assert.True(labyrinthes.Select(m => string.Concat(m.Cast<object>().Select(c => (Mur(c, "Droite") ? "1" : "0") + (Mur(c, "Bas") ? "1" : "0")))).Distinct().Count() > 100);
        }

        [Fact]
        public void Ski_GatesWiderThanTheSlopeArePassedGoingStraight_AndEachFlagLeansWithTheSlopeUnderIt()
        {
            // Facile: gates 40 wide, 30 apart; at the lowest speed the first one is passed at 6 s.
            float penteMax = 0;
            Assert.Equal(1, JouerAvec(j => new Ski_descent(j, Path.Combine(UserDirectory, "PSki_descent.xml"), D3DDirectory), (fenetre, ski, ms) =>
            {
                foreach (object porte in (Array)Champ(ski, "OBdrapeaux") ?? new object[0])
                    penteMax = Math.Max(penteMax, Math.Max(Math.Abs((float)Champ(porte, "fRotD")), Math.Abs((float)Champ(porte, "fRotG"))));
            }, Descripteur(8, GameLevel.Facile, "0 20 20")));
            // The steepest part of the track drops 1.23 a unit.
            Assert.InRange(penteMax, 0.01, Math.Atan(1.23));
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
                escape.Tick += delegate { Touche(jeux, Keys.Escape, true); };
                jeux.Show();
                escape.Start();
                jeux.Interlude(30);
            }
            Assert.InRange(watch.ElapsedMilliseconds, 500, 10000);

            // Pause held down for a second pauses once, however many frames pass; Escape ends it.
            var enPause = new System.Collections.Generic.List<bool>();
            using (CJeux jeux = new CJeux())
            using (Timer regard = new Timer { Interval = 10 })
            using (Interlude pause = new Interlude(jeux, D3DDirectory))
            {
                watch.Restart();
                regard.Tick += delegate { PauseTenue(jeux, pause, watch.ElapsedMilliseconds, 1000, enPause); };
                jeux.Show();
                regard.Start();
                pause.MainLoop(30);
            }
            Assert.True(enPause.Count > 10);
            Assert.DoesNotContain(false, enPause);
        }
    }
}
