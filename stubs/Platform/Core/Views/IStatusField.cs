// Stand-in for the platform's frame: a field of the status bar.
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IStatusField
    {
        Color ForeColor { get; }

        Color BackColor { get; }

        int Width { get; }

        bool Visible { get; }

        /// <summary>The command run when the field is double-clicked, or null.</summary>
        ICommand DoubleClickCommand { get; }
    }
}
