using System;
namespace Gplaque
{
    /// <summary>
    /// Declaration d'une delegate de fin de séquence
    /// </summary>
    /// <param name="sender">Emmeteur de l'event</param>
    /// <param name="e">arguments de l'event</param>
    public delegate void SequenceStopHandler(object sender, EvtSequenceStopArgs e);

    /// <summary>
    /// Arguments de l'event de fin de séquence
    /// </summary>
    public class EvtSequenceStopArgs : EventArgs
    {
        /// <summary> Indique si la fin a été provoquée par l'utilisateur ou non </summary>
        private bool bByUser;
        /// <summary> Numéro de la trame </summary>
        private int iTrame;
        /// <summary> Indique si la fin a été provoquée par l'utilisateur ou non </summary>
        public bool ByUser { get { return bByUser; } }
        /// <summary> Numéro de la trame courante </summary>
        public int NumTrame { get { return iTrame; } }
        /// <summary> Constructeur </summary>
        /// <param name="_bByUser">bByUser</param>
        /// <param name="_iTrame">Numéro de la trame</param>
        public EvtSequenceStopArgs(bool _bByUser, int _iTrame)
        {
            // Both values are fixed at construction and exposed read-only, so handlers see exactly
            // what the sender passed: whether the user stopped the sequence, and the frame number
            // at that moment.
            bByUser = _bByUser;
            iTrame = _iTrame;
        }
    }
}
