namespace PELTELOR.ElreVia.DeviceScan
{
	#region Usings

	using System;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;
	#endregion

    /// <summary>
	/// A node of the list view that contains every device not in project tree.
	/// </summary>
    internal class DeviceScanNode : ITreeTableNode
    {
        #region Fields
        private ScannedDevice _node;
        private DeviceScanModel _model;
        private DeviceScanNode _root;
        private DeviceScanNode _parent;
        private const int COLUMN_STATIONNAME = 0;
        private const int COLUMN_DEVICETYPE = 1;

        public ScannedDevice ItemData { get { return _node; } }


        private MultipleDeviceTreeTableViewEditor _DevicesEditor;

        /// <summary>
        /// The selector is built on first use and then cached, so later changes to MultiDevDesc are
        /// not reflected. A description that appears twice is listed once under its first label.
        /// Returns null when there are no descriptions.
        /// </summary>
        public ITreeTableViewEditor GetDevicesEditor()
        {
            if (_node.DevDescCount > 0)
            {
				if (_DevicesEditor == null)
				{
					LDictionary<IDeviceDescription, string> Descs = new LDictionary<IDeviceDescription, string>();
					foreach (IDeviceDescription devDesc in _node.MultiDevDesc.DeviceDescriptions)
					{
						if (devDesc != null && !Descs.ContainsKey(devDesc))
						{
							string stVer = devDesc.DeviceInfo.Name + " (" + devDesc.DeviceIdentification.Version + ")";
							Descs.Add(devDesc, stVer);
						}
					}
					_DevicesEditor = new MultipleDeviceTreeTableViewEditor(Descs);
				}
				return _DevicesEditor;
            }
            return null;
        }

        private LList<PELTELOR.ElreVia.Controls.Controls.ITreeTableNode> _children = new LList<PELTELOR.ElreVia.Controls.Controls.ITreeTableNode>();

        
        #endregion

        #region Constructors


        /// <summary>
        /// Initializes a new instance of the DeviceScanNode class.
        /// </summary>
        /// <param name="item">The scanned device the node represents.</param>
        /// <param name="model">The device scan model.</param>
        /// <param name="parent">The node's parent node, or null when creating a root.</param>
        public DeviceScanNode(ScannedDevice item, DeviceScanModel model, DeviceScanNode parent)
        {
            // A root points _root at itself. A child adds itself to its parent's list here, so
            // construction order sets sibling order.
            if (parent == null)
            {
                _root = this;
            }
            else
            {
                parent._children.Add(this);
            }
            _node = item;
            _model = model;
            _parent = parent;
        }

        #endregion


        #region Methods

		/// <summary>
		/// Gets the value of this node in the specified column.
		/// </summary>
		/// <param name="nColumnIndex">The index of the column holding the value to query.</param>
		/// <returns>The value of this node in the specified column.</returns>
		public object GetValue(int nColumnIndex)
		{
            switch (nColumnIndex)
            {
                case COLUMN_STATIONNAME:
                    return _node.DeviceName;

                case COLUMN_DEVICETYPE:
                    // With several descriptions the selected one is shown as "Name (Version)", the
                    // same format as the selector's list. Otherwise the scanned DeviceType text is
                    // shown.
                    if (_node.DevDescCount > 1)
                        return _node.devsdesc.DeviceInfo.Name + " (" + _node.devsdesc.DeviceIdentification.Version + ")";

                    return _node.DeviceType;

                default:
					// Any other column shows the first parameter bound to it that has a non-null
					// value, or an empty string.
					if (_node.AdditionalParams != null)
					{
					    foreach (DeviceScanAdditionalParameters addParam in _node.AdditionalParams)
					    {
						    if (addParam.nColumnIndex == nColumnIndex&&addParam.stValue != null)
						    {
							    return addParam.stValue;
						    }
					    }   
					}
					    
					    return string.Empty;

            }
		}

		/// <summary>
		/// Gets a value indicating whether this model node has child nodes.
		/// </summary>
		public bool HasChildren
		{
			get
			{
				return this.ChildCount > 0;
			}
		}

		/// <summary>
		/// Gets the number of the child nodes.
		/// </summary>
		public int ChildCount
		{
            get { return _children.Count; }
		}


