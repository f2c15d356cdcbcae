using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;

namespace Dnp3.Client.ModulePages
{
    /// <summary>
    /// Logic for the System.Windows.Forms.Control type UserControl to represent the Application Layer tab.
    /// </summary>
    [TypeGuid("{2b0230f6-9574-42e9-8285-1ee3d7ecd536}")]
    public class OutstationApplicationLayerPage : CodeBaseUI.DeviceEditor.ICodeBaseEditorPage, 
        IDisposable
    {
        /// <summary>
        /// Owned by this page and disposed in Dispose(bool). After that it is null, so any later
        /// member call throws NullReferenceException.
        /// </summary>
        OutstationApplicationLayerControl _control;

        ///<inheritdoc />
        public OutstationApplicationLayerPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // Built eagerly, so all parameters are bound as soon as the page is constructed.
            _control = new OutstationApplicationLayerControl(deviceEditorFrame); 
        }

        ///<inheritdoc />
        public Control Control { get { return _control; } }

        ///<inheritdoc />
        public Icon Icon { get { return null; } }

        ///<inheritdoc />
        public string PageName { get { return Strings.OutstationApplicationLayer_PageName; } }

        ///<inheritdoc />
        public string PageIdentifier { get { return "OutstationApplicaitonLayer"; } }

        ///<inheritdoc />
        public void Reload() { _control.Reload(); }

        ///<inheritdoc />
        public void Save() { _control.Save(); }

        ///<inheritdoc />
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard commands are supported, so ExecuteStandardCommand is never expected to
            // act.
            return false;
        }

        ///<inheritdoc />
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        ///<summary> Marks a range in the page for a special view. </summary>
        ///<param name="nPosition">The position of the range.</param>
        ///<param name="nLength"> The length of the range in characters. </param>
        ///<param name="tag"> Tag with optional attributes to identify the marked area. </param>
        [SuppressMessage(
            "Microsoft.StyleCop.CSharp.NamingRules",
            "SA1305:FieldNamesMustNotUseHungarianNotation",
            Justification = "Hungarian notation is used by the interface.")]
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        ///<summary> Selects a range in the page. </summary>
        ///<param name="nPosition">The position of the range.</param>
        ///<param name="nLength"> The length of the range in characters. </param>
        [SuppressMessage(
            "Microsoft.StyleCop.CSharp.NamingRules",
            "SA1305:FieldNamesMustNotUseHungarianNotation",
            Justification = "Hungarian notation is used by the interface.")]
        public void Select(long nPosition, int nLength)
        {
            // Length is passed through, but the control selects by position only.
            _control.SelectPosition(nPosition, nLength);
        }

        ///<summary> Unmarks all marks that have a certain tag. </summary>
        ///<param name="tag">The tag, the marks should have.</param>
        public void UnmarkAll(object tag)
        {
        }

        ///<summary> Returns the position of the current selection. </summary>
        ///<param name="lPosition">Position of the current selection.</param>
        ///<param name="sOffset">Offset within a line at which the selection starts.</param>
        ///<param name="nLength">Length of the current selection.</param>
        [SuppressMessage(
            "Microsoft.StyleCop.CSharp.NamingRules", 
            "SA1305:FieldNamesMustNotUseHungarianNotation", 
            Justification = "Hungarian notation is used by the interface.")]
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // Always reports no selection: position -1, with zero offset and length.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        ///<summary> Check if this page can currently select this object. </summary>
        ///<param name="position">The position of the object.</param>
        ///<param name="length">The length of the object.</param>
        public bool CanSelect(long position, int length)
        {
            // Answered by the loader using the position alone.
            return _control.CanSelectPosition(position, length);
        }

        ///<inheritdoc/>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared here. This keeps a derived type that adds one from running
            // it after disposal.
            GC.SuppressFinalize(this);
        }

        ///<summary>Disposes the object data.</summary>
        ///<param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The null check makes a second Dispose call a no-op.
            if (disposing && _control != null)
            {
                _control.Dispose();
                // Cleared so repeated disposal skips the control.
                _control = null;
            }
        }
    }
}
