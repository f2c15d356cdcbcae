/*
 * Diagram proxy for a terminal item that holds its function text and an output flag. It is 230 by
 * 20 by default, and marking it as an output widens it to 240. It implements the IDiagramItemProxy
 * size, rotation, position and selection members explicitly by forwarding them to the base proxy,
 * so both interfaces and the base share one set of values.
 */
using System.Windows;

using Seldelio.Common.Command;

using EvreZo.Common.Plugin.DriveCustomization.Models;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    public class TerminalDiagramItemProxy : DiagramItemBaseProxy,
      Models.ITerminalDiagramItemProxy, IDiagramItemProxy
    {
        #region Variables

        string terminalFunction;
        bool isOutputTerminal;

        #endregion

        #region Properties

        public bool IsOutputTerminal
        {
            get
            {
                return isOutputTerminal;
            }
            set
            {
                isOutputTerminal = value;
                // Only true changes the width. Setting the flag back to false leaves the width at
                // 240 rather than restoring 230.
                if ( isOutputTerminal )
                {
                    Width = 230 + 10;
                }
                OnPropertyChanged( "IsOutputTerminal" );
            }
        }

        public string TerminalFunction
        {
            get
            {
                return terminalFunction;
            }
            set
            {
                terminalFunction = value;
                OnPropertyChanged( "TerminalFunction" );
            }
        }

        /// <summary>
        /// Explicit implementation that reads and writes the base Width, so code that goes through
        /// the interface and code that uses the class see the same value.
        /// </summary>
        double IDiagramItemProxy.Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        double IDiagramItemProxy.Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        double IDiagramItemProxy.RotationAngle
        {
            get
            {
                return base.RotationAngle;
            }
            set
            {
                base.RotationAngle = value;
            }
        }

        Point IDiagramItemProxy.Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;
            }
        }

        bool IDiagramItemProxy.IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                base.IsSelected = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Starting size for every terminal. Output terminals are widened later by
        /// IsOutputTerminal.
        /// </summary>
        public TerminalDiagramItemProxy()
        {
            Width = 230;
            Height=20;
        }

        #endregion
    }
}
