/*
 * A diagram item for a terminal, tied to a macro, with a terminal function string and an output
 * flag.
 */
using PELTELOR.ElreVia.Core.Components;
using System.ComponentModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ITerminalDiagramItem : IDiagramItem, IHasMacroId, INotifyPropertyChanged
    {
        string TerminalFunction { get; set; }

        bool IsOutputTerminal { get; set; }
    }
}
