/*
 * Drives GestionPlateforme for each plate type against scripted plates and checks live centres,
 * recorded sequences and their statistics, pressure-triggered capture, saving and reloading, and
 * bitmap drawing. Plates.Start writes the script lines into PLATE_SCRIPT before it builds the
 * GestionPlateforme, so the variable is in place when the constructor runs. The Dune plate instead
 * reaches an external dunebox process that the DuneBox class fixture starts once, and its printed
 * port is passed as the plate parameter. Plates.Until polls a condition while pumping Windows
 * messages and returns on success or timeout without failing, so each caller asserts afterwards.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Gplaque;
using Xunit;

namespace BioRescue.Tests
{
    /// <summary> The Dune box stand-in, running for the whole test run at a fixed centre (25, 22), behind the middle. </summary>
    public class DuneBox : IDisposable
    {
        /// <summary>
        /// The first line the process writes to standard output; the constructor blocks until it
        /// arrives.
        /// </summary>
        public readonly string Port;
        readonly Process box;

        public DuneBox()
        {
            string dir = Path.GetDirectoryName(typeof(DuneBox).Assembly.Location);
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(dir, "dunebox")) { UseShellExecute = false, RedirectStandardOutput = true };
            // The script reaches the child process by file path through its own environment, as a
            // time followed by x and y, keeping the centre at (25, 22).
            start.EnvironmentVariables["PLATE_SCRIPT"] = Plates.Script("0 25 22");
            box = Process.Start(start);
            Port = box.StandardOutput.ReadLine();
        }

        /// <summary>
        /// xUnit disposes the class fixture once the class's tests have run, which ends the
        /// process.
        /// </summary>
        public void Dispose() { box.Kill(); }
    }

    public static class Plates
    {
        /// <summary> Writes a plate script and returns its path. </summary>
        public static string Script(params string[] lines)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllLines(file, lines);
            return file;
        }

        /// <summary> A plate whose stand-in plays the script, with an image to draw on. </summary>
        public static GestionPlateforme Start(Plaque plaque, string parameter, params string[] script)
        {
            // Set in this process before the constructor, so the plate built next sees this
            // script; each call replaces the value left by the previous one.
            Environment.SetEnvironmentVariable("PLATE_SCRIPT", Script(script));
            GestionPlateforme gp = new GestionPlateforme(plaque, parameter);
            gp.Bitmap = new Bitmap(320, 320);
            return gp;
        }

        public static void Until(Func<bool> done, int ms)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // DoEvents lets queued window messages run on this thread between the 5 ms sleeps.
            while (!done() && watch.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(5); }
        }

        public static void Record(GestionPlateforme gp, int seconds)
        {
            // Waits until the thread state is back to Inactif, allowing 3 s over the capture
            // length, so 5000 ms for 2 s.
            gp.Th_CaptureSequenceDelai(seconds);
            Until(() => gp.Th_Etat == ThreadEtat.Inactif, seconds * 1000 + 3000);
        }
    }

    public class PlateformeTests : IClassFixture<DuneBox>
    {
        readonly DuneBox dune;
        public PlateformeTests(DuneBox box) { dune = box; }

        [Theory]
        [InlineData(Plaque.WinPosturo, 30f, 15f)]
        [InlineData(Plaque.Dune, 25f, 22f)]
        [InlineData(Plaque.MediCapteur32, 14.3f, 17.6f)]
        [InlineData(Plaque.WinPod, 26f, 20.4f)]
        public void LiveCentre_IsTheScriptedCentre_OnEachPlate(Plaque plaque, float x, float y)
        {
            // Only the Dune needs the fixture's port; the other plates get an empty parameter and
            // the centre from the script.
            GestionPlateforme gp = Plates.Start(plaque, plaque == Plaque.Dune ? dune.Port : "", "0 " + x + " " + y);
            Assert.Equal(plaque, gp.Plaque);
            PointF live = new PointF();
            // Polling stops once each axis is within 0.3; the assert then checks the summed
            // distance, which is stricter.
            Plates.Until(() => { live = gp.TrameAcquerir().ptCentre; return Math.Abs(live.X - x) < 0.3 && Math.Abs(live.Y - y) < 0.3; }, 3000);
            Assert.InRange(Math.Abs(live.X - x) + Math.Abs(live.Y - y), 0, 0.3);
            Thread.Sleep(300);  // the Dune's last reading thread is done before the mean reads the port
            PointF mean = gp.CentreMoyenDirect(300);
            Assert.InRange(Math.Abs(mean.X - x) + Math.Abs(mean.Y - y), 0, 0.3);
        }

        [Fact]
        public void RecordedSequence_StatisticsFollowTheScriptedPath_AndReplayEnds()
        {
            // The path moves 4 in x at 400 ms, 3 in y at 800 ms and back along a diagonal of 5 at
            // 1200 ms, so 4 + 3 + 5 = 12 script units, which PeloteLongueur must report as 120.
            GestionPlateforme gp = Plates.Start(Plaque.WinPosturo, "", "0 20 20", "400 24 20", "800 24 23", "1200 20 20");
            Plates.Record(gp, 2);
            Assert.Equal(Plaque.WinPosturo, gp.SequenceInfo.Plaque);
            Assert.InRange(gp.SequenceInfo.TrameCount, 50, 130);
            Assert.InRange(gp.SequenceDelai(), 1950, 2100);
            Assert.Equal(120, gp.PeloteLongueur(), 3);
            // Weighting x by time over 2000 ms gives (400 × 20 + 800 × 24 + 800 × 20) / 2000 =
            // 21.6, inside this range.
            Assert.InRange(gp.SequenceXMoyenne(), 21.3, 21.9);
            // In metres the mean is divided by 100 and written with 3 decimals, so 21.6 becomes
            // 0.216 m.
            Assert.Equal((gp.SequenceXMoyenne() / 100).ToString("F3") + " m", gp.SequenceValueToText(TextDisplay.MoyenneX, (int)Unit.Longueur.m, 3));

            bool stopped = false;
            // The handler is attached before playback starts, so an early stop is not missed.
            gp.SequenceStopped += delegate { stopped = true; };
            Assert.Equal(0, gp.SequenceInfoPlay(0.5f));
            Plates.Until(() => stopped, 5000);
            Assert.True(stopped);
        }

        [Fact]
        public void PressureTriggeredCapture_StartsWhenTheScriptedLoadArrives()
        {
            // The first line carries a fourth value of 0 and the second line comes at 800 ms,
            // which is when the capture is expected to start.
            GestionPlateforme gp = Plates.Start(Plaque.MediCapteur32, "", "0 16 16 0", "800 16 16");
            Stopwatch watch = Stopwatch.StartNew();
            long started = -1;
            gp.AnalyseAcquiredStarted += delegate { started = watch.ElapsedMilliseconds; };
            gp.Th_CaptureSequencePressionDepartDelai(0, 100, 1);
            Plates.Until(() => gp.Th_Etat == ThreadEtat.Inactif, 5000);
            // Start must come after the 800 ms line, allowing 100 ms early and 700 ms late.
            Assert.InRange(started, 700, 1500);
            Assert.True(gp.SequenceInfo.TrameCount > 10);
            Trame trame = gp.TrameAcquerir();
            Assert.True(trame.dPression > 100);
            // The four corner pressures must add up to 100, compared to one decimal place.
            Assert.Equal(100, trame.fPressionUpLeft + trame.fPressionUpRight + trame.fPressionDownLeft + trame.fPressionDownRight, 1);
        }

        [Fact]
        public void GridSequence_SavedLoadedAndTurnedIntoBytes_GivesTheSameFrames_AndItsBitmapShowsTheFeet()
        {
            GestionPlateforme gp = Plates.Start(Plaque.WinPod, "", "0 12 24", "300 14 24");
            EvtTrameLoadedArgs loaded = null;
            // Each raise overwrites the captured args, so the checks concern the last frame
            // loaded.
            gp.TrameLoaded += (sender, e) => loaded = e;
            Plates.Record(gp, 1);
            Assert.InRange(loaded.CentreGraviteGauche.X, 4, 10);
            Assert.InRange(loaded.CentreGraviteDroit.X, 16, 22);
            SequenceInfo recorded = gp.SequenceInfo;
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".seq");
            Assert.True(gp.SaveToDisk(file));
            byte[] bytes = gp.SequenceToByteArray();
            // A plate of another type shows that LoadFromDisk takes the plate type from the file.
            GestionPlateforme other = Plates.Start(Plaque.WinPosturo, "", "0 20 20");
            Assert.True(other.LoadFromDisk(file));
            Assert.Equal(Plaque.WinPod, other.Plaque);
            // The same frame-by-frame comparison covers the copy read from disk and the copy
            // rebuilt from bytes.
            foreach (SequenceInfo copy in new[] { other.SequenceInfo, GestionPlateforme.ByteArrayToSequence(bytes) })
            {
                Assert.Equal(recorded.TrameCount, copy.TrameCount);
                for (int i = 0; i < copy.TrameCount; i++)
                {
                    Assert.Equal(recorded[i].Temps, copy[i].Temps);
                    Assert.Equal(recorded[i].Centre, copy[i].Centre);
                    Assert.Equal(recorded[i].Capteurs, copy[i].Capteurs);
                }
            }

            // 48 cells on 480 pixels: the feet stand at cells 6 and 18 around the centre (12, 24).
            Bitmap image = other.GetTrameBitmap(0, 480, ModeAffichage.Pastilles, ElementAffiche.Empreinte);
            // At 10 pixels a cell, x 65 and 185 fall in cells 6 and 18 on row 24, while 125 (cell
            // 12, the centre) and 400 (cell 40) must stay transparent.
            Assert.NotEqual(0, image.GetPixel(65, 245).A);
            Assert.NotEqual(0, image.GetPixel(185, 245).A);
            Assert.Equal(0, image.GetPixel(125, 245).A);
            Assert.Equal(0, image.GetPixel(400, 245).A);
        }

        [Fact]
        public void DuneSequence_IsDrawnOnTheFortyCmFrame()
        {
            // No script is passed; the fixture's process supplies the centre (25, 22).
            GestionPlateforme gp = Plates.Start(Plaque.Dune, dune.Port);
            Plates.Record(gp, 1);
            // 8 pixels a cm: the ring of radius 5 around (25, 22) is drawn around pixel (196, 172).
            Bitmap image = gp.GetTrameBitmap(0, 320, ModeAffichage.Pastilles, ElementAffiche.CentreCroix);
            // Pixels 191 and 201 lie on the ring 5 pixels either side of 196, and (245, 215) lies
            // well outside it.
            Assert.NotEqual(0, image.GetPixel(191, 172).A);
            Assert.NotEqual(0, image.GetPixel(201, 172).A);
            Assert.Equal(0, image.GetPixel(245, 215).A);
        }
    }
}
