// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class InvalidOnlineConfigException : Exception
    {
        public InvalidOnlineConfigException() { }

        public InvalidOnlineConfigException(string message) : base(message) { }

        public InvalidOnlineConfigException(string message, Exception innerException) : base(message, innerException) { }
    }
}
