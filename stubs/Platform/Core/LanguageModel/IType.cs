// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IType : IIECType
    {
        TypeClass Class { get; }
        IType DeRefType { get; }

        string ModuleIdent { get; }

        string ModuleClass { get; }

        object ModulePdoGroup { get; }

        bool ModulePdoGroupSpecified { get; }

        string Value { get; }
        int Size(IScope scp);
    }
}
