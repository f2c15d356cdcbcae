// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor3 : PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor2
    {
        System.Drawing.Rectangle Bounds { get; set; }

        string Text { get; set; }

        System.Windows.Forms.Control Control { get; }

        bool ReadOnly { get; set; }

        event System.Windows.Forms.KeyEventHandler KeyDown;

        event System.EventHandler TextChanged;

        System.Drawing.Font Font { get; set; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] InputAssistantCategories { get; set; }

        void Select(int nStart, int nLength);

        void SetIntelliSenseItemsCallback(PELTELOR.ElreVia.IECTextEditor.IntelliSenseItemsCallback callback);
    }
}
