// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConvertedLibManItem
    {
        string Path { get; }

        Guid ProjectConverterFactoryGuid { get; }
    }
}
