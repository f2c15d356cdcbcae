// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor3 : ISingleLineIECTextEditor2
    {
        Rectangle Bounds { get; set; }

        string Text { get; set; }

        Control Control { get; }

        bool ReadOnly { get; set; }

        event KeyEventHandler KeyDown;

        event EventHandler TextChanged;

        Font Font { get; set; }

        IInputAssistantCategory[] InputAssistantCategories { get; set; }

        void Select(int nStart, int nLength);

        void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback);
    }
}
