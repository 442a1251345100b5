using System;
namespace Gplaque
{
    /// <summary> Delegue sur un bitmap </summary>
    /// <param name="sender">Emmeteur de l'event</param>
    public delegate void BitmapReadyHandler(Object sender);
    /// <summary>
    /// Declaration d'une delegate de chargement d'une trame
    /// </summary>
    /// <param name="sender">Emmeteur de l'event</param>
    /// <param name="e">Arguments de l'event</param>
    public delegate void TrameLoadedHandler(object sender, EvtTrameLoadedArgs e);
}
