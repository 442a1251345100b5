using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Threading;

namespace Gplaque {
/// <summary>
/// Description résumée de DuneSerie.
/// </summary>
internal sealed class DuneSerie : Plateforme {
    private const float	LARGEUR_PLAQUE = 40; // La plaque fait 40 cms de large
    private const int TAILLE_BUFFER_PORT = 512;

    static private SerialPort	serialPort = null;

    // Position des trois capteurs sur la plaque
    private PointF[] ptPosCapteur = new PointF[] {
        new PointF(20f, 0f),
        new PointF(40f, 40f*(float)Math.Sin(Math.PI/3)),
        new PointF(0f, 40f*(float)Math.Sin(Math.PI/3))
    };

	public DuneSerie() {
		plaqueType = Plaque.Dune;
		iPlaqueLargeur				= (int)LARGEUR_PLAQUE;
		bEmpreinteRetour			= false;
	}// fin constructeur
    /////////////////////////////////////////////////////////////////////////////
    public DuneSerie(string _sParamPortSerie) : this() {
        // The port is static, so only the first constructor argument is used; later instances
        // reuse that port whatever name they are given.
        if( serialPort == null ) { // Création du port souhaité. Il sera partagé
            // entre les instances pour la communication avec le support électronique.
            serialPort						= new SerialPort(_sParamPortSerie, 19200, Parity.None, 8, StopBits.One); 
            serialPort.ReadBufferSize	    = TAILLE_BUFFER_PORT;
            serialPort.WriteBufferSize	    = TAILLE_BUFFER_PORT;
            serialPort.WriteTimeout		    = 50;
            serialPort.ReadTimeout		    = 100;
        }
    }//fin constructeur 
    /////////////////////////////////////////////////////////////////////////////
    public override bool RessourcesCharge() {
        // Opening only when closed lets every instance call this without Open throwing on a port
        // that is already in use.
        if( !serialPort.IsOpen ) // Si l'on ne l'a pas déjà fait on ouvre le port
            serialPort.Open();
        return true;
    }//fin RessourcesCharge
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Rien à faire au déchargement par ce qu'on désire garder le port ouvert.
    /// </summary>
    /////////////////////////////////////////////////////////////////////////////
    public override void RessourcesDecharge() {} // fin RessourcesDecharge
	
