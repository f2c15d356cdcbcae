// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.FdtIntegration
{
    public interface IFdtIntegration4 : PELTELOR.ElreVia.FdtIntegration.IFdtIntegration3
    {
        event PELTELOR.ElreVia.Core.DtmStateChangedEventHandler DtmStateChanged;

        string GetDtmStateString(object projectHandle, object objectGuid);

        bool IsObjectDtmEnabled(object projectHandle, object objectGuid);

        string ExecuteStandardDtmCommand(object projectHandle, object objectGuid, object setDeviceData, string outerXml);
    }
}
