#pragma warning disable 1591

namespace Layout {
    
    
    public class AssemblyInfoAttribute : System.Attribute {
        public AssemblyInfoAttribute(string str) {
        }
    }
}
namespace Layout {
    
    
    /// <summary>
    /// Sorts font families by their localized name where one is known.
    /// </summary>
    internal class FontFamilyComparer : System.Collections.Generic.IComparer<System.Windows.Media.FontFamily> {
        
        public FontFamilyComparer() {
        }
        
        public int Compare(System.Windows.Media.FontFamily x, System.Windows.Media.FontFamily y) {
            if (((x == null) 
                        || (y == null))) {
                return ValueTable.Get(28);
            }
            string fx = FillRule.ce853e3096109dd7b8faf78c48b1e5036(x);
            if ((YAxisMark.ce853e3096109dd7b8faf78c48b1e5036(FontCatalog.FamilyNamesByLanguage, FillRule.ce853e3096109dd7b8faf78c48b1e5036(x)) == true)) {
                fx = c566e3b174dfc385ccc683659d42565e6.ce853e3096109dd7b8faf78c48b1e5036(FontCatalog.FamilyNamesByLanguage, FillRule.ce853e3096109dd7b8faf78c48b1e5036(x));
            }
            string fy = FillRule.ce853e3096109dd7b8faf78c48b1e5036(y);
            if ((YAxisMark.ce853e3096109dd7b8faf78c48b1e5036(FontCatalog.FamilyNamesByLanguage, FillRule.ce853e3096109dd7b8faf78c48b1e5036(y)) == true)) {
                fy = c566e3b174dfc385ccc683659d42565e6.ce853e3096109dd7b8faf78c48b1e5036(FontCatalog.FamilyNamesByLanguage, FillRule.ce853e3096109dd7b8faf78c48b1e5036(y));
            }
            return InstanceHolder096.ce853e3096109dd7b8faf78c48b1e5036(fx, fy);
        }
    }
}
namespace Layout {
    
    
    public class FontCatalog {
        
        /// <summary>
        /// Language used for the localized family names.
        /// </summary>
        public static string FallbackLanguage = ResourceStrings.Resolve(96);
        
        /// <summary>
        /// Localized version of the system fonts. Maps from ID to name.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> FamilyNamesByLanguage = InstanceHolder068.cd9542feee3362735472ac894fbae1fed();
        
        private static System.Collections.Generic.List<System.Windows.Media.FontFamily> allFamilies;
        
        private static System.Collections.Generic.List<System.Windows.FontStyle> styles;
        
        private static System.Collections.Generic.List<System.Windows.FontWeight> weights;
        
        /// <summary>
        /// Lazy-loaded list of available fonts
        /// </summary>
        public static System.Collections.Generic.List<System.Windows.Media.FontFamily> AllFamilies {
            get {
                if ((allFamilies == null)) {
                    
                    allFamilies = Singleton88.cd9542feee3362735472ac894fbae1fed();
                    System.Collections.Generic.List<string> lowercaseFonts = SingletonHolder95.cd9542feee3362735472ac894fbae1fed();
                    foreach (System.Windows.Media.FontFamily font in InstanceHolder064.cd9542feee3362735472ac894fbae1fed()) {
                        
                        Singleton33.ce853e3096109dd7b8faf78c48b1e5036(allFamilies, font);
                        SharedSingleton72.ce853e3096109dd7b8faf78c48b1e5036(lowercaseFonts, FillRule.ce853e3096109dd7b8faf78c48b1e5036(font));
                    }
                    
                    FamilyNamesByLanguage = InstanceHolder068.cd9542feee3362735472ac894fbae1fed();
                    foreach (System.Windows.Media.FontFamily font in SingletonHolder184.cd9542feee3362735472ac894fbae1fed(UriFactory.cd9542feee3362735472ac894fbae1fed(ResourceStrings.Resolve(32)), ResourceStrings.Resolve(79))) {
                        
                        if ((c5566220358e2e8df246c9f30c0d0c87e.ce853e3096109dd7b8faf78c48b1e5036(lowercaseFonts, Singleton47.ce853e3096109dd7b8faf78c48b1e5036(FillRule.ce853e3096109dd7b8faf78c48b1e5036(font), TileSet.ce853e3096109dd7b8faf78c48b1e5036(FallbackLanguage))) == false)) {
                            
                            c7f6b3ee24928c38191d5b2c2b9ec0995.ce853e3096109dd7b8faf78c48b1e5036(FamilyNamesByLanguage, FillRule.ce853e3096109dd7b8faf78c48b1e5036(font), Singleton47.ce853e3096109dd7b8faf78c48b1e5036(FillRule.ce853e3096109dd7b8faf78c48b1e5036(font), TileSet.ce853e3096109dd7b8faf78c48b1e5036(FallbackLanguage)));
                            Singleton33.ce853e3096109dd7b8faf78c48b1e5036(allFamilies, font);
                        }
                    }
                    
                    c564b703f0052f28e4d96129088a326ad.ce853e3096109dd7b8faf78c48b1e5036(allFamilies, new FontFamilyComparer());
                }
                return allFamilies;
            }
        }
        
