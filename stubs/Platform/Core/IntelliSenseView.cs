// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Here Close, SetSelection, Show and Initialize throw NotImplementedException; the platform's
    /// do not.
    /// </summary>
    public class IntelliSenseView
    {
        public IntelliSenseView()
        {
        }
        public event IntelliSenseEventHandler Done;

        public void Close(bool arg0)
        {
            throw new NotImplementedException();
        }

        public void SetSelection(string stIntellisenseToken, bool arg1)
        {
            throw new NotImplementedException();
        }

        public void Show(Point pt, int nWidth)
        {
            throw new NotImplementedException();
        }

        public void Initialize(TextBox textBox, IntelliSenseItem[] isits)
        {
            throw new NotImplementedException();
        }
    }
}
