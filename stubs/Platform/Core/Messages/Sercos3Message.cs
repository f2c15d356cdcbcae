// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public class Sercos3Message
    {
        public Sercos3Message(string stMessage, Severity error, Guid empty, long lPositionId)
        {
        }
    }
}
