// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionControl
    {
        long GetPositionOffset(System.Windows.Forms.Control control);

        void SetPositionOffset(long lPositionOffset, System.Windows.Forms.Control control);

        void InitializeBounds(System.Drawing.Rectangle nodeBounds, System.Drawing.Rectangle viewBounds);
    }
}
