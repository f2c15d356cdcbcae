// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderLib2 : IBuilderLib
    {
        IBuilderFB AddFBInstance(string arg0, string arg1, string arg2);
    }
}
