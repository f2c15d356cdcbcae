/*
 * Extends a rename-property refactoring to related accessors. Each requested rename is keyed by
 * object GUID and upper-cased old name. For its getter and setter, every related property accessor
 * of that old name that is not yet keyed gets its own rename to the same new name, added to both
 * the map and the operation.
 */
namespace PELTELOR.ElreVia.PropertyObject
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.Refactoring;

	[TypeGuid("{ea0a4e89-1609-4ee0-82ce-8a0ce36583c2}")]
	public class RefactoringDerivedMethodInjector : IProvideDependentRefactorings {
		private const SignatureRelationFlags FLAGS = (SignatureRelationFlags)775;

		public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args) {
			Dictionary<Tuple<Guid, string>, IRefactoringRenamePropertyOperation> renames = new Dictionary<Tuple<Guid, string>, IRefactoringRenamePropertyOperation>();
			foreach (IRefactoringRenamePropertyOperation op in ((IEnumerable)args.Operation).OfType<IRefactoringRenamePropertyOperation>()) {
				renames[Tuple.Create(op.Signature.ObjectGuid, op.OldName.ToUpperInvariant())] = op;
			}

			// Iterates a snapshot because the map grows inside the loop; renames added here are
			// not followed further.
			foreach (IRefactoringRenamePropertyOperation rename in renames.Values.ToArray()) {
				foreach (ISignature accessor in new ISignature[] { rename.Getter, rename.Setter }) {
					if (accessor == null)
						continue;
					foreach (IRelatedSignature related in APEnvironment.CrossReferenceService.GetRelatedSignatures(accessor, FLAGS)) {
						if (!related.Signature.HasAttribute("property"))
							continue;
						string name = related.Signature.Name;
						// Only upper-case prefixes match. Stripping five characters turns
						// __GETSPEED into SPEED for the key.
						if (!name.StartsWith("__GET") && !name.StartsWith("__SET"))
							continue;
						Guid parentGuid = related.Signature.ParentObjectGuid;
						string propName = name.Substring(5);
						if (propName.Length == 0)
							continue;
						Tuple<Guid, string> key = Tuple.Create(parentGuid, propName);
						if (renames.ContainsKey(key))
							continue;
						string orgPropName = related.Signature.OrgName.Substring(5);
						if (orgPropName.Equals(rename.OldName, StringComparison.OrdinalIgnoreCase)) {
							IRefactoringRenamePropertyOperation derivedRename = APEnvironment.RefactoringService.Factories.CreateRenamePropertyOperation(parentGuid, orgPropName, related.Reason, rename.NewName);
							renames.Add(key, derivedRename);
							args.AddOperation(derivedRename);
						}
					}
				}
			}
		}
	}
}
