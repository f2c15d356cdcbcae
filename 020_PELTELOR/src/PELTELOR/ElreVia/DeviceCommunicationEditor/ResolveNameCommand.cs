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
  /// Resolve name command
  /// </summary>
  [TypeGuid("{35628516-E52E-47c3-A189-CB21FD417380}")]
  [SuppressMessage("AP.Patterns", "Pat002",
    Justification = "No F1 help available")]
  public class ResolveNameCommand : IStandardCommand
  {
    #region Fields

    /// <summary>
    /// The batch keyword pair under which this command is found in scripts; renaming it breaks
    /// existing batch files.
    /// </summary>
    private static readonly string[] BATCH_COMMAND = 
      { "devicecommunication", "resolvename" };
    
    /// <summary>
    /// Refreshed by every TryToGetComPage call, so it holds the page found by the most recent
    /// query, not one fixed at construction.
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
      // No arguments are needed; the name to resolve comes from the selected node on the page.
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
        return Strings.Command_ResolveName_Name;
      }
    }

    /// <summary>
    /// Gets description
    /// </summary>
    public string Description
    {
      get 
      {
        return Strings.Command_ResolveName_Descr;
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
      // communication editor; the toolbar never shows it.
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
          // Requires a selected device node, no scan running, a name unique on the page, and a
          // block driver value of zero; any of these failing disables the command.
          if (_compage.SelectedNetworkNode is DeviceNetworkNode && 
            !_compage.IsScanInProgress(null) &&
            _compage.CheckUniqueName(_compage.SelectedNetworkNode as DeviceNetworkNode) &&
            ((DeviceNetworkNode)_compage.SelectedNetworkNode).ResolverInfo != null &&
            ((DeviceNetworkNode)_compage.SelectedNetworkNode).ResolverInfo.BlockDriver == 0)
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
      // Does nothing when no communication page is open, so a batch run without the editor is
      // silently skipped.
      if (TryToGetComPage())  
        _compage.ScanForDeviceByName();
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
