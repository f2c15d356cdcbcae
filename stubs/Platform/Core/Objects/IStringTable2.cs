// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStringTable2 : PELTELOR.ElreVia.DeviceObject.IStringTable
    {
        bool ResolveString(string arg0, string arg1, string empty, out string stValue);
    }
}
