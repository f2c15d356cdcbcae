/*
 * Exceptions for managed library and documentation problems, each building its user-facing text
 * only when Message is read, from localized entries of the Strings resources. Constructors just
 * store their arguments in fields. Some classes format a fixed Strings property.
 * ManagedLibraryException and several subclasses instead fetch the entry named after the concrete
 * class through APEnvironment.Engine.ResourceManager, so such a class name must match an existing
 * resource key. Other code can catch ManagedLibraryException to handle every library-specific
 * failure together, while the documentation exceptions derive from ApplicationException directly.
 */
using System;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.LibManObject
{
    #region Documentation exceptions
    /// <summary>
    /// Carries the repository name and root folder, passed as the first and second format arguments
    /// of the RepositoryNotAvailable text.
    /// </summary>
    public class ManagedLibraryRepositoryNotAvailableException : ApplicationException
    {
        string _stName;
        string _stRootFolder;
        public ManagedLibraryRepositoryNotAvailableException(string stName, string stRootFolder)
        {
            _stName = stName;
            _stRootFolder = stRootFolder;
        }

        public override string Message
        {
            get
            {
                return string.Format(Strings.RepositoryNotAvailable, _stName, _stRootFolder);
            }
        }
    }

    /// <summary>
    /// Thrown if the documentation scripting assembly is not available.
    /// </summary>
    public class DocumentationScriptingNotAvailableException : ApplicationException
    {
        string _stScriptPath;
        public DocumentationScriptingNotAvailableException(string stScriptPath)
        {
            // The script path is stored so the message can name the assembly location that was
            // expected.
            _stScriptPath = stScriptPath;
        }

        public override string Message
        {
            get
            {
                return String.Format(Strings.DocScriptingNotAvailable, _stScriptPath);
            }
        }
    }

    /// <summary>
    /// Thrown if the documentation export is not available.
    /// </summary>
    public class DocumentationExportNotAvailableException : ApplicationException
    {
        public DocumentationExportNotAvailableException()
        {
        }

        public override string Message
        {
            get
            {
                // No format arguments are supplied, so the resource text carries no caller data.
                return String.Format(Strings.DocExportNotAvailable);
            }
        }
    }

    /// <summary>
    /// Thrown if the documentation export fails.
    /// </summary>
    public class DocumentationExportFailedException : ApplicationException
    {
        string _stReason;
        public DocumentationExportFailedException(string stReason)
        {
            _stReason = stReason;
        }

        public override string Message
        {
            get
            {
                // The caller's reason is returned verbatim, with no resource lookup or formatting,
                // so that text must already be fit to show.
                return _stReason;
            }
        }
    }

    #endregion


    #region General available managed library exceptions

    /// <summary>
    /// Base for library errors. An optional underlying exception is kept only in this class's
    /// private field, and just its Message text is used.
    /// </summary>
    public abstract class ManagedLibraryException : ApplicationException
    {
        Exception _reason;

        public ManagedLibraryException(Exception reason)
        {
            _reason = reason;
        }

        public override string Message
        {
            get
            {
                // GetType().Name gives the concrete subclass name, e.g.
                // "ManagedLibraryLoadException", so each subclass gets its own text without
                // overriding Message; renaming a subclass changes which resource entry is read.
                string msg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name);
                // With a reason, the entry is used as a format string and the reason's message
                // becomes argument 0; without one, the entry is returned as is, unformatted.
                if (_reason != null)
                {
                    return String.Format(msg, _reason.Message);
                }
                else
                {
                    return msg;
                }
            }
        }
    }

    /// <summary>
    /// The only subclass here that forwards a non-null reason to the base, so its text can embed
    /// the underlying error message.
    /// </summary>
    public class ManagedLibraryLoadException : ManagedLibraryException
    {
        public ManagedLibraryLoadException(Exception reason)
            : base(reason)
        {
        }
    }

    /// <summary>
    /// This and the following parameterless subclasses carry no data, so their whole message is the
    /// resource entry named after the class.
    /// </summary>
    public class ManagedLibraryNoProjectInfoException : ManagedLibraryException
    {
        public ManagedLibraryNoProjectInfoException()
            : base(null)
        {
        }
    }
    
    public class ManagedLibraryNoTitleException : ManagedLibraryException
    {
        public ManagedLibraryNoTitleException()
            : base(null)
        {
        }
    }

    public class ManagedLibraryNoVersionException : ManagedLibraryException
    {
        public ManagedLibraryNoVersionException()
            : base(null)
        {
        }
    }

    public class ManagedLibraryNoCompanyException : ManagedLibraryException
    {
        public ManagedLibraryNoCompanyException()
            : base(null)
        {
        }
    }

    public class ManagedLibraryUnknownLicensingFirmCodeException : ManagedLibraryException
    {
        public ManagedLibraryUnknownLicensingFirmCodeException()
            : base(null)
        {
        }
    }

    public class ManagedLibraryUnknownLicensingProductCodeException : ManagedLibraryException
    {
        public ManagedLibraryUnknownLicensingProductCodeException()
            : base(null)
        {
        }
    }

    /// <summary>
    /// Formats the firm code and then the product code into a fixed Strings entry, bypassing the
    /// base lookup by class name.
    /// </summary>
    public class LibraryLicenseProtectionDongleException : ManagedLibraryException
    {
        int _firmCode;
        int _productCode;
        public LibraryLicenseProtectionDongleException(int firmCode, int productCode)
            : base(null)
        {
            _firmCode = firmCode;
            _productCode = productCode;
        }

        public override string Message
        {
            get
            {
                return String.Format(Strings.LibraryLicenseProtectionDongleException, _firmCode, _productCode);
            }
        }
    }

    /// <summary>
    /// Returns a fixed Strings entry with no formatting.
    /// </summary>
    public class LibraryLicenseProtectionProviderException : ManagedLibraryException
    {
        public LibraryLicenseProtectionProviderException() : base(null) { }

        public override string Message
        {
            get
            {
                return Strings.LibraryLicenseProtectionProviderException;
            }
        }
    }

    public class ManagedLibraryReferencesUnmanagedLibraryException : ManagedLibraryException
    {
        public ManagedLibraryReferencesUnmanagedLibraryException() : base(null) { }
    }

    public class ManagedLibraryNotInstalledException : ManagedLibraryException
    {
        /// <summary>
        /// Initialised to empty so the parameterless constructor still formats cleanly, with an
        /// empty library name as argument 0.
        /// </summary>
        string _stLibrary = string.Empty;
        public ManagedLibraryNotInstalledException() : base(null) { }
        public ManagedLibraryNotInstalledException(string stLibrary) : base(null) { _stLibrary = stLibrary; }
        public override string Message
        {
            get
            {
                return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name), _stLibrary);
            }
        }
    }

    /// <summary>
    /// The message is the license info's own NoLicenseText, so the reason passed to the base never
    /// appears in the text. Library and LicenseInfo stay readable for handlers.
    /// </summary>
    public class ManagedLibraryNotLicensedException : ManagedLibraryException
    {
        public ManagedLibraryNotLicensedException(string library, ILibraryLicenseInfo licenseInfo, Exception reason)
            : base(reason)
        {
            Library = library;
            LicenseInfo = licenseInfo;
        }

        public string Library { get; private set; }
        public ILibraryLicenseInfo LicenseInfo { get; private set; }

        public override string Message
        {
            get
            {
                return LicenseInfo.NoLicenseText;
            }
        }
    }

    /// <summary>
    /// Formats the library name and the public key token, in that order, into the
    /// ManagedLibraryNotVerifiedException entry; both values also stay available as properties.
    /// </summary>
    public class ManagedLibraryNotVerifiedException : ManagedLibraryException
    {
        public ManagedLibraryNotVerifiedException(string library, string publicKeyToken) : base(null)
        {
            Library = library;
            PublicKeyToken = publicKeyToken;
        }

        public string Library { get; private set; }
        public string PublicKeyToken { get; private set; }

        public override string Message
        {
            get
            {
                return String.Format(Strings.ManagedLibraryNotVerifiedException, Library, PublicKeyToken);
            }
        }
    }

    public class ManagedLibraryDependencyCycleException : ManagedLibraryException
    {
        public ManagedLibraryDependencyCycleException() : base(null) { }
    }

    /// <summary>
    /// Reads the entry named after this class and puts the unresolved placeholder name in as
    /// argument 0.
    /// </summary>
    public class PlaceholderLibraryNotResolvedException : ManagedLibraryException
    {
        string _stPlaceholderName;
        public PlaceholderLibraryNotResolvedException(string stPlaceholderName) : base(null) { _stPlaceholderName = stPlaceholderName; }
        public override string Message
        {
            get
            {
                return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name), _stPlaceholderName);
            }
        }
    }

    public class ManagedLibraryWrongExtensionException: ManagedLibraryException
    {
        string _stRequiredExtension;
        public ManagedLibraryWrongExtensionException(string stRequiredExtension) : base(null) { _stRequiredExtension = stRequiredExtension; }
        public override string Message
        {
            get
            {
                // Looks up the fixed key "WrongExtension" rather than the class name, so no
                // resource entry named after this class is needed.
                return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WrongExtension"), _stRequiredExtension);
            }
        }
    }

    /// <summary>
    /// Reads the entry named after this class, with the library name as argument 0.
    /// </summary>
    public class ManagedLibraryIsInBlacklistException : ManagedLibraryException
    {
        string _library;
        public ManagedLibraryIsInBlacklistException(string library) : base(null) { _library = library; }
        public override string Message
        {
            get
            {
                return String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), GetType().Name), _library);
            }
        }
    }

    public class ManagedLibraryIncompatibleException : ManagedLibraryException
    {
        string _library;
        string _checkedAgainstLibrary;
        string _error;

        public ManagedLibraryIncompatibleException(string library, string checkedAgainstLibrary, string error)
            : base(null)
        {
            _library = library;
            _checkedAgainstLibrary = checkedAgainstLibrary;
            _error = error;
        }

        public override string Message
        {
            get
            {
                // Arguments are the library, the library it was checked against, and the error
                // text, as 0, 1 and 2.
                return String.Format(Strings.ManagedLibraryIncompatibleException, _library, _checkedAgainstLibrary, _error);
            }
        }
    }
    #endregion
}
