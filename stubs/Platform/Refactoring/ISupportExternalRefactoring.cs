// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface ISupportExternalRefactoring
    {
        bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes);

        bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences);
    }
}
