using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using RMTools;
using System.Xml.XPath;

namespace BioRescue.Variable
{
    /// <summary>
    /// Permet de stocker les informations non temporaires liées à BioRescue
    /// </summary>
    public sealed class BioRescueVar
    {
        /// <summary>
        /// Constructeur privé
        /// </summary>
        private BioRescueVar() { }

        /// <summary>
        /// Plaque en cours
        /// </summary>
        public static Gplaque.Plaque plaque = Gplaque.Plaque.NonDefini;
    }
}


namespace BioRescue.Ressources
{
    /// <summary>
    /// Gère le chargement des images pour les icones et les menus
    /// </summary>
    public sealed class BioRescueImageManager
    {
        /// <summary>
        /// Instances carry no state; the shared icon manager is static and built with the class, so
        /// resource lookups name entries of "BioRescue.Environnement.Icon" in the executing
        /// assembly, and GetObject returns null for missing names.
        /// </summary>
        public BioRescueImageManager() { }

        /// <summary>
        /// Permet de charger les icones  de BioRescue
        /// </summary>
        public static ResourceManager rmIcon = new ResourceManager("BioRescue.Environnement.Icon", Assembly.GetExecutingAssembly());

       
    }



}
