// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterFromIEC : PELTELOR.ElreVia.DeviceEditorCANbus.FileHandling.IStandardDTs
    {
        bool GetInteger(string interval, ref object literalObject, ref PELTELOR.ElreVia.Core.LanguageModel.TypeClass literalType);

        int GetDuration(object interval);

        void GetLiteralValue(string stValue, ref object literalObject, ref PELTELOR.ElreVia.Core.LanguageModel.TypeClass literalType);

        bool GetBoolean(string value);

        string GetDoubleByteString(string value);

        object GetString(object value);

        string GetSingleByteString(string value);

        void GetReal(string stValue, out object retValue, out PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcResult);
    }
}
