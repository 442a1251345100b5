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
    public class BioRescueString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public BioRescueString() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager, mise en cache, utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BioRescue.Environnement.BioRescueString", typeof(BioRescueString).Assembly);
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
        
        public static string MSG_Pen0 {
            get {
                return ResourceManager.GetString("MSG_Pen0", resourceCulture);
            }
        }
        
        public static string MSG_Pen1 {
            get {
                return ResourceManager.GetString("MSG_Pen1", resourceCulture);
            }
        }
        
        public static string MSG_Pen10 {
            get {
                return ResourceManager.GetString("MSG_Pen10", resourceCulture);
            }
        }
        
        public static string MSG_Pen2 {
            get {
                return ResourceManager.GetString("MSG_Pen2", resourceCulture);
            }
        }
        
        public static string MSG_Pen3 {
            get {
                return ResourceManager.GetString("MSG_Pen3", resourceCulture);
            }
        }
        
        public static string MSG_Pen4 {
            get {
                return ResourceManager.GetString("MSG_Pen4", resourceCulture);
            }
        }
        
        public static string MSG_Pen5 {
            get {
                return ResourceManager.GetString("MSG_Pen5", resourceCulture);
            }
        }
        
        public static string MSG_Pen6 {
            get {
                return ResourceManager.GetString("MSG_Pen6", resourceCulture);
            }
        }
        
        public static string MSG_Pen7 {
            get {
                return ResourceManager.GetString("MSG_Pen7", resourceCulture);
            }
        }
        
        public static string MSG_Pen8 {
            get {
                return ResourceManager.GetString("MSG_Pen8", resourceCulture);
            }
        }
        
        public static string MSG_Pen9 {
            get {
                return ResourceManager.GetString("MSG_Pen9", resourceCulture);
            }
        }
        
        public static string MSG_Score110 {
            get {
                return ResourceManager.GetString("MSG_Score110", resourceCulture);
            }
        }
        
        public static string MSG_Score140 {
            get {
                return ResourceManager.GetString("MSG_Score140", resourceCulture);
            }
        }
        
        public static string MSG_Score150 {
            get {
                return ResourceManager.GetString("MSG_Score150", resourceCulture);
            }
        }
        
        public static string MSG_Score20 {
            get {
                return ResourceManager.GetString("MSG_Score20", resourceCulture);
            }
        }
        
        public static string MSG_Score210 {
            get {
                return ResourceManager.GetString("MSG_Score210", resourceCulture);
            }
        }
        
        public static string MSG_Score300 {
            get {
                return ResourceManager.GetString("MSG_Score300", resourceCulture);
            }
        }
        
        public static string MSG_Score301 {
            get {
                return ResourceManager.GetString("MSG_Score301", resourceCulture);
            }
        }
        
        public static string MSG_Score302 {
            get {
                return ResourceManager.GetString("MSG_Score302", resourceCulture);
            }
        }
        
        public static string MSG_Score303 {
            get {
                return ResourceManager.GetString("MSG_Score303", resourceCulture);
            }
        }
        
        public static string MSG_Score304 {
            get {
                return ResourceManager.GetString("MSG_Score304", resourceCulture);
            }
        }
        
        public static string MSG_Score310 {
            get {
                return ResourceManager.GetString("MSG_Score310", resourceCulture);
            }
        }
        
        public static string MSG_Score311 {
            get {
                return ResourceManager.GetString("MSG_Score311", resourceCulture);
            }
        }
        
        public static string MSG_Score312 {
            get {
                return ResourceManager.GetString("MSG_Score312", resourceCulture);
            }
        }
        
        public static string MSG_Score314 {
            get {
                return ResourceManager.GetString("MSG_Score314", resourceCulture);
            }
        }
        
        public static string MSG_Score321 {
            get {
                return ResourceManager.GetString("MSG_Score321", resourceCulture);
            }
        }
        
        public static string MSG_Score322 {
            get {
                return ResourceManager.GetString("MSG_Score322", resourceCulture);
            }
        }
        
        public static string MSG_Score324 {
            get {
                return ResourceManager.GetString("MSG_Score324", resourceCulture);
            }
        }
        
        public static string MSG_Score325 {
            get {
                return ResourceManager.GetString("MSG_Score325", resourceCulture);
            }
        }
        
        public static string MSG_Score326 {
            get {
                return ResourceManager.GetString("MSG_Score326", resourceCulture);
            }
        }
        
        public static string MSG_Score327 {
            get {
                return ResourceManager.GetString("MSG_Score327", resourceCulture);
            }
        }
        
        public static string MSG_Score328 {
            get {
                return ResourceManager.GetString("MSG_Score328", resourceCulture);
            }
        }
        
        public static string MSG_Score330 {
            get {
                return ResourceManager.GetString("MSG_Score330", resourceCulture);
            }
        }
        
        public static string MSG_Score332 {
            get {
                return ResourceManager.GetString("MSG_Score332", resourceCulture);
            }
        }
        
        public static string MSG_Score333 {
            get {
                return ResourceManager.GetString("MSG_Score333", resourceCulture);
            }
        }
        
        public static string MSG_Score334 {
            get {
                return ResourceManager.GetString("MSG_Score334", resourceCulture);
            }
        }
        
        public static string MSG_Score335 {
            get {
                return ResourceManager.GetString("MSG_Score335", resourceCulture);
            }
        }
        
        public static string MSG_Score336 {
            get {
                return ResourceManager.GetString("MSG_Score336", resourceCulture);
            }
        }
        
        public static string MSG_Score338 {
            get {
                return ResourceManager.GetString("MSG_Score338", resourceCulture);
            }
        }
        
        public static string MSG_Score339 {
            get {
                return ResourceManager.GetString("MSG_Score339", resourceCulture);
            }
        }
        
        public static string MSG_Score340 {
            get {
                return ResourceManager.GetString("MSG_Score340", resourceCulture);
            }
        }
        
        public static string MSG_Score341 {
            get {
                return ResourceManager.GetString("MSG_Score341", resourceCulture);
            }
        }
        
        public static string MSG_Score342 {
            get {
                return ResourceManager.GetString("MSG_Score342", resourceCulture);
            }
        }
        
        public static string MSG_Score343 {
            get {
                return ResourceManager.GetString("MSG_Score343", resourceCulture);
            }
        }
        
        public static string MSG_Score344 {
            get {
                return ResourceManager.GetString("MSG_Score344", resourceCulture);
            }
        }
        
        public static string MSG_Score345 {
            get {
                return ResourceManager.GetString("MSG_Score345", resourceCulture);
            }
        }
        
        public static string MSG_Score346 {
            get {
                return ResourceManager.GetString("MSG_Score346", resourceCulture);
            }
        }
        
        public static string MSG_Score347 {
            get {
                return ResourceManager.GetString("MSG_Score347", resourceCulture);
            }
        }
        
        public static string MSG_Score348 {
            get {
                return ResourceManager.GetString("MSG_Score348", resourceCulture);
            }
        }
        
        public static string MSG_Score349 {
            get {
                return ResourceManager.GetString("MSG_Score349", resourceCulture);
            }
        }
        
        public static string MSG_Score350 {
            get {
                return ResourceManager.GetString("MSG_Score350", resourceCulture);
            }
        }
        
        public static string MSG_Score351 {
            get {
                return ResourceManager.GetString("MSG_Score351", resourceCulture);
            }
        }
        
        public static string MSG_Score352 {
            get {
                return ResourceManager.GetString("MSG_Score352", resourceCulture);
            }
        }
        
        public static string MSG_Score353 {
            get {
                return ResourceManager.GetString("MSG_Score353", resourceCulture);
            }
        }
        
        public static string MSG_Score354 {
            get {
                return ResourceManager.GetString("MSG_Score354", resourceCulture);
            }
        }
        
        public static string MSG_Score355 {
            get {
                return ResourceManager.GetString("MSG_Score355", resourceCulture);
            }
        }
        
        public static string MSG_Score356 {
            get {
                return ResourceManager.GetString("MSG_Score356", resourceCulture);
            }
        }
        
        public static string MSG_Score357 {
            get {
                return ResourceManager.GetString("MSG_Score357", resourceCulture);
            }
        }
        
        public static string MSG_Score358 {
            get {
                return ResourceManager.GetString("MSG_Score358", resourceCulture);
            }
        }
        
        public static string MSG_Score360 {
            get {
                return ResourceManager.GetString("MSG_Score360", resourceCulture);
            }
        }
        
        public static string MSG_Score361 {
            get {
                return ResourceManager.GetString("MSG_Score361", resourceCulture);
            }
        }
        
        public static string MSG_Score362 {
            get {
                return ResourceManager.GetString("MSG_Score362", resourceCulture);
            }
        }
        
        public static string MSG_Score363 {
            get {
                return ResourceManager.GetString("MSG_Score363", resourceCulture);
            }
        }
        
        public static string MSG_Score365 {
            get {
                return ResourceManager.GetString("MSG_Score365", resourceCulture);
            }
        }
        
        public static string MSG_Score366 {
            get {
                return ResourceManager.GetString("MSG_Score366", resourceCulture);
            }
        }
        
        public static string MSG_Score367 {
            get {
                return ResourceManager.GetString("MSG_Score367", resourceCulture);
            }
        }
        
        public static string MSG_Score368 {
            get {
                return ResourceManager.GetString("MSG_Score368", resourceCulture);
            }
        }
        
        public static string MSG_Score369 {
            get {
                return ResourceManager.GetString("MSG_Score369", resourceCulture);
            }
        }
        
        public static string MSG_Score40 {
            get {
                return ResourceManager.GetString("MSG_Score40", resourceCulture);
            }
        }
        
        public static string MSG_Score400 {
            get {
                return ResourceManager.GetString("MSG_Score400", resourceCulture);
            }
        }
        
        public static string MSG_Score402 {
            get {
                return ResourceManager.GetString("MSG_Score402", resourceCulture);
            }
        }
        
        public static string MSG_Score403 {
            get {
                return ResourceManager.GetString("MSG_Score403", resourceCulture);
            }
        }
        
        public static string MSG_Score404 {
            get {
                return ResourceManager.GetString("MSG_Score404", resourceCulture);
            }
        }
        
        public static string MSG_Score71 {
            get {
                return ResourceManager.GetString("MSG_Score71", resourceCulture);
            }
        }
        
        public static string MSG_Score90 {
            get {
                return ResourceManager.GetString("MSG_Score90", resourceCulture);
            }
        }
        
        public static string MSG_ScoreDefault {
            get {
                return ResourceManager.GetString("MSG_ScoreDefault", resourceCulture);
            }
        }
        
        public static string MSG_ScoreDefault_0 {
            get {
                return ResourceManager.GetString("MSG_ScoreDefault_0", resourceCulture);
            }
        }
        
        public static string MSG_ScoreDefault_5 {
            get {
                return ResourceManager.GetString("MSG_ScoreDefault_5", resourceCulture);
            }
        }
        
        public static string MSG_ScoreNone {
            get {
                return ResourceManager.GetString("MSG_ScoreNone", resourceCulture);
            }
        }
    }
}
