// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameter4 : IBuilderParameter3
    {
        void SetMapSize(ulong ulMapSize);

        void SetMapOffset(ulong ulMapOffset);

        void SetLogicalParameter(bool bLogical);
    }
}
