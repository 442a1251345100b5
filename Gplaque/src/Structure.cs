using System;
using System.Collections.Generic;

namespace Gplaque
{
    /// <summary>
    /// Point exprimé en double
    /// </summary>
    struct PointD
    {
        public double X;
        public double Y;
        public override string ToString()
        {
            return "X=" + X.ToString() + " Y=" + Y.ToString();
        }
        public System.Drawing.PointF ToFloat()
        {
            // Narrowing to float can lose precision on large or very fine coordinates.
            return new System.Drawing.PointF( (float)X , (float)Y );
        }
    }

    /// <summary>
    /// Couple de points avec la distance
    /// </summary>
    class CouplePoint
    {
        public PointD pt1;
        public PointD pt2;
        public double dDistance = 0;
        public CouplePoint(PointD _pt1, PointD _pt2)
        {
            pt1 = _pt1;
            pt2 = _pt2;
            // Euclidean distance, computed once here: (0,0) and (3,4) give 5. Later changes to pt1
            // or pt2 do not update it.
            dDistance = Math.Sqrt(
                Math.Pow(pt1.X - pt2.X, 2.0) +
                Math.Pow(pt1.Y - pt2.Y, 2.0));
        }
        public override string ToString()
        {
            return pt1.ToString() + " " + pt2.ToString() + " distance:" + dDistance;
        }
    }

    /// <summary>
    /// IComparer permettant de comparer deux CouplePoint en fonction de leur dDinstance (utilisé pour un tri)
    /// </summary>
    class CouplePointCompare : IComparer<CouplePoint>
    {
        public CouplePointCompare()
        {
        }
        /// <summary>
        /// Ascending by distance, so a sort puts the closest couple first. Equal distances return
        /// 0, and List.Sort is not stable, so the order of ties is not guaranteed.
        /// </summary>
        public int Compare(CouplePoint x, CouplePoint y)
        {
            if (x.dDistance > y.dDistance) return 1;
            if (x.dDistance < y.dDistance) return -1;
            return 0;
        }
    }


    /// <summary>
    /// Structure permettant de stocker un point avec sa valeur (force mesurée sur le capteur
    /// </summary>
    class PointValeur
    {
        public PointD pt;
        public double dValeur;
        public override string ToString()
        {
            return "{" + pt.X + "," + pt.Y + "}," + dValeur;
        }
        public PointValeur(System.Drawing.PointF _pt)
        {
            pt.X = _pt.X;
            pt.Y = _pt.Y;
            // The value starts at zero until the caller sets the measured force.
            dValeur = 0.0;
        }
    }

    /// <summary>
    /// IComparer permettant decomparer deux PointValeur en fonction de leur valeur (utilisé pour un tri)
    /// </summary>
    class PointValeurCompare : IComparer<PointValeur>
    {
        public PointValeurCompare()
        {
        }
        /// <summary>
        /// Ascending by measured value, so a sort puts the weakest point first and the strongest
        /// last.
        /// </summary>
        public int Compare(PointValeur x, PointValeur y)
        {
            if (x.dValeur > y.dValeur) return 1;
            if (x.dValeur < y.dValeur) return -1;
            return 0;
        }
    }
}
