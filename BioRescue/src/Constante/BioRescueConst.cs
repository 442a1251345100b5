/*
 * Holds the application's integer constants, chiefly the ANAL_ identifiers that number each
 * analysis type. Because they are const, each value is copied into the calling code at compile
 * time, so changing one means rebuilding every assembly that uses it. Every MSG_ANAL resource name
 * in AnalLibelle ends with the value of one of these constants. For example, ANAL_DEMI_TOUR = 100
 * pairs with MSG_ANAL100 and ANAL_CHEVALIER_SERVANT_PREF = 181 pairs with MSG_ANAL181.
 */
using Microsoft.Win32.SafeHandles;
using System.Drawing;
namespace BioRescue.Constante
{
	/// <summary>
	/// Constantes de l'application.
	/// </summary>
	public sealed class BioRescueConst
	{
		#region Constantes
		#region Ident
		/// <summary>
		/// Identifiant
		/// </summary>
		public const int	ID_BIORESCUE =							0;
		/// <summary>
		/// Centrage du pied
		/// </summary>
		public const int	DEPART_CALCUL_CENTRE =					2000;

		#region Analyses&A
		#region Point de lecture
		///<sumary>
		/// Emrpeinte
		///</sumary>
		public const int	POIGNET_WITH =							3;
		#endregion		
		#region Analyse
		/// <summary>
		/// The values in the ANAL_ group are unique, but they are neither contiguous nor declared
		/// in numeric order. The compiler does not reject two consts with the same value, so a new
		/// id must be checked by hand against the whole list. Many ids come in families that share
		/// a base ending in 0 plus one or two variants, such as 20, 21 and 22, 40 and 41, 90, 91
		/// and 92, or 180 and 181.
		/// </summary>
		public const int	ANAL_EMPREINTE =						0;
		public const int	ANAL_LIBRE =							10;
		public const int	ANAL_PELOTE =							20;
		public const int	ANAL_PELOTE_LIBRE =						21;
		public const int	ANAL_LIMSTAB =							40;
		public const int	ANAL_LIMSTAB_LIBRE =					41;
		public const int	ANAL_MAINTIEN_POIDS_ACC =				60;
		public const int	ANAL_MAINTIEN_POIDS_ACC_LIBRE =			61;
		public const int	ANAL_DEBOUT_ACCROUPI_DEBOUT =			70;
		public const int	ANAL_DEBOUT_ASSIS_DEBOUT =				80;
		public const int	ANAL_UNILATERAL =						90;
		public const int	ANAL_UNILATERAL_YOYF =					91;
		public const int	ANAL_UNILATERAL_GENOU =					92;
		public const int	ANAL_DEMI_TOUR =						100;
		public const int	ANAL_QUART_TOUR_ACTE =					111;
		public const int	ANAL_PELOTE_MOUSSE =					130;
        public const int    ANAL_ENJAMBEMENT =                      140;
		public const int	ANAL_AVANT_ARRIERE =					150;
		public const int	ANAL_AVANT_ARRIERE_YOYF =				151;
		public const int	ANAL_PELOTE_GENOU =						170;
		public const int	ANAL_PELOTE_GENOU_30 =					171;
		public const int	ANAL_CHEVALIER_SERVANT =				180;
		public const int	ANAL_TRANSFERT_POIDS =					190;
		public const int	ANAL_POINTE_TALON =						200;
		public const int	ANAL_ASSIS_DEBOUT_ASSIS_YOYF =			211;
		/// <summary>
		/// Value 22 belongs numerically with 20 and 21 above, although it is declared here. In the
		/// same way 71 goes with 70, 110 with 111, and 181 with 180.
		/// </summary>
		public const int	ANAL_PELOTE_20 =						22;
		public const int	ANAL_DEBOUT_ACCROUPI_DEBOUT_YO =		71;
		public const int	ANAL_QUART_TOUR =						110;
		public const int	ANAL_CHEVALIER_SERVANT_PREF=			181;
        /// <summary>
        /// From here the 3xx ids are declared out of order, running down from 333 and back up
        /// again. Taken together, every value from 320 to 369 is used, as are 300 to 304 and 310 to
        /// 314. Only 305 to 309 and 315 to 319 stay free below 370.
        /// </summary>
        public const int    ANAL_PAS_CHASSE =                       333;
        public const int    ANAL_DEMI_TOUR_ENCHAINE_T3 =            332;
        public const int    ANAL_ASSIS_DEBOUT_ASSISYO =             330;
        public const int    ANAL_LIMSTAB_MONOPODAL_TENDU =          324;
        public const int    ANAL_3_FLEXION_MONO =		            323;
        public const int    ANAL_FLEXION_MONO_TWIST =               322;
        public const int    ANAL_TENU_FLEXION =                     321;
        public const int    ANAL_TWIST_DIGITIGRADE =                314;
        public const int    ANAL_EQUIN_TALUS_MONO =                 313;
        public const int    ANAL_EQUIN_TALUS_BI =                   311;
        public const int    ANAL_DEBOUT_30_60_90 =                  304;
        public const int    ANAL_AVANT_ARRIERE_APPUI =              303;
        public const int    ANAL_QUART_DE_TOUR_APPUI =              302;
        public const int    ANAL_MONOPODAL_AVEC_MAIN =              301;
        public const int    ANAL_ASSIS_DEBOUT_AIDE =                300;
        public const int    ANAL_DEBOUT_ACCROUPI_DEBOUT_2YO =       320;
        /// <summary>
        /// Values 400 and 402 to 404 form a separate range; 401 is not assigned to any constant.
        /// </summary>
        public const int    ANAL_PELOTE_LIBRE_30 =                  400;
        /// <summary>
        /// Value 210 sits numerically next to 211 (ANAL_ASSIS_DEBOUT_ASSIS_YOYF), even though it is
        /// declared among the 3xx and 4xx ids.
        /// </summary>
        public const int    ANAL_ASSIS_DEBOUT_AIDE_X2 =             210;
        public const int    ANAL_DESCENT_RELEVE_CHEV_SERVANT =      402;
        public const int    ANAL_DEMI_TOUR_ENCHAINE =               403;
        public const int    ANAL_PIED_CHAISE_DESCENT =              404;
        public const int    ANAL_BIPODAL_FLEXION_TWIST =            325;
        public const int    ANAL_PRONO_SUPIN =                      312;
        public const int    ANAL_MONTE_MONO_DEMI_POINTE =           310;
        public const int    ANAL_DEBOUT_ACCROUPI_DEBOUT_ENCHAINE =  326;
        public const int    ANAL_DEBOUT_ACCROUPI_DEBOUT_CHARGE_ENCHAINE = 327;
        public const int    ANAL_DEBOUT_PIVOT_DEP_CHARGE =          328;
        public const int    ANAL_TRANSFERT_LATERAL_CHARGE =         329;
        public const int    ANAL_ENJAMBEMENT_CRABE_CHARGE =         331;
        public const int    ANAL_PELOTE_30 =                        337;
        public const int    ANAL_ASSIS_DEBOUT_YO_YF =               338;
        public const int    ANAL_DEMI_TOUR_PLACE_YF =               334;
        public const int    ANAL_DEB_ACC_DEB_AIDE_Y0YF =            335;
        public const int    ANAL_CHAUSSETTE =                       336;
        public const int    ANAL_ACCROUPI_RELEVE_VITE =             344;
        public const int    ANAL_PAS_RYTHME_BAL_BRAS =              345;
        public const int    ANAL_RELEVE_VITE_SORTIR =               346;
        public const int    ANAL_EPAULE_JETE =                      347;
        public const int    ANAL_ROTATION_RYTHME_CHARGE_HAUTE =     348;
        public const int    ANAL_LDMS =                             349;
        public const int    ANAL_PAS_RYTHME_BRAS_PARALLELE =        350;
        public const int    ANAL_SEMEUR =                           351;
        public const int    ANAL_SOULEVE =                          352;
        public const int    ANAL_ROTATION_RYTHME_CHARGE =           353;
        public const int    ANAL_DEBOUT_INFLEXION_BRAS_TENDU =      354;
        public const int    ANAL_DEBOUT_ANTEFLEXION =               355;
        public const int    ANAL_DEBOUT_ENFILER_VETEMENT =          356;
        public const int    ANAL_RELEVE_SIEGE_BAS =                 357;
        public const int    ANAL_DEMI_TOUR_CHARGE =                 358;
        public const int    ANAL_GENOUX_DRESSE_MAIN =               339;
        public const int    ANAL_CHEVALIER_SERVANT_MAIN =           340;
        public const int    ANAL_DEBOUT_PRONOSUPINATION_MAIN =      341;
        public const int    ANAL_DEBOUT_EPAULETTE =                 342;
        public const int    ANAL_DEBOUT_MOULINETTE =                343;
        public const int    ANAL_LDS_MONO_PENDULAIRE =              359;
        public const int    ANAL_PELOTE_LIBRE_AIDE =                360;
        public const int    ANAL_DEBOUT_ASSIS_DEBOUT_AIDE =         361;
        public const int    ANAL_DEMI_TOUR_YO_RETOUR_YF =           362;
        public const int    ANAL_CHEV_SERVANT_AIDE =                363;
        public const int    ANAL_DEB_ACC_DEB_AIDE =                 364;
        public const int    ANAL_DEBOUT_ASSIS_DEBOUT_LONG =         365;
        public const int    ANAL_DEMI_TOUR_HORS_PF_AIDE =           366;
        public const int    ANAL_ARRIVE_PF_QUART_TOUR =             367;
        public const int    ANAL_CHEV_SERVANT_TENIR_AIDE =          368;
        /// <summary>
        /// This is the highest value assigned in the 3xx block.
        /// </summary>
        public const int    ANAL_BAISSER_CHARGE_RELEVER =           369;
		#endregion
		#endregion
		#endregion
		#endregion

		/// <summary>
		/// The private constructor, together with the sealed modifier, leaves the class with no
		/// usable instance. Members are reached through the class name, for example
		/// BioRescueConst.ANAL_LIBRE.
		/// </summary>
		private BioRescueConst()
		{
		}
	}
}
