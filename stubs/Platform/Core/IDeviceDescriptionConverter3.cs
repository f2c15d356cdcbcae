// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceDescriptionConverter3 : PELTELOR.ElreVia.Core.IDeviceDescriptionConverter2
    {
        int DeviceDescriptionCount { get; }

        uint[] ResponsibleDeviceTypes { get; }

        void CleanUp();

        void EndReImport();

        string GetDeviceDescription(int nIndex, System.IO.Stream stream);

        bool ReImport(System.IO.Stream stream, string stStreamName, PELTELOR.ElreVia.DeviceObject.IDeviceDescription devdesc);

        System.Version GetImportPluginVersion(PELTELOR.ElreVia.DeviceObject.IDeviceDescription curDescr);

        void StartReImport();

        bool CheckUpdateImportFile(System.Version PluginVersionInstalled, PELTELOR.ElreVia.DeviceObject.IDeviceDescription devdesc);
    }
}
