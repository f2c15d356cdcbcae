// Stand-in for the platform's refactoring service (a platform plug-in this repo holds none of). It
// runs no refactoring of its own, so it commits none and lets a rename go on; its helper hands a
// refactoring on to the embedded objects of an object that support it.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Refactoring
{
    [SystemInterface("PELTELOR.ElreVia.Refactoring.IRefactoringService")]
    public class RefactoringService : IRefactoringService, IRefactoringHelper, IAutomaticRefactoringHelper
    {
        public event EventHandler<RefactoringCommittedEventArgs> RefactoringCommitted;

        public event EventHandler<RefactoringExecutionEventArgs> RefactoringPerformed;

        public IRefactoringHelper Helper
        {
            get { return this; }
        }

        public IRefactoringFactories Factories
        {
            get { return null; }
        }

        public IAutomaticRefactoringHelper AutomaticRefactoringHelper
        {
            get { return this; }
        }

        /// <summary>No automatic refactoring comes with a rename here: the rename goes on as it is.</summary>
        public AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfObject(Guid configContext, int nProjectHandle, Guid objectGuid, string stNewName)
        {
            return AutomaticRefactoringQueryResult.Succeeded;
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
