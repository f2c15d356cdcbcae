// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager6 : ILanguageModelManager5
    {
        event EventHandler<SignatureChangedEventArgs> SignatureChanged;

        IEnumerable<IPreCompileContext> LibraryContexts { get; }

        IConverterFromIEC GetConverterFromIEC();

        IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, DisplayMode signatureFromIECToElreVia);

        IScanner CreateScanner(string stvalue, bool arg1, bool arg2, bool arg3, bool arg4);

        object CreateParser(IScanner scanner);
    }
}
