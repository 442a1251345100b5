namespace Unit
{
    /// <summary> Unités de longueur </summary>
    public enum Longueur { mm, cm, m };
    /// <summary> Unités de surface </summary>
    public enum Surface { mm2, cm2 };
    /// <summary> Unités de temps </summary>
    public enum Temps { s, ms };
    /// <summary> Unités de vitesse </summary>
    public enum Vitesse { cm_s, m_s, mm_s };
    /// <summary> Unités du rapport longueur / surface </summary>
    public enum LongSurf { Cm_Cm2, Cm_Mm2, Mm_Cm2 };

    /// <summary>
    /// Conversions d'unités et libellés des unités
    /// </summary>
    public static class Unit
    {
        public static double Cm_Cm2ToCm_Mm2(double _d) { return _d / 100; }
        public static double Mm_Cm2ToCm_Cm2(double _d) { return _d / 10; }
        public static double Cm2ToMm2(double _d) { return _d * 100; }
        /// <summary> Millisecondes en secondes </summary>
        public static double MmSecToSec(double _d) { return _d / 1000; }
        /// <summary> mm/ms en cm/s </summary>
        public static double Mm_MmsToCm_s(double _d) { return _d * 100; }
        /// <summary> mm/ms en m/s </summary>
        public static double Mm_MmsToM_s(double _d) { return _d; }
        /// <summary> mm/ms en mm/s </summary>
        public static double Mm_MmsToMm_s(double _d) { return _d * 1000; }
        public static double MmToCm(double _d) { return _d / 10; }
        public static double MmToM(double _d) { return _d / 1000; }

        public static string ToString(Longueur _u) { return _u.ToString(); }
        public static string ToString(Surface _u) { return _u == Surface.mm2 ? "mm²" : "cm²"; }
        public static string ToString(Temps _u) { return _u.ToString(); }
        public static string ToString(Vitesse _u) { return _u.ToString().Replace('_', '/'); }
        public static string ToString(LongSurf _u) { return _u.ToString().ToLower().Replace('_', '/').Replace("2", "²"); }
    }
}
