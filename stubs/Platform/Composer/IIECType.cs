// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
    public interface IIECType
    {
        string Name { get; }

        IType LMMType { get; }

        string GetQualifiedName(int nProj, Guid gdApp);
    }
}
