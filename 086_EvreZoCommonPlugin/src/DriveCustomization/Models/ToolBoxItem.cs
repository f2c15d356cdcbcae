/*
 * Plain data holder for one toolbox entry: its name, its kind, and whether it is an output
 * terminal, all freely settable with no checks.
 */
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    public class ToolBoxItem : IDiagramToolBoxItem
    {
        public bool IsOutputTerminal
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public ToolBoxItemType ToolBoxItemType
        {
            get;
            set;
        }
    }
}
