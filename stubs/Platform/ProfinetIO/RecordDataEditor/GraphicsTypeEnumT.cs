// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    public enum GraphicsTypeEnumT
    {
        DeviceIcon,
        BackgroundImage
    }
}
