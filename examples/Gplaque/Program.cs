/*
 * Runs the platform library on the plate named by the first argument. It reads the live centre and
 * pressure, records a timed capture, and adds a pressure-triggered capture only when load was
 * seen. It then replays the sequence, prints its statistics, round-trips it through a file and a
 * byte array, and saves three PNG bitmaps. After each Th_ call the code waits for the thread state
 * to reach Inactif before it reads SequenceInfo.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using Gplaque;

// Example of the platform library on the plate named on the command line:
//   GplaqueExample.exe <plate> [plate parameter]
// It reads the mean centre and pressure, records a sequence, replays it, prints its statistics,
// saves and loads it, and writes its bitmaps to PNG files.
class Program
{
    /// <summary>
    /// Polls every 10 ms and pumps window messages meanwhile so the form stays responsive. There is
    /// no timeout: it waits as long as the state is not Inactif.
    /// </summary>
    static void Wait(GestionPlateforme gp)
    {
        while (gp.Th_Etat != ThreadEtat.Inactif)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: GplaqueExample.exe <MediCapteur32|MediCapteur40|Dune|WinPosturo|WinPod> [plate parameter]");
            return 2;
        }
        // Enum.Parse is case-sensitive here, so a name such as "dune" throws ArgumentException, as
        // does any name that is not a Plaque member.
        Plaque plaque = (Plaque)Enum.Parse(typeof(Plaque), args[0]);
        // The plate parameter is optional and falls back to an empty string.
        GestionPlateforme gp = new GestionPlateforme(plaque, args.Length > 1 ? args[1] : "");
        gp.Bitmap = new Bitmap(256, 256);   // where the library draws the live and replayed frames
        Console.WriteLine("plate " + gp.Plaque + ", width " + gp.PlaqueLargeur);

        Console.WriteLine("mean centre over 1 s: " + gp.CentreMoyenDirect(1000));
        float min, max;
        // min and max give the pressure range over the 500 ms. max is reused below to decide
        // whether the pressure-triggered capture runs.
        Console.WriteLine("mean pressure over 0.5 s: " + gp.PressionMoyenneDirect(500, out min, out max) + " (" + min + " to " + max + ")");

        gp.Th_CaptureSequenceDelai(2);
        Wait(gp);
        Console.WriteLine("recorded " + gp.SequenceInfo.TrameCount + " frames over " + gp.SequenceDelai() + " ms");

        if (max > 0)
        {
            // The grid plates measure the load: this capture starts once someone stands on the plate.
            gp.Th_CaptureSequencePressionDepartDelai(0, 1, 1);
            Wait(gp);
            Console.WriteLine("pressure-triggered capture: " + gp.SequenceInfo.TrameCount + " frames");
        }

        // The replay is awaited through the SequenceStopped event, not Th_Etat. The loop below
        // pumps messages every 10 ms until the handler sets the flag.
        bool stopped = false;
        gp.SequenceStopped += delegate { stopped = true; };
        gp.SequenceInfoPlay();
        while (!stopped) { Application.DoEvents(); Thread.Sleep(10); }
        Console.WriteLine("replay stopped");

        Console.WriteLine("PeloteLongueur " + gp.PeloteLongueur() + ", ellipse " + gp.PeloteSurfaceEllipse() + ", rectangle " + gp.PeloteSurfaceRectangle());
        Console.WriteLine("X mean " + gp.SequenceXMoyenne() + ", variance " + gp.SequenceXVariance() + ", deviation " + gp.SequenceXEcartType());
        Console.WriteLine("centre crossings " + gp.SequenceNbPassageCentre(true) + ", delay " + gp.SequenceDelai() + " ms, lateral " + gp.LateralFin);
        Console.WriteLine(gp.SequenceValueToText(TextDisplay.Temps, (int)Unit.Temps.s, 2) + " | " + gp.SequenceValueToText(TextDisplay.Longueur, (int)Unit.Longueur.cm, 1)
            + " | " + gp.SequenceValueToText(TextDisplay.Vitesse, (int)Unit.Vitesse.mm_s, 1) + " | " + gp.SequenceValueToText(TextDisplay.Surface, (int)Unit.Surface.mm2, 0));

        gp.SaveToDisk("sequence.gpq");
        // The concatenation runs left to right, so LoadFromDisk runs before TrameCount is read,
        // and the count printed is that of the sequence just loaded.
        Console.WriteLine("saved and loaded: " + gp.LoadFromDisk("sequence.gpq") + ", " + gp.SequenceInfo.TrameCount + " frames");
        byte[] bytes = gp.SequenceToByteArray();
        Console.WriteLine(bytes.Length + " bytes give back " + GestionPlateforme.ByteArrayToSequence(bytes).TrameCount + " frames");

        gp.GetTrameBitmap(0, 256, ModeAffichage.Antialiasé, ElementAffiche.Empreinte | ElementAffiche.CentreCroix).Save("trame.png", ImageFormat.Png);
        gp.GetPeloteBitmap(256).Save("pelote.png", ImageFormat.Png);
        gp.GetPeloteBitmapDirection(256, 1).Save("pelote-direction.png", ImageFormat.Png);
        Console.WriteLine("wrote trame.png, pelote.png, pelote-direction.png");
        gp.Th_Fin();
        return 0;
    }
}
