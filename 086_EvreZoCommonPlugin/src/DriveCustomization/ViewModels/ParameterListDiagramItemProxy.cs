/*
 * Picture node view model extended with a parent menu id and a collection of data element nodes,
 * and it inherits the picture's image handling. Its constructor runs after the picture
 * constructor, so its width of 180 replaces the inherited 200. Because it is also an
 * IPictureDiagramItemProxy, type checks elsewhere must test for the list interface first.
 */
using System.Collections.ObjectModel;
using EvreZo.Common.Plugin.DriveCustomization.Models;
using EvreZo.Common.Plugin.DriveCustomization.ViewModels;


namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    public class ParameterListDiagramItemProxy : PictureDiagramItemProxy, IParameterListDiagramItemProxy
    {
        /// <summary>
        /// Defaults to 0 and raises no change notification.
        /// </summary>
        public int ParentMenuId { get; set; } = 0;
       
        public ObservableCollection<IDataElementNode> ParameterChildren
        {
            get
            {
                return parameterChildren;


            }
            set
            {



                parameterChildren = value;

            }
        }
        /// <summary>
        /// Starts as an empty collection, so it is not null unless a caller sets it to null. The
        /// setter replaces the reference without notification.
        /// </summary>
        private ObservableCollection<IDataElementNode> parameterChildren = new ObservableCollection<IDataElementNode>();
        public ParameterListDiagramItemProxy()
            : base()
        {
            Width = 180;
        }
         /// <summary>
         /// Forwards to the base width, so interface and base callers see the same value.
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
