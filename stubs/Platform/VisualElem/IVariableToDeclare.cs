// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVariableToDeclare
    {
        string[] VariableNames { get; set; }

        string Type { get; set; }

        int Count { get; }
    }
}
