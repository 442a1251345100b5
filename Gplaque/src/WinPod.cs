using System.Runtime.InteropServices;

namespace Gplaque {
/// <summary>
/// Description résumée de WinPod.
/// </summary>
internal class WinPod : MediCapteur {

    [DllImport("mcLib.dll", CharSet=CharSet.Ansi, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public extern static int mcInitialization(int _iTypeCarte);
    [DllImport("mcLib.dll", CharSet=CharSet.Ansi, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public extern static int mcReadPodo(byte[] byCaptors );
    [DllImport("mcLib.dll", CharSet=CharSet.Ansi, CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public extern static int mcRelease();

    public WinPod() : base(48) { 
	    plaqueType                  = Plaque.WinPod;
	    iPlaqueLargeur				= 48;	
    } //fin constructeur

    override public int Initialise() {
        int iRetour = -1;
        if( !bInitialize) {
            // Initialization is attempted only once per instance, even if the driver returns a
            // failure; later calls return -1 without calling the driver again.
            iRetour                 = mcInitialization(1);
            bInitialize             = true;
        }

        return iRetour;
    }//fin Initialise
	
    // Se charge de la capture des signaux sur les 48 capteurs
    protected override int GetSensors(byte[] _bySensors) {
        int iRetour                 = -1;
        try {
            // A driver return of 2 triggers a single re-initialization and a single retry; the
            // result of the retry is returned as it is.
            if( (iRetour             = mcReadPodo(_bySensors)) == 2 ) {
                // Dangereux car une nouvelle initialisation
                // peut se reproduire indéfiniement...
                mcInitialization( 1 );
                iRetour             = mcReadPodo(_bySensors);
            }
        }
        catch {
            return -1;
        }

        return iRetour;
    }
} // Fin class WinPod	
} // Fin namespace Gplaque
