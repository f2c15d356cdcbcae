using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EvreZo.Common.Plugin.DriveCustomization
{
    using EvreZo.Common.Plugin.DriveCustomization.Models;
    using EvreZo.Common.SoftParameters;

    /// <summary>
    /// Holds the toolbox groups shown by the diagram editor. UpdateToolBoxItems refreshes their
    /// items from the given menus; the observable collection lets the view follow changes.
    /// </summary>
    public interface IDiagramToolBoxManager
    {
        /// <summary>
        /// Gets the tool boxes.
        /// </summary>
        /// <value>
        /// The tool boxes.
        /// </value>
        ObservableCollection<ToolBox> ToolBoxes { get; }

        /// <summary>
        /// Updates the tool box items.
        /// </summary>
        void UpdateToolBoxItems(IEnumerable<ISoftMenuNew> menus);
    }
}