        /// <summary>
        /// List of available font styles.
        /// </summary>
        public static System.Collections.Generic.List<System.Windows.FontStyle> Styles {
            get {
                if ((styles == null)) {
                    
                    styles = SingletonHolder334.cd9542feee3362735472ac894fbae1fed();
                    Totem.ce853e3096109dd7b8faf78c48b1e5036(styles, SingletonHolder812.cd9542feee3362735472ac894fbae1fed());
                    Totem.ce853e3096109dd7b8faf78c48b1e5036(styles, SingletonHolder044.cd9542feee3362735472ac894fbae1fed());
                }
                return styles;
            }
        }
        
        /// <summary>
        /// List of available font weights.
        /// </summary>
        public static System.Collections.Generic.List<System.Windows.FontWeight> Weights {
            get {
                if ((weights == null)) {
                    
                    weights = InstanceHolder104.cd9542feee3362735472ac894fbae1fed();
                    SingletonHolder76.ce853e3096109dd7b8faf78c48b1e5036(weights, SingletonHolder602.cd9542feee3362735472ac894fbae1fed());
                    SingletonHolder76.ce853e3096109dd7b8faf78c48b1e5036(weights, c7811be787bb5d924fd020f8d4950696e.cd9542feee3362735472ac894fbae1fed());
                    SingletonHolder76.ce853e3096109dd7b8faf78c48b1e5036(weights, SingletonHolder283.cd9542feee3362735472ac894fbae1fed());
                    SingletonHolder76.ce853e3096109dd7b8faf78c48b1e5036(weights, Topaz.cd9542feee3362735472ac894fbae1fed());
                    SingletonHolder76.ce853e3096109dd7b8faf78c48b1e5036(weights, SingletonHolder123.cd9542feee3362735472ac894fbae1fed());
                    SingletonHolder76.ce853e3096109dd7b8faf78c48b1e5036(weights, InstanceHolder001.cd9542feee3362735472ac894fbae1fed());
                    SingletonHolder76.ce853e3096109dd7b8faf78c48b1e5036(weights, SingletonHolder503.cd9542feee3362735472ac894fbae1fed());
                    SingletonHolder76.ce853e3096109dd7b8faf78c48b1e5036(weights, Singleton48.cd9542feee3362735472ac894fbae1fed());
                    SingletonHolder76.ce853e3096109dd7b8faf78c48b1e5036(weights, c888f48ebdb945f82a716842667f02adf.cd9542feee3362735472ac894fbae1fed());
                    SingletonHolder76.ce853e3096109dd7b8faf78c48b1e5036(weights, c53f05140ffb2e8c4d037b26d0eae7475.cd9542feee3362735472ac894fbae1fed());
                }
                return weights;
            }
        }
        
        /// <summary>
        /// Tells whether the text is a font style.
        /// </summary>
        public static bool IsValidStyle(string style) {
            try {
                System.Windows.FontStyleConverter fontStyleConverter = SingletonHolder942.cd9542feee3362735472ac894fbae1fed();
                
                object parsedResult = SingletonHolder71.ce853e3096109dd7b8faf78c48b1e5036(fontStyleConverter, style);
                return ValueTable.Get(32) != 0;
            }
            catch {
                return ValueTable.Get(36) != 0;
            }
        }
        
        /// <summary>
        /// Parses a font style.
        /// </summary>
        public static System.Windows.FontStyle ParseStyle(string style) {
            System.Windows.FontStyleConverter fontStyleConverter = SingletonHolder942.cd9542feee3362735472ac894fbae1fed();
            
            return ((System.Windows.FontStyle)(SingletonHolder71.ce853e3096109dd7b8faf78c48b1e5036(fontStyleConverter, style)));
        }
        
