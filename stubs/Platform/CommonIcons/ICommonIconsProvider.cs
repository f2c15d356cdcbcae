// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CommonIcons
{
    public interface ICommonIconsProvider
    {
        System.Drawing.Icon GetIcon(string fOLDER_SMALL);
    }
}
