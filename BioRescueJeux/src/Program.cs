using System;
using System.Globalization;
using System.Windows.Forms;
using Bio.Enumeration;
using BioRescue.Structure;
using Gplaque;

namespace BioRescue.Jeux
{
    /// <summary>
    /// Start of the program: plays one exercise (or the pause screen) in the game window and
    /// prints its score.
    /// </summary>
    static class Program
    {
        const string USAGE = "usage: BioRescueJeux.exe <exercise> [seconds] [level] [plate] [plate parameter] [stability limit]\n"
                           + "       BioRescueJeux.exe pause <seconds>\n"
                           + "level: Facile, Moyen or Difficile; plate: MediCapteur32, MediCapteur40, Dune, WinPosturo or WinPod";

        [STAThread]
        static int Main(string[] args)
        {
            DescripteurDeJeu descripteur = new DescripteurDeJeu();
            int iJeu, iSecondes = 60;
            float fLimite = 2f;
            descripteur.gameLevel = GameLevel.Facile;
            descripteur.plaque = Plaque.WinPosturo;
            descripteur.sPlaqueParam = "";
            bool bPause = args.Length == 2 && args[0] == "pause";
            try
            {
                iJeu = bPause ? 0 : int.Parse(args[0], CultureInfo.InvariantCulture);
                if (args.Length > 1) iSecondes = int.Parse(args[1], CultureInfo.InvariantCulture);
                if (args.Length > 2) descripteur.gameLevel = (GameLevel)Enum.Parse(typeof(GameLevel), args[2]);
                if (args.Length > 3) descripteur.plaque = (Plaque)Enum.Parse(typeof(Plaque), args[3]);
                if (args.Length > 4) descripteur.sPlaqueParam = args[4];
                if (args.Length > 5) fLimite = float.Parse(args[5], CultureInfo.InvariantCulture);
                if (args.Length > 6 || !Enum.IsDefined(typeof(GameLevel), descripteur.gameLevel)
                    || !Enum.IsDefined(typeof(Plaque), descripteur.plaque) || descripteur.plaque == Plaque.NonDefini)
                    throw new ArgumentException();
            }
            catch (Exception)
            {
                Console.Error.WriteLine(USAGE);
                return 2;
            }
            descripteur.iDuree = iSecondes;
            descripteur.fEnvNord = descripteur.fEnvSud = descripteur.fEnvEst = descripteur.fEnvOuest = fLimite;
            descripteur.fEnvNordEst = descripteur.fEnvSudOuest = descripteur.fEnvSudEst = descripteur.fEnvNordOuest = fLimite;

            CJeux jeux = new CJeux();
            jeux.Show();
            if (bPause)
            {
                jeux.Interlude(iSecondes);
                Console.WriteLine("pause: " + iSecondes + " s");
            }
            else
                Console.WriteLine("score: " + jeux.Jouer(iJeu, descripteur));
            jeux.Dispose();
            return 0;
        }
    }
}
