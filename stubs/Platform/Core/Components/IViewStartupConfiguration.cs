// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IViewStartupConfiguration
    {
        void RevertOpenViewInNextSession(System.Guid viewFactoryGuid, string sOriginator);

        void OpenViewInNextSession(System.Guid viewFactoryGuid, string sOriginator);

        bool WillOpenViewInNextSession(System.Guid viewFactoryGuid, string sOriginator);
    }
}
