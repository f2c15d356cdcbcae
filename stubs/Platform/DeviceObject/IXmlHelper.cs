// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IXmlHelper
    {
        object[] ConfigData { get; }

        uint EEpromSize { get; }

        object CreateDiagMessage(byte[] byCoeData, IConverterToIEC converter);

        bool HasFoE();

        bool NeedsEoEIPAddress();

        ArrayList CreateObjectDirectoryFromXML();

        bool HasSercos();

        bool HasCanOpen();

        ArrayList CreateObjectDirectoryFromEDS();

        bool HasSdoInfo();
    }
}
