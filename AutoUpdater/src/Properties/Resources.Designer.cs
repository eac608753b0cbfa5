namespace AutoUpdater.Properties {
    
    
    /// <summary>
    ///   Třída prostředku fortyčinkového typu atd.
    /// </summary>
    // Tato třída byla automaticky vygenerována pomocí nástroje StronglyTypedResourceBuilder.
    // Tato třída byla vygenerována automaticky nástrojem ResGen prostředí Resgen.exe.
    // Aby se přidaly nebo odebraly členy, upravte soubor .ResX a pak znovu spusťte nástroj ResGen
    // s možností /str nebo přestavte svůj projekt VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Vrací instanci ResourceManager používanou touto třídou.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {

                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AutoUpdater.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Přepíše vlastnost CurrentUICulture aktuálního vlákna u všech
        ///   vyhledávání prostředků fortyčinkového typu prostřednictvím této třídy fortyčinkového typu.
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
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap _128x128 {
            get {
                object obj = ResourceManager.GetObject("128x128", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap _48x48 {
            get {
                object obj = ResourceManager.GetObject("48x48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap _96x96 {
            get {
                object obj = ResourceManager.GetObject("96x96", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap MenuBackground5 {
            get {
                object obj = ResourceManager.GetObject("MenuBackground5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap mir_free_logo {
            get {
                object obj = ResourceManager.GetObject("mir-free-logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap monitoring_icon_40 {
            get {
                object obj = ResourceManager.GetObject("monitoring_icon_40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap monitoring_icon_64 {
            get {
                object obj = ResourceManager.GetObject("monitoring_icon_64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap monitoring_icon_96 {
            get {
                object obj = ResourceManager.GetObject("monitoring_icon_96", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap MonitoringLogoText {
            get {
                object obj = ResourceManager.GetObject("MonitoringLogoText", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap please_wait {
            get {
                object obj = ResourceManager.GetObject("please-wait", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Vyhledá lokalizovaný prostředek typu System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap updater_background {
            get {
                object obj = ResourceManager.GetObject("updater-background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
