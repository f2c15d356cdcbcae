/*
 * Extends a running refactoring with follow-up renames for cam objects. It collects the rename
 * operations that target cam objects, keyed by object guid. It then drops each object whose
 * signature is already being renamed. For every object left, it adds a signature rename to the
 * name CAMObject.GetGVLName builds from the new name, followed by a variable rename from the old
 * name to the new one.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using System.Linq;

namespace PELTELOR.ElreVia.CAMObject
{
    [TypeGuid("{078079F7-2989-461C-B6E7-EDDDC48392E0}")]
    public class ProvideCamVariableNameRefactoring : IProvideDependentRefactorings
    {
        public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
        {
            System.Collections.Generic.Dictionary<Guid, IRefactoringRenameLanguageModelProvidingObjectOperation> dic = new System.Collections.Generic.Dictionary<Guid,IRefactoringRenameLanguageModelProvidingObjectOperation>();
            foreach (IRefactoringRenameLanguageModelProvidingObjectOperation op in args.Operation.OfType<IRefactoringRenameLanguageModelProvidingObjectOperation>())
            {
                if (IsCamObject(op.ObjectGuid))
                {
                    // Dictionary.Add throws if two rename operations name the same cam object
                    // guid.
                    dic.Add(op.ObjectGuid, op);
                }
            }
            foreach (IRefactoringRenameSignatureOperation op in args.Operation.OfType<IRefactoringRenameSignatureOperation>())
            {
                if (IsCamObject(op.Signature.ObjectGuid))
                {
                    // A signature rename already present for this object removes it, so it gets no
                    // second signature or variable operation.
                    dic.Remove(op.Signature.ObjectGuid);
                }
            }
            foreach (IRefactoringRenameLanguageModelProvidingObjectOperation op in dic.Values)
            {
                IRefactoringFactories2 fac = (IRefactoringFactories2)APEnvironment.RefactoringService.Factories;
                // The signature gets the derived name, while the variable operation below keeps
                // the raw new name.
                IRefactoringRenameSignatureOperation signatureOp = fac.CreateRenameSignatureOperation(op.ObjectGuid, op.Reason, CAMObject.GetGVLName(op.NewName));
                args.AddOperation(signatureOp);
                IRefactoringRenameVariableOperation variableOp = fac.CreateRenameVariableOperation(op.ObjectGuid, op.OldName, op.Reason, op.NewName);
                args.AddOperation(variableOp);
            }
        }

        static bool IsCamObject(Guid gdObj)
        {
            // Objects are looked up only in the primary project; a guid missing there is not
            // treated as a cam object.
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdObj))
                return false;
            var ostub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObj);
            return typeof(ICAMObject).IsAssignableFrom(ostub.ObjectType);
        }
    }
}
