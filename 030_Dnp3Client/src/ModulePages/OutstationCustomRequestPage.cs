/*
 * Exposes the custom-request control as an editor page that supports online mode. The constructor
 * creates the control, and the page forwards to it for reload and save, standard commands,
 * selection, and the online-mode exclude list and switch. The marking calls do nothing,
 * GetSelection returns fixed values, and the obsolete HasOnlineMode always reports false.
 * Disposing releases the control and drops the reference, after which the forwarding members
 * cannot be used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor;
using System.Diagnostics.CodeAnalysis;

namespace Dnp3.Client.ModulePages
{
    [TypeGuid("{99401f4c-2886-4ba2-bfea-efd931380543}")]
    public class OutstationCustomRequestPage : ICodeBaseEditorPage, IEditorPageAppearance3, IEditorPageAppearance2
    {
        /// <summary>
        /// Set once in the constructor and cleared by Dispose; every forwarding member below
        /// expects it to still be set.
        /// </summary>
        private OutstationCustomRequestControl _control;

        public OutstationCustomRequestPage(IDeviceEditorFrame deviceEditorFrame)
        {
            _control = new OutstationCustomRequestControl(deviceEditorFrame);
        }

        /// <summary>
        /// Returns the instance created in the constructor, the same object the other members
        /// forward to; after Dispose this is null.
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
                return Strings.OutstationCustomRequest_PageName;
            }
        }

        public string PageIdentifier
        {
            get
            {
                // A fixed key, unlike the localized PageName above, so it stays the same across UI
                // cultures.
                return "OutstationCustomRequests";
            }
        }
        /// <summary>Gets the type of the controls which need to be disabled in online mode.</summary>
        public IList<Control> OnlineModeExcludeList
        {
            // Passes through the control's list, which itself comes from the control's online
            // controls manager; the page keeps no list of its own.
            get { return _control.OnlineModeExcludeList; }
        }

        /// <summary>Sets the device's editor in online or offline mode.</summary>
        public bool IsOnline
        {
            // Write-only, so the host can switch the mode but cannot read it back from the page;
            // the value goes straight to the control's online controls manager.
            set { _control.UpdateOnlineMode(value); }
        }

        /// <summary>Gets whether a device's editor can be set in online mode or not.</summary>
        [Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
        public bool HasOnlineMode
        {
            get { return false; }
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
            // Unlike the general-parameters page, command availability here is decided by the grid
            // inside the control.
            return _control.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _control.ExecuteStandardCommand(commandGuid);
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
            // Moves the grid's selection; the position is not stored on the page.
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
            // Fixed results on every call, because the page never reads the grid's selection back.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        public bool CanSelect(long position, int length)
        {
            // Passes both position and length through to the control, which hands them to its
            // grid.
            return _control.CanSelectPosition(position, length);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The null check makes a second Dispose call do nothing; any forwarding member called
            // after disposal fails on the cleared field.
            if (disposing && _control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }
    }
}
