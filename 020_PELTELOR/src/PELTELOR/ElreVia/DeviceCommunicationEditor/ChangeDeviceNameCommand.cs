#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;

#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Change device name command.
	/// </summary>
  [TypeGuid("{A101E9EA-181F-4f34-B417-59E36089BF09}")]
  [SuppressMessage("AP.Patterns", "Pat002",
    Justification = "No F1 help available")]
  public class ChangeDeviceNameCommand : IStandardCommand
  {
    #region Fields
    
    /// <summary>
    /// The batch keyword pair under which this command is found in scripts; renaming it breaks
    /// existing batch files.
    /// </summary>
    private static readonly string[] BATCH_COMMAND = { "devicecommunication", "changedevicename" };
    
    /// <summary>
    /// Only one of the two page fields is expected to be set for a call; the full page is always
    /// tried first.
    /// </summary>
    private CommunicationPage _compage;
    private SimpleComPage _simplecompage;
    
    #endregion

    #region IStandardCommand Members

    /// <summary>
    /// Create batch arguments.
    /// Ask user for a new device name
    /// </summary>
    /// <returns>Batch string array</returns>
    public string[] CreateBatchArguments() 
    {
      // Stays empty when neither page is open, and ExecuteBatch ignores an empty name.
      string strNewName = string.Empty;
      if (TryToGetComPage())
        strNewName = _compage.ChangeDeviceName();
      else if (TryToGetSimpleComPage())
        strNewName = _simplecompage.ChangeDeviceName();
      
      // The single argument is the new name, so a batch script can rename without a dialog.
      return new string[] { strNewName };  
    }

    /// <summary>
    /// AddedToUI
    /// </summary>
    public void AddedToUI() 
    {
    }

    /// <summary>
    /// Gets batch command
    /// </summary>
    public string[] BatchCommand 
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>
    /// Gets DeviceCommunicationCommandCategory
    /// </summary>
    public Guid Category 
    {
      get { return DeviceCommunicationCommandCategory.COMMUNICATION_CATEGORY; }  
    }

    /// <summary>
    /// Gets name of the command
    /// </summary>
    public string Name
    {
      get 
      {
        return Strings.Command_ChangeDeviceName_Name;
      }
    }

    /// <summary>
    /// Gets description
    /// </summary>
    public string Description
    {
      get 
      {
        return Strings.Command_ChangeDeviceName_Descr;
      }
    }

    /// <summary>
    /// Gets if the command is visible in the context-menu or toolbar
    /// </summary>
    /// <param name="bContextMenu">Context-menu is active otherwise toolbar</param>
    /// <returns>true, if command is visible</returns>
    public bool IsVisible(bool bContextMenu)
    {
      // Only shown in the context menu, and only while the front editor's active page is a device
      // communication editor.
      if (bContextMenu && APEnvironment.Engine.Frame.ActiveView is IEditorFrameBase)
      {
        IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
        if (view != null && view.Editor is IEditorFrameBase) {
          IEditorPage ed = ((IEditorFrameBase)view.Editor).GetActiveEditorPage();
          if (ed != null && ed is IDeviceCommunicationEditor) {
            return true;
          } 
        }
      }
      return false;
    }

    /// <summary>
    /// Gets if the command is enabled.
    /// </summary>
    public bool Enabled 
    {
      get 
      {
        if (TryToGetComPage())
        {
          // The selected device must have a resolved address and its tree text must end with the
          // localized active marker, so only the active device can be renamed.
          if (_compage.SelectedNetworkNode is DeviceNetworkNode && 
            _compage.SelectedNetworkNode.GetNodeAddress() != AddressMode.UNRESOLVED_ADDRESS &&
            _compage.SelectedNetworkNode.TreeString.EndsWith("(" + Strings.Active + ")"))
            return true;
        }
        return false;
      }  
    }

    /// <summary>
    /// Execute command: change device name
    /// </summary>
    /// <param name="arguments"></param>
    public void ExecuteBatch(string[] arguments) 
    {
      // A null, empty or blank first argument skips the rename entirely.
      if (arguments != null && arguments.Length > 0 && arguments[0] != string.Empty)
      {
        // The full page is passed only a flag, not the argument; the simple page receives the name
        // itself.
        if (TryToGetComPage())
          _compage.ConnectForChangingDeviceName(true);
        else if (TryToGetSimpleComPage())
          _simplecompage.ConnectForChangingDeviceName(arguments[0]);
      }      
    }

    /// <summary>
    /// Gets the icon for large toobar.
    /// Should return null for no icon.
    /// </summary>
    public System.Drawing.Icon LargeIcon
    {
      get { return null; }
    }

    /// <summary>
    /// RemovedFromUI
    /// </summary>
    public void RemovedFromUI() 
    {
    }

    /// <summary>
    /// Gets the icon for small toobar
    /// Should return null for no icon.
    /// </summary>
    public System.Drawing.Icon SmallIcon 
    {
      get { return null; }
    }

    /// <summary>
    /// Gets the tool tip for toolbar
    /// </summary>
    public string ToolTipText 
    {
      get 
      {
        return this.Name;
      }
    }
    #endregion

    #region Help functions

    /// <summary>
    /// Checks if a communication page exists
    /// </summary>
    /// <returns></returns>
    private bool TryToGetComPage()
    {
      // Looked up again on every call because the active page can change between calls.
      _compage = CommPageHelper.GetComPage();
      return (_compage != null);
    }
    
    /// <summary>
    /// Checks if a simple communication page exists
    /// </summary>
    /// <returns></returns>
    private bool TryToGetSimpleComPage()
    {
      // Fallback when no full communication page is open.
      _simplecompage = CommPageHelper.GetSimpleComPage();
      return (_simplecompage != null);
    }
    #endregion Help functions
  }
}
