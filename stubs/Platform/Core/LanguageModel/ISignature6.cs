// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISignature6 : ISignature5
    {
        IEnumerable<int> PrecompileInterfaceSignatureIds { get; }

        int PrecompileBaseSignatureId { get; }
        int PrecompileParentId { get; }
        int PrecompileId { get; }
        bool IsCompiledLibraryObject { get; }
        object this[int offset] { get; }
    }
}
