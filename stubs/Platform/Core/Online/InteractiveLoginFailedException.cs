// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class InteractiveLoginFailedException : System.Exception
    {
        public InteractiveLoginFailedException() { }

        public InteractiveLoginFailedException(string message) : base(message) { }

        public InteractiveLoginFailedException(string message, System.Exception innerException) : base(message, innerException) { }
        public bool ShouldBeHandledSilently { get; set; }
    }
}
