namespace BioRescue.Jeux
{
    /// <summary>
    /// Exercice des bulles passé au jeu commun
    /// </summary>
    public enum TypeExercice
    {
        Bubble3Ddroite = 2
    }

    /// <summary>
    /// Repère du jeu des bulles par rapport au plan
    /// </summary>
    public enum ModeRepereParRapportAuPlan
    {
        FPS_TRANSF = 0,
        TEXTE_BLEU = 4
    }
}
