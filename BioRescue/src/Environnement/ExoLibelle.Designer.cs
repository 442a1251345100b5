namespace BioRescue.Environnement {
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ExoLibelle {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public ExoLibelle() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager, mise en cache, utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BioRescue.Environnement.ExoLibelle", typeof(ExoLibelle).Assembly);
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
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string MSG_EXO1 {
            get {
                return ResourceManager.GetString("MSG_EXO1", resourceCulture);
            }
        }
        
        public static string MSG_EXO10 {
            get {
                return ResourceManager.GetString("MSG_EXO10", resourceCulture);
            }
        }
        
        public static string MSG_EXO11 {
            get {
                return ResourceManager.GetString("MSG_EXO11", resourceCulture);
            }
        }
        
        public static string MSG_EXO12 {
            get {
                return ResourceManager.GetString("MSG_EXO12", resourceCulture);
            }
        }
        
        public static string MSG_EXO13 {
            get {
                return ResourceManager.GetString("MSG_EXO13", resourceCulture);
            }
        }
        
        public static string MSG_EXO14 {
            get {
                return ResourceManager.GetString("MSG_EXO14", resourceCulture);
            }
        }
        
        public static string MSG_EXO15 {
            get {
                return ResourceManager.GetString("MSG_EXO15", resourceCulture);
            }
        }
        
        public static string MSG_EXO16 {
            get {
                return ResourceManager.GetString("MSG_EXO16", resourceCulture);
            }
        }
        
        public static string MSG_EXO17 {
            get {
                return ResourceManager.GetString("MSG_EXO17", resourceCulture);
            }
        }
        
        public static string MSG_EXO18 {
            get {
                return ResourceManager.GetString("MSG_EXO18", resourceCulture);
            }
        }
        
        public static string MSG_EXO19 {
            get {
                return ResourceManager.GetString("MSG_EXO19", resourceCulture);
            }
        }
        
        public static string MSG_EXO2 {
            get {
                return ResourceManager.GetString("MSG_EXO2", resourceCulture);
            }
        }
        
        public static string MSG_EXO20 {
            get {
                return ResourceManager.GetString("MSG_EXO20", resourceCulture);
            }
        }
        
        public static string MSG_EXO21 {
            get {
                return ResourceManager.GetString("MSG_EXO21", resourceCulture);
            }
        }
        
        public static string MSG_EXO22 {
            get {
                return ResourceManager.GetString("MSG_EXO22", resourceCulture);
            }
        }
        
        public static string MSG_EXO25 {
            get {
                return ResourceManager.GetString("MSG_EXO25", resourceCulture);
            }
        }
        
        public static string MSG_EXO3 {
            get {
                return ResourceManager.GetString("MSG_EXO3", resourceCulture);
            }
        }
        
        public static string MSG_EXO4 {
            get {
                return ResourceManager.GetString("MSG_EXO4", resourceCulture);
            }
        }
        
        public static string MSG_EXO5 {
            get {
                return ResourceManager.GetString("MSG_EXO5", resourceCulture);
            }
        }
        
        public static string MSG_EXO6 {
            get {
                return ResourceManager.GetString("MSG_EXO6", resourceCulture);
            }
        }
        
        public static string MSG_EXO7 {
            get {
                return ResourceManager.GetString("MSG_EXO7", resourceCulture);
            }
        }
        
        public static string MSG_EXO8 {
            get {
                return ResourceManager.GetString("MSG_EXO8", resourceCulture);
            }
        }
        
        public static string MSG_EXO9 {
            get {
                return ResourceManager.GetString("MSG_EXO9", resourceCulture);
            }
        }
        
        public static string MSG_EXOCLASS10 {
            get {
                return ResourceManager.GetString("MSG_EXOCLASS10", resourceCulture);
            }
        }
        
        public static string MSG_EXOCLASS20 {
            get {
                return ResourceManager.GetString("MSG_EXOCLASS20", resourceCulture);
            }
        }
        
        public static string MSG_EXOCLASS3 {
            get {
                return ResourceManager.GetString("MSG_EXOCLASS3", resourceCulture);
            }
        }
        
        public static string MSG_EXOCLASS30 {
            get {
                return ResourceManager.GetString("MSG_EXOCLASS30", resourceCulture);
            }
        }
        
        public static string MSG_EXOCLASS5 {
            get {
                return ResourceManager.GetString("MSG_EXOCLASS5", resourceCulture);
            }
        }
        
        public static string MSG_EXOCLASS50 {
            get {
                return ResourceManager.GetString("MSG_EXOCLASS50", resourceCulture);
            }
        }
        
        public static string MSG_EXOCLASS60 {
            get {
                return ResourceManager.GetString("MSG_EXOCLASS60", resourceCulture);
            }
        }
        
        public static string MSG_EXOCLASS8 {
            get {
                return ResourceManager.GetString("MSG_EXOCLASS8", resourceCulture);
            }
        }
        
        public static string MSG_Pause {
            get {
                return ResourceManager.GetString("MSG_Pause", resourceCulture);
            }
        }
    }
}
