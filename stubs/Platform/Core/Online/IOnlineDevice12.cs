// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice12 : IOnlineDevice11
    {
        byte[] CreateReadMonitoringService(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef, int id);
    }
}
