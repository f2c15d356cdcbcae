// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public interface INavigatorControl3 : PELTELOR.ElreVia.Controls.INavigatorControl2
    {
        bool SortAscending { get; }

        System.Guid StructuredViewGuid { get; }

        int ProjectHandle { get; }
    }
}
