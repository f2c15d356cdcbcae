/*
 * Wraps the general-parameters control as an editor page. The constructor builds the control from
 * the editor frame, and the Control property, Reload, Save, Select and CanSelect forward to it.
 * Standard commands are never offered, the marking calls do nothing and GetSelection returns fixed
 * values. Dispose releases the control and clears the field, so no forwarding member may be called
 * afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor;
using System.Diagnostics.CodeAnalysis;

namespace Dnp3.Client.ModulePages
{
    [TypeGuid("{0b3814fe-52af-412a-961b-41bfe4f465d9}")]
    public class DnpClientGeneralParametersPage : ICodeBaseEditorPage
    {
        private DnpClientGeneralParametersControl _control;

        public DnpClientGeneralParametersPage(IDeviceEditorFrame deviceEditorFrame)
        {
            _control = new DnpClientGeneralParametersControl(deviceEditorFrame);
        }

        /// <summary>
        /// Hands the host the same instance that Reload, Save and the selection calls act on; after
        /// Dispose this returns null.
        /// </summary>
        public Control Control
        {
            get
            {
                return _control;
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
                // The display name comes from the module's string resources and so follows the UI
                // culture, while the identifier below is a fixed key that does not.
                return Strings.ClientGeneralParameters_PageName;
            }
        }

        public string PageIdentifier
        {
            get
            {
                return "DnpClientGeneralParameters";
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

        /// <summary>
        /// This page offers no standard commands, so the host never gets true here and
        /// ExecuteStandardCommand below has nothing to run.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules",
            "SA1305:FieldNamesMustNotUseHungarianNotation",
            Justification = "Hungarian notation is used by the interface.")]
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules",
            "SA1305:FieldNamesMustNotUseHungarianNotation",
            Justification = "Hungarian notation is used by the interface.")]
        public void Select(long nPosition, int nLength)
        {
            // Length is passed along, but the control hands only the position to its loader.
            _control.SelectPosition(nPosition, nLength);
        }

        public void UnmarkAll(object tag)
        {
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules",
            "SA1305:FieldNamesMustNotUseHungarianNotation",
            Justification = "Hungarian notation is used by the interface.")]
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // Returns the same values on every call; Select forwards to the control, but nothing
            // is recorded here to report back.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        public bool CanSelect(long position, int length)
        {
            return _control.CanSelectPosition(position, length);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the managed control is released; clearing the field makes a second Dispose call
            // do nothing.
            if (disposing && _control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }
    }
}
