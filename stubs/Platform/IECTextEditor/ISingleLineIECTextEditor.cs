// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor
    {
        Rectangle Bounds { set; }

        Control Control { get; }

        int SelectionLength { get; }

        int SelectionStart { get; }

        string Text { get; set; }

        Color ForeColor { get; set; }

        Font Font { get; set; }

        Color BackColor { get; set; }

        IInputAssistantCategory[] InputAssistantCategories { get; set; }

        void Select(int intPositionOffset, int intSelectionLength);

        void SelectAll();

        void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback);
    }
}