    public override bool EmpreinteImage(Graphics pGraph, Rectangle pRectImg, ModeAffichage pMode) {
        return true;
    }//fin EmpreinteImage
    /////////////////////////////////////////////////////////////////////////////
    ///<summary>// Fonction qui calibre le support électronique pour l'offset du bas
    // ou de la structure électronique et les pressions minimales des capteurs pour le zero
    ///</summary>
    /////////////////////////////////////////////////////////////////////////////				
    public override bool Calibration() {
        // On sélectionne puis on affecte un offset
        serialPort.Write ("Frequency 40\r\n");
        serialPort.Write ("Pga 1\r\n");
        // On calibre sur demande, les valeurs sont en RAM
        MessageBox.Show( Dune.MSG_InfoCalibration, Dune.MSG_Calibration, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        // Calibration is sent only after the user confirms the dialog, so the plate is empty when
        // the zero is taken.
        serialPort.Write ("Sysocal\r\n");
        // Clears whatever reply the commands produced, so that the first VoieRead does not see
        // extra bytes.
        serialPort.ReadExisting ( ); // On vide le buffer de réception
        return true;		
    }//fin Calibration
	
    ///////////////////////	
    override public int Initialise() {
        return 0;
    }
    ///////////////////////	
    override public float xMax() {
        return LARGEUR_PLAQUE;
    }
    ///////////////////////
    override public float xMin() {
        return 0;
    }
    ///////////////////////
    override public float yMax() {
        return LARGEUR_PLAQUE;
    }
    ///////////////////////
    override public float yMin() {
        return 0;
    }
    //  Fonctions spécifique de la dune série
    /////////////////////////
    /// <summary>
    /// Procédure principale de capture défini par GPlaque.
    /// </summary>
    /////////////////////////
    private void CapteursAcquerir() {
        int[]           veiVoies = new int[3];

        OnCapture       = true;              // Capture en cours

        // Bytes left over from an earlier reply are discarded first, so that VoieRead counts only
        // the reply to its own request.
        serialPort.ReadExisting ( ); // On vide le buffer de réception        
        // On lit les trois voies
        int total       = 0;
        for( int n=0; n<3; ++n ) {
            // Any unreadable channel abandons the whole frame and leaves ptCentre and lTemps at
            // their previous values.
            if( -1 == (veiVoies[n] = VoieRead( n+1 )) ) {
                OnCapture = false; // La capture est finie
                return;
            }

            total       += veiVoies[n];
        }

        // A zero sum would make the weighted mean below divide by zero; the frame is dropped and
        // the previous centre is kept.
        if( 0 == total ) { // Anormal mais évite une Division par 0 
            OnCapture = false; // La capture est finie
            return;
        }

        // The centre is the pressure-weighted mean of the sensor positions. With readings 100,
        // 100, 200 it gives X = (100*20 + 100*40 + 200*0)/400 = 15.
        ptCentre        = new PointF(0f, 0f);
        for( int n=0; n<3; ++n ) {
            ptCentre.X  += veiVoies[n]*ptPosCapteur[n].X;
            ptCentre.Y  += veiVoies[n]*ptPosCapteur[n].Y;
        }

        ptCentre.X      /= total;
        ptCentre.Y      /= total;
        
        // The centre is remapped inside a 40 cm square. With Rotate90, (10, 5) becomes (35, 10);
        // with Rotate180 it becomes (30, 35); with Rotate270 it becomes (5, 30).
        switch( turnAcquisition ) {
        case Turn.Rotate90: // Permute X et Y pour une rotation de 90°
            float fTemp = ptCentre.X;
            ptCentre.X  = LARGEUR_PLAQUE - ptCentre.Y;
            ptCentre.Y  = fTemp;
            break;
        case Turn.Rotate180:
            ptCentre.X  = LARGEUR_PLAQUE - ptCentre.X;
            ptCentre.Y  = LARGEUR_PLAQUE - ptCentre.Y;
            break;
        case Turn.Rotate270:
            fTemp       = LARGEUR_PLAQUE - ptCentre.X;
            ptCentre.X  = ptCentre.Y;
            ptCentre.Y  = fTemp;
            break;
        }
        
        // The timestamp is in DateTime ticks (100 ns units) and is set only for frames that have a
        // computed centre.
        lTemps			= DateTime.Now.Ticks;
        trameInfo       = new TrameInfo(0, null, ptCentre);
            
        OnCapture       = false; // La capture est finie
    }// CapteursAcquerir
    ///////////////////////
    private int VoieRead( int _iNumVoie ) {
        serialPort.Write ("Read " + _iNumVoie.ToString ( ) );
        serialPort.Write (new char [] {'\r', '\n'}, 0,2);
        int tickCount       = Environment.TickCount;
        // On attend la fin de la trame de retour
        do {
        }while( (serialPort.BytesToRead != 20) && ((Environment.TickCount - tickCount) < serialPort.ReadTimeout) );
        
        // A reply of any length other than 20 bytes is rejected as -1, which the caller treats as
        // a failed capture.
        if( serialPort.BytesToRead != 20 ) return -1;
        
        // On vérifie que tout est correcte
        char[] rxValeur     = new char[20];
        serialPort.Read(rxValeur, 0, 20);
        // Byte 8 must echo the requested channel digit and byte 18 must be '>'; this only works
        // for single-digit channels, and 1 to 3 are the only ones used.
        if( (rxValeur[8].ToString() == _iNumVoie.ToString())
         && (rxValeur[18] == '>') ) {
            string hexStr           = string.Empty;
            // Six hex characters (positions 10 to 15) carry the reading, so the value is between 0
            // and 0xFFFFFF and always fits an int.
            for( int n=10; n<16; ++n )
                hexStr              += rxValeur[n];
 
            // Characters that are not hex digits, such as line noise, make the reading fail like a
            // bad reply.
            int iValeur;
            if( int.TryParse(hexStr, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out iValeur) )
                return iValeur;
        }
        return -1;
    }//fin VoieRead
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Procédure d'acquisition définit par GPlaque.
    /// </summary>
    /////////////////////////////////////////////////////////////////////////////
    override public int EmpreinteAcquerir() {
        CapteursAcquerir();
        return 0;        
    }//fin EmpreinteAcquerir

    Thread AsyncCapture;
    bool OnCapture                  = false;
    /////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Acquisition d'une empreinte sans bloquer l'application.
    /// </summary>
    /////////////////////////////////////////////////////////////////////////////
	public override int  EmpreinteAcquerirNonBloc() {
        // At most one capture runs at a time; -1 tells the caller that a capture is still in
        // progress.
        if( OnCapture ) return -1;

        if( AsyncCapture != null ) {
            if( AsyncCapture.IsAlive ) {
                return -1;
            }
        }

        if( AsyncCapture == null ) {
            AsyncCapture = new Thread( new ThreadStart(CapteursAcquerir) );
            AsyncCapture.Name    = "Capture Dune";
            AsyncCapture.Start();
        } else {
            // The else branch is reached only when the earlier thread is no longer alive, because
            // live threads already returned -1 above.
            AsyncCapture.Abort();
            AsyncCapture.Join();

            AsyncCapture = new Thread( new ThreadStart(CapteursAcquerir) );
            AsyncCapture.Name    = "Capture Dune";
            AsyncCapture.Start();
        }

        return 0;
    }//fin EmpreinteAcquerirNonBloc 
    ///////////////////////	
    override public float PasCapteur(float _fLongueur) {
        // Length per cm of the 40 cm plate, for example 320 pixels / 40 = 8 pixels per cm.
        return (_fLongueur/LARGEUR_PLAQUE);
    }//fin PasCapteurs
    ///////////////////////
    override public PointF	TalonGaucheExterieur() {
        return new PointF(0f, 0f);
    }// fin TalonGaucheExterieur
    ///////////////////////
    override public PointF	TalonGaucheInterieur() {
        return new PointF(0f, 0f );
    }// fin TalonGaucheInterieur
    ///////////////////////
    override public PointF	TalonDroitExterieur() {
        return new PointF(0f, 0f );
    }// fin TalonDroitExterieur
    ///////////////////////
    override public PointF	TalonDroitInterieur() {
        return new PointF(0f, 0f );
    }// fin TalonDroitInterieur
    ///////////////////////
    private void TalonDroitGaucheLien( ref PointF _ptGauche, ref PointF _ptDroit, int _iCoupeGauche, int _iCoupeDroit, PointF _ptBaseDroit ) {
    }// fin TalonDroitGaucheLien
    ///////////////////////
    private void TalonGaucheDroitLien( ref PointF _ptGauche, ref PointF _ptDroit, int _iCoupeGauche, int _iCoupeDroit, PointF _ptBaseGauche ) {
    }// fin TalonGaucheDroitLien
    ///////////////////////
    override public void TalonLien(ref PointF _ptGauche, ref PointF _ptDroit) {
    }// fin TalonLien
    ///////////////////////
    private int PiedGaucheHaut() {
        return 0;
    }// fin PiedGaucheHaut
    ///////////////////////
    private int PiedDroitHaut() {
        return -1;
    }// fin PiedDroitHaut
    ///////////////////////
    override public PointF	PointHautGaucheExterieur() {
        return new PointF(0, 0 );
    }//fin PointHautGaucheExterieur
    ///////////////////////
    override public PointF	PointBasGaucheExterieur() {
        return new PointF(0, 0 );
    }//fin PointBasGaucheExterieur
    ///////////////////////
    override public PointF	PointHautDroitExterieur() {
        return new PointF(0, 0 );
    }//fin PointHautDroitExterieur
    ///////////////////////
    override public PointF	PointBasDroitExterieur() {
        return new PointF(0, 0 );
    }//fin PointBasDroitExterieur
    ///////////////////////
    private void PiedGaucheLien( ref PointF _ptHaut, ref PointF _ptBas, int _iXCoupe, PointF _ptBaseHaut ) {
    }// fin PiedGaucheLien 
    ///////////////////////
    override public void PiedGaucheHautBasLien(ref PointF _ptHaut, ref PointF _ptBas) {
    }// fin PiedGaucheHautBasLien
    ///////////////////////
    private void PiedDroitLien( ref PointF _ptHaut, ref PointF _ptBas, int _iXCoupe, PointF _ptBaseHaut ) {
    }// fin PiedDroitLien
    ///////////////////////
    override public void PiedDroitHautBasLien(ref PointF _ptHaut, ref PointF _ptBas) {
    }// fin PiedDroitHautBasLien
    ///////////////////////
    public override TrameInfo TrameInfoToSequenceInfo(int _iDelay, ElementSauve _elt) {
        // Only the centre is recorded for each frame; this plate supplies no image data.
        return new TrameInfo(_iDelay, null, ptCentre);
    }//fin TrameInfoToSequenceInfo
} // Fin class DuneSerie
} // Fin namespace Gplaque
