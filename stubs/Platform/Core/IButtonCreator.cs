// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IButtonCreator
    {
        string ButtonStateExpression { get; set; }

        string ToggleColorExpression { get; set; }
    }
}
