using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Device editor page that hosts the general CPU parameters control; Reload, Save and selection
    /// are passed on to it.
    /// </summary>
    [TypeGuid("{aecc9ddc-c4b9-4acf-9499-08036aaad368}")]
    public class CpuParametersPage : CodeBaseUI.DeviceEditor.ICodeBaseEditorPage
    {
        private CpuParametersControl _control;

        /// <summary>
        /// One control instance per page, owned by this page and released in Dispose.
        /// </summary>
        public CpuParametersPage(IDeviceEditorFrame deviceEditorFrame)
        {
            this._control = new CpuParametersControl(deviceEditorFrame);
        }

        public Control Control
        {
            get
            {
                return this._control;
            }
        }

        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        public string PageName
        {
            get
            {
                return Strings.Cpu_GeneralParameters;
            }
        }

        public string PageIdentifier
        {
            get
            {
                // The identifier must stay distinct from "CpuSynchronism" so the editor can tell
                // the two pages apart.
                return "CpuParameters";
            }
        }

        public void Reload()
        {
            this._control.Reload();
        }

        public void Save()
        {
            this._control.Save();
        }

        /// <summary>
        /// The page handles no standard commands, so ExecuteStandardCommand is left empty.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Select(long nPosition, int nLength)
        {
            this._control.SelectPosition(nPosition, nLength);
        }

        public void UnmarkAll(object tag)
        {
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // The page never reports a selection; -1 with length zero means nothing is selected.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        /// <summary>
        /// Whether a position can be selected depends only on the control.
        /// </summary>
        public bool CanSelect(long position, int length)
        {
            return this._control.CanSelectPosition(position, length);
        }

        public void Dispose()
        {
            this.Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (disposing && this._control != null)
            {
                // Clearing the field after disposing makes repeated Dispose calls harmless.
                this._control.Dispose();
                this._control = null;
            }
        }
    }
}
