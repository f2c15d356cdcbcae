/*
 * Diagram item for a terminal that stores its function text and whether it is an output, and
 * notifies bound views when either changes. New items start at 230 by 20.
 */
using System.Windows;
using EvreZo.Common.Plugin.SoftParameters.Models;

namespace EvreZo.Common.Plugin.SoftParameters.ViewModels
{
    public class TerminalDiagramItemProxy : DiagramItemBaseProxy, ITerminalDiagramItemProxy
    {
        private string terminalFunction;
        private bool isOutputTerminal;
        
        public TerminalDiagramItemProxy()
        {
                this.Width = 230d;
            this.Height=20d;
        }
        public bool IsOutputTerminal
        {
            get { return this.isOutputTerminal; }
            set
            {
                this.isOutputTerminal = value;
                // Output terminals are widened to 240; setting the flag back to false leaves the
                // width unchanged, so an item that was ever an output stays 240 wide.
                if (this.isOutputTerminal) { this.Width = 240d; }
                this.OnPropertyChanged("IsOutputTerminal");
            }
        }

        public string TerminalFunction
        {
            get { return this.terminalFunction; }
            set
            {
                this.terminalFunction = value;
                this.OnPropertyChanged("TerminalFunction");
            }
        }

        #region IDiagramItemProxy Members
        /// <summary>
        /// These members forward to the base members, so interface access and class access share
        /// the same size, angle, position and selection.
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
