using System;
using System.Drawing;
using System.Windows.Forms;

namespace Gplaque {
/// <summary>
/// Valeurs retournées par la plaque suite à une acquisition
/// </summary>
public class EvtTrameLoadedArgs : EventArgs {
    /// <summary>
    /// Each field is filled only by Init; with the parameterless constructor, all values stay at
    /// zero.
    /// </summary>
    int         iTrame;         // Num de trame d'acquisition pour le lecteur temporel
    PointF       ptCentre;       // Centre de gravité de la plaque
    PointF       ptCentreGauche; // Centre de gravité de la plaque gauche (GESTMV)
    PointF       ptCentreDroit;  // Centre de gravité de la plaque droite (GESTMV)
    PointF       ptTalonDroit;   // Pression appliquée sur le talon droit
    PointF       ptTalonGauche;  // Pression appliquée sur le talon gauche
    float        fPressionDroite;// Pression exercée par le pied droit (0->pression max plaque)
    float        fPressionGauche;// Pression exercée par le pied gauche (0->pression max plaque)
    float        fSurfaceDroite; // Surface de contact du pied droit (avec support electronique actif)
    float        fSurfaceGauche; // Surface de contact du pied gauche (avec support electronique actif)
    long         lTemps;         // Valeur du temps pour cette trame
    /// <summary>
    /// Plates that do not report a pressure leave this at zero.
    /// </summary>
    double		 dPression;	     // Pression en PDU pour cette trame (non renseignée par toutes les plaques)
    float        fxMin;
    float        fxMax;

    #region Get dataState                   This section is dedicated to getters
    /////////////////////////////////////////////////////////////////////////////
    public float PressionDroite {
        get { return fPressionDroite; }
    } // fin PressionDroite
    /////////////////////////////////////////////////////////////////////////////
    public float PressionGauche {
        get { return fPressionGauche; }
    } // fin PressionGauche
    /////////////////////////////////////////////////////////////////////////////
    public float SurfaceDroite {
        get { return fSurfaceDroite; }
    } // fin SurfaceDroite
    /////////////////////////////////////////////////////////////////////////////
    public float SurfaceGauche {
        get { return fSurfaceGauche; }
    } // fin SurfaceGauche
    /////////////////////////////////////////////////////////////////////////////
    public PointF	CentreGravite {
        get  { return ptCentre; }
    } // fin CentreGravite
    /////////////////////////////////////////////////////////////////////////////
    public PointF	CentreGraviteDroit {
        get  { return ptCentreDroit; }
    } // fin CentreGraviteDroit    
    /////////////////////////////////////////////////////////////////////////////
    public PointF	CentreGraviteGauche {
        get  { return ptCentreGauche; }
    } // fin CentreGraviteGauche  
    /////////////////////////////////////////////////////////////////////////////
    public PointF	TalonDroit {
        get  { return ptTalonDroit; }
    } // fin TalonDroit    
    /////////////////////////////////////////////////////////////////////////////
    public PointF	TalonGauche {
        get  { return ptTalonGauche; }
    } // fin TalonGauche  
    /////////////////////////////////////////////////////////////////////////////  
    public int Trame {
        get  { return iTrame; }
    } // fin Trame
	
    /////////////////////////////////////////////////////////////////////////////  
    public long Temps {
        get  { return lTemps; }
    } // fin Temps

    /////////////////////////////////////////////////////////////////////////////  
    public double Pression {
        get  { return dPression; }
    } // fin Pression
    /////////////////////////////////////////////////////////////////////////////  
    public float xMin {
        get { return fxMin; }
    }//fin xMin
    /////////////////////////////////////////////////////////////////////////////  
    public float xMax {
        get  { return fxMax; }
    }// fin xMax
    #endregion
	
    /// <summary>
    /// Initialisation des variables si les variables sont publiques
    /// cette fonction inutile mais pour que PatchWin compile
    /// </summary>
    public EvtTrameLoadedArgs() { }

    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Initialisation des variables si les variables sont privées
    /// vous devez les initialiser explicitemment depuis l'évènement
    /// </summary>
    /// <param name="pptCentre">Centre de gravité plaque</param>
    /// <param name="pptCentreGauche">Centre de gravité plaque valide uniquement pour GESTMV</param>
    /// <param name="pptCentreDroit">idem</param>
    /// <param name="pptTalonDroit">Centre de gravité talon, (non implémenté dans GEST/Qui appuie sur le talon individuellement?)</param>
    /// <param name="pptTalonGauche">idem</param>
    /// <param name="pfPressionDroite">Pression(valeur machine)  plaque droite (0->pression max plaque)</param>
    /// <param name="pfPressionGauche">idem</param>
    /// <param name="pfSurfaceDroite">Surface de contact avec le support electronique(en cm carré ou degré complet) plaque droite</param>
    /// <param name="pfSurfaceGauche">idem</param>
    /// <param name="pTrame">Numéro de la trame pour la plaque (Valeur de suivi)</param>
    /// <param name="plTemps">Temps en 1/10 de ms </param>
    protected internal void Init(PointF pptCentre, PointF pptCentreGauche, 
                                  PointF pptCentreDroit, PointF pptTalonDroit, 
                                  PointF pptTalonGauche, float pfPressionDroite, 
                                  float pfPressionGauche, float pfSurfaceDroite,
                                  float pfSurfaceGauche, int pTrame, long plTemps, double _dPression, float _fxMin, float _fxMax) {
            // Every field is read-only from the outside, so Init is the only way a frame's values
            // reach the interface.
            ptCentre                    = pptCentre;
            ptCentreGauche              = pptCentreGauche;
            ptCentreDroit               = pptCentreDroit;
            ptTalonDroit                = pptTalonDroit;
            ptTalonGauche               = pptTalonGauche;
            fPressionDroite             = pfPressionDroite;
            fPressionGauche             = pfPressionGauche;
            fSurfaceDroite              = pfSurfaceDroite;
            fSurfaceGauche              = pfSurfaceGauche;
            iTrame                      = pTrame;
            lTemps                      = plTemps;
            dPression                   = _dPression;
            fxMin                       = _fxMin;
            fxMax                       = _fxMax;
    }//fin Init

    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Centre relatif de l'image de la plaque...
    /// </summary>
    /// <param name="_pbox">Objet pictureBox</param>
    /// <param name="_iPlaqueLargeur">Largeur plaque pour dessin image</param>
    /////////////////////////////////////////////////////////////////////////////
    public PointF CentreRelatif(PictureBox _pbox, int _iPlaqueLargeur) {
        // The centre is returned in PictureBox pixel coordinates; _iPlaqueLargeur must not be zero
        // or the division yields infinity or NaN.
        PointF  ptRelatif   = new PointF();

        int iWidth          = _pbox.Width;
        int iHeight         = _pbox.Height;

        // The plate is drawn as the largest square that fits in the picture box. With a 400x300
        // box, the square is 300 and is offset 50 px horizontally.
        int iSquare         = Math.Min(iHeight, iWidth);
        int iDecalageX      = Math.Max((iWidth-iSquare)/2, 0);
        int iDecalageY      = Math.Max((iHeight-iSquare)/2, 0);

        // Plate units are scaled into the square. With a plate width of 40 and a centre X of 10 in
        // a 300 px square, this gives 50 + 75 = 125 px.
        ptRelatif.X         = iDecalageX + iSquare*ptCentre.X/_iPlaqueLargeur;
        ptRelatif.Y         = iDecalageY + iSquare*ptCentre.Y/_iPlaqueLargeur;

        return ptRelatif;
    }
  } // Fin class EvtTrameLoadedArgs
} // Fin namespace Gplaque
