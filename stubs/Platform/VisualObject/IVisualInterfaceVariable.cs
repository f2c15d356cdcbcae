// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualInterfaceVariable
    {
        string Type { get; }

        string Name { get; }

        PELTELOR.ElreVia.Core.LanguageModel.Operator VariableType { get; }
    }
}
