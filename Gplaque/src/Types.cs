using System.Drawing;

namespace Gplaque
{
  /// <summary>
  /// Thread. Etat
  /// </summary>
  public enum ThreadEtat { 
    /// <summary> Thread en cours </summary>
    EnCours , 
    /// <summary> Thread inactif </summary>
    Inactif };
  /// <summary>
  /// Axe de plaque
  /// </summary>
  public enum Axe { 
    /// <summary> Axe X </summary>
    X , 
    /// <summary> Axe Y </summary>
    Y };
  /// <summary>
  /// Type de plaque
  /// </summary>
  public enum Plaque { 
    /// <summary> Non renseigné </summary>
    NonDefini = -1, 
    /// <summary> Plaque Medicapteur 32 * 32 </summary>
    MediCapteur32, 
    /// <summary> Plaque MediCapteur 40 * 40 </summary>
    MediCapteur40, 
    /// <summary> Plaque Dune 32 * 32 </summary>
    Dune,
    /// <summary> Plaque WinPosturo </summary>
    WinPosturo,
    /// <summary> Plaque WinPod </summary>
    WinPod};
  /// <summary>
  /// Couleur d'affichage de fond
  /// </summary>
  public enum BackGroundColor { 
    /// <summary> Blanc </summary>
    White, 
    /// <summary> Noir </summary>
    Black };
  /// <summary>
  /// Lateralité dans une IPN
  /// </summary>
  public enum Lateral { 
    /// <summary> Non renseignée </summary>
    Indefini, 
    /// <summary> Droite </summary>
    Droite, 
    /// <summary> Gauche </summary>
    Gauche };
  /// <summary>
  /// Element affichés (/n'est pas un drapeau)
  /// </summary>
  public enum ElementAffiche
  {
    /// <summary> Aucun </summary>
    Aucun = 0,
    /// <summary> Empreinte </summary>
    Empreinte = 1,
    /// <summary> Talon </summary>
    Talon = 2,
    /// <summary> Centre de pression </summary>
    CentrePression = 4,
    /// <summary> Centre de pression des pieds </summary>
    CentrePressionPied = 8,
    /// <summary> Chenille </summary>
    Chenille = 16,
    /// <summary> Empreinte en Pression </summary>
    Pression = 32,
    /// <summary> Empreinte en Surface </summary>
    Surface = 64,
    /// <summary> Affichage du délai d'acquisition </summary>
    DelaiAcquisition = 128,
    /// <summary> Affichage du temps de la trame </summary>
    TempsTrame = 256,
    /// <summary> Affichage de l'axe theorique X </summary>
    AxeXTheorique = 512,
    /// <summary> Affichage de l'axe theorique Y </summary>
    AxeYTheorique = 1024,
    /// <summary> Affichage de la position des maleoles </summary>
    PositionPied = 2048,
    /// <summary> Affichage de la grille </summary>
    Grille = 4096,
    /// <summary> Affichage de la position des pieds en angle </summary>
    PositionPiedAngle = 8192,
    /// <summary> Affichage de l'empreinte avec les 4 pressions </summary>
    Pression4 = 16384,
    /// <summary> Croix au centre de pression </summary>
    CentreCroix = CentrePression,
    /// <summary> Lignes des centres des pieds au centre de pression </summary>
    CentreGravite = CentrePression,
    /// <summary> Croix aux centres de pression des pieds </summary>
    CentrePressionCroix = CentrePressionPied,
    /// <summary> Temps de la trame </summary>
    Temps = TempsTrame,
    /// <summary> Axe en X </summary>
    AxeEnX = AxeXTheorique,
    /// <summary> Pointure </summary>
    Pointure = AxeYTheorique,
    /// <summary> Tangentes des pieds </summary>
    Tangent = PositionPied,
    /// <summary> Angles des pieds </summary>
    Angle = PositionPiedAngle,
    /// <summary> Affichage des pressions </summary>
    AffichePression = Pression,
    /// <summary> Affichage des surfaces </summary>
    AfficheSuperficie = Surface
  };
  /// <summary>
  /// Texte à afficher
  /// </summary>
  public enum TextDisplay {
      /// <summary> Temps </summary>
      Temps, 
      /// <summary> Longueur totale </summary>
      Longueur, 
      /// <summary> Surface </summary>
      Surface, 
      /// <summary> Vitesse </summary>
      Vitesse, 
      /// <summary> L/S </summary>
      LS,
    /// <summary> Ecart, axe X </summary>
    EcartX,
    /// <summary> Variance, axe X </summary>
    VarianceX,
    /// <summary> Moyenne, axe X </summary>
    MoyenneX,
    /// <summary> Longueur axe X </summary>
    LongueurX,
    /// <summary> Longueur axe Y </summary>
    LongueurY,
    /// <summary> Translation axe X </summary>
    TranslationX
  }
  /// <summary>
  /// Drapeau indiquant les élements à sauver
  /// </summary>
  public enum ElementSauve {
      /// <summary> Centre de pression </summary>
      CentrePression = 1, 
      /// <summary> Première trame complète </summary>
      PremiereTrameComplete = 2, 
      /// <summary> Tous </summary>
      Tous = 3,
      /// <summary> Première trame complète (temps de départ) </summary>
      Temps = PremiereTrameComplete
  };
  /// <summary>
  /// Mode d'affichage
  /// </summary>
  public enum ModeAffichage {
      /// <summary> Antialiasé</summary>
      Antialiasé, 
      /// <summary> Pastilles </summary>
      Pastilles, 
      /// <summary> Valeurs </summary>
      Valeurs, 
      /// <summary> Contours </summary>
      Contours 
  };
  /// <summary>
  /// Table de couleurs
  /// </summary>
  public enum TableDeCouleur {
      /// <summary> Standard </summary>
      CouleurStandard, 
      /// <summary> Couleurs standard transparent </summary>
      CouleurStandardTransparent, 
      /// <summary> Niveau de bleu </summary>
      NiveauxDeBleu, 
      /// <summary> Niveau de gris </summary>
      NiveauDeGris 
  };
  /// <summary>
  /// Position de la trame par rapport aux cellules
  /// </summary>
  public enum SeqPosition
  {
    /// <summary> Ok </summary>
    Ok,
    /// <summary> En dehors </summary>
    EnDehors
  }


