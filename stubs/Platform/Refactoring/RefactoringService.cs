// Stand-in for the platform's refactoring service (a platform plug-in this repo holds none of). The
// rename of an object that provides a language model is handed to the parts' dependent refactoring
// providers, as the platform does, and each rename that they and the object's own rename give is
// performed on the references in the project's texts: without the compiler's cross references, the
// old name as a whole identifier (in any case) in each searchable text block of the project's
// objects becomes the new one. Its helper hands a refactoring on to the embedded objects of an
// object that support it.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Refactoring
{
    [SystemInterface("PELTELOR.ElreVia.Refactoring.IRefactoringService")]
    public class RefactoringService : IRefactoringService, IRefactoringHelper, IAutomaticRefactoringHelper, IRefactoringFactories2
    {
        public event EventHandler<RefactoringCommittedEventArgs> RefactoringCommitted;

        public event EventHandler<RefactoringExecutionEventArgs> RefactoringPerformed;

        public IRefactoringHelper Helper
        {
            get { return this; }
        }

        public IRefactoringFactories Factories
        {
            get { return this; }
        }

        public IAutomaticRefactoringHelper AutomaticRefactoringHelper
        {
            get { return this; }
        }

        /// <summary>
        /// Renames the references of an object that provides a language model and what the dependent
        /// refactoring providers add to its rename; the rename of the object itself goes on after.
        /// </summary>
        public AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfObject(Guid configContext, int nProjectHandle, Guid objectGuid, string stNewName)
        {
            IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            if (!typeof(ILanguageModelProvider).IsAssignableFrom(mos.ObjectType))
                return AutomaticRefactoringQueryResult.Succeeded;
            var args = new RefactoringCollectDependingRefactoringsEventArgs(new[] { new RenameObjectOperation(mos, configContext, stNewName) });
            foreach (IProvideDependentRefactorings provider in ComponentManager.Singleton.CreateAll(typeof(IProvideDependentRefactorings)))
                provider.ProvideDependentRefactorings(args);
            foreach (RenameOperation operation in args.Operation.OfType<RenameOperation>().Where(o => o.OldName != null && o.OldName != o.NewName).ToList())
                RenameReferences(nProjectHandle, operation.OldName, operation.NewName);
            return AutomaticRefactoringQueryResult.Succeeded;
        }

        static void RenameReferences(int nProjectHandle, string stOldName, string stNewName)
        {
            var identifier = new Regex("(?<![A-Za-z0-9_])" + Regex.Escape(stOldName) + "(?![A-Za-z0-9_])", RegexOptions.IgnoreCase);
            foreach (Guid objectGuid in SystemInstances.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                if (!Searchable(SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object).Any(p => Blocks(p).Any(b => identifier.IsMatch(b.Text ?? string.Empty))))
                    continue;
                IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);
                bool bCommit = false;
                try
                {
                    foreach (IFindReplace part in Searchable(mo.Object))
                        foreach (SearchableTextBlock block in Blocks(part).Reverse())
                            foreach (Match match in identifier.Matches(block.Text ?? string.Empty).Cast<Match>().Reverse())
                                part.Replace(Position(block, match.Index), match.Length, stNewName);
                    bCommit = true;
                }
                finally
                {
                    SystemInstances.ObjectMgr.SetObject(mo, bCommit, null);
                }
            }
        }

        /// <summary>The object when it has searchable texts, else those of its embedded objects that have.</summary>
        static IFindReplace[] Searchable(IObject obj)
        {
            if (obj is IFindReplace)
                return new[] { (IFindReplace)obj };
            return (obj.EmbeddedObjects ?? new IEmbeddedObject[0]).OfType<IFindReplace>().ToArray();
        }

        static SearchableTextBlock[] Blocks(IFindReplace part)
        {
            return part.GetSearchableTextBlocks() ?? new SearchableTextBlock[0];
        }

        /// <summary>The position of an offset of the block's text, as its position ids and offsets tell.</summary>
        static long Position(SearchableTextBlock block, int nOffset)
        {
            if (block.PositionIds == null || block.PositionOffsets == null)
                return nOffset;
            int i = block.PositionOffsets.Length - 1;
            while (i > 0 && block.PositionOffsets[i] > nOffset)
                i--;
            return i < 0 ? nOffset : PositionHelper.CombinePosition(block.PositionIds[i], nOffset - block.PositionOffsets[i]);
        }

        public IRefactoringRenamePropertyOperation CreateRenamePropertyOperation(Guid parentGuid, string orgPropName, object reason, string newName)
        {
            return new RenamePropertyOperation(parentGuid, orgPropName, reason, newName);
        }

        public IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(Guid objectGuid, object reason, object newName)
        {
            return new RenameSignatureOperation(objectGuid, SignatureName(objectGuid), reason, Convert.ToString(newName));
        }

        public IRefactoringRenameSignatureOperation CreateRenameSignatureOperation(object objectGuid, object reason, string newName)
        {
            return CreateRenameSignatureOperation((Guid)objectGuid, reason, (object)newName);
        }

        public IRefactoringRenameVariableOperation CreateRenameVariableOperation(object objectGuid, object oldName, object reason, object newName)
        {
            return new RenameVariableOperation((Guid)objectGuid, Convert.ToString(oldName), reason, Convert.ToString(newName));
        }

        /// <summary>
        /// The name of the object's signature: the element of its language model (in the primary
        /// project) whose id is the object's guid; null when there is none.
        /// </summary>
        static string SignatureName(Guid objectGuid)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            ILanguageModelProvider provider = project == null || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, objectGuid) ? null
                : SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, objectGuid).Object as ILanguageModelProvider;
            string stLanguageModel = provider == null ? null : provider.GetLanguageModel();
            if (string.IsNullOrEmpty(stLanguageModel))
                return null;
            Guid id;
            XElement element = XDocument.Parse(stLanguageModel).Descendants()
                .FirstOrDefault(e => Guid.TryParse((string)e.Attribute("id"), out id) && id == objectGuid);
            return element == null ? null : (string)element.Attribute("name");
        }

        /// <summary>True when any of the embedded objects supports the operation.</summary>
        public bool CheckRefactoringSupportForEmbeddedObjects(Type operation, IEmbeddedObject[] embeddedObjects)
        {
            foreach (IEmbeddedObject embedded in embeddedObjects ?? new IEmbeddedObject[0])
            {
                ISupportRefactoring support = embedded as ISupportRefactoring;
                if (support != null && support.Supports(operation))
                    return true;
            }
            return false;
        }

        /// <summary>Lets each embedded object that supports refactoring perform it; true when any changed.</summary>
        public bool PerformRefactoringForEmbeddedObjects(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, IEmbeddedObject[] embeddedObjects)
        {
            bool bChanged = false;
            foreach (IEmbeddedObject embedded in embeddedObjects ?? new IEmbeddedObject[0])
            {
                ISupportRefactoring support = embedded as ISupportRefactoring;
                if (support != null && support.Perform(refactoringEvent, crossReferences))
                    bChanged = true;
            }
            return bChanged;
        }
    }
}
