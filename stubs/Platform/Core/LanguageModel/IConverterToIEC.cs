// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterToIEC : ILanguageModelConverter, ILanguageModelIDEConverter
    {
        string GetInteger(object uiExcluded, TypeClass uDInt);

        string GetLiteralText(object value, TypeClass type);

        string GetBoolean(bool bValue);

        string GetReal(double a, TypeClass lReal);

        string GetDuration(long lDuration);

        string GetSingleByteString(string arg0);

        string GetDateAndTime(DateTime dtDateAndTime);

        string GetDate(DateTime dtDate);

        string GetTimeOfDay(DateTime dtTimeOfDay);
    }
}
