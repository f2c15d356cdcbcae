/*
 * Device editor page that wraps a CpuSynchronismControl built from the editor frame. Reload, Save
 * and the position-selection calls are forwarded to that control. Standard commands, marking and
 * the icon are not supported, and GetSelection always reports no selection. Dispose releases the
 * control once and clears the field.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Evsatro.Forms.ModulePages.CPU;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;

namespace Hadron.ModulePages
{
    [TypeGuid("{11757CCC-AA45-46c2-8DFE-96FF007A915B}")]
    public class CpuSynchronismPage : CodeBaseUI.DeviceEditor.ICodeBaseEditorPage
    {
        /// <summary>
        /// Owned by this page; null after Dispose, so no forwarding member may be called after
        /// disposal.
        /// </summary>
        private CpuSynchronismControl _control;

        public CpuSynchronismPage(IDeviceEditorFrame deviceEditorFrame)
        {
            this._control = new CpuSynchronismControl(deviceEditorFrame);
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
                return Strings.Cpu_Synchronism;
            }
        }

        public string PageIdentifier
        {
            get
            {
                // Fixed identifier for this page, different from the "CpuParameters" page.
                return "CpuSynchronism";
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

        public bool CanSelect(long position, int length)
        {
            return this._control.CanSelectPosition(position, length);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Always false, which is why ExecuteStandardCommand has no body.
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
            // Position -1 with length 0 reports that nothing is selected.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The null check makes a second Dispose call do nothing; with disposing false nothing
            // is released.
            if (disposing && this._control != null)
            {
                this._control.Dispose();
                this._control = null;
            }
        }
    }
}
