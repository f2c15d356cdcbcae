// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public class Sercos3Message
    {
        public Sercos3Message(string stMessage, PELTELOR.ElreVia.Core.Messages.Severity error, System.Guid empty, long lPositionId)
        {
        }
    }
}
