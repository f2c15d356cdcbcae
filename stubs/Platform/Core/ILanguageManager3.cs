// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface ILanguageManager3 : ILanguageManager2
    {
        void SetApplicationGuid(Guid appGuid);
    }
}
