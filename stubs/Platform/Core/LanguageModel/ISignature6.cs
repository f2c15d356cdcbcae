// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISignature6 : ISignature5
    {
        Operator POUType { get; }

        IVariable[] All { get; }

        Guid ObjectGuid { get; }

        IEnumerable<int> PrecompileInterfaceSignatureIds { get; }

        int PrecompileBaseSignatureId { get; }

        string OrgName { get; }

        int PrecompileParentId { get; }

        Guid ParentObjectGuid { get; }

        string Name { get; }

        int PrecompileId { get; }

        string LibraryPath { get; }

        bool IsCompiledLibraryObject { get; }

        ISignature[] SubSignatures { get; }

        object[] Outputs { get; }

        bool GetFlag(SignatureFlag uSERDEF_UNION);

        string GetAttributeValue(object aTTRIBUTE_SIGNATURE_CRC);

        bool HasAttribute(string arg0);

        object this[int offset] { get; }
    }
}