		/// <summary>
		/// All changes to the value of this node in the specified column are done using this method
		/// </summary>
		/// <param name="nColumnIndex">The index of the column holding the value to query.</param>
		/// <param name="value">The new value to set.</param>
		public void SetValue(int nColumnIndex, object value)
		{
            bool bChanged = false;
            if (nColumnIndex == COLUMN_STATIONNAME)
            {
                // The name is normalised by BuildIecIdentifier and copied to OriginDevices so both
                // hold the same name.
                _node.DeviceName = ScannedDevice.BuildIecIdentifier(value as string);
                if (_node.OriginDevices != null)
                    _node.OriginDevices.DeviceName = _node.DeviceName;
                bChanged = true;
            }

            // value is the int index from MultipleDeviceTreeTableViewEditor.AcceptEdit, which is
            // -1 on cancel.
            if (nColumnIndex == COLUMN_DEVICETYPE && _node.DevDescCount > 1)
            { // columns with editor support

                int nDesc = (int)value;
                if (nDesc >= 0 && nDesc < _node.DevDescCount)
                {
                    // The default name is read before SelectedIndex changes, so it belongs to the
                    // previously selected description.
                    string stDefault = _node.devsdesc.DeviceInfo.Name;
                    if (typeof(IDeviceInfo2).IsInstanceOfType(_node.devsdesc.DeviceInfo))
                    {
                        string stInstance = (_node.devsdesc.DeviceInfo as IDeviceInfo2).DefaultInstanceName;
                        if (!string.IsNullOrEmpty(stInstance))
                            stDefault = stInstance;
                    }

                    string stOldDescDefaultName = ScannedDevice.BuildIecIdentifier(stDefault);

                    _node.MultiDevDesc.SelectedIndex = nDesc;
                    // The name follows the new description only if it still equals the old default
                    // name. A name the user typed stays unchanged.
                    if (_node.DeviceName == stOldDescDefaultName)
                    { // update name to new desc name

                        stDefault = _node.devsdesc.DeviceInfo.Name;
                        if (typeof(IDeviceInfo2).IsInstanceOfType(_node.devsdesc.DeviceInfo))
                        {
                            string stInstance2 = (_node.devsdesc.DeviceInfo as IDeviceInfo2).DefaultInstanceName;
                            if (!string.IsNullOrEmpty(stInstance2))
                                stDefault = stInstance2;
                        }
                        _node.DeviceName = ScannedDevice.BuildIecIdentifier(stDefault);
                    }
					// OriginDevices takes the ID, type name and device name of the new selection.
					if (_node.OriginDevices != null)
					{
						_node.OriginDevices.DeviceID = _node.devIdent.Id;
						_node.OriginDevices.DeviceType = _node.devsdesc.DeviceInfo.Name;
						_node.OriginDevices.DeviceName = _node.DeviceName;
					}
                    bChanged = true;
                }
                else // invalid selection: leave cell unchanged
                    return;
            }

			if (_node.AdditionalParams != null)
			{
				foreach (DeviceScanAdditionalParameters addParam in _node.AdditionalParams)
				{
					if (addParam.nColumnIndex == nColumnIndex)
					{
						// bEdited is set only when the text differs from the stored value.
						// Re-entering the same value neither sets nor clears it.
						if (addParam.stValue != value.ToString())
						{
							// editing "stDeviceParam" of configured device: add label for edited parameters if value is changed
							DeviceScanAdditionalInfo deviceScanAdditionalInfo;
							if (!_node.AdditionalInfo.ContainsKey(addParam))
								deviceScanAdditionalInfo = new DeviceScanAdditionalInfo();
							else
								deviceScanAdditionalInfo = _node.AdditionalInfo[addParam];

							// set edit flag
							deviceScanAdditionalInfo.bEdited = true;

							// set additional info details of specific additional parameter
							_node.AdditionalInfo[addParam] = deviceScanAdditionalInfo;
						}

						// The value is always stored as its string form, whatever type was passed
						// in.
						addParam.stValue = value.ToString();

                        bChanged = true;
					}
				}
			}

            // A cell that no branch handled throws. This includes the type column when there is
            // only one description, unless a parameter is bound to that column.
            if (bChanged)
            {
                _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
            }
            else
            {
                throw new InvalidOperationException("This cell is read-only."); 
            }
		}

		/// <summary>
		/// Gets the index of a specified child.
		/// </summary>
		/// <param name="node">The child whose index to get.</param>
		/// <returns>The index of the specified child.</returns>
		public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
            return _children.IndexOf(node);
		}

		/// <summary>
		/// Swaps two sibling nodes. Not supported by this node; does nothing.
		/// </summary>
		/// <param name="nIndex1">The index of the first child to swap.</param>
		/// <param name="nIndex2">The index of the second child to swap.</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{

		}

		/// <summary>
		/// Gets the child at a specified index.
		/// </summary>
		/// <param name="nIndex">The index of the child to get.</param>
		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
		{
            // An index at or past the end returns null instead of throwing.
            if (nIndex < _children.Count)
            {
                return _children[nIndex];
            }
            return null;
		}

        /// <summary>
        /// Gets a value indicating whether a specified cell of this node is editable.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column whose value to test for editability.</param>
        /// <returns>true if the specified cell is editable, false otherwise.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == COLUMN_STATIONNAME)
            {
                // The name is locked after a device error. It is also locked when the node is
                // linked to a configured device (guidConfig set) that does not match.
                if (_node.bDeviceError || // don't edit if device error has occured
                    (!_node.bDeviceIsEqual && _node.guidConfig != Guid.Empty)) // don't edit if device has been added but device doesn't match configured device
                    return false;
                return true;
            }
            if (nColumnIndex == COLUMN_DEVICETYPE)
            { // device version can only be changed if more than one device description are available
                if (_node.DevDescCount > 1)
                    return true;
                return false;
            }

			// From column 2 on, a cell is editable if any parameter bound to it has bEditable set.
			if (_node.AdditionalParams != null)
			{
			    foreach (DeviceScanAdditionalParameters addParam in _node.AdditionalParams)
			    {
				    if (addParam.nColumnIndex == nColumnIndex && addParam.bEditable)
				    {
					    return true;
				    }
			    }   
			}
                

            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        #endregion
    }
}
