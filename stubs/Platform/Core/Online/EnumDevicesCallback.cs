// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public delegate void EnumDevicesCallback(PELTELOR.ElreVia.Core.Online.ITargetDescription devDesc, System.IAsyncResult asyncRes);
}
