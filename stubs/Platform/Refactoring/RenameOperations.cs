// Stand-in for the platform's rename operations of a refactoring: what is renamed (the object, its
// signature, a variable or a property, found by the object's guid) from which name to which.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Refactoring
{
    public abstract class RenameOperation : IRefactoringOperation
    {
        protected RenameOperation(Guid objectGuid, string stOldName, object reason, string stNewName)
        {
            ObjectGuid = objectGuid;
            OldName = stOldName;
            Reason = reason;
            NewName = stNewName;
        }

        public Guid ObjectGuid { get; private set; }

        public string OldName { get; private set; }

        public object Reason { get; private set; }

        public string NewName { get; private set; }
    }

    /// <summary>The rename of an object that provides a language model (its references follow it).</summary>
    public class RenameObjectOperation : RenameOperation, IRefactoringRenameLanguageModelProvidingObjectOperation
    {
        public RenameObjectOperation(IMetaObjectStub mos, object reason, string stNewName)
            : base(mos.ObjectGuid, mos.Name, reason, stNewName)
        {
            MetaObjectStub = mos;
        }

        public IMetaObjectStub MetaObjectStub { get; private set; }

        object IRefactoringRenameLanguageModelProvidingObjectOperation.OldName
        {
            get { return OldName; }
        }
    }

    /// <summary>The rename of the signature that an object declares.</summary>
    public class RenameSignatureOperation : RenameOperation, IRefactoringRenameSignatureOperation
    {
        public RenameSignatureOperation(Guid objectGuid, string stOldName, object reason, string stNewName)
            : base(objectGuid, stOldName, reason, stNewName)
        {
            Signature = new Signature(-1, stOldName, Operator.Gvl) { ObjectGuid = objectGuid };
        }

        public ISignature Signature { get; private set; }
    }

    /// <summary>The rename of a variable that an object declares.</summary>
    public class RenameVariableOperation : RenameOperation, IRefactoringRenameVariableOperation
    {
        public RenameVariableOperation(Guid objectGuid, string stOldName, object reason, string stNewName)
            : base(objectGuid, stOldName, reason, stNewName)
        {
        }
    }

    /// <summary>The rename of a property of a function block (its accessors are not known here).</summary>
    public class RenamePropertyOperation : RenameOperation, IRefactoringRenamePropertyOperation
    {
        public RenamePropertyOperation(Guid parentGuid, string stOldName, object reason, string stNewName)
            : base(parentGuid, stOldName, reason, stNewName)
        {
            Signature = new Signature(-1, stOldName, Operator.FunctionBlock) { ObjectGuid = parentGuid };
        }

        public ISignature Setter
        {
            get { return null; }
        }

        public ISignature Getter
        {
            get { return null; }
        }

        public ISignature Signature { get; private set; }
    }
}
