// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IVisualInterfaceVariable2 : PELTELOR.ElreVia.VisualObject.IVisualInterfaceVariable
    {
        long SourcePosition { get; }

        string Type { get; }

        string OrgName { get; }

        PELTELOR.ElreVia.Core.LanguageModel.Operator VariableType { get; }

        string Name { get; }
    }
}
