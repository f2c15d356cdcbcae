// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    public interface IExternalConverter2 : IExternalConverter
    {
        void GenerateDevice(object strFilename, object strDeviceName, string stFilenameSafety, string stFilenameConfig, object name, object cIPAssemblyInstanceNumber, out byte[] arrBytesForSafetyConfigParam, out byte[] arrBytesForConfigParam);
    }
}
