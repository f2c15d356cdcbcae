// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVisualInterfaceVariable1 : IVisualInterfaceVariable
    {
        string OrgName { get; }
    }
}
