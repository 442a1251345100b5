using System;

namespace Gplaque {
/// <summary>
/// Description résumée de L'événement           
/// </summary>
public class EvtSequenceStartAcquire : EventArgs {

    /// <summary>
    /// cette fonction inutile mais pour que PatchWin compile
    /// </summary>
    public EvtSequenceStartAcquire() { }
} // Fin EvtSequenceStartAcquire
} // Fin namespace Gplaque
