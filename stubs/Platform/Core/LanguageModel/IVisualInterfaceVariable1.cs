// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVisualInterfaceVariable1 : PELTELOR.ElreVia.VisualObject.IVisualInterfaceVariable
    {
        string OrgName { get; }
    }
}
