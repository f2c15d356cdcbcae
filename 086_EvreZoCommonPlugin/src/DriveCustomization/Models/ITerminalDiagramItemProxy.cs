using System.ComponentModel;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// Diagram item for a drive terminal. TerminalFunction holds its function as text;
    /// IsOutputTerminal is false for anything not an output.
    /// </summary>
    public interface ITerminalDiagramItemProxy : IDiagramItemProxy, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the terminal function.
        /// </summary>
        /// <value>
        /// The terminal function.
        /// </value>
        string TerminalFunction { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is output terminal.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is output terminal; otherwise, <c>false</c>.
        /// </value>
        bool IsOutputTerminal { get; set; }
    }
}