        /// <summary>
        /// Tells whether the text is a font weight.
        /// </summary>
        public static bool IsValidWeight(string weight) {
            try {
                System.Windows.FontWeightConverter fontWeightConverter = Tag.cd9542feee3362735472ac894fbae1fed();
                
                object parsedResult = SingletonHolder71.ce853e3096109dd7b8faf78c48b1e5036(fontWeightConverter, weight);
                return ValueTable.Get(40) != 0;
            }
            catch {
                return ValueTable.Get(44) != 0;
            }
        }
        
        /// <summary>
        /// Parses a font weight.
        /// </summary>
        public static System.Windows.FontWeight ParseWeight(string weight) {
            System.Windows.FontWeightConverter fontWeightConverter = Tag.cd9542feee3362735472ac894fbae1fed();
            
            return ((System.Windows.FontWeight)(SingletonHolder71.ce853e3096109dd7b8faf78c48b1e5036(fontWeightConverter, weight)));
        }
    }
}
namespace Layout {
    
    
    internal class AssemblyResolver {
        
        private static readonly System.Reflection.Assembly resourceAssembly;
        
        static AssemblyResolver() {
            InstanceHolder114.ce853e3096109dd7b8faf78c48b1e5036(Singleton34.cd9542feee3362735472ac894fbae1fed(), new System.ResolveEventHandler(ResolveFromResourceAssembly));
            SingletonHolder203.ce853e3096109dd7b8faf78c48b1e5036(Singleton34.cd9542feee3362735472ac894fbae1fed(), new System.ResolveEventHandler(ResolveEmbeddedAssembly));
            System.Reflection.Assembly executingAssembly = Singleton57.cd9542feee3362735472ac894fbae1fed();
            string executingAssemblyDir = GetResourcePrefix(executingAssembly);
            resourceAssembly = SingletonHolder97.cd9542feee3362735472ac894fbae1fed(executingAssemblyDir);
        }
        
        private static System.Reflection.Assembly ResolveEmbeddedAssembly(object sender, System.ResolveEventArgs args) {
            System.Reflection.Assembly executingAssembly = Singleton57.cd9542feee3362735472ac894fbae1fed();
            string executingAssemblyDir = GetResourcePrefix(executingAssembly);
            if ((InstanceHolder028.ce853e3096109dd7b8faf78c48b1e5036(c730af63d0b96567aa0ae6e004172c571.ce853e3096109dd7b8faf78c48b1e5036(args), executingAssemblyDir) == true)) {
                using System.IO.Stream embddedDll = Sigil.ce853e3096109dd7b8faf78c48b1e5036(executingAssembly, executingAssemblyDir);
                byte[] assemblyData = ccb870ce1c997827274ab9a6e70ee9879.c965900fc409a7fa6d5983321196485db(0, embddedDll);
                return Singleton13.cd9542feee3362735472ac894fbae1fed(assemblyData);
            }
            return null;
        }
        
        private static string GetResourcePrefix(System.Reflection.Assembly assembly) {
            string assemblyName = InstanceHolder080.ce853e3096109dd7b8faf78c48b1e5036(assembly);
            int firstCommaPosition = InstanceHolder142.ce853e3096109dd7b8faf78c48b1e5036(assemblyName, ',');
            if ((firstCommaPosition >= 0)) {
                assemblyName = SharedSingleton01.ce853e3096109dd7b8faf78c48b1e5036(assemblyName, 0, firstCommaPosition);
            }
            return Singleton16.cd9542feee3362735472ac894fbae1fed(assemblyName, ((object)('&')));
        }
        
        private static System.Reflection.Assembly ResolveFromResourceAssembly(object sender, System.ResolveEventArgs args) {
            if ((resourceAssembly != null)) {
                foreach (string dir in SharedSingleton24.ce853e3096109dd7b8faf78c48b1e5036(resourceAssembly)) {
                    if ((SingletonHolder202.cd9542feee3362735472ac894fbae1fed(dir, c730af63d0b96567aa0ae6e004172c571.ce853e3096109dd7b8faf78c48b1e5036(args)) == true)) {
                        return resourceAssembly;
                    }
                }
            }
            else {
                return resourceAssembly;
            }
            return null;
        }
        
        internal static void Initialize() {
        }
    }
}
