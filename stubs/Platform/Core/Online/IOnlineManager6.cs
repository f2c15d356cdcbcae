// Stand-in for the platform's IOnlineManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager6 : IOnlineManager5
    {
        PELTELOR.ElreVia.Core.Online.IOnlineVarRef2 CreateParameterWatch(System.Guid guidDevice, int nModuleType, int nInstance, long lParameterId, int nBitOffset, string stType, bool bClientControlled);

        void SetProvideCredentialsHandler(PELTELOR.ElreVia.Core.ProvideCredentialsHandler callback, bool bAllowOverwrite);
    }
}
