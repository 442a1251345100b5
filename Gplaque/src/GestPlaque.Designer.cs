namespace Gplaque {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis relancez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class GestPlaque {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal GestPlaque() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Gplaque.GestPlaque", typeof(GestPlaque).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pour une analyse statique, veuillez enlever tout ce qui est en contact avec la surface :.
        /// </summary>
        internal static string MSG_Acquire {
            get {
                return ResourceManager.GetString("MSG_Acquire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Centre de gravité .
        /// </summary>
        internal static string MSG_Decal {
            get {
                return ResourceManager.GetString("MSG_Decal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de se connecter à la plaque!.
        /// </summary>
        internal static string MSG_ErrorConnect {
            get {
                return ResourceManager.GetString("MSG_ErrorConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pression .
        /// </summary>
        internal static string MSG_Pressure {
            get {
                return ResourceManager.GetString("MSG_Pressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Surface .
        /// </summary>
        internal static string MSG_Surface {
            get {
                return ResourceManager.GetString("MSG_Surface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Temps  : .
        /// </summary>
        internal static string MSG_Time {
            get {
                return ResourceManager.GetString("MSG_Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur de connection.
        /// </summary>
        internal static string MSG_TitleErrorConnect {
            get {
                return ResourceManager.GetString("MSG_TitleErrorConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Attendez avant le début d&apos;une séquence à la fin de cette exécution la mention suivante doit apparaître. Max Pression en PDU  .
        /// </summary>
        internal static string MSG_WaitPressure {
            get {
                return ResourceManager.GetString("MSG_WaitPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Zoom 1:.
        /// </summary>
        internal static string MSG_Zoom {
            get {
                return ResourceManager.GetString("MSG_Zoom", resourceCulture);
            }
        }
    }
}
