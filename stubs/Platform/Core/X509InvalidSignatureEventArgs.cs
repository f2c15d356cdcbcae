// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.Core
{
    public class X509InvalidSignatureEventArgs : EventArgs
    {
        /// <summary>An invalid or missing signature of a source (FileName); ThrowException is set by a handler that refuses it.</summary>
        public X509InvalidSignatureEventArgs(X509UseCase useCase, string stSource, string stMsg)
        {
            UseCase = useCase;
            FileName = stSource;
            Message = stMsg;
        }
        public bool ThrowException { get; set; }

        public X509UseCase UseCase { get; set; }

        public object FileName { get; set; }

        public string Message { get; set; }
    }
}
