// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class InteractiveLoginFailedException : Exception
    {
        public InteractiveLoginFailedException() { }

        public InteractiveLoginFailedException(string message) : base(message) { }

        public InteractiveLoginFailedException(string message, Exception innerException) : base(message, innerException) { }
        public InteractiveLoginFailedException(string message, bool bShouldBeHandledSilently) : base(message) { ShouldBeHandledSilently = bShouldBeHandledSilently; }
        public bool ShouldBeHandledSilently { get; set; }
    }
}
