/*
 * Two editor panels move EtherNet/IP target settings between a connector's host parameter set and
 * on-screen controls. LoadParameter copies parameter values into the controls, and SaveParameter
 * writes the control values back. Each parameter is read or written only when the set contains its
 * id. While loading, a per-instance _bReloadActive flag is set so that change events raised by
 * programmatic updates skip BeginEdit/EndEdit, and only user edits are reported. The BootP panel
 * also enables MAC entry only while its checkbox is ticked.
 */
using System;
using FlexFieldControlLib;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;


namespace PELTELOR.ElreVia.DeviceEditorCIP.EthernetIP
{

  #region EthernetIPTargetAddressCtrl

  #region class - EthernetIPTargetAddressCtrl

  public partial class EthernetIPTargetAddressCtrl : ControlGroupBase, IControlGroup
  {
    /// <summary>
    /// Id of the host parameter that holds the target IP address as a string, used by both
    /// LoadParameter and SaveParameter.
    /// </summary>
    private const long ETHERNETIP_IP_ADDRESS = 256L;

    /// <summary>
    /// True only while LoadParameter runs, so the field-change handler ignores changes made by
    /// SetAddressBytes.
    /// </summary>
    bool _bReloadActive = false;

    public EthernetIPTargetAddressCtrl()
    {
      InitializeComponent();
    }

    private void _ipAddressCtrl_FieldChangedEvent(object sender, IPAddressControlLib.FieldChangedEventArgs e)
    {
      // Updates made during loading are skipped, and each user edit is reported as one
      // BeginEdit/EndEdit pair.
      if (!_bReloadActive)
      {
        BeginEdit(sender, e);
        EndEdit();
      }
    }

    #region IControlGroup Members
    #region method - SaveParameter

    public void SaveParameter(IConnector con)
    {

      // Fetch and store Target IP address
      // Is IP Parameter in Set?
      if (con.HostParameterSet.Contains(ETHERNETIP_IP_ADDRESS))
      {
        // The four control bytes are turned into the parameter's string form by
        // CIPHelper.ConvertArrayToString.
        byte[] abIP = _ipAddressCtrl.GetAddressBytes();
        ( (IDataElement)con.HostParameterSet.GetParameter(ETHERNETIP_IP_ADDRESS)).Value = CIPHelper.ConvertArrayToString(abIP);
      }

    }
    #endregion //method - SaveParameter
    
    #region method - LoadParameter

    /// <summary>
    /// Load parameter.
    /// </summary>
    /// <param name="con">Connector</param>
	  public void LoadParameter(IConnector con)
	  {
      _bReloadActive = true;

      // Load IP address
      if (con.HostParameterSet.Contains(ETHERNETIP_IP_ADDRESS))
      {
        string sIP = ((IDataElement)con.HostParameterSet.GetParameter(ETHERNETIP_IP_ADDRESS)).Value;
        // A null or empty stored value leaves the control showing whatever it held before.
        if (sIP != null && sIP != string.Empty)
        {
          // A conversion result that is null or not exactly 4 bytes is replaced by 0.0.0.0.
          byte[] abIP = CIPHelper.ConvertStringToArray(sIP, 4);
          if (abIP != null && abIP.Length == 4)
          {
            // Set IP
            _ipAddressCtrl.SetAddressBytes(abIP);
          }
          else
          {
            abIP = new byte[ 4 ] { 0, 0, 0, 0 };
            _ipAddressCtrl.SetAddressBytes( abIP );
          }
        }
      }

      _bReloadActive = false;
	  }
    #endregion //method - LoadParameter
    #endregion

  }
  #endregion //class - EthernetIPTargetAddressCtrl
  #endregion //EthernetIPTargetAddressCtrl


  #region EthernetIPTargetBootPCtrl

  #region class - EthernetIPTargetBootPCtrl

  public partial class EthernetIPTargetBootPCtrl : ControlGroupBase, IControlGroup
  {
    /// <summary>
    /// Host parameter ids for the MAC address and the BootP client switch.
    /// </summary>
    private const long ETHERNETIP_MAC_ADDRESS = 257L;
    private const long ETHERNETIP_BOOTP_CLIENT_ON = 544L;

    bool _bReloadActive = false;

