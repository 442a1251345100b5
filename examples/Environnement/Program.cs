using System;
using BioRescue.Constante;
using BioRescue.Environnement;

// Example of the environment library: the data folders, the score texts of an analysis and the
// labels of an exercise and of an analysis.
class Program
{
    static void Main()
    {
        Console.WriteLine("Settings : " + BioRescueEnvironnement.ParamUserFile);
        Console.WriteLine("D3D      : " + BioRescueEnvironnement.D3DDirectory);
        Console.WriteLine("Sound    : " + BioRescueEnvironnement.SoundDirectory);
        Console.WriteLine("Help     : " + BioRescueEnvironnement.HelpFile);
        Console.WriteLine("Scores of analysis " + BioRescueConst.ANAL_PELOTE + ":");
        foreach (string s in BioRescueEnvironnement.GetScoreText(BioRescueConst.ANAL_PELOTE))
            Console.WriteLine("  " + s);
        Console.WriteLine("Exercise 8 : " + ExoLibelle.MSG_EXO8);
        Console.WriteLine("Analysis " + BioRescueConst.ANAL_PELOTE + " : " + AnalLibelle.MSG_ANAL20);
    }
}
