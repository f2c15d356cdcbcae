// Stand-in for the platform's views: a window part that the frame docks and shows.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IView
    {
        Control Control { get; }

        Control[] Panes { get; }

        string Caption { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        DockingPosition DefaultDockingPosition { get; }

        DockingPosition PossibleDockingPositions { get; }

        void ExecuteStandardCommand(Guid commandGuid);

        bool CanExecuteStandardCommand(Guid commandGuid);
    }
}
