// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IVisualElemListItem2 : PELTELOR.ElreVia.Core.PlugIns.IVisualElemListItem
    {
        System.Drawing.Rectangle Position { get; set; }

        string Name { get; set; }

        bool LimitedAccessRights { get; set; }

        int Id { get; set; }

        string Type { get; set; }

        string Index { get; set; }

        System.Drawing.Bitmap Image { get; set; }
    }
}
