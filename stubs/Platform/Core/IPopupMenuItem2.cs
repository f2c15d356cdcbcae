// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPopupMenuItem2 : PELTELOR.ElreVia.Core.Views.IPopupMenuItem
    {
        void SetDefaultName(string defaultText);
    }
}
