// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ISymbolConfigSignature
    {
        string LibraryId { get; }

        IEnumerable<ISymbolConfigVariable> Variables { get; }

        Guid SignatureGuid { get; }

        string Name { get; }

        ISymbolConfigVariable CreateVariable(string stName, string stType, SymbolAccess access, SymbolAccess maximalAccess, Operator variableType);
    }
}
