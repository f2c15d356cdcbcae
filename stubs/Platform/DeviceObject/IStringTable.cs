// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IStringTable
    {
        IStringRef CreateStringRef(string empty, string cAN_PARAMETER_EXPLICITDEACTIVATEPDO, string eTC_DESCR_SYNCUNIT);
    }
}
