// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class SymbolConfigConsistencyProblem
    {
        public object Severity { get; set; }

        public object Position { get; set; }

        public object Message { get; set; }
    }
}
