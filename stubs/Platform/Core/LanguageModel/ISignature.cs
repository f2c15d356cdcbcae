// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISignature
    {
        string OrgName { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] SubSignatures { get; }

        string LibraryPath { get; }

        System.Guid ObjectGuid { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable[] All { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable[] AllInputs { get; }

        string Name { get; }

        PELTELOR.ElreVia.Core.LanguageModel.Operator POUType { get; }

        System.Guid ParentObjectGuid { get; }

        int BaseSignatureId { get; }

        string[] Attributes { get; }

        int Id { get; }

        byte[] TaskReferenceList { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable[] Outputs { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable[] Constant { get; }

        System.Collections.Generic.IEnumerable<int> InterfaceIds { get; }

        System.Func<string, string> GetAttributeValue { get; }

        object BaseSignature { get; }

        int Size { get; }

        int CalleeSize { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable[] InOuts { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable[] Inputs { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVariable[] Locals { get; }

        int ParentSignatureId { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IAllOutputs AllOutputs { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation FPDataLocation { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IMessages Messages { get; }

        object Temps { get; }

        System.Guid MessageGuid { get; }

        bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag isTypeSignature);

        bool HasAttribute(object stAttributeName);

        PELTELOR.ElreVia.Core.LanguageModel.IVariable this[object stVarName] { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature GetSubSignature(string arg0);
        object LibraryId { get; }
    }
}
