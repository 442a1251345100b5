using System;
using BioRescue.Structure;

namespace BioRescue.Jeux
{
    /// <summary>
    /// interface standard pour les exercices de type Bio
    /// </summary>
    public interface IExercice: IDisposable
    {
        /// <summary>
        /// initialise l'exercice
        /// </summary>
        /// <param name="ddj_Parametres">paramètres de démarrage de l'exercice</param>
        /// <returns>le score dans le cas d'un exercice qui en propose un</returns>
        int Jouer(DescripteurDeJeu ddj_Parametres);
    }
}
