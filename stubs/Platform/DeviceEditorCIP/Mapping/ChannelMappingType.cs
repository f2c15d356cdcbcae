// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    public enum ChannelMappingType
    {
        BYTE,
        BOTH,
        WORD
    }
}
