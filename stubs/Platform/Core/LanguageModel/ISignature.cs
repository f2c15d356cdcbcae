// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISignature
    {
        string OrgName { get; }

        ISignature[] SubSignatures { get; }

        string LibraryPath { get; }

        Guid ObjectGuid { get; }

        IVariable[] All { get; }

        IVariable[] AllInputs { get; }

        string Name { get; }

        Operator POUType { get; }

        Guid ParentObjectGuid { get; }

        int BaseSignatureId { get; }

        string[] Attributes { get; }

        int Id { get; }

        byte[] TaskReferenceList { get; }

        IVariable[] Outputs { get; }

        IVariable[] Constant { get; }

        IEnumerable<int> InterfaceIds { get; }

        Func<string, string> GetAttributeValue { get; }

        object BaseSignature { get; }

        int Size { get; }

        int CalleeSize { get; }

        IVariable[] InOuts { get; }

        IVariable[] Inputs { get; }

        IVariable[] Locals { get; }

        int ParentSignatureId { get; }

        IVariable[] AllOutputs { get; }

        IDataLocation FPDataLocation { get; }

        IMessages Messages { get; }

        IVariable[] Temps { get; }

        Guid MessageGuid { get; }

        bool GetFlag(SignatureFlag isTypeSignature);

        bool HasAttribute(object stAttributeName);

        IVariable this[object stVarName] { get; }

        ISignature GetSubSignature(string name);
        object LibraryId { get; }
    }
}
