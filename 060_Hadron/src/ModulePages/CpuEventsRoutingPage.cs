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
    /// Implementation of the base editor page for CPU Tunnelling.
    /// </summary>
    public class CpuEventsRoutingPage : ICodeBaseEditorPage, IEditorPageAppearance3, IEditorPageAppearance2
    {
        /// <summary>
        /// _control represents the editor page inner control.
        /// </summary>
        private CpuEventsRoutingControl _control;

        /// <summary>
        /// Initializes a new instance of the <see cref="CpuEventsRoutingPage"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">Implementation of the <see cref="IDeviceEditorFrame"/>.</param>
        public CpuEventsRoutingPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The page owns the control it creates here. Dispose releases it and sets the field to
            // null, so any other member called after Dispose throws a NullReferenceException.
            _control = new CpuEventsRoutingControl(deviceEditorFrame);
        }

        /// <summary>
        /// Gets the Control for this EditorPage.
        /// </summary>
        public Control Control
        {
            get
            {
                // The same control instance is returned for the life of the page. After Dispose
                // this returns null.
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
                return Strings.CpuEventsRouting_PageName;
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
                // Fixed key for this page. Keep it distinct from the keys used by the other pages
                // here: "CpuAlarms", "IecMapping" and "AdvancedSettings".
                return "CpuEventsRouting";
            }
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
                // The page only passes through the list owned by the control's online manager, so
                // changes to that list show up here.
                return this._control.OnlineModeExcludeList;
            }
        }

        /// <summary>
        /// Sets whether the page is shown in online or offline mode.
        /// </summary>
        /// <remarks>
        /// Implementing this method in your editor page instead
        /// of using the OnlineModeExcludeList Property saves you time-consuming GUI updates.
        /// </remarks>
        public bool IsOnline
        {
            set
            {
                // Online switching is handed to the control, which enables or disables its own
                // controls.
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
            // Reload, Save, the command calls and the selection calls all forward to the one inner
            // control.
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
            // Always reports position -1 with zero offset and length, whatever is shown in the
            // control.
            lPosition = -1;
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
            // The control decides whether a position can be selected, so CanSelect and Select use
            // the same logic.
            return this._control.CanSelectPosition(position, length);
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Cleanup runs through Dispose(true). SuppressFinalize only matters if a subclass adds
            // a finalizer, because this class declares none.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the resources.
        /// </summary>
        /// <param name="disposing">If set to <c>true</c> disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The owned control is touched only on the Dispose() path, never from a finalizer.
            if (disposing)
            {
                // The null check turns a second Dispose call into a no-op.
                if (this._control != null)
                {
                    this._control.Dispose();
                    // Clearing the field drops the reference to the disposed control.
                    this._control = null;
                }
            }
        }

        #endregion
    }
}
