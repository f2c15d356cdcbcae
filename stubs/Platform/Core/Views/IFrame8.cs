// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IFrame8 : PELTELOR.ElreVia.Core.Views.IFrame7
    {
        event System.EventHandler ActiveViewChanged;
        void RaiseActiveViewChanged();
    }
}
