// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor
    {
        System.Drawing.Rectangle Bounds { set; }

        System.Windows.Forms.Control Control { get; }

        int SelectionLength { get; }

        int SelectionStart { get; }

        string Text { get; set; }

        System.Drawing.Color ForeColor { get; set; }

        System.Drawing.Font Font { get; set; }

        System.Drawing.Color BackColor { get; set; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] InputAssistantCategories { get; set; }

        void Select(int intPositionOffset, int intSelectionLength);

        void SelectAll();

        void SetIntelliSenseItemsCallback(PELTELOR.ElreVia.IECTextEditor.IntelliSenseItemsCallback callback);
    }
}