    public EthernetIPTargetBootPCtrl()
    {
      InitializeComponent();
    }

    private void _macAddressCtrl_FieldChangedEvent(object sender, FieldChangedEventArgs e)
    {
      if (!_bReloadActive)
      {
        BeginEdit(sender, e);
        EndEdit();
      }
    }

    private void _ckBootP_CheckedChanged(object sender, EventArgs e)
    {
      // The panel's enabled state follows the checkbox even during loading, and only the edit
      // notification is suppressed.
      _pnBootP.Enabled = _ckBootP.Checked;
      if (!_bReloadActive)
      {
        BeginEdit(sender, e);
        EndEdit();
      }
    }

    #region IControlGroup Members
    #region method - SaveParameter

    /// <summary>
    /// Writes the six MAC bytes as a string and stores the checkbox state as "TRUE" or "FALSE",
    /// each only if its id is in the set.
    /// </summary>
    public void SaveParameter(IConnector con)
    {

      // Is MAC address in Set?
      if (con.HostParameterSet.Contains(ETHERNETIP_MAC_ADDRESS))
      {
        byte[] abMAC =  _macAddressCtrl.GetAddressBytes();
        ((IDataElement)con.HostParameterSet.GetParameter(ETHERNETIP_MAC_ADDRESS)).Value = CIPHelper.ConvertArrayToString(abMAC);
      }

      // Is BootP parameter in Set?
      if(con.HostParameterSet.Contains(ETHERNETIP_BOOTP_CLIENT_ON))
			{
        ((IDataElement)con.HostParameterSet.GetParameter(ETHERNETIP_BOOTP_CLIENT_ON)).Value = _ckBootP.Checked ?  "TRUE" : "FALSE";
      }


    }
    #endregion //method - SaveParameter

    
    #region method - LoadParameter

    /// <summary>
    /// Load parameter.
    /// </summary>
    /// <param name="con">Connector</param>
    public void LoadParameter(IConnector con)
    {
      _bReloadActive = true;

      // Load MAC-Address
      if(con.HostParameterSet.Contains(ETHERNETIP_MAC_ADDRESS))
			{
				string sMAC = ((IDataElement)con.HostParameterSet.GetParameter(ETHERNETIP_MAC_ADDRESS)).Value;
				if(sMAC != null && sMAC != string.Empty)
				{
          // Six bytes are expected, and each is written into its field through SetValue with
          // indexes 0 to 5. Any other result zeroes all six fields.
          byte[] abMAC = CIPHelper.ConvertStringToArray(sMAC, 6);
          if (abMAC != null && abMAC.Length == 6)
          {
            // Set MAC
            for( int i = 0; i <= 5;i++)
            {
              _macAddressCtrl.SetValue( i, abMAC[i]);
            }
          }
          else
          {
            abMAC = new byte[ 6 ] { 0, 0, 0, 0, 0, 0 };

            for( int i = 0; i <= 5; i++ )
            {
              _macAddressCtrl.SetValue( i, abMAC[i]);
            }

          }
        }
      }



      // Load BOOTP
      if (con.HostParameterSet.Contains(ETHERNETIP_BOOTP_CLIENT_ON))
      {
        string sBootPOn = ((IDataElement)con.HostParameterSet.GetParameter(ETHERNETIP_BOOTP_CLIENT_ON)).Value;
        if (sBootPOn != null && sBootPOn != string.Empty)
        {
          // The comparison ignores case, so "True" checks the box and any other non-empty text
          // unchecks it. An empty value leaves the box unchanged.
          _ckBootP.Checked = sBootPOn.ToLowerInvariant() == "true" ? true : false;
        }
				// Synced here as well, because setting Checked to its current value raises no
				// CheckedChanged event.
				_pnBootP.Enabled = _ckBootP.Checked;
      }
      else
      {
        // Without a BootP parameter both the checkbox and the MAC panel are disabled, and
        // SaveParameter writes neither the MAC address nor the BootP value for that id.
        _pnBootP.Enabled = false;
        _ckBootP.Enabled = false;
      }
      _bReloadActive = false;
    }
    #endregion //method - LoadParameter
    #endregion IControlGroup

  }
  #endregion //class - EthernetIPTargetBootPCtrl
  #endregion //EthernetIPTargetBootPCtrl
}
