// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ITreeTableViewEditor2 : PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor
    {
        long GetPositionOffset(System.Windows.Forms.Control control);

        void SetPositionOffset(long lPositionOffset, System.Windows.Forms.Control control);
    }
}
