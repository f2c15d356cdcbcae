/*
 * Exposes OutstationDataLinkLayerControl to the device editor as an editor page. Reload, Save,
 * Select and CanSelect are passed on to the control. Marking and standard commands are empty or
 * return false, and GetSelection always reports no selection.
 */
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace Dnp3.Client.ModulePages
{
    [TypeGuid("{0d25a785-b07a-490d-9507-98b5e62a8d52}")]
    public class OutstationDataLinkLayerPage : ICodeBaseEditorPage
    {
        /// <summary>
        /// Owned by this page and set to null in Dispose, so Reload, Save, Select and CanSelect
        /// must not be called after disposal.
        /// </summary>
        private OutstationDataLinkLayerControl _control = null;

        public OutstationDataLinkLayerPage(IDeviceEditorFrame deviceEditorFrame)
        {
            this._control = new OutstationDataLinkLayerControl(deviceEditorFrame);
        }

        #region IEditorPage3 Members

        public Control Control
        {
            // Returns the same instance each time; a new control is built only by the constructor.
            get { return this._control; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public String PageName
        {
            get { return Strings.OutstationDataLinkLayer_PageName; }
        }

        public String PageIdentifier
        {
            get { return "OutstationDataLinkLayer"; }
        }

        public void Reload()
        {
            this._control.Reload();
        }

        public void Save()
        {
            this._control.Save();
        }

        public Boolean CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Mark(Int64 nPosition, Int32 nLength, Object tag)
        {
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Select(Int64 nPosition, Int32 nLength)
        {
            this._control.SelectPosition(nPosition, nLength);
        }

        public void UnmarkAll(Object tag)
        {
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void GetSelection(out Int64 lPosition, out Int16 sOffset, out Int32 nLength)
        {
            // A position of -1 with zero length means nothing is selected.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        public Boolean CanSelect(Int64 position, Int32 length)
        {
            return this._control.CanSelectPosition(position, length);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the control only on the explicit path. The null check makes repeated calls
        /// harmless.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (this._control != null)
                {
                    this._control.Dispose();
                    this._control = null;
                }
            }
        }

        #endregion
    }
}
