// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    [System.Flags]
    public enum ModuleStatus
    {
        Enable = 0x1,
        DriverAvailable = 0x2,
        ConnectorConfigured = 0x4,
        ConnectorActive = 0x8,
        ConnectorFound = 0x10,
        ConnectorDiagnosticAvailable = 0x20,
        ConnectorBusError = 0x40,
        ConnectorError = 0x80
    }
}
