// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public enum ValidationPos
    {
        VP_PNDEVICE_IP,
        VP_PNDEVICE_GW,
        VP_PNDEVICE_NAME
    }
}
