using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;
using System.Windows.Forms;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Implementation of the editor page for IEC 61850 Server Advanced Settings.
    /// </summary>
    [TypeGuid("{504581e6-ad7d-473a-a6ee-fdacd8c87b4e}")]
    public class Iec61850ServerAdvancedSettingsPage : ICodeBaseEditorPage
    {
        /// <summary>
        /// _control presents the editor page inner control.
        /// </summary>
        private Iec61850ServerAdvancedSettingsControl _control;

        /// <summary>
        /// Initializes a new instance of the <see cref="Iec61850ServerAdvancedSettingsPage"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">Implementation of the <see cref="IDeviceEditorFrame"/>.</param>
        public Iec61850ServerAdvancedSettingsPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The page creates and owns this control, and Dispose releases it. This class
            // implements only ICodeBaseEditorPage, so it has no IsOnline or OnlineModeExcludeList.
            this._control = new Iec61850ServerAdvancedSettingsControl(deviceEditorFrame);
        }

        /// <summary>
        /// Gets the Control for this EditorPage.
        /// </summary>
        public Control Control
        {
            get
            {
                // Returns null once the page has been disposed.
                return this._control;
            }
        }

        /// <summary>
        /// Gets the Icon resource.
        /// </summary>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the editor page (title text for tab pages).
        /// </summary>
        public string PageName
        {
            get
            {
                // The title is a fixed literal, not taken from Strings.
                return "Advanced Setttings";
            }
        }

        /// <summary>
        /// Gets the identifier for the editor page.
        /// </summary>
        /// <remarks>
        /// It is not implemented in the 2.11 framework.
        /// In a later version this function may be implemented. Therefore the signatur must not be changed.
        /// </remarks>
        public string PageIdentifier
        {
            get
            {
                // Fixed key. It must differ from "IecMapping", the key of the mapping page in the
                // same editor.
                return "AdvancedSettings";
            }
        }

        /// <summary>
        /// Resets the shown data on every page load.
        /// </summary>
        public void Reload()
        {
            // Reload and Save forward to the control, which works through its parameter loader.
            this._control.Reload();
        }

        /// <summary>
        /// Method which is called to save changes.
        /// </summary>
        public void Save()
        {
            this._control.Save();
        }

        /// <summary>
        /// Is called in order to determine whether a standard command is supported.
        /// </summary>
        /// <param name="commandGuid">The GUID of the standard command.</param>
        /// <returns>False because always not supported.</returns>
        public bool CanExecuteStandardCommand(System.Guid commandGuid)
        {
            // No standard command is supported, and ExecuteStandardCommand ignores whatever it
            // receives.
            return false;
        }

        /// <summary>
        /// Is called in order to execute a standard command.
        /// </summary>
        /// <param name="commandGuid">The GUID of the standard command.</param>
        public void ExecuteStandardCommand(System.Guid commandGuid)
        {
        }

        /// <summary>
        /// Is used to mark the position in a REF_MARK Text.
        /// </summary>
        /// <param name="nPosition">Start position for mark.</param>
        /// <param name="nLength">Length of mark (in Bytes).</param>
        /// <param name="tag">Tag that is used to check if the Mark has been set by the same page.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <summary>
        /// Is used to select the position in a REF_MARK Text.
        /// </summary>
        /// <param name="nPosition">Start position of the selection.</param>
        /// <param name="nLength">Length of the selection (in Bytes).</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Select(long nPosition, int nLength)
        {
        }

        /// <summary>
        /// Method to remove all marks which have been set.
        /// </summary>
        /// <param name="tag">Tag that is used to check if the Mark has been set by the same page.</param>
        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Is used to return the selected area of a REF_MARK Text.
        /// </summary>
        /// <param name="lPosition">Out - Start position of the current selection.</param>
        /// <param name="sOffset">Out - Cursor position within the text.</param>
        /// <param name="nLength">Out - Length of the selection.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // No selection is exposed. Position, offset and length are always zero.
            lPosition = 0;
            sOffset = 0;
            nLength = 0;
        }

        /// <summary>
        /// Determine whether a selection is possible for the given arguments.
        /// </summary>
        /// <returns><c>true</c> if a selection is possible</returns>
        /// <param name="position">Start position of the selection.</param>
        /// <param name="length">Length of the selection (in Bytes).</param>
        public bool CanSelect(long position, int length)
        {
            // Selection is never possible here, which matches the empty Select.
            return false;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the controls used for this editor page.
        /// </summary>
        public void Dispose()
        {
            // Cleanup runs through Dispose(true). This class declares no finalizer to suppress.
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the resources held by this instance.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The owned control is touched only on the Dispose() path, never from a finalizer.
            if (disposing)
            {
                // The null check turns a second Dispose call into a no-op.
                if (this._control != null)
                {
                    this._control.Dispose();
                    // Clearing the field drops the reference. After this, members that use the
                    // control throw a NullReferenceException.
                    this._control = null;
                }
            }
        }

        #endregion
    }
}
