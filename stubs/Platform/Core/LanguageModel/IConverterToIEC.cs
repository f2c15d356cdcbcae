// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterToIEC : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelConverter, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelIDEConverter
    {
        string GetInteger(object uiExcluded, PELTELOR.ElreVia.Core.LanguageModel.TypeClass uDInt);

        string GetLiteralText(object value, PELTELOR.ElreVia.Core.LanguageModel.TypeClass type);

        string GetBoolean(bool bECUSupervisionEnabled);

        string GetReal(double a, PELTELOR.ElreVia.Core.LanguageModel.TypeClass lReal);

        string GetDuration(long lDuration);

        string GetSingleByteString(string arg0);

        string GetDateAndTime(System.DateTime dtDateAndTime);

        string GetDate(System.DateTime dtDate);

        string GetTimeOfDay(System.DateTime dtTimeOfDay);
    }
}
