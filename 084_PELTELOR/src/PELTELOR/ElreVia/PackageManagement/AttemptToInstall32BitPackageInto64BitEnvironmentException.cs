using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Represents an exception that is thrown if a 32-bit package is attempted to be installed into a 64-bit environment.
    /// </summary>
    [Serializable]
    class AttemptToInstall32BitPackageInto64BitEnvironmentException : ApplicationException
    {
        /// <summary>
        /// Gets the message different from the base implementation.
        /// </summary>
        public override string Message
        {
            get
            {
                // The fixed localized text replaces any message passed to the base class.
                return Strings.AttemptToInstall32BitPackageInto64BitEnvironmentExceptionMessage;
            }
        }
    }
}
