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

        /// <summary>Stores what the page's control shows; false (with a message and the control at fault) when it cannot.</summary>
        bool Save(Control control, ref string stMessage, ref Control failedControl);
    }
}
