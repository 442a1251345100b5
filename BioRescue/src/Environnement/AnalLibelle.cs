/*
 * Exposes the strings of the embedded AnalLibelle resource as static read-only properties, one per
 * resource name. All of them read through a single, lazily created ResourceManager. Each getter
 * passes the shared Culture value to GetString. Setting Culture once therefore switches every
 * property for every caller, while leaving it null makes each lookup use the current thread's UI
 * culture. A getter returns null when the name exists neither in the requested culture nor in its
 * fallback chain. Every MSG_ANAL suffix equals the value of an ANAL_ constant in BioRescueConst,
 * whereas the MSG_CLASSANAL suffixes follow a separate numbering.
 */
#pragma warning disable 1591

namespace BioRescue.Environnement {
    
    /// <summary>
    /// The attribute names the StronglyTypedResourceBuilder tool, which rewrites this whole file
    /// from the matching .resx whenever it is regenerated. New strings therefore belong in the
    /// .resx, and hand edits here are lost. DebuggerNonUserCode makes the debugger step over these
    /// members.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class AnalLibelle {
        
        /// <summary>
        /// Stays null until the ResourceManager getter runs for the first time, and is reused by
        /// every property from then on.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default. This value is passed unchanged to every GetString call, so one
        /// assignment affects all properties at once.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The constructor is public, but every member is static, so an instance carries no state
        /// and is never needed to read a string.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public AnalLibelle() {
        }

        /// <summary>
        /// EditorBrowsable Advanced hides the member from IntelliSense when advanced members are
        /// filtered; it stays callable.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The null test takes no lock. Two threads that arrive first at the same time may
                // each build a ResourceManager, and the last assignment is kept. Both read the
                // same base name, so the strings they return are the same.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the manifest resource name, which is the namespace
                    // plus the class name. If the class or the .resx is renamed or moved without
                    // keeping the two aligned, the first GetString call throws
                    // MissingManifestResourceException, not the constructor here.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BioRescue.Environnement.AnalLibelle", typeof(AnalLibelle).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Static and shared by the whole process; it is not tied to one thread or one form.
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

        /// <summary>
        /// The key for ANAL_EMPREINTE = 0.
        /// </summary>
        public static string MSG_ANAL0 {
            get {
                return ResourceManager.GetString("MSG_ANAL0", resourceCulture);
            }
        }
        
        /// <summary>
        /// Properties are listed in the ordinal order of their names, not in numeric order. So
        /// MSG_ANAL10 is followed by MSG_ANAL100 and MSG_ANAL110, and MSG_ANAL40 appears only after
        /// MSG_ANAL369. Search by string order when checking whether a key already exists.
        /// </summary>
        public static string MSG_ANAL10 {
            get {
                return ResourceManager.GetString("MSG_ANAL10", resourceCulture);
            }
        }
        
        public static string MSG_ANAL100 {
            get {
                return ResourceManager.GetString("MSG_ANAL100", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key for ANAL_QUART_TOUR = 110. ANAL_QUART_TOUR_ACTE = 111 has no property here. A
        /// label for 111 must be fetched with ResourceManager.GetString("MSG_ANAL111", Culture),
        /// which returns null if the .resx does not contain that name.
        /// </summary>
        public static string MSG_ANAL110 {
            get {
                return ResourceManager.GetString("MSG_ANAL110", resourceCulture);
            }
        }
        
        public static string MSG_ANAL130 {
            get {
                return ResourceManager.GetString("MSG_ANAL130", resourceCulture);
            }
        }
        
        public static string MSG_ANAL140 {
            get {
                return ResourceManager.GetString("MSG_ANAL140", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key for ANAL_AVANT_ARRIERE = 150. The variant ANAL_AVANT_ARRIERE_YOYF = 151 has no
        /// property here, so any text for it has to come through ResourceManager directly.
        /// </summary>
        public static string MSG_ANAL150 {
            get {
                return ResourceManager.GetString("MSG_ANAL150", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key for ANAL_PELOTE_GENOU = 170. There is no property for ANAL_PELOTE_GENOU_30 =
        /// 171.
        /// </summary>
        public static string MSG_ANAL170 {
            get {
                return ResourceManager.GetString("MSG_ANAL170", resourceCulture);
            }
        }
        
        public static string MSG_ANAL180 {
            get {
                return ResourceManager.GetString("MSG_ANAL180", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key for ANAL_CHEVALIER_SERVANT_PREF = 181, the variant of 180 that sits just above.
        /// </summary>
        public static string MSG_ANAL181 {
            get {
                return ResourceManager.GetString("MSG_ANAL181", resourceCulture);
            }
        }
        
        public static string MSG_ANAL190 {
            get {
                return ResourceManager.GetString("MSG_ANAL190", resourceCulture);
            }
        }
        
        public static string MSG_ANAL20 {
            get {
                return ResourceManager.GetString("MSG_ANAL20", resourceCulture);
            }
        }
        
        public static string MSG_ANAL200 {
            get {
                return ResourceManager.GetString("MSG_ANAL200", resourceCulture);
            }
        }
        
        public static string MSG_ANAL21 {
            get {
                return ResourceManager.GetString("MSG_ANAL21", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key for ANAL_ASSIS_DEBOUT_AIDE_X2 = 210. The neighbouring value 211
        /// (ANAL_ASSIS_DEBOUT_ASSIS_YOYF) has no property here.
        /// </summary>
        public static string MSG_ANAL210 {
            get {
                return ResourceManager.GetString("MSG_ANAL210", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key for ANAL_PELOTE_20 = 22. It sorts after MSG_ANAL210 because names are compared
        /// character by character, and "22" is greater than "210".
        /// </summary>
        public static string MSG_ANAL22 {
            get {
                return ResourceManager.GetString("MSG_ANAL22", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the 3xx keys, which run through 300–304 and 310–314 and then, with this file's
        /// one gap at 320, from 321 to 369. Unlike the constant declarations, they appear here in
        /// ascending order.
        /// </summary>
        public static string MSG_ANAL300 {
            get {
                return ResourceManager.GetString("MSG_ANAL300", resourceCulture);
            }
        }
        
        public static string MSG_ANAL301 {
            get {
                return ResourceManager.GetString("MSG_ANAL301", resourceCulture);
            }
        }
        
        public static string MSG_ANAL302 {
            get {
                return ResourceManager.GetString("MSG_ANAL302", resourceCulture);
            }
        }
        
        public static string MSG_ANAL303 {
            get {
                return ResourceManager.GetString("MSG_ANAL303", resourceCulture);
            }
        }
        
        public static string MSG_ANAL304 {
            get {
                return ResourceManager.GetString("MSG_ANAL304", resourceCulture);
            }
        }
        
        public static string MSG_ANAL310 {
            get {
                return ResourceManager.GetString("MSG_ANAL310", resourceCulture);
            }
        }
        
        public static string MSG_ANAL311 {
            get {
                return ResourceManager.GetString("MSG_ANAL311", resourceCulture);
            }
        }
        
        public static string MSG_ANAL312 {
            get {
                return ResourceManager.GetString("MSG_ANAL312", resourceCulture);
            }
        }
        
        public static string MSG_ANAL313 {
            get {
                return ResourceManager.GetString("MSG_ANAL313", resourceCulture);
            }
        }
        
        public static string MSG_ANAL314 {
            get {
                return ResourceManager.GetString("MSG_ANAL314", resourceCulture);
            }
        }
        
        /// <summary>
        /// MSG_ANAL321 directly follows MSG_ANAL314 because no property exists for
        /// ANAL_DEBOUT_ACCROUPI_DEBOUT_2YO = 320.
        /// </summary>
        public static string MSG_ANAL321 {
            get {
                return ResourceManager.GetString("MSG_ANAL321", resourceCulture);
            }
        }
        
        public static string MSG_ANAL322 {
            get {
                return ResourceManager.GetString("MSG_ANAL322", resourceCulture);
            }
        }
        
        public static string MSG_ANAL323 {
            get {
                return ResourceManager.GetString("MSG_ANAL323", resourceCulture);
            }
        }
        
        public static string MSG_ANAL324 {
            get {
                return ResourceManager.GetString("MSG_ANAL324", resourceCulture);
            }
        }
        
        public static string MSG_ANAL325 {
            get {
                return ResourceManager.GetString("MSG_ANAL325", resourceCulture);
            }
        }
        
        public static string MSG_ANAL326 {
            get {
                return ResourceManager.GetString("MSG_ANAL326", resourceCulture);
            }
        }
        
        public static string MSG_ANAL327 {
            get {
                return ResourceManager.GetString("MSG_ANAL327", resourceCulture);
            }
        }
        
        public static string MSG_ANAL328 {
            get {
                return ResourceManager.GetString("MSG_ANAL328", resourceCulture);
            }
        }
        
        public static string MSG_ANAL329 {
            get {
                return ResourceManager.GetString("MSG_ANAL329", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key for ANAL_ASSIS_DEBOUT_ASSISYO = 330.
        /// </summary>
        public static string MSG_ANAL330 {
            get {
                return ResourceManager.GetString("MSG_ANAL330", resourceCulture);
            }
        }
        
        public static string MSG_ANAL331 {
            get {
                return ResourceManager.GetString("MSG_ANAL331", resourceCulture);
            }
        }
        
        public static string MSG_ANAL332 {
            get {
                return ResourceManager.GetString("MSG_ANAL332", resourceCulture);
            }
        }
        
        public static string MSG_ANAL333 {
            get {
                return ResourceManager.GetString("MSG_ANAL333", resourceCulture);
            }
        }
        
        public static string MSG_ANAL334 {
            get {
                return ResourceManager.GetString("MSG_ANAL334", resourceCulture);
            }
        }
        
        public static string MSG_ANAL335 {
            get {
                return ResourceManager.GetString("MSG_ANAL335", resourceCulture);
            }
        }
        
        public static string MSG_ANAL336 {
            get {
                return ResourceManager.GetString("MSG_ANAL336", resourceCulture);
            }
        }
        
        public static string MSG_ANAL337 {
            get {
                return ResourceManager.GetString("MSG_ANAL337", resourceCulture);
            }
        }
        
        public static string MSG_ANAL338 {
            get {
                return ResourceManager.GetString("MSG_ANAL338", resourceCulture);
            }
        }
        
        /// <summary>
        /// Values 339 to 343 are declared after 358 in BioRescueConst. They still appear here in
        /// numeric order, because names of equal length sort the same way by character as by
        /// number.
        /// </summary>
        public static string MSG_ANAL339 {
            get {
                return ResourceManager.GetString("MSG_ANAL339", resourceCulture);
            }
        }
        
        public static string MSG_ANAL340 {
            get {
                return ResourceManager.GetString("MSG_ANAL340", resourceCulture);
            }
        }
        
        public static string MSG_ANAL341 {
            get {
                return ResourceManager.GetString("MSG_ANAL341", resourceCulture);
            }
        }
        
        public static string MSG_ANAL342 {
            get {
                return ResourceManager.GetString("MSG_ANAL342", resourceCulture);
            }
        }
        
        public static string MSG_ANAL343 {
            get {
                return ResourceManager.GetString("MSG_ANAL343", resourceCulture);
            }
        }
        
        public static string MSG_ANAL344 {
            get {
                return ResourceManager.GetString("MSG_ANAL344", resourceCulture);
            }
        }
        
        public static string MSG_ANAL345 {
            get {
                return ResourceManager.GetString("MSG_ANAL345", resourceCulture);
            }
        }
        
        public static string MSG_ANAL346 {
            get {
                return ResourceManager.GetString("MSG_ANAL346", resourceCulture);
            }
        }
        
        public static string MSG_ANAL347 {
            get {
                return ResourceManager.GetString("MSG_ANAL347", resourceCulture);
            }
        }
        
        public static string MSG_ANAL348 {
            get {
                return ResourceManager.GetString("MSG_ANAL348", resourceCulture);
            }
        }
        
        public static string MSG_ANAL349 {
            get {
                return ResourceManager.GetString("MSG_ANAL349", resourceCulture);
            }
        }
        
        public static string MSG_ANAL350 {
            get {
                return ResourceManager.GetString("MSG_ANAL350", resourceCulture);
            }
        }
        
        public static string MSG_ANAL351 {
            get {
                return ResourceManager.GetString("MSG_ANAL351", resourceCulture);
            }
        }
        
        public static string MSG_ANAL352 {
            get {
                return ResourceManager.GetString("MSG_ANAL352", resourceCulture);
            }
        }
        
        public static string MSG_ANAL353 {
            get {
                return ResourceManager.GetString("MSG_ANAL353", resourceCulture);
            }
        }
        
        public static string MSG_ANAL354 {
            get {
                return ResourceManager.GetString("MSG_ANAL354", resourceCulture);
            }
        }
        
        public static string MSG_ANAL355 {
            get {
                return ResourceManager.GetString("MSG_ANAL355", resourceCulture);
            }
        }
        
        public static string MSG_ANAL356 {
            get {
                return ResourceManager.GetString("MSG_ANAL356", resourceCulture);
            }
        }
        
        public static string MSG_ANAL357 {
            get {
                return ResourceManager.GetString("MSG_ANAL357", resourceCulture);
            }
        }
        
        public static string MSG_ANAL358 {
            get {
                return ResourceManager.GetString("MSG_ANAL358", resourceCulture);
            }
        }
        
        public static string MSG_ANAL359 {
            get {
                return ResourceManager.GetString("MSG_ANAL359", resourceCulture);
            }
        }
        
        public static string MSG_ANAL360 {
            get {
                return ResourceManager.GetString("MSG_ANAL360", resourceCulture);
            }
        }
        
        public static string MSG_ANAL361 {
            get {
                return ResourceManager.GetString("MSG_ANAL361", resourceCulture);
            }
        }
        
        public static string MSG_ANAL362 {
            get {
                return ResourceManager.GetString("MSG_ANAL362", resourceCulture);
            }
        }
        
        public static string MSG_ANAL363 {
            get {
                return ResourceManager.GetString("MSG_ANAL363", resourceCulture);
            }
        }
        
        public static string MSG_ANAL364 {
            get {
                return ResourceManager.GetString("MSG_ANAL364", resourceCulture);
            }
        }
        
        public static string MSG_ANAL365 {
            get {
                return ResourceManager.GetString("MSG_ANAL365", resourceCulture);
            }
        }
        
        public static string MSG_ANAL366 {
            get {
                return ResourceManager.GetString("MSG_ANAL366", resourceCulture);
            }
        }
        
        public static string MSG_ANAL367 {
            get {
                return ResourceManager.GetString("MSG_ANAL367", resourceCulture);
            }
        }
        
        public static string MSG_ANAL368 {
            get {
                return ResourceManager.GetString("MSG_ANAL368", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key for ANAL_BAISSER_CHARGE_RELEVER = 369, the last of the 3xx keys.
        /// </summary>
        public static string MSG_ANAL369 {
            get {
                return ResourceManager.GetString("MSG_ANAL369", resourceCulture);
            }
        }
        
        /// <summary>
        /// MSG_ANAL40 comes after every 3xx key because "4" sorts after "3". It belongs to
        /// ANAL_LIMSTAB = 40, even though it sits far from the other low values.
        /// </summary>
        public static string MSG_ANAL40 {
            get {
                return ResourceManager.GetString("MSG_ANAL40", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key for ANAL_PELOTE_LIBRE_30 = 400. Value 401 has neither a constant nor a property,
        /// so the next key is MSG_ANAL402.
        /// </summary>
        public static string MSG_ANAL400 {
            get {
                return ResourceManager.GetString("MSG_ANAL400", resourceCulture);
            }
        }
        
        public static string MSG_ANAL402 {
            get {
                return ResourceManager.GetString("MSG_ANAL402", resourceCulture);
            }
        }
        
        public static string MSG_ANAL403 {
            get {
                return ResourceManager.GetString("MSG_ANAL403", resourceCulture);
            }
        }
        
        public static string MSG_ANAL404 {
            get {
                return ResourceManager.GetString("MSG_ANAL404", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key for ANAL_LIMSTAB_LIBRE = 41. It sorts after MSG_ANAL404 for the same
        /// character-by-character reason.
        /// </summary>
        public static string MSG_ANAL41 {
            get {
                return ResourceManager.GetString("MSG_ANAL41", resourceCulture);
            }
        }
        
        public static string MSG_ANAL60 {
            get {
                return ResourceManager.GetString("MSG_ANAL60", resourceCulture);
            }
        }
        
        public static string MSG_ANAL61 {
            get {
                return ResourceManager.GetString("MSG_ANAL61", resourceCulture);
            }
        }
        
        public static string MSG_ANAL70 {
            get {
                return ResourceManager.GetString("MSG_ANAL70", resourceCulture);
            }
        }
        
        public static string MSG_ANAL71 {
            get {
                return ResourceManager.GetString("MSG_ANAL71", resourceCulture);
            }
        }
        
        public static string MSG_ANAL80 {
            get {
                return ResourceManager.GetString("MSG_ANAL80", resourceCulture);
            }
        }
        
        public static string MSG_ANAL90 {
            get {
                return ResourceManager.GetString("MSG_ANAL90", resourceCulture);
            }
        }
        
        public static string MSG_ANAL91 {
            get {
                return ResourceManager.GetString("MSG_ANAL91", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key for ANAL_UNILATERAL_GENOU = 92, the last MSG_ANAL property in ordinal order.
        /// </summary>
        public static string MSG_ANAL92 {
            get {
                return ResourceManager.GetString("MSG_ANAL92", resourceCulture);
            }
        }

        /// <summary>
        /// The MSG_CLASSANAL keys form a separate set. Some suffixes, such as 0, 10, 20, 40 and
        /// 100, coincide with ANAL_ values, but others, such as 5, 33, 36, 45, 47, 201 and 1000,
        /// match no constant in BioRescueConst. They therefore cannot all be built from an analysis
        /// id.
        /// </summary>
        public static string MSG_CLASSANAL0 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL0", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL10 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL10", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL100 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL100", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL1000 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL1000", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL20 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL20", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL201 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL201", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL202 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL202", resourceCulture);
            }
        }
        
        /// <summary>
        /// Suffixes 2021, 2022 and 2023 each extend 202 by one digit, and ordinal order places them
        /// right after MSG_CLASSANAL202. Keys 2031 to 2033 follow MSG_CLASSANAL203 in the same way.
        /// </summary>
        public static string MSG_CLASSANAL2021 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL2021", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL2022 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL2022", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL2023 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL2023", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL203 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL203", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL2031 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL2031", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL2032 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL2032", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL2033 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL2033", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL33 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL33", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL330 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL330", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL331 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL331", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL332 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL332", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL36 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL36", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL360 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL360", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL361 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL361", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL362 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL362", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL40 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL40", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL400 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL400", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL45 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL45", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL450 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL450", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL451 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL451", resourceCulture);
            }
        }
        
        /// <summary>
        /// Suffixes 4510 to 4512 extend 451, which in turn extends 45. Ordinal order keeps each
        /// longer key right after the shorter one it starts with.
        /// </summary>
        public static string MSG_CLASSANAL4510 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL4510", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL4511 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL4511", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL4512 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL4512", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL452 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL452", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL47 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL47", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL470 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL470", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL471 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL471", resourceCulture);
            }
        }
        
        public static string MSG_CLASSANAL472 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL472", resourceCulture);
            }
        }
        
        /// <summary>
        /// MSG_CLASSANAL5 comes last because "5" sorts after every suffix that begins with 1 to 4.
        /// </summary>
        public static string MSG_CLASSANAL5 {
            get {
                return ResourceManager.GetString("MSG_CLASSANAL5", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
