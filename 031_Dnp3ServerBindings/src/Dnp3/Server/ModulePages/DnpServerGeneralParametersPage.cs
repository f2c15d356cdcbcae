/*
 * Adapts a DnpServerGeneralParametersControl to the editor page contract. The constructor builds
 * the control from the editor frame, and Reload, Save, Select and CanSelect are passed straight to
 * it. Marking, standard commands and the icon are not supported, so those members return fixed
 * values or do nothing. Dispose releases the control and clears the field.
 */
namespace Dnp3.Server.ModulePages
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceEditor;
    using CodeBaseUI.DeviceEditor;

    /// <summary>
    /// Describes a page that displays all basic properties of a DNP3 device.
    /// </summary>
    [TypeGuid("{9444a2dd-030e-40d5-bf50-683f04f78490}")]
    public class DnpServerGeneralParametersPage : ICodeBaseEditorPage
    {
        #region fields

        /// <summary>
        /// Owned by this page: it is created in the constructor and disposed in Dispose(bool).
        /// </summary>
        private DnpServerGeneralParametersControl _control;

        #endregion fields

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DnpServerGeneralParametersPage"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">The device editor frame.</param>
        public DnpServerGeneralParametersPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The frame is handed only to the control, which performs the loading and saving for
            // this page.
            _control = new DnpServerGeneralParametersControl(deviceEditorFrame);
        }

        #endregion constructors

        #region properties

        /// <inheritdoc/>
        public Control Control
        {
            get { return _control; }
        }

        /// <inheritdoc/>
        public Icon Icon
        {
            // No page icon is supplied, so callers receive null.
            get { return null; }
        }

        /// <inheritdoc/>
        public string PageName
        {
            // The display name is localized, while PageIdentifier below stays a fixed key.
            get { return Strings.DnpServerGeneral_GeneralParameters; }
        }

        /// <inheritdoc/>
        public string PageIdentifier
        {
            get { return "DnpServerDeviceGeneralParameters"; }
        }

        #endregion properties

        #region methods

        /// <inheritdoc/>
        public void Reload()
        {
            _control.Reload();
        }

        /// <inheritdoc/>
        public void Save()
        {
            _control.Save();
        }

        /// <inheritdoc/>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Returns false for every command guid, which matches the empty
            // ExecuteStandardCommand.
            return false;
        }

        /// <inheritdoc/>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.StyleCop.CSharp.NamingRules",
            "SA1305:FieldNamesMustNotUseHungarianNotation",
            Justification = "Hungarian notation is used by the interface.")]
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.StyleCop.CSharp.NamingRules",
            "SA1305:FieldNamesMustNotUseHungarianNotation",
            Justification = "Hungarian notation is used by the interface.")]
        public void Select(long nPosition, int nLength)
        {
            // The position and length are passed through unchanged, and CanSelect asks the control
            // about the same pair.
            _control.SelectPosition(nPosition, nLength);
        }

        /// <inheritdoc/>
        public void UnmarkAll(object tag)
        {
        }

        /// <inheritdoc/>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.StyleCop.CSharp.NamingRules",
            "SA1305:FieldNamesMustNotUseHungarianNotation",
            Justification = "Hungarian notation is used by the interface.")]
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // Fixed values are returned: position -1, offset 0 and length 0, whatever the control
            // shows.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        /// <inheritdoc/>
        public bool CanSelect(long position, int length)
        {
            return _control.CanSelectPosition(position, length);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Standard dispose pattern: release the control, then skip finalization because a
            // finalizer has nothing left to do.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc cref="IDisposable"/>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check and the reset below make repeated Dispose calls harmless, because
                // a second call finds null and does nothing.
                if (this._control != null)
                {
                    this._control.Dispose();
                    this._control = null;
                }
            }
        }

        #endregion methods
    }
}
