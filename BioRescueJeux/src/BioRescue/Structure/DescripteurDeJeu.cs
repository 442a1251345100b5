using Gplaque;
using Bio.Enumeration;

namespace BioRescue.Structure
{
    /// <summary>
    /// structure regroupant tous les renseignements nécessaires au lancement d'un exercice
    /// </summary>
    public struct DescripteurDeJeu
    {
        #region Donnees gestionPlateforme

        /// <summary>
        /// passerelle vers la plaque de projection
        /// </summary>
        public Plaque plaque;
        /// <summary>
        /// le fichier de paramètres associé à la plaque
        /// </summary>
        public string sPlaqueParam;

        #endregion

        /// <summary>
        /// le niveau de difficulté choisi
        /// </summary>
        public GameLevel gameLevel;
        /// <summary>
        /// le temps alloué pour l'exercice
        /// </summary>
        public int iDuree;
        
        #region Donnees d'environnement

        /// <summary>
        /// Stability limits in each direction, in platform units, measured from the calibrated
        /// centre; CityWalk uses north and south for forward speed and east and west for sideways
        /// speed.
        /// </summary>
        public float fEnvNord;
        public float fEnvSud;
        public float fEnvEst;
        public float fEnvOuest;
        /// <summary>
        /// The diagonal limits are set here but not read by CityWalk.
        /// </summary>
        public float fEnvNordEst;	//!< pour l'utilisation future d'environnement
        public float fEnvSudOuest;	//!< pour l'utilisation future d'environnement
        public float fEnvSudEst;	//!< pour l'utilisation future d'environnement
        public float fEnvNordOuest;//!< pour l'utilisation future d'environnement

        #endregion

        /// <summary>
        /// l'objet traitant des information liées au mouvement de rotation
        /// </summary>
        public Turn turn;

    }
}
