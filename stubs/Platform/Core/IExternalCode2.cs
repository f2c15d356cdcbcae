// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IExternalCode2 : PELTELOR.ElreVia.Utilities.IExternalCode
    {
        event PELTELOR.ElreVia.Core.OnlineHelp.PathChangedEventHandler PathChanged;
    }
}
