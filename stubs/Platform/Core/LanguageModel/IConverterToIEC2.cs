// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterToIEC2 : IConverterToIEC
    {
        string GetReal(IConvertible numericValue, TypeClass complexType);

        string GetLDuration(long arg0);
    }
}
