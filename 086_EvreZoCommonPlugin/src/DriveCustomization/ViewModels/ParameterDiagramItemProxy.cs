/*
 * Diagram node view model that references a data element node as its parameter and starts 240
 * wide. Parameter is a plain field-backed property that raises no change notification, so
 * replacing it is not copied to a stored item through property-changed handlers.
 */
using EvreZo.Common.Plugin.DriveCustomization.Models;


namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    public class ParameterDiagramItemProxy : DiagramItemBaseProxy, IParameterDiagramItemProxy
    {
        /// <summary>
        /// Populate sets this from the stored item's Parameter when the node is rebuilt.
        /// </summary>
        public IDataElementNode Parameter
        {
            get
            {
                return parameter;


            }
            set
            {



                parameter = value;

            }
        }
        private IDataElementNode parameter = null;
        public ParameterDiagramItemProxy()
            : base()
        {
            Width = 240;
        }
        /// <summary>
        /// These explicit interface members forward to the base properties, so reads and writes
        /// through IDiagramItemProxy and through the base agree.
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
