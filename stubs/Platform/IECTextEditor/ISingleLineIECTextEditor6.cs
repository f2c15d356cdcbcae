// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor6 : PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor5
    {
        string Text { get; set; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] InputAssistantCategories { get; set; }

        System.Windows.Forms.Control Control { get; }

        bool ReadOnly { get; set; }

        event System.EventHandler TextChanged;

        System.Drawing.Color ForeColor { get; set; }

        System.Drawing.Color BackColor { get; set; }

        System.Drawing.Font Font { get; set; }

        bool AcceptsEscape { get; set; }

        bool AcceptsTab { get; set; }

        bool AcceptsEnter { get; set; }

        event System.Windows.Forms.KeyEventHandler KeyDown;

        void SetIntelliSenseItemsCallback(PELTELOR.ElreVia.IECTextEditor.IntelliSenseItemsCallback callback);
    }
}
