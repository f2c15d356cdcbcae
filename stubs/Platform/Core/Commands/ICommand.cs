// Stand-in for the platform's commands: what the command manager and the frame show and run.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommand
    {
        /// <summary>The type guid of the command's category.</summary>
        Guid Category { get; }

        string Name { get; }

        string Description { get; }

        string ToolTipText { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        bool Enabled { get; }

        bool IsVisible(bool bContextMenu);

        void ExecuteBatch(string[] arguments);

        void AddedToUI();

        void RemovedFromUI();
    }
}
