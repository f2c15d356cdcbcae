// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager6 : ILanguageModelManager5
    {
        event SignatureChangedEventHandler SignatureChanged;

        event SignatureChangedEventHandler SignatureInserted;

        event SignatureChangedEventHandler SignatureDeleted;
    }
}
