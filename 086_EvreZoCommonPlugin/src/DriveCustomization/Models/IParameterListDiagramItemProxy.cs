using System.Collections.ObjectModel;
using System.ComponentModel;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// Picture item that also lists parameter nodes under ParentMenuId. ParameterChildren is
    /// observable, so views follow additions and removals.
    /// </summary>
    public interface IParameterListDiagramItemProxy : IPictureDiagramItemProxy, IDiagramItemProxy, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the parent menu identifier.
        /// </summary>
        /// <value>
        /// The parent menu identifier.
        /// </value>
        int ParentMenuId { get; set; }

        /// <summary>
        /// Gets or sets the parameter children.
        /// </summary>
        /// <value>
        /// The parameter children.
        /// </value>
        ObservableCollection<IDataElementNode> ParameterChildren { get; set; }
    }
}
