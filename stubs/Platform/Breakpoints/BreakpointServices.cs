// Stand-in for the platform's breakpoint commands of the application service group.
namespace PELTELOR.ElreVia.Breakpoints
{
    public enum BreakpointServices : ushort
    {
        BPRemove = 41,
        BPNextStep = 42
    }
}
