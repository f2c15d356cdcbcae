using System.ComponentModel;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// Diagram item that shows a single parameter node through Parameter.
    /// </summary>
    public interface IParameterDiagramItemProxy : IDiagramItemProxy, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        /// <value>
        /// The parameter.
        /// </value>
        IDataElementNode Parameter { get; set; }
    }
}
