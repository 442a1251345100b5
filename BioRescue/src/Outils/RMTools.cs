using System;
using System.Xml;

namespace RMTools
{
    /// <summary>
    /// Lecture des fichiers XML de paramètres
    /// </summary>
    public static class XML
    {
        /// <summary>
        /// Valeur de l'attribut _sAttribut du noeud, ou _sDefaut s'il est absent
        /// </summary>
        public static string GetNodeAttributeDefault(XmlNode _node, string _sAttribut, string _sDefaut)
        {
            XmlAttribute attr = _node.Attributes[_sAttribut];
            return attr == null ? _sDefaut : attr.Value;
        }
    }

    /// <summary>
    /// Générateur de nombres aléatoires des jeux : les tirages de Next incluent la borne
    /// supérieure.
    /// </summary>
    public class RandomPlus : Random
    {
        public RandomPlus(int _iSeed) : base(_iSeed) { }
        /// <summary>
        /// Le second argument, passé par certains jeux, ne change pas les tirages.
        /// </summary>
        public RandomPlus(int _iSeed, bool _bOptimise) : base(_iSeed) { }
        /// <summary> Entier de 0 à _iMax, bornes comprises </summary>
        public override int Next(int _iMax) { return base.Next(_iMax + 1); }
        /// <summary> Entier de _iMin à _iMax, bornes comprises </summary>
        public override int Next(int _iMin, int _iMax) { return base.Next(_iMin, _iMax + 1); }
    }
}
