// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceEditorCANbus.FileHandling;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterFromIEC : IStandardDTs
    {
        bool GetInteger(string stValue, out object literalObject, out TypeClass literalType);

        int GetDuration(object interval);

        void GetLiteralValue(string stValue, out object literalObject, out TypeClass literalType);

        bool GetBoolean(string value);

        string GetDoubleByteString(string value);

        object GetString(object value);

        string GetSingleByteString(string value);

        void GetReal(string stValue, out object retValue, out TypeClass tcResult);
    }
}
