// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public class ExportErrorMessage
    {
        public ExportErrorMessage(int projectHandle, System.Guid objectGuid, object ex, string stProfileName)
        {
        }
    }
}
