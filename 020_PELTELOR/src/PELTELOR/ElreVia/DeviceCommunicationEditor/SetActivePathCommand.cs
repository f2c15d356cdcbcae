#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;

#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Set active path command.
	/// </summary>
  [TypeGuid("{9F63B399-3EA1-4e38-AFC2-A7B042BC29DF}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_communication_settings.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/set_active_path.htm")]
  public class SetActivePathCommand : IStandardCommand
  {
    #region Fields
    
    /// <summary>
    /// The batch keyword pair under which this command is found in scripts; renaming it breaks
    /// existing batch files.
    /// </summary>
    private static readonly string[] BATCH_COMMAND = { "devicecommunication", "setactivepath" };
    
    /// <summary>
    /// Only one of the two page fields is expected to be used per call; the full page is always
    /// tried first.
    /// </summary>
    private CommunicationPage _compage;
    private SimpleComPage _simplecompage;
    
    #endregion

    #region IStandardCommand Members

    /// <summary>
    /// Create batch arguments
    /// </summary>
    /// <returns>Batch string array</returns>
    public string[] CreateBatchArguments() 
    {
      // No arguments are needed; the path comes from the current selection.
      return new string[0];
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
        return Strings.Command_ActivePath_Name;
      }
    }

    /// <summary>
    /// Gets description
    /// </summary>
    public string Description
    {
      get 
      {
        return Strings.Command_ActivePath_Descr;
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
          // The active path can only change while the online device exists and is not connected;
          // GetOnlineDevice is called twice here.
          if (_compage.SelectedNetworkNode is DeviceNetworkNode && 
            _compage.GetOnlineDevice() != null &&
            !_compage.GetOnlineDevice().IsConnected)
            return true;
        }
        else if (TryToGetSimpleComPage())
        {
          // On the simple page no node selection is needed, only a disconnected online device.
          IOnlineDevice device = _simplecompage.GetOnlineDevice();
          if (device != null && !device.IsConnected)
            return true;
        }
        return false;
      }  
    }

    /// <summary>
    /// Execute command: Set Active Path
    /// </summary>
    /// <param name="arguments"></param>
    public void ExecuteBatch(string[] arguments) 
    {
      // The full page takes priority; the simple page is used only when no full page is open, and
      // nothing happens when neither is.
      if (TryToGetComPage())  
        _compage.SetActivePath();
      else if (TryToGetSimpleComPage())
        _simplecompage.SetActivePath();
    }

    /// <summary>
    /// Gets the icon for large toobar.
    /// Should return null for no icon.
    /// </summary>
    public System.Drawing.Icon LargeIcon
    {
      get { return this.SmallIcon; }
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
      get 
      { 
        return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
          "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.SetActivePath.ico");
      }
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
    /// Tries to retrieve simple communication page
    /// </summary>
    /// <returns>true if simple communication page found, otherwise false</returns>
    private bool TryToGetSimpleComPage()
    {
      // Fallback when no full communication page is open.
      _simplecompage = CommPageHelper.GetSimpleComPage();
      return (_simplecompage != null);
    }

    /// <summary>
    /// Tries to retrieve communiction page
    /// </summary>
    /// <returns>true if communication page found, otherwise false</returns>
    private bool TryToGetComPage()
    {
      // Looked up again on every call because the active page can change between calls.
      _compage = CommPageHelper.GetComPage();
      return (_compage != null);
    }
    #endregion Help functions
  }
}
