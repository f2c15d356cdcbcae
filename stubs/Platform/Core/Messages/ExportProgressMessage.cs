// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public class ExportProgressMessage
    {
        public ExportProgressMessage(object projectHandle, object objectGuid, string stFileName)
        {
        }
    }
}
