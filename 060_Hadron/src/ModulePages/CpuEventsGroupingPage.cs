/*
 * Wraps a CpuEventsGroupingControl as an editor page. The control combines a single alarm-delay
 * parameter, handled by a FormParameterLoader, with a data grid. Each page member forwards to the
 * control, which reaches the loader, the grid, or both. Marking is not supported, and GetSelection
 * reports no selection. The page owns the control and disposes it once, after which the field is
 * null and the forwarding members must no longer be called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using CodeBaseUI.DeviceEditor;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Code-only implementation of <see cref="_3S.ElreVia.Core.Device.IDevicePagesFactory"/>.
    /// </summary>
    [TypeGuid("{3d22e649-19c3-4ceb-870f-c4f0242204f4}")]
    public class CpuEventsGroupingPage : ICodeBaseEditorPage
    {
        /// <summary>
        /// Created in the constructor and set to null only by Dispose(bool).
        /// </summary>
        private CpuEventsGroupingControl _control;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceEditorFrame">Frame as parameter for all editor pages, which can be asked for
        /// needed objects.</param>
        public CpuEventsGroupingPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The control binds both its loader and its grid to the frame's editor, so the frame
            // must already have an editor here.
            _control = new CpuEventsGroupingControl(deviceEditorFrame);
        }

        #region IDevicePage members

        /// <inheritdoc/>
        public Control Control
        {
            // Returns the same control instance until disposal, and null afterwards.
            get { return _control; }
        }

        /// <inheritdoc/>
        public Icon Icon
        {
            get { return null; }
        }

        /// <inheritdoc/>
        public string PageName
        {
            // The display name comes from Strings, while PageIdentifier is a fixed literal.
            get { return Strings.CpuEventsGrouping_PageName; }
        }

        #endregion

        #region ICodeBaseEditorPage

        /// <inheritdoc/>
        public string PageIdentifier
        {
            get
            {
                // This constant key is independent of the display name.
                return "CpuEventsGrouping";
            }
        }

        /// <inheritdoc/>
        public IList<Control> OnlineModeExcludeList
        {
            // Forwarded on every read. The control's online manager was given only the grid's
            // handler.
            get { return _control.OnlineModeExcludeList; }
        }
        
        /// <inheritdoc/>
        public bool IsOnline
        {
            // Write-only. The value is passed to the control's online manager and not kept on the
            // page.
            set
            {
                _control.UpdateOnlineMode(value);
            }
        }

        /// <inheritdoc/>
        [Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
        public bool HasOnlineMode
        {
            // Stays false no matter what IsOnline was set to.
            get { return false; }
        }

        #endregion

        #region IEditorPage members

        /// <inheritdoc/>
        public void Reload()
        {
            // The control reloads the alarm-delay parameter first, then the grid, then restores
            // the grid's saved user status.
            _control.Reload();
        }

        /// <inheritdoc/>
        public void Save()
        {
            // Saves the parameter through the loader with both flags false, then saves the grid.
            _control.Save();
        }

        /// <inheritdoc/>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Only the grid is asked about standard commands; the parameter field takes no part.
            return _control.CanExecuteStandardCommand(commandGuid);
        }

        /// <inheritdoc/>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _control.ExecuteStandardCommand(commandGuid);
        }

        #endregion

        #region IEditorPage2 members

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Mark(long nPosition, int nLength, object tag)
        {
            // Not supported.
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Select(long nPosition, int nLength)
        {
            // The control passes the position to the loader and the position and length to the
            // grid, so both get a chance to show it.
            _control.SelectPosition(nPosition, nLength);
        }

        /// <inheritdoc/>
        public void UnmarkAll(object tag)
        {
            // Not supported.
        }

        #endregion

        #region IEditorPage3 members

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // Not supported.
            lPosition = -1;
            // Unlike the engineering page, the position reported here is -1; offset and length are
            // zero.
            sOffset = 0;
            nLength = 0;
        }

        /// <inheritdoc/>
        public bool CanSelect(long position, int length)
        {
            // True when either the loader can select the position or the grid can select the
            // position and length.
            return _control.CanSelectPosition(position, length);
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Free resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // This class has no finalizer; the call follows the standard dispose pattern.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Release the unmanaged and can free managed objects.
        /// </summary>
        /// <param name="disposing">If Release the managed resources as well.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Passing false releases nothing, since the only resource held is the managed control.
            if (disposing)
            {
                // A repeated Dispose finds null here and does nothing.
                if (_control != null)
                {
                    _control.Dispose();
                    // Setting the field to null prevents the control from being disposed twice.
                    _control = null;
                }
            }
        }

        #endregion
    }
}
