// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IExternalConverter
    {
        void GenerateDevice(string sFileName, string sName, string safetyDeviceFile, object moduleIdent, ref byte[] deviceSaveParam);

        void GenerateDevice(object strFilename, object strDeviceName, string stFilenameSafety, object name, object cIPAssemblyInstanceNumber, out byte[] arrBytesForSafetyConfigParam);
    }
}
