using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// Helper base class implementing most functions in the IEditorPage Interface.
    /// </summary>
    public class EditorPageBase : System.Windows.Forms.UserControl, IEditorPage3
    {
        /// <summary>Defines if the editor page supports cut, copy or paste.</summary>
        /// <param name="commandGuid">
        /// The guid of the method that wants to know if it can be executed.
        /// If this is not known by the editorpage it will forward the request to its child editorpage.
        /// </param>
        /// <returns>True if the editorpage can paste otherwise false.</returns>
        #region IEditorPage Members
        public bool CanExecuteStandardCommand(System.Guid commandGuid)
        {
            // Only select all and delete are supported; any other command returns false without
            // looking for a focused control.
            if (commandGuid != CommandGuids.GUID_EDITSELECTALL && commandGuid != CommandGuids.GUID_EDITDELETE)
            {
                //neither CurrentControl.CanSelectAll nor CurrentControl.CanDelete was requested -> return
                return false;
            }
            
            // The command goes to the first focused control on the ActiveControl chain that
            // implements ICommands.
            ICommands currentControl = GetFocusedCommandControl();
            if (currentControl != null)
            {
                if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
                {
                    return currentControl.CanSelectAll;
                }
                else if (commandGuid == CommandGuids.GUID_EDITDELETE)
                {
                    return currentControl.CanDelete;
                }
            }

            return false;
        }

        /// <summary>Executes a standard command.</summary>
        /// <param name="commandGuid">The guid of the command to execute.</param>
        public void ExecuteStandardCommand(System.Guid commandGuid)
        {
            ICommands currentControl = GetFocusedCommandControl();
            if (currentControl != null)
            {
                if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
                {
                    currentControl.SelectAll();
                }
                else if (commandGuid == CommandGuids.GUID_EDITDELETE)
                {
                    currentControl.DeleteSelectedItems();
                }
            }
        }

        /// <summary>Returns the control that renders the port editor page</summary>
        /// <value>The control.</value>
        public virtual Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Marks an area or text from position to position + length and deselects the current selection.
        /// </summary>
        /// <remarks>
        /// Can be implemented from the used editor page.
        /// If not implemented the call will be ignored.
        /// </remarks>
        public void Mark(long nPosition, int nLength, object tag)
        {
            //Default: do nothing
        }

        /// <summary>
        /// Removes all marks created with the specifed tag.
        /// </summary>
        /// <param name="tag">The tag used to identify the marks to delete.</param>
        public void UnmarkAll(object tag)
        {
            //Default: do nothing.
        }
        /// <summary>
        /// Selects the from the specified start position and the specified length.
        /// </summary>
        /// <param name="nPosition">The start position of the selection.</param>
        /// <param name="nLength">The length of the selection.</param>
        public void Select(long nPosition, int nLength)
        {
            //Default: do nothing.
        }

        /// <summary>
        /// Determins the actual selection.
        /// </summary>
        /// <param name="lPosition">Gets the position of the selection.</param>
        /// <param name="sOffset">Gets the offset of the selection relativ to position.</param>
        /// <param name="nLength">Gets the length of the selection.</param>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // A position of -1 with length 0 means there is no selection.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }
                        
        /// <summary>Returns a unique key for the editorpage.</summary>
        /// <value>The name of the page.</value>
        public virtual string PageName
        {
            get
            {
                // An empty string is the default; derived pages override this to get a unique key.
                return string.Empty;
            }
        }

        /// <summary>Returns an icon identifying the editor.</summary>
        /// <value>If null no icon will appear in tabpage</value>
        public virtual Icon Icon
        {
            get
            {
                // Null means the tab page shows no icon.
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Helper method that finds the focused control that implements <see cref="ICommands"/>.
        /// </summary>
        /// <returns>The focused IComandControl or <c>null</c> if no IComandControl fouces.</returns>
        private ICommands GetFocusedCommandControl()
        {
            // The walk starts with the page itself. AssemblyEditorPage implements ICommands, so
            // whenever focus is inside it the page is returned and then picks the input or output
            // control by focus. The walk descends only through ContainerControls, so it ends with
            // null once the active control is a plain Control.
            ContainerControl currentControl = this;
            ICommands foundControl = null;
            while (true)
            {
                if (currentControl.ContainsFocus)
                {
                    foundControl = currentControl as ICommands;
                    if (foundControl != null)
                    {
                        break;
                    }
                }
                currentControl = currentControl.ActiveControl as ContainerControl;
                if (currentControl == null)
                {
                    break;
                }
            }

            return foundControl;
        }

        #region IDisposable Members

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // EditorPageBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "EditorPageBase";
            this.ResumeLayout(false);

        }
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
