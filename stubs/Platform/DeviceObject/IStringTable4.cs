// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IStringTable4 : PELTELOR.ElreVia.Core.IStringTable3
    {
        bool ResolveString(string arg0, string stLanguage, string arg2, string empty, out string stValue);
    }
}
