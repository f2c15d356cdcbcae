#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.DeviceEditor;

#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  /// <summary>
  /// Resolve IP address command. Scans for device according to the Ip address.
  /// </summary>
  [TypeGuid("{7393B1F2-EE94-46ae-B58F-D93A24C2B847}")]
  [SuppressMessage("AP.Patterns", "Pat002",
    Justification = "No F1 help available")]
  public class ResolveIpAddressCommand : IStandardCommand
  {
    #region Fields

    /// <summary>
    /// The batch keyword pair under which this command is found in scripts; renaming it breaks
    /// existing batch files.
    /// </summary>
    private static readonly string[] BATCH_COMMAND = 
      { "devicecommunication", "resolveipaddress" };
    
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
      // No arguments are needed; the IP address comes from the selected node on the page.
      return new string[0];
    }

    /// <summary>
    /// Will be executed when the command is added to the user interface.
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
        return Strings.Command_ResolveIpAddress_Name;
      }
    }

    /// <summary>
    /// Gets description
    /// </summary>
    public string Description
    {
      get 
      {
        return Strings.Command_ResolveIpAddress_Descr;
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
        if (view != null && view.Editor is IEditorFrameBase) 
        {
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
          DeviceNetworkNode dnn  = _compage.SelectedNetworkNode as DeviceNetworkNode;
          // Enabled only for a selected device whose resolver uses the IP block driver, and only
          // while no scan runs; this is the complement of the address command's IP check.
          if (!_compage.IsScanInProgress(null) && dnn != null &&
            dnn.ResolverInfo != null && 
            dnn.ResolverInfo.BlockDriver == BlockDriverType.Ip)
            return true;
        }
        return false;
      }  
    }

    /// <summary>
    /// Execute command
    /// </summary>
    /// <param name="arguments"></param>
    public void ExecuteBatch(string[] arguments) 
    {
      // Does nothing when no communication page is open.
      if (TryToGetComPage())  
        _compage.ScanForDeviceByIpAddress();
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
    /// Will be executed when the command is removed from the user interface.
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
        // Uses its own icon, unlike the name and address commands, which share one.
        return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
          "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ScanPlcIpAddressIcon.ico");
      }  
    }

    /// <summary>
    /// Gets the tool tip for toolbar
    /// </summary>
    public string ToolTipText 
    {
      get 
      {
        return this.Description;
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
