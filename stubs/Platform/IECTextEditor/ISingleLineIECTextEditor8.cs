// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor8 : ISingleLineIECTextEditor7
    {
        Control Control { get; }

        event EventHandler TextChanged;

        string Text { get; set; }

        Color ForeColor { get; set; }

        Color BackColor { get; set; }

        Font Font { get; set; }

        IInputAssistantCategory[] InputAssistantCategories { get; set; }

        bool AcceptsEscape { get; set; }

        bool AcceptsTab { get; set; }

        bool AcceptsEnter { get; set; }

        bool ConsiderIntelliSenseOptions { get; set; }

        void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback);
    }
}
