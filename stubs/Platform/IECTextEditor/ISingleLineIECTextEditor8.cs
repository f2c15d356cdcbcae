// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor8 : PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor7
    {
        System.Windows.Forms.Control Control { get; }

        event System.EventHandler TextChanged;

        string Text { get; set; }

        System.Drawing.Color ForeColor { get; set; }

        System.Drawing.Color BackColor { get; set; }

        System.Drawing.Font Font { get; set; }

        PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] InputAssistantCategories { get; set; }

        bool AcceptsEscape { get; set; }

        bool AcceptsTab { get; set; }

        bool AcceptsEnter { get; set; }

        bool ConsiderIntelliSenseOptions { get; set; }

        void SetIntelliSenseItemsCallback(PELTELOR.ElreVia.IECTextEditor.IntelliSenseItemsCallback callback);
    }
}
