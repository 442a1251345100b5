/*
 * Holds the fixed layout values of the game screen: an 800 by 600 form, then font name, size,
 * weight, colour and position for the info panel, help, rules and calibration texts, and the
 * bubble info font. All are compile-time constants except the three message strings, read once
 * from the localized resources.
 */
using System;
using System.Text;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using BioRescue.Jeux;


namespace BioRescue.Jeux
{
    public class Constantes
    {

        #region Declaration des constantes
        public const int FORM_WITH = 800;
        public const int FORM_HEIGHT = 600;
        /// <summary>
        /// Screen size is tied to the form size, so changing FORM_WITH or FORM_HEIGHT changes both.
        /// </summary>
        public const int SCREEN_WIDTH = FORM_WITH;
        public const int SCREEN_HEIGHT = FORM_HEIGHT;
        public const int TIME_DISPLAY_REGLE = 5000; // permet de lire les regles durant X ms (en fin d'animation)

        // panel d'informations
        public const int PANEL_FONT_HEIGHT = 12;
        public const string PANEL_FONT_NAME = "Verdana";
        public const FontWeight PANEL_FONT_WEIGHT = FontWeight.Bold;
        /// <summary>
        /// Colours are kept as colour names in strings, not as colour values.
        /// </summary>
        public const String PANEL_FONT_COLOR = "DimGray";
        public const int PANEL_FONT_X = 27; // deplacée de 17 à 27 pour masquer le 0 des centaines
        /// <summary>
        /// Panel rows from the top are time at 13, score at 45 and frame rate at 81, all at
        /// PANEL_FONT_X.
        /// </summary>
        public const int PANEL_FPS_Y = 81;
        public const String PANEL_FPS_COLOR = "DimGray";
        public const int PANEL_SCORE_Y = 45;
        public const String PANEL_SCORE_COLOR = "DimGray";
        public const int PANEL_TEMPS_Y = 13;
        public const String PANEL_TEMPS_COLOR = "DimGray";

        // aide
        public const int AIDE_FONT_HEIGHT = 25;
        public const string AIDE_FONT_NAME = "Verdana";
        public const FontWeight AIDE_FONT_WEIGHT = FontWeight.Normal;
        public const String AIDE_FONT_COLOR = "White";
        public const int AIDE_FONT_X = 100;
        public const int AIDE_FONT_Y = 113;
        
        // regles
        public const int REGLES_FONT_HEIGHT = 28;
        public const string REGLES_FONT_NAME = "Verdana";
        public const FontWeight REGLES_FONT_WEIGHT = FontWeight.Heavy;
        public const String REGLES_FONT_COLOR = "DimGray";
        public const int REGLES_FONT_X = 100;
        public const int REGLE1_FONT_Y = 165;
        /// <summary>
        /// The second rule line sits 35 pixels under the first, 7 more than the 28-pixel font
        /// height.
        /// </summary>
        public const int REGLE2_FONT_Y = 200;


        // calibration
        public const int CALIBRATION_FONT_HEIGHT = 25;
        public const string CALIBRATION_FONT_NAME = "Verdana";
        public const FontWeight CALIBRATION1_FONT_WEIGHT = FontWeight.Heavy;
        public const FontWeight CALIBRATION2_FONT_WEIGHT = FontWeight.Medium;
        public const String CALIBRATION1_FONT_COLOR = "SteelBlue";
        public const String CALIBRATION2_FONT_COLOR = "SteelBlue";
        public const int CALIBRATION1_FONT_X = 110;
        public const int CALIBRATION2_FONT_X = 110;
        /// <summary>
        /// 260+1 gives 261, so the second line at 286 is 25 below, exactly one
        /// CALIBRATION_FONT_HEIGHT.
        /// </summary>
        public const int CALIBRATION1_FONT_Y = 260+1;
        public const int CALIBRATION2_FONT_Y = 286;

        // informations bulles
        public const int INFO_FONT_HEIGHT = 32;
        public const string INFO_FONT_NAME = "Verdana";
        public const FontWeight INFO_FONT_WEIGHT = FontWeight.Normal;


        /// <summary>
        /// These are static readonly rather than const because the text comes from the resource
        /// manager at run time, read once with the culture in force when this class is first
        /// initialized; a later culture change does not update them.
        /// </summary>
        public static readonly string STRING_ACQUISITION_1 =
            BioRescueUtilsJeux.Textes_Constantes.ResourceManager.GetString("MSG_CdP", BioRescueUtilsJeux.Textes_Constantes.Culture);
        public static readonly string STRING_ACQUISITION_2 =
            BioRescueUtilsJeux.Textes_Constantes.ResourceManager.GetString("MSG_Evaluation", BioRescueUtilsJeux.Textes_Constantes.Culture);
        public static readonly string STRING_AIDE =
            BioRescueUtilsJeux.Textes_Constantes.ResourceManager.GetString("MSG_Aide", BioRescueUtilsJeux.Textes_Constantes.Culture);


        #endregion


    }
}
