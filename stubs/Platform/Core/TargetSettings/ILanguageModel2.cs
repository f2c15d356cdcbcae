// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ILanguageModel2 : ILanguageModel
    {
        void AddStaticMemorySegment(Guid appGuid, int offset, int size);
    }
}