  /// <summary>
  ///  Informations sur le champ de pression : Pour chaque pas de temps
  /// </summary>
  [System.Runtime.InteropServices.StructLayout( System.Runtime.InteropServices.LayoutKind.Sequential , CharSet = System.Runtime.InteropServices.CharSet.Ansi )]
    public struct Trame
    {
        /// <summary> Centre de pression </summary>
        public PointF ptCentre;
        /// <summary> Centre de pression à gauche </summary>
        public PointF ptCentreGauche;
        /// <summary> Centre de pression à droite </summary>
        public PointF ptCentreDroit;
        /// <summary> Talon à droite </summary>
        public PointF ptTalonDroit;
        /// <summary> Talon à gauche</summary>
        public PointF ptTalonGauche;
        /// <summary> Pression à droite </summary>
        public float fPressionDroite;
        /// <summary> Pression à gauche </summary>
        public float fPressionGauche;
        /// <summary> Surface à droite </summary>
        public float fSurfaceDroite;
        /// <summary> Surface à gauche </summary>
        public float fSurfaceGauche;
        /// <summary> Temps de mesure </summary>
        public long lTemps;
        /// <summary> Pression maximale </summary>
        public double dPression;
        /// <summary> coordonnées X des empreintes minimale </summary>
        public float fxEmpreinteMin;
        /// <summary> coordonnées X des empreintes maximale </summary>
        public float fxEmpreinteMax;
        /// <summary> Pression quadrant haut gauche </summary>
        public float fPressionUpLeft;
        /// <summary> Pression quadrant haut droite </summary>
        public float fPressionUpRight;
        /// <summary> Pression quadrant bas gauche </summary>
        public float fPressionDownLeft;
        /// <summary> Pression quadrant bas droite </summary>
        public float fPressionDownRight;
    }
}
