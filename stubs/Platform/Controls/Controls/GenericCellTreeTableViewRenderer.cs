// Stand-in for the platform: the tree-table control family (written from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Draws a GenericCellTreeTableViewCellData as the text it gives.</summary>
    public class GenericCellTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public static readonly ITreeTableViewRenderer Generic = new GenericCellTreeTableViewRenderer();

        public GenericCellTreeTableViewRenderer()
            : base(false)
        {
        }
    }
}
