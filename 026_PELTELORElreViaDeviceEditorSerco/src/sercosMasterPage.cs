/*
 * Binds the Sercos master settings of one connector's host parameter set to the controls of an
 * editor page. The frame is set through ConnectorEditorFrame, and Reload copies parameter values
 * into the controls, enabling each only when its parameter is read-write and non-empty. Control
 * events route to SetProjectChange, which marks the page changed, and Save later writes back only
 * the enabled controls. The shared _bReloadActive flag keeps the page's own control updates and
 * parameter writes from counting as user edits or triggering a nested reload.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core_SercosIII_Configuration_Editor.chm::/Sercos3_master.htm")]
    public partial class SercosMasterPage : UserControl, IEditorPage, IEditorPageAppearance
	{
		private IConnectorEditorFrame 		_ParentFrame;
		private int							_ConnectorId;
		/// <summary>
		/// True while Reload or Save is running, so control events and frame parameter
		/// notifications raised by their own changes are ignored.
		/// </summary>
		private bool						_bReloadActive;
		/// <summary>
		/// Set by SetProjectChange after a user edit; Save writes nothing unless it is set.
		/// </summary>
		private bool						_bChanged;

		public SercosMasterPage()
		{
			InitializeComponent();
		}

		#region IEditorPage implementation
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get
			{	return _ParentFrame;		}
			set
			{
				// A null value detaches the handler and clears the frame. Any other value subscribes,
				// so parameter changes made elsewhere reload this page.
				if (value == null)
				{
					if (_ParentFrame != null)
						(_ParentFrame as IParameterSetEditorFrame).ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
					_ParentFrame = null;
				}
				else
				{
					_ParentFrame = value;
					(_ParentFrame as IParameterSetEditorFrame).ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
				}
			}
		}

		/// <summary>Get/Set Id of connector at which this page should work</summary>
		public int	ConnectorId
		{
			get
			{	return _ConnectorId;		}
			set
			{	_ConnectorId	= value;		}
		}

		public Control Control
		{
			get
			{	return this;		}
		}

		public Icon Icon
		{
			get
			{	return null;		}
		}

		public string PageName
		{
			get
			{	return strings.Sercos3MasterPageName;	}
		}
		#endregion

		private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			// Reload triggered by Save's own writes is skipped because Save holds _bReloadActive
			// during them.
			if (!_bReloadActive)
				Reload();
		}


		#region IEditorPage Interface
		public void Reload()
		{
			string strValue;
			UInt64 iValue;
			IParameter parameter=null;
			// Raised before any control value is set, so the ValueChanged and SelectedIndexChanged
			// handlers do not mark the page changed.
			_bReloadActive	= true;

			// set the control Maxima and Minima
			_numCycleTime.Maximum = 65000000;
			_numCycleTime.Minimum = 31250;
			_numCycleTime.Increment = 250000;

			// set the control Maxima and Minima
			_numNRTchanneltime.Maximum = 65000000;
			_numNRTchanneltime.Minimum = 0;
			_numNRTchanneltime.Increment = 250000;

			// set NRT IP Maxima
			_numIPMaxTransmission.Maximum = 1500;
			_numIPMaxTransmission.Minimum = 46;
			_numIPMaxTransmission.Increment = 100;

			// Assumes ConnectorEditorFrame has already been set; the getter is not null-checked
			// here.
			IConnector connector = ConnectorEditorFrame.GetConnector(_ConnectorId, false);

			if(connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCYCLETIME))
			{
				strValue = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCYCLETIME).Value;
				// A value that fails to parse, or that lies outside 31250..65000000, makes the
				// parse or the Value setter throw; the catch leaves the control at its previous
				// value.
				try
				{
					iValue = UInt64.Parse(strValue);
					_numCycleTime.Value = iValue;
				}
				catch
				{
				}
			}

			// NRT Channel time
			if(connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERNRTCHANNELTIMEWIDTH))
			{
				parameter = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERNRTCHANNELTIMEWIDTH);
				// Each optional parameter follows the same rule: read-write with a value enables
				// the control and loads it, anything else disables it, and Save skips disabled
				// controls so that parameter stays untouched.
				if (parameter.GetAccessRight(false) == AccessRight.readWrite && !string.IsNullOrEmpty(parameter.Value))
				{
					_numNRTchanneltime.Enabled = true;
					UInt64.TryParse(parameter.Value, out iValue);
					_numNRTchanneltime.Value = iValue;
				}
				else
				{
					_numNRTchanneltime.Enabled = false;
				}
			}

			// NRT IP Max transmission
			if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERIPMAXTRANSMISSION))
			{
				parameter = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERIPMAXTRANSMISSION);
				if (parameter.GetAccessRight(false) == AccessRight.readWrite && !string.IsNullOrEmpty(parameter.Value))
				{
					_numIPMaxTransmission.Enabled = true;
					if (UInt64.TryParse(parameter.Value, out iValue))
						_numIPMaxTransmission.Value = iValue;
				}
				else
				{
					_numIPMaxTransmission.Enabled = false;
				}
			}						

			//Hotplug enable
			if(connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERHOTPLUGENABLE))
			{
				parameter = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERHOTPLUGENABLE);
				if (parameter.GetAccessRight(false) == AccessRight.readWrite && !string.IsNullOrEmpty(parameter.Value))
				{
					_ckbHotplugging.Enabled = true;
					// Matches "true" in any letter case; Save writes back "TRUE" or "FALSE".
					_ckbHotplugging.Checked = (String.Compare(parameter.Value, "true", StringComparison.OrdinalIgnoreCase) == 0);
				}
				else
				{
					_ckbHotplugging.Enabled = false;
				}				
			}

			//Timing method
			if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERTIMINGMETHOD))
			{
				parameter = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERTIMINGMETHOD);
				if (parameter.GetAccessRight(false) == AccessRight.readWrite && !string.IsNullOrEmpty(parameter.Value))
				{
					_cbTimingMethod.Enabled = true;
					UInt64.TryParse(parameter.Value, out iValue);
					// The stored timing method is one-based while the list index is zero-based, so
					// "2" selects the second of the three designer items; a value that does not
					// parse leaves iValue at 0 and gives index -1, no selection.
					_cbTimingMethod.SelectedIndex = (int)iValue - 1;
				}
				else
				{
					_cbTimingMethod.Enabled = false;
				}
			}

			//Com Version
			if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCOMVERSION))
			{
				parameter = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCOMVERSION);
				if (parameter.GetAccessRight(false) == AccessRight.readWrite && !string.IsNullOrEmpty(parameter.Value))
				{
					_cbComVersion.Enabled = true;
					UInt64.TryParse(parameter.Value, out iValue);
					// Unlike the timing method, the com version is stored as the zero-based index
					// itself.
					_cbComVersion.SelectedIndex = (int)iValue;
				}
				else
				{
					_cbComVersion.Enabled = false;
				}
			}

			//IP Settings
			if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERIPADDRESS) && connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERSUBNETMASK))
			{
				// The IP group is shown only when both address and subnet mask exist, so the inner
				// Contains checks below always succeed in this branch.
				_grpIPChannel.Visible = true;
				//IP-Addresse
				byte[] IPArray;
				if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERIPADDRESS))
				{
					parameter = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERIPADDRESS);
					if (parameter.GetAccessRight(false) == AccessRight.readWrite && !string.IsNullOrEmpty(parameter.Value))
						_ipAddressControl.Enabled = true;
					else
						_ipAddressControl.Enabled = false;
					// The address is loaded even when the control is disabled, so a read-only
					// value is still displayed.
					IPArray = SercosPropritaryParameterSet.ConvertStringToArray(parameter.Value, 4);
					if (null != IPArray && IPArray.Length == 4)
					{
						_ipAddressControl.SetAddressBytes(IPArray);
					}
					else
					{
						// Any result other than exactly four bytes puts four zero bytes into the
						// control instead.
						IPArray = new byte[4];
						_ipAddressControl.SetAddressBytes(IPArray);
					}
				}
				//Subnet-Maske
				if (connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERSUBNETMASK))
				{
					parameter = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERSUBNETMASK);
					if (parameter.GetAccessRight(false) == AccessRight.readWrite && !string.IsNullOrEmpty(parameter.Value))
						_subnetMaskControl.Enabled = true;
					else
						_subnetMaskControl.Enabled = false;

					IPArray = SercosPropritaryParameterSet.ConvertStringToArray(parameter.Value, 4);
					if (null != IPArray && IPArray.Length == 4)
					{
						_subnetMaskControl.SetAddressBytes(IPArray);
					}
					else
					{
						IPArray = new byte[4];
						_subnetMaskControl.SetAddressBytes(IPArray);
					}
				}
			}
			else
			{
				_grpIPChannel.Visible = false;
			}			

			_bReloadActive = false;
		}

		public void Save(bool bCommit)
		{
			if (_bChanged)
			{
				IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);

				if(connector != null)
				{
					// Held during the writes so that ParameterChanged notifications raised by them
					// do not reload the page halfway through saving.
					_bReloadActive = true;

					if(connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCYCLETIME))
					{
						// Cycle time is written whenever the parameter exists, since Reload never
						// disables this control.
						connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCYCLETIME).Value = _numCycleTime.Value.ToString();
					}

					if (_numNRTchanneltime.Enabled && connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERNRTCHANNELTIMEWIDTH))
					{
                        connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERNRTCHANNELTIMEWIDTH).Value = _numNRTchanneltime.Value.ToString();
					}

					if (_numIPMaxTransmission.Enabled && connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERIPMAXTRANSMISSION))
					{
						connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERIPMAXTRANSMISSION).Value = _numIPMaxTransmission.Value.ToString();
					}

					if(_ckbHotplugging.Enabled && connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERHOTPLUGENABLE))
					{
						connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERHOTPLUGENABLE).Value = _ckbHotplugging.Checked.ToString().ToUpperInvariant();
					}

					if (_cbTimingMethod.Enabled && connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERTIMINGMETHOD))
					{
						// Converts the list index back to the one-based stored value, the inverse
						// of Reload.
						connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERTIMINGMETHOD).Value = (_cbTimingMethod.SelectedIndex + 1).ToString();
					}

					if (_cbComVersion.Enabled && connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCOMVERSION))
					{
						if (_cbComVersion.SelectedIndex != -1)
						{
							connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCOMVERSION).Value = _cbComVersion.SelectedIndex.ToString();
						}
						else
						{
							// With no selection the parameter falls back to its default value
							// rather than writing -1.
							connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCOMVERSION).Value = connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCOMVERSION).DefaultValue;
						}
					}

					if (_ipAddressControl.Enabled && connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERIPADDRESS))
						connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERIPADDRESS).Value = SercosPropritaryParameterSet.ConvertArrayToString(_ipAddressControl.GetAddressBytes());

					if (_subnetMaskControl.Enabled && connector.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERSUBNETMASK))
						connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERSUBNETMASK).Value = SercosPropritaryParameterSet.ConvertArrayToString(_subnetMaskControl.GetAddressBytes());
					
					_bReloadActive = false;
				}
			}
		}
		#endregion

		private void SetProjectChange(object sender, EventArgs e)
		{
			if(!_bReloadActive)
			{
				// The connector is fetched with true as in Save; if that yields null, the edit
				// cannot be kept and Reload puts the controls back to the stored values.
				IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);

				if(connector != null)
				{
					_bChanged = true;
				}
				else
				{
					Reload();
				}
			}
		}

		/// <summary>
		/// Adapts the address control's typed field event to the shared change handler.
		/// </summary>
		private void _ipAddressControl_FieldChangedEvent(object sender, Controls.Controls.FieldChangedEventArgs e)
		{
			SetProjectChange(sender, e);
		}

		private void _subnetControl_FieldChangedEvent(object sender, Controls.Controls.FieldChangedEventArgs e)
		{
			SetProjectChange(sender, e);
		}

		public string PageIdentifier
		{
			get { return Sercos3Constants.SERCOSIIIMASTERPAGE; }
		}

		private void _numCycleTime_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				// Worked steps: from 31250 with Increment 31250 the up arrow gives 62500, then
				// Increment 62500 gives 125000, then Increment 125000 gives 250000, where
				// Increment becomes 250000; stepping down from 125000 clamps at the minimum 31250.
				uint iNumber = (uint)_numCycleTime.Value;
				if (iNumber < 250000) // value is smaller than 250µs -> change Increment in small steps
				{
					switch (iNumber)
					{
						case 31250: _numCycleTime.Increment = 31250; break;
						case 62500: _numCycleTime.Increment = 62500; break;
						case 125000: _numCycleTime.Increment = 125000; break;
						// Typed values between the fixed steps snap to the nearest one, for
						// example 40000 becomes 31250 and 100000 becomes 125000; setting Value
						// raises this handler again, which then sets the matching Increment.
						default:
							// value is smaller than 250000ns but not exactly at a step -> round to next valid value
							if (iNumber < 46875)
								iNumber = 31250;
							else if (iNumber < 93750)
								iNumber = 62500;
							else if (iNumber < 187500)
								iNumber = 125000;
							else
								iNumber = 250000;
							_numCycleTime.Value = iNumber;
							break;
					}
				}
				else // value is at least 250µs
				{
					_numCycleTime.Increment = 250000;
					if (iNumber % 250000 != 0)
					{
						// For example 600000 leaves remainder 100000 and becomes 500000; as above,
						// the assignment re-enters this handler, which finds an exact multiple.
						iNumber = iNumber - (iNumber % 250000); // round down to the 250000er Step
						_numCycleTime.Value = iNumber;
					}
				}
			}
			catch
			{
				// error? do nothing
			}
			// Called on every value change, including the re-entrant ones, so any cycle time edit
			// marks the page changed unless a reload is running.
			this.SetProjectChange(sender, e);
		}
	}
}
