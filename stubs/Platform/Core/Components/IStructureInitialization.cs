// Stand-in for the platform (declared from what its callers use): the initial value of a
// structure, one assignment per component.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IStructureInitialization
    {
        IAssignmentExpression[] CompoInits { get; }
    }
}
