// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface INewSignature
    {
        Guid ObjectGuid { get; }

        Guid MessageGuid { get; }

        string Name { get; }

        string LibraryPath { get; }
    }
}
