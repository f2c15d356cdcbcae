// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISignature6 : PELTELOR.ElreVia.Core.LanguageModel.ISignature5
    {
        PELTELOR.ElreVia.Core.LanguageModel.Operator POUType { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable[] All { get; }

        System.Guid ObjectGuid { get; }

        System.Collections.Generic.IEnumerable<int> PrecompileInterfaceSignatureIds { get; }

        int PrecompileBaseSignatureId { get; }

        string OrgName { get; }

        int PrecompileParentId { get; }

        System.Guid ParentObjectGuid { get; }

        string Name { get; }

        int PrecompileId { get; }

        string LibraryPath { get; }

        bool IsCompiledLibraryObject { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] SubSignatures { get; }

        object[] Outputs { get; }

        bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag uSERDEF_UNION);

        string GetAttributeValue(object aTTRIBUTE_SIGNATURE_CRC);

        bool HasAttribute(string arg0);

        object this[int offset] { get; }
    }
}
