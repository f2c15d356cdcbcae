// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public class ExportErrorMessage
    {
        public ExportErrorMessage(int projectHandle, Guid objectGuid, object ex, string stProfileName)
        {
        }
    }
}
