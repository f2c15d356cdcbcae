// Stand-in for the platform's commands of the application service group for forces and flow control.
namespace PELTELOR.ElreVia.Core.Online
{
    public enum OnlinePlcService : ushort
    {
        ListForcedVariables = 50,
        FlowControlEx = 52
    }
}
