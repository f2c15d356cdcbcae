// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public delegate bool HideParameterDelegate(int paramID, string[] componentPath);
}
