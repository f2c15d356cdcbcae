// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DongleRequiredException : System.Exception
    {
        public DongleRequiredException() { }

        public DongleRequiredException(string message) : base(message) { }

        public DongleRequiredException(string message, System.Exception innerException) : base(message, innerException) { }
        public PELTELOR.ElreVia.Core.Objects.IDongleEncryption DongleEncryption { get; set; }
    }
}
