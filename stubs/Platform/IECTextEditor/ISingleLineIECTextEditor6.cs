// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor6 : ISingleLineIECTextEditor5
    {
        string Text { get; set; }

        IInputAssistantCategory[] InputAssistantCategories { get; set; }

        Control Control { get; }

        bool ReadOnly { get; set; }

        event EventHandler TextChanged;

        Color ForeColor { get; set; }

        Color BackColor { get; set; }

        Font Font { get; set; }

        bool AcceptsEscape { get; set; }

        bool AcceptsTab { get; set; }

        bool AcceptsEnter { get; set; }

        event KeyEventHandler KeyDown;

        void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback);
    }
}
