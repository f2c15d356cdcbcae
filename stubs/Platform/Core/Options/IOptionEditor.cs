// Stand-in for the platform (declared from what its callers and implementers use): a page of the
// options dialog.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionEditor
    {
        OptionRoot OptionRoot { get; }

        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        Control CreateControl();

        bool Save(Control control, ref string stMessage, ref Control failedControl);
    }
}
