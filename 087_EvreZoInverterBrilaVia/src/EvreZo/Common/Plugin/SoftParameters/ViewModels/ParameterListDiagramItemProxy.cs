/*
 * Diagram item that holds a picture, a list of data element nodes and a parent menu id. It derives
 * from PictureDiagramItemProxy, whose constructor runs first and sets the width to 200; this
 * constructor then changes it, so new instances are 180 wide.
 */
namespace EvreZo.Common.Plugin.SoftParameters.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using Models;

    public class ParameterListDiagramItemProxy : PictureDiagramItemProxy, IParameterListDiagramItemProxy
    {
        private ObservableCollection<IDataElementNode> parameterChildren = new ObservableCollection<IDataElementNode>();
        public ParameterListDiagramItemProxy()
        {
            this.Width = 180d;
        }

        public int ParentMenuId
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as an empty collection; the setter swaps in another instance, null included,
        /// without raising a change notification.
        /// </summary>
        public ObservableCollection<IDataElementNode> ParameterChildren
        {
            get { return this.parameterChildren; }
            set { this.parameterChildren = value; }
        }

        #region IDiagramItemProxy Members
        /// <summary>
        /// These members forward to the base members, so interface access and class access share
        /// one size, angle, position and selection.
        /// </summary>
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

        Point IDiagramItemProxy.Position
        {
            get { return base.Position; }
            set { base.Position = value; }
        }

        bool IDiagramItemProxy.IsSelected
        {
            get { return base.IsSelected; }
            set { base.IsSelected = value; }
        }
        #endregion
    }
}
