using System.ComponentModel;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// Diagram item carrying free text in Comment, with change notification.
    /// </summary>
    public interface ICommentDiagramItemProxy : IDiagramItemProxy, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        string Comment { get; set; }
    }
}
