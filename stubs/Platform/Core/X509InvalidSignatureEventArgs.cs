// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class X509InvalidSignatureEventArgs : System.EventArgs
    {
        public X509InvalidSignatureEventArgs(PELTELOR.ElreVia.Core.Security.X509UseCase useCase, string stSource, string stMsg)
        {
        }
        public bool ThrowException { get; set; }

        public PELTELOR.ElreVia.Core.Security.X509UseCase UseCase { get; set; }

        public object FileName { get; set; }

        public string Message { get; set; }
    }
}
