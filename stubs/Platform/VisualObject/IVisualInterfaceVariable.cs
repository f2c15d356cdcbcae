// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualInterfaceVariable
    {
        string Type { get; }

        string Name { get; }

        Operator VariableType { get; }
    }
}
