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
  /// Scan Network Command
  /// </summary>
  [TypeGuid("{DDEE7C46-285A-447d-A1F2-7957E324DEA5}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_communication_settings.htm")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/scan_network.htm")]
  public class ScanNetworkCommand : IStandardCommand
  {
    #region Fields
    
    /// <summary>
    /// The batch keyword pair under which this command is found in scripts; renaming it breaks
    /// existing batch files.
    /// </summary>
    private static readonly string[] BATCH_COMMAND = { "devicecommunication", "scannetwork" };
    
    /// <summary>
    /// Overwritten by each TryToGetComPage call, so it reflects the page found at the latest query.
    /// </summary>
    private CommunicationPage _compage;
    
    #endregion

    #region IStandardCommand Members

    /// <summary>
    /// Create batch arguments
    /// </summary>
    /// <returns>Batch string array</returns>
    public string[] CreateBatchArguments() 
    {
      // No arguments are needed; the scan target is the selected node.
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
        return Strings.Command_ScanNetwork_Name;
      }
    }
    /// <summary>
    /// Gets description
    /// </summary>
    public string Description
    {
      get 
      {
        return Strings.Command_ScanNetwork_Descr;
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
        // Any selected node qualifies, but only when no scan is already running for that node,
        // unlike the resolve commands, which check all scans.
        if (TryToGetComPage() && _compage.SelectedNetworkNode != null &&
          !_compage.IsScanInProgress(_compage.SelectedNetworkNode))
          return true;
        return false;
      }  
    }

    /// <summary>
    /// Execute command: Scan network
    /// </summary>
    /// <param name="arguments"></param>
    public void ExecuteBatch(string[] arguments) 
    {
      // Does nothing when no communication page is open.
      if (TryToGetComPage())  
        _compage.ScanNetwork();
    }

    /// <summary>
    /// Gets the icon for large toobar.
    /// Should return null for no icon.
    /// </summary>
    public System.Drawing.Icon LargeIcon
    {
      // Reuses the small icon so both toolbar sizes look alike.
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
          "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ScanGwIcon.ico");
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
