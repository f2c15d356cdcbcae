// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IXmlHelper
    {
        object[] ConfigData { get; }

        uint EEpromSize { get; }

        object CreateDiagMessage(byte[] byCoeData, PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC converter);

        bool HasFoE();

        bool NeedsEoEIPAddress();

        System.Collections.ArrayList CreateObjectDirectoryFromXML();

        bool HasSercos();

        bool HasCanOpen();

        System.Collections.ArrayList CreateObjectDirectoryFromEDS();

        bool HasSdoInfo();
    }
}
