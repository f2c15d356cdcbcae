using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;
using System.Windows.Forms;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Implementation of the base editor page for CPU Alarms page.
    /// </summary>
    [TypeGuid("{DE03BC88-5EDD-4A5D-A55F-07CD3264ECA8}")]
    public class CpuAlarmsPage : ICodeBaseEditorPage, IEditorPageAppearance3, IEditorPageAppearance2
    {
        /// <summary>
        ///  Editor page inner control.
        /// </summary>
        private CpuAlarmsControl _control;

        /// <summary>
        /// Initializes a new instance of the <see cref="CpuAlarmsPage"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">Implementation of the <see cref="IDeviceEditorFrame"/>.</param>
        public CpuAlarmsPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The page creates and owns this control. Dispose releases it and sets the field to
            // null.
            _control = new CpuAlarmsControl(deviceEditorFrame);
        }

        /// <summary>
        /// Gets the Control for this EditorPage.
        /// </summary>
        public Control Control
        {
            get
            {
                // Returns null once the page has been disposed.
                return _control;
            }
        }

        /// <summary>
        /// Gets the Icon resource.
        /// </summary>
        public Icon Icon
        {
            get
            {
                // No icon is supplied for this page.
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
                // The title comes from the Strings class, unlike the IEC 61850 pages, which use
                // literals.
                return Strings.Cpu_Alarms;
            }
        }

        /// <summary>
        /// Gets the identifier for the editor page.
        /// </summary>
        public string PageIdentifier
        {
            // Fixed key for this page. Keep it distinct from "CpuEventsRouting", "IecMapping" and
            // "AdvancedSettings".
            get { return "CpuAlarms"; }
        }

        /// <summary>
        /// Property for the in
        /// Online mode disabled Controls.
        /// The list contains references to all controls which are to be
        /// disabled if the control is in Online mode.
        /// </summary>
        /// <see cref="_3S.ElreVia.DeviceEditor.IEditorPage.IsOnline"/>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // The page only passes through the list owned by the control's online manager.
                return this._control.OnlineModeExcludeList;
            }
        }

        /// <summary>
        /// Sets whether the page is shown in online or offline mode.
        /// </summary>
        /// <remarks>
        /// Implementing this method in your editor page instead
        /// of using the OnlineModeExcludeList property saves you time-consuming GUI updates.
        /// </remarks>
        public bool IsOnline
        {
            set
            {
                // Online switching is handed to the control, which toggles its grid.
                this._control.UpdateOnlineMode(value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the page has op mode.
        /// </summary>
        [System.Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
        public bool HasOnlineMode
        {
            get
            {
                // Always false. It exists only to satisfy the older appearance interface.
                return false;
            }
        }

        #region Methods

        /// <summary>
        /// Resets the shown data on every page load.
        /// </summary>
        public void Reload()
        {
            // Reload and Save forward to the control, which reloads or saves its grid.
            _control.Reload();
        }

        /// <summary>
        /// Method which is called to save changes.
        /// </summary>
        public void Save()
        {
            _control.Save();
        }

        /// <summary>
        /// Is called in order to determine whether a standard command is supported.
        /// </summary>
        /// <param name="commandGuid">The GUID of the standard command.</param>
        /// <returns>True if the standard command is supported.</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Command support and execution are both decided by the control's grid, so the two
            // calls agree.
            return _control.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Is called in order to execute a standard command.
        /// </summary>
        /// <param name="commandGuid">The GUID of the standard command.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _control.ExecuteStandardCommand(commandGuid);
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
            // Selection goes to the control. Mark and UnmarkAll do nothing on this page.
            _control.SelectPosition(nPosition, nLength);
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
            // Always reports position, offset and length as zero, whatever is selected in the
            // grid.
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
            // The control decides whether a position can be selected, using the same logic as
            // Select.
            return this._control.CanSelectPosition(position, length);
        }

        /// <summary>
        /// Disposes the controls used for this editor page.
        /// </summary>
        public void Dispose()
        {
            // Cleanup runs through Dispose(true). This class declares no finalizer to suppress.
            this.Dispose(true);
            GC.SuppressFinalize(this);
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
