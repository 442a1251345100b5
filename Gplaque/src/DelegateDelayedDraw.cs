namespace Gplaque
{
    /// <summary> Delegue sur une direction </summary>
    /// <param name="_iTemps">numero de la trame</param>
    /// <param name="_iTempsTotal">Numero de la derniere trame</param>
    public delegate bool DelegateCentreDirect(int _iTemps, int _iTempsTotal);
}
