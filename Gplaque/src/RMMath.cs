using System;
using System.Drawing;

namespace RMMathFunction
{
    /// <summary>
    /// Vecteur du plan défini par deux points
    /// </summary>
    public struct Vecteur2D
    {
        public PointF Origine;
        public PointF Extremite;
        public Vecteur2D(PointF _ptOrigine, PointF _ptExtremite)
        {
            Origine = _ptOrigine;
            Extremite = _ptExtremite;
        }
        public float X { get { return Extremite.X - Origine.X; } }
        public float Y { get { return Extremite.Y - Origine.Y; } }
    }

    /// <summary>
    /// Fonctions mathématiques communes à la plaque et aux jeux (angles en degrés sauf mention)
    /// </summary>
    public static class RMMath
    {
        public static double Distance(PointF _pt1, PointF _pt2)
        {
            return Math.Sqrt((_pt2.X - _pt1.X) * (_pt2.X - _pt1.X) + (_pt2.Y - _pt1.Y) * (_pt2.Y - _pt1.Y));
        }

        public static double DegresToRadian(double _dDegres) { return _dDegres * Math.PI / 180; }
        public static double RadianToDegres(double _dRadian) { return _dRadian * 180 / Math.PI; }
        public static double Round(double _d, int _iDecimales) { return Math.Round(_d, _iDecimales); }

        /// <summary>
        /// Equation y = a.x + b de la droite (pt1, pt2); false si elle est verticale
        /// </summary>
        public static bool DroiteEquation(PointF _pt1, PointF _pt2, ref double _a, ref double _b)
        {
            if (_pt1.X == _pt2.X) return false;
            _a = (double)(_pt2.Y - _pt1.Y) / (_pt2.X - _pt1.X);
            _b = _pt1.Y - _a * _pt1.X;
            return true;
        }

        /// <summary>
        /// Intersection des droites (a1, a2) et (b1, b2), calculée sur leurs équations (un point
        /// d'une droite horizontale ou verticale garde exactement son Y ou son X); false si elles
        /// sont parallèles
        /// </summary>
        public static bool DroiteIntersection(PointF _a1, PointF _a2, PointF _b1, PointF _b2, ref PointF _ptRes)
        {
            double ma = 0, ca = 0, mb = 0, cb = 0;
            bool bA = DroiteEquation(_a1, _a2, ref ma, ref ca);
            bool bB = DroiteEquation(_b1, _b2, ref mb, ref cb);
            if (!bA && !bB) return false;
            if (!bA) { _ptRes = new PointF(_a1.X, (float)(mb * _a1.X + cb)); return true; }
            if (!bB) { _ptRes = new PointF(_b1.X, (float)(ma * _b1.X + ca)); return true; }
            if (ma == mb) return false;
            double x = (cb - ca) / (ma - mb);
            _ptRes = new PointF((float)x, (float)(Math.Abs(ma) <= Math.Abs(mb) ? ma * x + ca : mb * x + cb));
            return true;
        }

        /// <summary>
        /// Angle signé en degrés (-180..180) du vecteur a1→a2 au vecteur b1→b2
        /// </summary>
        public static double AngleVecteur2D(PointF _a1, PointF _a2, PointF _b1, PointF _b2)
        {
            return AngleVecteur2D(new Vecteur2D(_a1, _a2), new Vecteur2D(_b1, _b2));
        }

        public static double AngleVecteur2D(Vecteur2D _va, Vecteur2D _vb)
        {
            double dAngle = Math.Atan2(_vb.Y, _vb.X) - Math.Atan2(_va.Y, _va.X);
            if (dAngle > Math.PI) dAngle -= 2 * Math.PI;
            if (dAngle <= -Math.PI) dAngle += 2 * Math.PI;
            return RadianToDegres(dAngle);
        }
    }
}
