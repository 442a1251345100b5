using System;
using System.Globalization;
using System.Windows.Forms;

namespace Bio.Environnement
{
    /// <summary>
    /// Environnement commun des jeux : dossier des paramètres utilisateur et culture des nombres
    /// </summary>
    public static class BioEnvironnement
    {
        /// <summary> Dossier des fichiers de paramètres (celui de UserParamBiorescue.xml) </summary>
        public static string UserDirectory { get { return Application.StartupPath + "\\User\\"; } }
        /// <summary> Culture des nombres écrits dans les fichiers XML ('.' décimal) </summary>
        public static IFormatProvider CultureInfoNumeric { get { return CultureInfo.InvariantCulture; } }
    }
}

namespace Bio.Enumeration
{
    /// <summary>
    /// Niveau de jeu : le nom est l'ID du niveau dans chaque fichier de paramètres
    /// </summary>
    public enum GameLevel { Facile = 0, Moyen = 1, Difficile = 2 }
}
