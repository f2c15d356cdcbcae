// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    public interface IExternalConverter2 : PELTELOR.ElreVia.Core.IExternalConverter
    {
        void GenerateDevice(object strFilename, object strDeviceName, string stFilenameSafety, string stFilenameConfig, object name, object cIPAssemblyInstanceNumber, out byte[] arrBytesForSafetyConfigParam, out byte[] arrBytesForConfigParam);
    }
}
