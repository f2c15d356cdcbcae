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
  /// Resolve address command 
  /// </summary>
  [TypeGuid("{A7B4ADCF-98FE-4f29-AACD-F23422CDE222}")]
  [SuppressMessage("AP.Patterns", "Pat002",
    Justification = "No F1 help available")]
  public class ResolveAddressCommand : IStandardCommand
  {
    #region Fields

    /// <summary>
    /// The batch keyword pair under which this command is found in scripts; renaming it breaks
    /// existing batch files.
    /// </summary>
    private static readonly string[] BATCH_COMMAND = 
      { "devicecommunication", "resolveaddress" };
    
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
      // No arguments are needed; the address comes from the selected node on the page.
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
        return Strings.Command_ResoveAddress_Name;
      }
    }

    /// <summary>
    /// Gets description
    /// </summary>
    public string Description
    {
      get 
      {
        return Strings.Command_ResolveAddress_Descr;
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
          // Null when nothing is selected or the selection is not a device, which disables the
          // command below.
          DeviceNetworkNode dnn  = _compage.SelectedNetworkNode as DeviceNetworkNode;
          // The node needs a known address; a node whose address still reads as unresolved has
          // nothing to scan for.
          if (dnn != null &&
            !_compage.IsScanInProgress(null) &&
            dnn.DeviceAddress != null &&
            dnn.DeviceAddress.ToString() != AddressMode.UNRESOLVED_ADDRESS)
          {
            // IP-driven devices are left to the IP address command, so the two commands are never
            // enabled for the same node.
            if (dnn.ResolverInfo != null && dnn.ResolverInfo.BlockDriver == BlockDriverType.Ip)
              return false;

            return true;
          }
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
        _compage.ScanForDeviceByAddress();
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
          "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.ScanPlcIcon.ico");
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
