// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OnlineCommands
{
    public interface IApplicationObject6 : PELTELOR.ElreVia.ApplicationObject.IApplicationObject5
    {
    }
}
