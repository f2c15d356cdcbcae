namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    internal class DeviceScanner
    {
    }
}
