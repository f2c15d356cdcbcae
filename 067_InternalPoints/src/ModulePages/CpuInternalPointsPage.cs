/*
 * Adapts CpuInternalPointsControl to the editor page interface used by CpuDeviceEditor. The page
 * creates the control from the editor frame and forwards reload, save, online mode, standard
 * commands and selection to it. It supplies fixed values for the page name, identifier and icon.
 * The page owns the control and disposes it in Dispose.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace InternalPoints.ModulePages
{
    [TypeGuid("{91562ddf-183c-468b-ab98-47e48f31f832}")]
    public class CpuInternalPointsPage : ICodeBaseEditorPage
    {
        private CpuInternalPointsControl _control;

        public CpuInternalPointsPage(IDeviceEditorFrame deviceEditorFrame)
        {
            _control = new CpuInternalPointsControl(deviceEditorFrame);
        }

        public Control Control
        {
            get { return _control; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.Cpu_InternalPoints; }
        }

        /// <summary>
        /// A fixed identifier, independent of the localized PageName.
        /// </summary>
        public string PageIdentifier
        {
            get { return "CpuInternalPoints"; }
        }

        public IList<Control> OnlineModeExcludeList
        {
            get { return _control.OnlineModeExcludeList; }
        }

        public bool IsOnline
        {
            // Write-only; each assignment pushes the online state down to the control's online
            // controls manager.
            set { _control.UpdateOnlineMode(value); }
        }

        [Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
        public bool HasOnlineMode
        {
            get
            {
                // Always false, whatever the current online state.
                return false;
            }
        }

        public void Reload()
        {
            _control.Reload();
        }

        public void Save()
        {
            _control.Save();
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return _control.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _control.ExecuteStandardCommand(commandGuid);
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Select(long nPosition, int nLength)
        {
            // Selection is forwarded to the grid; CanSelect lets callers check a position and
            // length first.
            this._control.SelectPosition(nPosition, nLength);
        }

        public void UnmarkAll(object tag)
        {
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // Always reports a position, offset and length of zero.
            lPosition = 0;
            sOffset = 0;
            nLength = 0;
        }

        public bool CanSelect(long position, int length)
        {
            return this._control.CanSelectPosition(position, length);
        }

        public void Dispose()
        {
            // Disposes the control through the virtual overload, so a derived class can add its
            // own cleanup.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The control is set to null after disposal, so a second Dispose call finds nothing
            // and returns.
            if (disposing && this._control != null)
            {
                this._control.Dispose();
                this._control = null;
            }
        }
    }
}
