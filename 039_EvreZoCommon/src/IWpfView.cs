/*
 * A dockable WPF view: caption, description, small and large icons, its main control and panes,
 * default and allowed docking positions, and a check and execute pair for standard commands
 * identified by Guid.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IWpfView
    {
        bool CanExecuteStandardCommand(Guid commandGuid);

        void ExecuteStandardCommand(Guid commandGuid);

        string Caption { get; }

        Control Control { get; }

        DockingPosition DefaultDockingPosition { get; }

        string Description { get; }

        ImageSource LargeIcon { get; }

        Control[] Panes { get; }

        DockingPosition PossibleDockingPositions { get; }

        ImageSource SmallIcon { get; }
    }
}
