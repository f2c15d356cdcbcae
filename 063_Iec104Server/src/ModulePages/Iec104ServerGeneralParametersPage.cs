namespace Iec104.Server.ModulePages
{
    using PELTELOR.ElreVia.DeviceEditor;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using CodeBaseUI.DeviceEditor;
    using System.Drawing;
    using PELTELOR.ElreVia.Core.Components;
    using System.Windows.Forms;


    /// <summary>
    /// Editor pages for IEC 104 slave configuration
    /// </summary>
    [TypeGuid("{A092F1B0-8D13-4069-AD95-BFF70658A664}")]
    public class Iec104ServerGeneralParametersPage : ICodeBaseEditorPage
    {
        /// <summary>
        /// IEC 104 device general parameters
        /// </summary>
        private Iec104ServerGeneralParametersControl _control;

        /// <summary>
        /// Initializes a new instance of the <see cref="Iec104ServerGeneralParametersPage"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">The device editor frame.</param>
        public Iec104ServerGeneralParametersPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The control is created eagerly, and this page owns it and disposes it in Dispose.
            _control = new Iec104ServerGeneralParametersControl(deviceEditorFrame);
        }

        /// <summary>
        /// Gets the device editor page control.
        /// </summary>
        /// <value>
        /// The <see cref="Control"/> to display in the editor page
        /// </value>
        public Control Control
        {
            get
            {
                // Returns null after Dispose.
                return _control;
            }
        }

        /// <summary>
        /// Gets the icon for the device editor page.
        /// </summary>
        /// <value>
        /// The icon for this device editor page.
        /// </value>
        public Icon Icon
        {
            get
            {
                // A null icon means the page shows no icon.
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the device editor page for identification.
        /// </summary>
        /// <value>
        /// The name of the page.
        /// </value>
        public string PageName
        {
            get
            {
                // Localized display text. Persisted settings are keyed by PageIdentifier, not by
                // this name.
                return Strings.Iec104ServerGeneral_GeneralParameters;
            }
        }

        /// <summary>
        /// Gets a unique page identifier for this page.
        /// The identifier is used to match the page with settings in the Gui persistent data.
        /// If two pages return the same identifier, their settings may interfere (will be shared).
        /// </summary>
        /// <value>
        /// The unique page identifier.
        /// </value>
        public string PageIdentifier
        {
            get
            {
                // A fixed, non-localized text, so stored GUI settings still match after a language
                // change. It must stay unique, or another page would share these settings.
                return "Iec104ServerDeviceGeneralParameters";
            }
        }

        /// <summary>
        /// Called when the contents of this device editor page must be refreshed.
        /// </summary>
        public void Reload()
        {
            // Reload and Save delegate to the control and throw NullReferenceException after
            // Dispose has cleared it.
            _control.Reload();
        }

        /// <summary>
        /// Called when the device editor should store its modifications.
        /// </summary>
        public void Save()
        {
            _control.Save();
        }

        /// <summary>
        /// Determines whether this instance can execute the given standard command
        /// since the GUID is not supported.
        /// </summary>
        /// <param name="commandGuid">The command GUID.</param>
        /// <returns>False because commands are not supported.</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard command is supported, which is why ExecuteStandardCommand does nothing.
            return false;
        }

        /// <summary>
        /// Executes the given standard command since
        /// the GUID is not supported.
        /// </summary>
        /// <param name="commandGuid">The command GUID.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        /// <summary>
        /// Sets the position and length of a section to highlight as clickable within the given range.
        /// The section is not selected by this function.
        /// </summary>
        /// <param name="nPosition">The start of the range.</param>
        /// <param name="nLength">The length of the range.</param>
        /// <param name="tag">A tag to allow the clearing of the mark.</param>
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <summary>
        /// Selects all text in this range. A viewer may decide if this means
        /// that cursor should be put inside the range or if the whole section
        /// should be marked.
        /// </summary>
        /// <param name="nPosition">The start of the range.</param>
        /// <param name="nLength">The length of the range.</param>
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Select(long nPosition, int nLength)
        {
            // Forwards to the control, which selects by position only.
            _control.SelectPosition(nPosition, nLength);
        }

        /// <summary>
        /// Removes all highlighted sections that belong to the given tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Returns the currently selected range.
        /// </summary>
        /// <param name="lPosition">The position.</param>
        /// <param name="sOffset">The offset.</param>
        /// <param name="nLength">The length.</param>
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // The page keeps no selection of its own, so it always reports position -1 with zero
            // offset and length.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        /// <summary>
        /// Returns whether the given range can be selected in the editor.
        /// </summary>
        /// <param name="position">The start of the range.</param>
        /// <param name="length">The length of the range.</param>
        /// <returns>True if selection is possible.</returns>
        public bool CanSelect(long position, int length)
        {
            // Asks the control, which checks only the start position.
            return _control.CanSelectPosition(position, length);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Disposes managed state, then tells the runtime no finalization is needed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                if (_control != null)
                {
                    // Clearing the field after disposing makes a second Dispose call do nothing.
                    _control.Dispose();
                    _control = null;
                }
            }
        }
    }
}
