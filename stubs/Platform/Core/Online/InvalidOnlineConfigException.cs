// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class InvalidOnlineConfigException : System.Exception
    {
        public InvalidOnlineConfigException() { }

        public InvalidOnlineConfigException(string message) : base(message) { }

        public InvalidOnlineConfigException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
