// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class IntelliSenseView
    {
        public IntelliSenseView()
        {
        }
        public event PELTELOR.ElreVia.Core.IntelliSenseEventHandler Done;

        public void Close(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SetSelection(string stIntellisenseToken, bool arg1)
        {
            throw new System.NotImplementedException();
        }

        public void Show(System.Drawing.Point pt, int nWidth)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(System.Windows.Forms.TextBox textBox, PELTELOR.ElreVia.Controls.Controls.IntelliSenseItem[] isits)
        {
            throw new System.NotImplementedException();
        }
    }
}
