// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.Core
{
    public class X509InvalidSignatureEventArgs : EventArgs
    {
        public X509InvalidSignatureEventArgs(X509UseCase useCase, string stSource, string stMsg)
        {
        }
        public bool ThrowException { get; set; }

        public X509UseCase UseCase { get; set; }

        public object FileName { get; set; }

        public string Message { get; set; }
    }
}
