using PELTELOR.ElreVia.DeviceEditor;
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.EditorPages
{
    /// <summary>
    /// Base class for all editor pages in DeviceEditorCANbus
    /// 
    /// Focus handling:
    /// If a command is executed, it is checked if a ContainerControl contains the focus and this ContainerControl implements ICommands.
    /// As sometimes the ICommands implementing COntainerContorl is a UserControl hosting further editors we need to now if a child
    /// has the focus. This is done if the ContainerControl is derived from IACGridControl which has care for this access.
    /// </summary>
    public class CANEditorPageBase : UserControl, IEditorPage3
    {
        /// <summary>
        /// Get focused command control
        /// </summary>
        /// <returns></returns>
        ICommands GetFocusedCommandControl()
        {
            // Walks down the ActiveControl chain from this page while each container still holds
            // the focus. It returns the first one that implements ICommands, the page itself
            // included. It returns null once the focus leaves the chain or the active control is
            // not a ContainerControl.
            ICommands commandControl = null;
            ContainerControl parent = this;
            while (parent != null)
            {
                if (!parent.ContainsFocus) break;
                commandControl = parent as ICommands;
                if (commandControl != null) break;
                parent = parent.ActiveControl as ContainerControl;
            }
            return commandControl;
        }

        #region ICommands Members

        /// <summary>
        /// Only select-all and delete are offered, and the focused command control decides. Every
        /// other command, or no focused command control, yields false.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            bool result = false;
            // Check standard commands
            if (commandGuid == CommandGuids.GUID_EDITSELECTALL || commandGuid == CommandGuids.GUID_EDITDELETE)
            {
                ICommands commandControl = GetFocusedCommandControl();
                if (commandControl != null)
                {
                    if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
                    {
                        result = commandControl.CanSelectAll;
                    }
                    else if (commandGuid == CommandGuids.GUID_EDITDELETE)
                    {
                        result = commandControl.CanDelete;
                    }
                }
            }            
            return result;
        }

        /// <summary>
        /// Other command GUIDs, or no focused command control, do nothing.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            ICommands commandControl = GetFocusedCommandControl();
            if (commandControl != null)
            {
                // Call command of focused command control
                if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
                {
                    commandControl.SelectAll();
                }
                else if (commandGuid == CommandGuids.GUID_EDITDELETE)
                {
                    commandControl.DeleteSelectedItems();
                }
            }
        }

        #endregion

        #region IEditorPage Members

        public void Mark(long nPosition, int nLength, object tag)
        {
            // Default nothing to do
        }

        public void UnmarkAll(object tag)
        {
            // Default nothing to do
        }

        public void Select(long nPosition, int nLength)
        {
            // Default nothing to do
        }

        /// <summary>
        /// A position of -1 with length 0 reports that there is no selection.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = -1;
            sOffset = 0; 
            nLength = 0;
        }

        #endregion

        #region IEditorPage2 Members

        /// <summary>
        /// The default is an empty name and no icon; derived pages override these.
        /// </summary>
        public virtual string PageName
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The page hosts itself as its editor control.
        /// </summary>
        public virtual Control Control 
        { 
            get
            {
                return this;
            }
        }

        #endregion
    }
}
