/*
 * Wraps the link layer control as a device editor page. It creates the control from the editor
 * frame, hands it out as the page's control, and forwards reload, save, selection and select
 * checks to it. Marking, standard commands and selection reporting do nothing or return fixed
 * values. Dispose releases the control once and drops the reference to it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor;

namespace Iec104.Client.ModulePages
{
    /// <summary>
    /// Editor page of the link layer parameters of a controlled station; every member forwards to
    /// a ControlledStationDataLinkLayerControl.
    /// </summary>
    public class ControlledStationDataLinkLayerPage : ICodeBaseEditorPage
    {
        private ControlledStationDataLinkLayerControl _control;

        public ControlledStationDataLinkLayerPage(IDeviceEditorFrame deviceEditorFrame)
        {
            this._control = new ControlledStationDataLinkLayerControl(deviceEditorFrame);
        }

        public Control Control
        {
            get { return this._control; }
        }

        public Icon Icon
        {
            // This page has no icon.
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.ControlledStationDataLinkLayer_PageName; }
        }

        public string PageIdentifier
        {
            // A fixed identifier, independent of the localized page name.
            get { return "ControlledStationDataLinkLayer"; }
        }

        public void Reload()
        {
            this._control.Reload();
        }

        public void Save()
        {
            this._control.Save();
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Reports no standard command as available; ExecuteStandardCommand does nothing.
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
            // Always reports position -1 with zero offset and zero length.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        public bool CanSelect(long position, int length)
        {
            return this._control.CanSelectPosition(position, length);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The null check makes a second Dispose do nothing, since the first one clears the
            // field.
            if (disposing && this._control != null)
            {
                this._control.Dispose();
                this._control = null;
            }
        }
    }
}
