/*
 * The one exception type for rejected license data: bad format, failed checks or expiry. IsValid
 * and FromRegistry catch it to turn a rejection into false or into a default key.
 */
using System;
using System.Runtime.Serialization;

namespace Key
{
    [Serializable]
    public class VeltebexInvalidLicenseKeyException : Exception
    {
        #region Public Constructors
        public VeltebexInvalidLicenseKeyException()
        {
        }

        public VeltebexInvalidLicenseKeyException(string message)
            : base(message)
        {
        }

        public VeltebexInvalidLicenseKeyException(string message, Exception inner)
            : base(message, inner)
        {
        }
        #endregion Public Constructors

        #region Protected Constructors
        /// <summary>
        /// Rebuilds the exception from serialized data, as the Serializable attribute requires.
        /// </summary>
        protected VeltebexInvalidLicenseKeyException(
        SerializationInfo info,
        StreamingContext context)
            : base(info, context)
        {
        }
        #endregion Protected Constructors
    }
}
