/*
 * Diagram node view model for a free-text comment, starting 200 wide. Setting Comment raises a
 * change notification that a listening graph source can copy into its stored item. The explicit
 * IDiagramItemProxy members forward size, rotation, position and selection unchanged to the base
 * class, so interface and base callers always see the same values.
 */
using EvreZo.Common.Plugin.DriveCustomization.Models;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    public class CommentDiagramItemProxy : DiagramItemBaseProxy, ICommentDiagramItemProxy
    {
        private string comment;
        public string Comment
        {
            get { return comment; }
            // Raises the notification even when the value is unchanged.
            set { comment = value; OnPropertyChanged("Comment"); }
        }
        public CommentDiagramItemProxy()
            : base()
        {
            Width = 200;
        }
        double IDiagramItemProxy.Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }
        double IDiagramItemProxy.Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }
        double IDiagramItemProxy.RotationAngle
        {
            get { return base.RotationAngle; }
            set { base.RotationAngle = value; }
        }
        System.Windows.Point IDiagramItemProxy.Position
        {
            get { return base.Position; }
            set { base.Position = value; }
        }
        bool IDiagramItemProxy.IsSelected
        {
            get { return base.IsSelected; }
            set { base.IsSelected = value; }
        }
    }
}
