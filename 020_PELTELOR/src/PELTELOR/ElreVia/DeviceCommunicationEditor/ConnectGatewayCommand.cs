#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using System.Net;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Connect gateway command
	/// </summary>
  [TypeGuid("{CD05DC11-AF96-4815-B6BC-AE2739F9BE9F}")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_connect_to_local_gateway.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/connect_to_local_gateway.htm")]
  public class ConnectGatewayCommand : IStandardCommand
  {
    #region Fields
    
    /// <summary>
    /// The batch keyword pair under which this command is found in scripts; renaming it breaks
    /// existing batch files.
    /// </summary>
    private static readonly string[] BATCH_COMMAND = 
      { "devicecommunication", "connectgateway" };
    
    private CommunicationPage _compage;
    /// <summary>
    /// One instance is kept per command and reused for every local IP check.
    /// </summary>
    private GatewayConfig.LocalIPCheck _localIPCheck = new GatewayConfig.LocalIPCheck();
    
    #endregion

    #region IStandardCommand Members

    /// <summary>
    /// Create batch arguments
    /// </summary>
    /// <returns>Batch string array</returns>
    public string[] CreateBatchArguments() 
    {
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
        return Strings.Command_ConnectGateway_Name;
      }
    }

    /// <summary>
    /// Gets description
    /// </summary>
    public string Description
    {
      get 
      {
        return Strings.Command_ConnectGateway_Descr;
      }
    }

    /// <summary>
    /// Gets if the command is visible in the context-menu or toolbar
    /// </summary>
    /// <param name="bContextMenu">Context-menu is active otherwise toolbar</param>
    /// <returns>true, if command is visible</returns>
    public bool IsVisible(bool bContextMenu)
    {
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
        bool enabled = false;
        // Only a gateway node can be configured; any other selection leaves the command disabled.
        if (TryToGetComPage() && this._compage.SelectedNetworkNode is GatewayNetworkNode)
        {
          try
          {
            GatewayNetworkNode networkNode = (GatewayNetworkNode)this._compage.SelectedNetworkNode;
            // Configuring while the gateway is being scanned is not allowed.
            if (networkNode.NetworkScanInProgress)
              return false;

            IGatewayParams gwParams = networkNode.Gateway.DriverParameters;
            // The first driver parameter is read as the gateway host; the command is enabled only
            // when it is a local address.
            if (gwParams.Ids.Length > 0)
            {
              string ipAddress = gwParams[0L].ToString();
              enabled = _localIPCheck.CheckLocalIP(ipAddress);
            }
          }
          catch
          {
          }
        }  
        return enabled;
      }  
    }

    /// <summary>
    /// Execute command
    /// </summary>
    /// <param name="arguments"></param>
    public void ExecuteBatch(string[] arguments) 
    {
      IPAddress ipAddress = null;
      // Default port used when the gateway has fewer than three driver parameters.
      ushort port = 11743;
 
      // The result is not checked; with no page open the next line throws.
      TryToGetComPage();
      
      GatewayNetworkNode networkNode = (GatewayNetworkNode)this._compage.SelectedNetworkNode;
      IGatewayParams gwParams = networkNode.Gateway.DriverParameters;
      if (gwParams.Ids.Length > 0)
      {
        string ip = gwParams[0L].ToString();
        // IPAddress.Parse does not accept host names, so localhost is mapped to the loopback
        // address first.
        if (ip == "localhost")
          ip = "127.0.0.1";
        ipAddress = IPAddress.Parse(ip);
      }
      // The third driver parameter, when present, overrides the default port; a non-numeric or
      // out-of-range value throws.
      if (gwParams.Ids.Length > 2)
        port = ushort.Parse(gwParams[2L].ToString()); 

      ElreVia.DeviceCommunicationEditor.GatewayConfig.GatewayConfigFormEx gwConfig;
      gwConfig = new ElreVia.DeviceCommunicationEditor.GatewayConfig.GatewayConfigFormEx();
      gwConfig.Initialize(networkNode.Gateway, ipAddress, port);
      // Wait cursor is shown while the dialog opens asynchronously.
      Cursor.Current = Cursors.WaitCursor;
      gwConfig.ShowDialogAsyncronously(APEnvironment.FrameForm);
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
