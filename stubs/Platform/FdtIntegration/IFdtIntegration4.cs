// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public interface IFdtIntegration4 : IFdtIntegration3
    {
        event DtmStateChangedEventHandler DtmStateChanged;

        string GetDtmStateString(object projectHandle, object objectGuid);

        bool IsObjectDtmEnabled(object projectHandle, object objectGuid);

        string ExecuteStandardDtmCommand(object projectHandle, object objectGuid, object setDeviceData, string outerXml);
    }
}
