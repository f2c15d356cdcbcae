/*
 * Holds one data element node as a diagram item that is 240 wide by default, and exposes the
 * shared geometry and selection through IDiagramItemProxy.
 */
namespace EvreZo.Common.Plugin.SoftParameters.ViewModels
{
    using System.Windows;
    using Models;
    public class ParameterDiagramItemProxy : DiagramItemBaseProxy, IParameterDiagramItemProxy
    {
        private IDataElementNode parameter = null;
        public ParameterDiagramItemProxy()
        {
            this.Width = 240d;
        }

        /// <summary>
        /// A plain holder that raises no property-change notification when the node is replaced.
        /// </summary>
        public IDataElementNode Parameter
        {
            get { return this.parameter; }
            set { this.parameter = value; }
        }

        #region IDiagramItemProxy Members
        /// <summary>
        /// The explicit interface members forward straight to the base class, so reads and writes
        /// through IDiagramItemProxy and through the class itself reach the same values.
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
