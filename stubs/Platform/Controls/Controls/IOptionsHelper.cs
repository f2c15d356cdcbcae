// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IOptionsHelper
    {
        bool LastSortOrderAscending { get; set; }

        int LastSortedColumn { get; set; }
    }
}
