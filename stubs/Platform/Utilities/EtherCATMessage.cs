// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class EtherCATMessage
    {
        public EtherCATMessage(string strMessage, object warning, System.Guid objectGuid, int sAFETYPOSITIONID)
        {
        }

        public EtherCATMessage(string sMessage, object error, System.Guid objectGuid)
        {
        }
    }
}
