// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IVisualInterfaceVariable2 : IVisualInterfaceVariable
    {
        long SourcePosition { get; }

        string OrgName { get; }
    }
}
