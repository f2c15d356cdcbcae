// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    public interface IFdtCreateDevDescFactory3 : PELTELOR.ElreVia.Core.Components.IFdtCreateDevDescFactory2
    {
    }
}
