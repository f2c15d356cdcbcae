// The part's strings: the texts of the gateway client's errors.
namespace PELTELOR.ElreVia.DefaultGatewayClient {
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
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.DefaultGatewayClient.Strings", typeof(Strings).Assembly);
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
        
        internal static string ErrCommunicationErrorByName {
            get {
                return ResourceManager.GetString("ErrCommunicationErrorByName", resourceCulture);
            }
        }
        
        internal static string ErrCommunicationErrorByNumber {
            get {
                return ResourceManager.GetString("ErrCommunicationErrorByNumber", resourceCulture);
            }
        }
        
        internal static string ErrConnectionClosedChecksum {
            get {
                return ResourceManager.GetString("ErrConnectionClosedChecksum", resourceCulture);
            }
        }
        
        internal static string ErrConnectionClosedInvalidSession {
            get {
                return ResourceManager.GetString("ErrConnectionClosedInvalidSession", resourceCulture);
            }
        }
        
        internal static string ErrDeviceConnectionClosed {
            get {
                return ResourceManager.GetString("ErrDeviceConnectionClosed", resourceCulture);
            }
        }
        
        internal static string ErrGwClientDllFeatureNotSupported {
            get {
                return ResourceManager.GetString("ErrGwClientDllFeatureNotSupported", resourceCulture);
            }
        }
        
        internal static string ErrGwClientDllInvalid {
            get {
                return ResourceManager.GetString("ErrGwClientDllInvalid", resourceCulture);
            }
        }
        
        internal static string ErrGwClientDllNotFound {
            get {
                return ResourceManager.GetString("ErrGwClientDllNotFound", resourceCulture);
            }
        }
        
        internal static string ErrGwConnectionClosed {
            get {
                return ResourceManager.GetString("ErrGwConnectionClosed", resourceCulture);
            }
        }
        
        internal static string ErrGwDriverInvalid {
            get {
                return ResourceManager.GetString("ErrGwDriverInvalid", resourceCulture);
            }
        }
        
        internal static string ErrNetFailed {
            get {
                return ResourceManager.GetString("ErrNetFailed", resourceCulture);
            }
        }
        
        internal static string ErrNetInvalidPkg {
            get {
                return ResourceManager.GetString("ErrNetInvalidPkg", resourceCulture);
            }
        }
        
        internal static string ErrNetMsgSize {
            get {
                return ResourceManager.GetString("ErrNetMsgSize", resourceCulture);
            }
        }
        
        internal static string ErrNetNoRoute {
            get {
                return ResourceManager.GetString("ErrNetNoRoute", resourceCulture);
            }
        }
        
        internal static string ErrNetNotConnected {
            get {
                return ResourceManager.GetString("ErrNetNotConnected", resourceCulture);
            }
        }
        
        internal static string ErrNetProtocolID {
            get {
                return ResourceManager.GetString("ErrNetProtocolID", resourceCulture);
            }
        }
        
        internal static string ErrNetTimeout {
            get {
                return ResourceManager.GetString("ErrNetTimeout", resourceCulture);
            }
        }
        
        internal static string ErrNumChannels {
            get {
                return ResourceManager.GetString("ErrNumChannels", resourceCulture);
            }
        }
        
        internal static string ErrTls_FailedToInit {
            get {
                return ResourceManager.GetString("ErrTls_FailedToInit", resourceCulture);
            }
        }
        
        internal static string ErrTls_GeneralError {
            get {
                return ResourceManager.GetString("ErrTls_GeneralError", resourceCulture);
            }
        }
        
        internal static string ErrTls_NotSupported {
            get {
                return ResourceManager.GetString("ErrTls_NotSupported", resourceCulture);
            }
        }
    }
}
