// The part's strings: the texts of the errors of online expressions.
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter {
    using System.Globalization;
    using System.Resources;
    
    internal class Strings {
        
        private static ResourceManager resourceMan;
        
        private static CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        internal static ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.OnlineExpressionInterpreter.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string EvaluateLiteral_Error {
            get {
                return ResourceManager.GetString("EvaluateLiteral_Error", resourceCulture);
            }
        }
        
        internal static string InvalidExpression_Error {
            get {
                return ResourceManager.GetString("InvalidExpression_Error", resourceCulture);
            }
        }
        
        internal static string UnexpectedLiteralType_Error {
            get {
                return ResourceManager.GetString("UnexpectedLiteralType_Error", resourceCulture);
            }
        }
        
        internal static string UnsupportedOperator_Error {
            get {
                return ResourceManager.GetString("UnsupportedOperator_Error", resourceCulture);
            }
        }
    }
}
