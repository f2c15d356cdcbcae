// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public class AlarmManagementMessage
    {
        public AlarmManagementMessage(string text, int projectHandle, Guid objectGuid, int arg3, object warning)
        {
        }
    }
}
