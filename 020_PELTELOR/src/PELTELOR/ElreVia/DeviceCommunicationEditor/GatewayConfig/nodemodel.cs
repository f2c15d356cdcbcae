using System;
using System.Collections;
using System.Drawing;
using System.Text;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	#region class ConfigNodeData

	/// <summary>
	/// ConfigNodeData class 
	/// </summary>
	public class ConfigNodeData
	{
		internal ConfigNodeData(GatewayConfigInterfaceType interfaceType, ConfigNodeType type, GatewayConfigNodeEditorType editor, Icon icon,
			string stConfigString, string stID, string stSetting
			)
		{
			_type = type;
			_editor = editor;
			_icon = icon;
			_stConfigString = stConfigString;
			_stID = stID;
			_stSetting = stSetting;
			_interface = interfaceType;

			// Only the three dummy types count as dummies; the renderer draws them grey and
			// regular instead of bold.
			switch (type)
			{
				case ConfigNodeType.MainNetDummy:
				case ConfigNodeType.SubNetDummy:
				case ConfigNodeType.SettingDummy:
					_bIsDummy = true;
					break;
			}
		}

		#region Getter / Setter

		/// <summary>
		/// Getter / Setter for this node instance's interface type
		/// </summary>
		public GatewayConfigInterfaceType InterfaceType
		{
			get
			{
				return _interface;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes dummy state
		/// </summary>
		public bool IsDummy
		{
			get
			{
				return _bIsDummy;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes type
		/// </summary>
		public ConfigNodeType ConfigType
		{
			get
			{
				return _type;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes editor
		/// </summary>
		internal GatewayConfigNodeEditorType ConfigEditor
		{
			get
			{
				return _editor;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes icon 
		/// </summary>
		public Icon NetworkIcon
		{
			get
			{
				return _icon;
			}
		}

		/// <summary>
		/// Getter / Setter for this nmodes config id
		/// </summary>
		public string ID
		{
			get
			{
				return _stID;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes setting
		/// </summary>
		public string Setting
		{
			get
			{
				return _stSetting;
			}

			set
			{
				_stSetting = value;
			}
		}

		public string ConfigString
		{
			get
			{
				return _stConfigString;
			}

			set
			{
				_stConfigString = value;
			}
		}

		#endregion

		#region Members

		private ConfigNodeType _type;
		private Icon _icon;
		private bool _bIsDummy;
		private GatewayConfigNodeEditorType _editor = GatewayConfigNodeEditorType.EditorPlainText;
		private string _stID = string.Empty;
		private string _stSetting = string.Empty;
		private string _stConfigString = string.Empty;
		private GatewayConfigInterfaceType _interface = GatewayConfigInterfaceType.UDP;

		#endregion
	}

	#endregion

	#region class ConfigNode

	/// <summary>
	/// ConfigNode class 
	/// </summary>
	public class ConfigNode : ITreeTableNode
	{
		/// <summary>
		/// Nodes built this way have interface NONE and an empty driver guid.
		/// </summary>
		internal ConfigNode(ConfigNodeType type, GatewayConfigNodeEditorType editor, Icon icon, 
			string stID, string stSetting  
			)
		{
			_type = type;
			_editor = editor;
			_icon = icon;
			_stID = stID;
			_stSetting = stSetting;
			_interface = GatewayConfigInterfaceType.NONE;
		}

		/// <summary>
		/// UniqueParentID is the driver guid used later to look up the gateway interface for this
		/// node's children.
		/// </summary>
		internal ConfigNode(Guid UniqueParentID, GatewayConfigInterfaceType interfaceType, ConfigNodeType type, GatewayConfigNodeEditorType editor, Icon icon,
			 string stConfigString, string stID, string stSetting
			 )
		{
			_type = type;
			_editor = editor;
			_icon = icon;
			_stConfigString = stConfigString;
			_stID = stID;
			_stSetting = stSetting;
			_interface = interfaceType;
			_associatedDriverID = UniqueParentID;
		}

		#region Methods

		/// <summary>
		/// Setting nodes are leaves, subnets take only settings, and main nets refuse other main
		/// nets. Every other combination is allowed, including settings under a main net.
		/// </summary>
		public bool CanAddChildNode(ConfigNode node)
		{
			if (_type == ConfigNodeType.Setting)
			{
				return false;
			}

			if (_type == ConfigNodeType.SubNet)
			{
				if (node.ConfigType != ConfigNodeType.SettingDummy && node.ConfigType != ConfigNodeType.Setting)
				{
					return false;
				}
			}

			if (_type == ConfigNodeType.MainNet)
			{
				if (node.ConfigType == ConfigNodeType.MainNetDummy || node.ConfigType == ConfigNodeType.MainNet)
				{
					return false;
				}
			}

			return true;
		}

		#endregion

		#region ITreeTableNode implementation

		/// <summary>
		/// Inserts the given nodes at the specified position into the children list
		/// </summary>
		/// <param name="node">the tree table node to insert</param>
		/// <param name="nIndex">the index within the collection</param>
		internal void InsertChild(ConfigNode node, int nIndex)
		{
			if (!CanAddChildNode(node))
			{
				throw new ArgumentException("Cannot add this node");
			}
			// Parent is set before the list changes, so a failing insert, for example with an
			// index out of range, leaves the node pointing at a parent that does not hold it.
			node.Parent = (ITreeTableNode) this;
			_children.Insert(nIndex, node);
		}

		/// <summary>
		/// Adds the given node to the end of the children list
		/// </summary>
		/// <param name="node">the tree table node to add</param>
		public int AddChild(ConfigNode node)
		{
			if (! CanAddChildNode(node))
			{
				throw new ArgumentException("Cannot add this node");
			}

			node.Parent = (ITreeTableNode)this;
			return _children.Add(node);
		}

		/// <summary>
		/// Removes the given child node
		/// </summary>
		/// <param name="node">the node to remove</param>
		public virtual void RemoveChild(ConfigNode node)
		{
			_children.Remove(node);

			((ConfigNode) node).Parent = (ITreeTableNode)null;
		}

		/// <summary>
		/// Removes all child nodes
		/// </summary>
		public virtual void ClearChildren()
		{
			foreach (ITreeTableNode node in _children)
			{
				((ConfigNode) node).Parent = (ITreeTableNode) null;
			}
			_children.Clear();
		}

		/// <summary>
		/// Getter / Setter for this nodes children
		/// </summary>
		public ConfigNode[] Children
		{
			get
			{
				ConfigNode[] children = new ConfigNode[_children.Count];

				int nIndex = 0;
				foreach (ConfigNode node in _children)
				{
					children[nIndex] = node;
					++nIndex;
				}

				return children;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes child state
		/// </summary>
		public bool HasChildren
		{
			get
			{
				return _children.Count > 0;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes child count 
		/// </summary>
		public int ChildCount
		{
			get
			{
				return _children.Count;
			}
		}

		/// <summary>
		/// Gets the value at the specified column
		/// </summary>
		/// <param name="nColumnIndex">the value's column index</param>
		/// <returns>the value at the node's column with index 'columnIndex'</returns>
		public object GetValue(int nColumnIndex)
		{
			// The column index is ignored; every column gets a fresh snapshot of the whole node,
			// so renderers read ID and Setting from one object.
			return 
				new ConfigNodeData(_interface, _type, _editor, _icon, _stConfigString, _stID, _stSetting); 
		}

		/// <summary>
		/// Sets the value at the specified column
		/// </summary>
		/// <param name="nColumnIndex">the value's column index</param>
		/// <param name="value">the value to set</param>
		public void SetValue(int nColumnIndex, object value)
		{
			// Editing a setting value: the new text arrives in nd.Setting and is checked against
			// the default config before it is stored.
			if (_type == ConfigNodeType.Setting && nColumnIndex == Helper.COLUMN_SETTING)
			{
				ConfigNodeData nd = value as ConfigNodeData;
				GatewayDefaultConfigSetting config = Helper.FindConfigBySettingName(nd.InterfaceType, nd.ID);

				if (config != null)
				{
					if (nd.ConfigEditor == GatewayConfigNodeEditorType.EditorNumericalUpDown)
					{
						try
						{
							// With no usable explicit range, the bounds come from DefaultValues:
							// [0] is the minimum and the maximum is [2] for a three-entry list,
							// else [1]. For example, "1","5","10" gives 1..10.
							int nMin = -1;
							int nMax = Int32.MaxValue;
							int nVal = 0;
							int nPos = 1;
							if (config.ExplicitMaximum > config.ExplicitMinimum)
							{
								nMin = config.ExplicitMinimum;
								nMax = config.ExplicitMaximum;
							}

							else
							{
								if ((config.DefaultValues != null) && (config.DefaultValues.Count == 3))
								{
									nPos = 2;
								}

								// A failed parse leaves the bound at 0, and a missing entry throws
								// and is swallowed by the catch below, so the value is then stored
								// unchecked.
								Int32.TryParse(config.DefaultValues[0], out nMin);
								Int32.TryParse(config.DefaultValues[nPos], out nMax);
							}

							// If the bounds do not form a range, any value is accepted.
							if (nMax > nMin)
							{
								if (! Int32.TryParse(nd.Setting, out nVal) ||
										nVal < nMin ||
										nVal > nMax
										)
								{
									string sz = String.Format(Strings.Error_ValueOutOfBounds, nd.Setting, nMin.ToString(),
										nMax.ToString());
									APEnvironment.MessageService.Error(sz, "Error_ValueOutOfBounds");
									return;
								}
							}
						}

						catch
						{ }
					}

					else if (nd.ConfigEditor == GatewayConfigNodeEditorType.EditorPlainText)
					{
						if (string.IsNullOrEmpty(nd.Setting))
						{
							APEnvironment.MessageService.Error(Res.ErrorPleaseEnterAValue, "Error_EmptyString");
							return;
						}
						// check for ascii compatibility
						byte [] data = Encoding.ASCII.GetBytes(nd.Setting);
						// A round trip through ASCII changes every non-ASCII char to '?', so any
						// difference means the text was not pure ASCII.
						if (Encoding.ASCII.GetString(data) != nd.Setting)
						{
							APEnvironment.MessageService.Error(Res.PleaseUseAsciiOnly, "Error_NonAsciiCharactersFound");
							return;
						}
					}

					else if (nd.ConfigEditor == GatewayConfigNodeEditorType.EditorIpAddress)
					{
						System.Net.IPAddress ip;
						if (! System.Net.IPAddress.TryParse(nd.Setting, out ip))
						{
							APEnvironment.MessageService.Error(Res.ErrorPleaseEnterAValue, "Error_InvalidIpString");
							return;
						}
					}
				}

				// This is reached when config is null as well, so unknown settings are stored
				// without any check.
				_stSetting = nd.Setting;

				//the config string is set on insertion. when reading from the xml file, the initial config value is 
				//null.
				if (!string.IsNullOrEmpty(_stSetting) && config != null && config.IsGlobalSetting && Parent != null)
				{
					// Global settings are pushed to the interface of the parent driver so other
					// nodes sharing the value can read it.
					IGatewayConfigInterface iface = Helper.GatewayController.FindConfigInterface(((ConfigNode)Parent).InterfaceType, ((ConfigNode)Parent).AssociatedDriverGuid);

					if (iface != null)
					{
						iface.UpdateGlobalValue(config.ConfigString, _stSetting);
					}
				}

				_bChanged = true;
			}

			else if (_type == ConfigNodeType.MainNetDummy && nColumnIndex == Helper.COLUMN_INTERFACE)
			{
				// The interface option was changed
				ConfigNodeData nd = value as ConfigNodeData;

				if (nd != null)
				{
					_type = ConfigNodeType.MainNet;
					_stID = nd.Setting;
					_icon = Strings.IconNetworkAdapter;

					// The chosen option text picks the interface type; the dummy becomes a real
					// node flagged as new.
					_interface = Helper.FindInterfaceBySettingName(nd.Setting).InterfaceType;
					_stDocumentation = Helper.GetInterfaceDocumentation(_interface);
					_bNew = true;
				}
			}


			else if (_type == ConfigNodeType.SubNetDummy && nColumnIndex == Helper.COLUMN_INTERFACE)
			{
				// The interface option was changed
				ConfigNodeData nd = value as ConfigNodeData;

				if (nd != null)
				{
					_type = ConfigNodeType.SubNet;
					_stID = nd.Setting;
					_icon = Strings.IconNetworkAdapterSubnet;
					//ConfigNode has no driver information, so the interface type is kept in an extra object
					// which has the interface type
					_interface = Helper.FindInterfaceBySettingName(nd.Setting).InterfaceType;
					_stDocumentation = Helper.GetInterfaceDocumentation(_interface);
					_bNew = true;
				}
			}

			else if (_type == ConfigNodeType.SettingDummy && nColumnIndex == Helper.COLUMN_INTERFACE)
			{
				// The interface option was changed
				ConfigNodeData nd = value as ConfigNodeData;

				if (nd != null)
				{
					_type = ConfigNodeType.Setting;
					_stID = nd.Setting;
					_icon = Strings.IconEmpty;

					_interface = nd.InterfaceType;
					
					_bNew = true;

					// The value is chosen in order: online value, then global value, then driver
					// name, then default. Each source that matches returns early and skips the
					// rest.
					GatewayDefaultConfigSetting config = Helper.FindConfigBySettingName(_interface, nd.Setting);
					IGatewayConfigInterface iface = null;

					if (config != null)
					{
						_stID = config.HumanReadableName;
						_editor = config.ConfigNodeEditor;
						_stConfigString = config.ConfigString;
						_stDocumentation = config.Documentation;
						_bGlobal = config.IsGlobalSetting;

						if (Parent != null)
						{
							if (((ConfigNode)Parent).InterfaceType == GatewayConfigInterfaceType.ROUTER)
							{
								// Router children read from the online router instead of looking
								// up a driver interface.
								iface = Helper.GatewayController.OnlineRouter;
							}
							else
							{
								iface = Helper.GatewayController.FindConfigInterface(((ConfigNode)Parent).InterfaceType,
									((ConfigNode)Parent).AssociatedDriverGuid);
							}

							if (iface != null)
							{
								if (iface.InterfaceSettingsOnline != null)
								{
									//only look for config string match (which is unique). that way the right online
									// value is found, regardless of the name (eg name of the comm driver)
									foreach (GatewayOnlineConfigSetting onlineCfg in iface.InterfaceSettingsOnline)
									{
										// Matching on the config string, not the display name,
										// finds the right online value even when the name differs.
										if (onlineCfg.ConfigString == config.ConfigString)
										{
											_stSetting = onlineCfg.Value;
											return;
										}
									}
								}

								//if we have no online settings, make sure all global values arrive in settings
								if (_bGlobal)
								{
									string stGlobalValue = iface.GetGlobalValue(config.ConfigString);
									if (stGlobalValue != null)
									{
										// An empty global plain-text value falls back to its
										// single default.
										if (stGlobalValue == string.Empty && config.ConfigNodeEditor == 
											GatewayConfigNodeEditorType.EditorPlainText &&
											config.DefaultValues != null && config.DefaultValues.Count == 1)
										{
											stGlobalValue = config.DefaultValues[0];
										}
										_stSetting = stGlobalValue;
										return;
									}
								}
							}
						}
						// This cast assumes the interface also implements ICmpBlkDrv; otherwise it
						// throws.
						if (config.ConfigString == "Name" && iface != null && !String.IsNullOrEmpty(((ICmpBlkDrv)iface).Name))
						{
							_stSetting = ((ICmpBlkDrv)iface).Name;
							return;
						}

						if (config.DefaultValues != null && config.DefaultValues.Count > 0)
						{
							// Select an appropriate default value for this node and set it
							if (config.DefaultValues.Count == 3 && 
								(_editor == GatewayConfigNodeEditorType.EditorNumericalUpDown ||
								_editor == GatewayConfigNodeEditorType.EditorCheckbox))
							{
								// Three defaults mean min, default and max for numeric and
								// checkbox editors, so the middle entry is the default value.
								_stSetting = config.DefaultValues[1];
							}

							else
							{
								_stSetting = config.DefaultValues[0];
							}

							//Global values that does not have an online value to provide (like port number)
							//can arrive here and need to be updated on the gateway. 
							if (!string.IsNullOrEmpty(_stSetting) && _bGlobal && iface != null)
							{
								// Global values with no online source are pushed here so the
								// gateway learns the default.
								iface.UpdateGlobalValue(config.ConfigString, _stSetting);
							}
						}

						else
						{
							_stSetting = string.Empty;
						}
					}

					else
					{
						// An unknown setting name keeps the Setting type but shows an error text
						// as its ID.
						_stID = Strings.Error_InvalidConfigSetting;
					}
				}
			}

			else
			{
				// Any other column and type combination is read-only and must be rejected by
				// IsEditable first.
				throw new InvalidOperationException(Strings.ColumnIsReadOnly);
			}
		}

		public int GetIndex(ITreeTableNode node)
		{
			for (int i = 0; i < this.ChildCount; i++)
			{
				if (node == this.GetChild(i))
				{
					return i;
				}
			}

			return - 1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			ConfigNode temp = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = temp;
		}

		/// <summary>
		/// Getter for a specific child
		/// </summary>
		/// <param name="nIndex">the child's index</param>
		/// <returns>the child node instance</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		/// <summary>
		/// Determines whether the specified column is editable
		/// </summary>
		/// <param name="nColumnIndex">a column</param>
		/// <returns>returns whether or not the column is editable</returns> 
		public bool IsEditable(int nColumnIndex)
		{
			// The read-only flag overrides every column.
			if (_bIsReadOnly)
				return false;

			// Only dummies are editable in the interface column, where picking an option turns
			// them into real nodes.
			if (nColumnIndex == Helper.COLUMN_INTERFACE)
			{
				if (_type == ConfigNodeType.MainNetDummy ||
						_type == ConfigNodeType.SettingDummy ||
						_type == ConfigNodeType.SubNetDummy
						)
				{
					return true;
				}
			}

			else if (nColumnIndex == Helper.COLUMN_SETTING)
			{
				if (_type == ConfigNodeType.Setting)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Getter / Setter for the parent node. This is necessary because datail list view items are in an internal
		/// tree structure. A node can have exactly one parent node. 
		/// </summary>
		public ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}

			set
			{
				_parent = value;
			}
		}

		#endregion

		#region Getter / Setter

		/// <summary>
		/// Getter for this node instance's interface type
		/// </summary>
		public GatewayConfigInterfaceType InterfaceType
		{
			get
			{
				return _interface;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes type information
		/// </summary>
		public ConfigNodeType ConfigType
		{
			get
			{
				return _type;
			}

			set
			{
				_type = value;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes editor type information
		/// </summary>
		internal GatewayConfigNodeEditorType ConfigEditorType
		{
			get
			{
				return _editor;
			}

			set
			{
				_editor = value;
			}
		}

		/// <summary>
		/// Getter for an information flag whether or not this node instance changed
		/// </summary>
		internal bool IsChanged
		{
			get
			{
				return _bChanged;
			}

			set
			{
				_bChanged = value;
			}
		}

		/// <summary>
		/// Getter for 'new' flag. if this flag is set the node has got newly assigned value 
		/// and is therefore 'new'. This is specially for the importing of gateway file content
		/// </summary>
		internal bool IsNew
		{
			get
			{
				return _bNew;
			}

			set
			{
				_bNew = value;
			}
		}


		/// <summary>
		/// Getter / Setter for this nodes read only status
		/// </summary>
		internal bool IsReadOnly
		{
			get
			{
				return _bIsReadOnly;
			}

			set
			{
				_bIsReadOnly = value;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes global status
		/// </summary>
		internal bool IsGlobal
		{
			get
			{
				return _bGlobal;
			}

			set
			{
				_bGlobal = value;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes unique instance object guid
		/// </summary>
		internal Guid UniqueInstanceObjectGuid
		{
			get
			{
				return _uniqueID;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes config string
		/// </summary>
		internal string ConfigString
		{
			get
			{
				return _stConfigString;
			}

			set
			{
				_stConfigString = value;
			}
		}

		/// <summary>
		/// Getter / Setter for this nodes associated driver tree node guid
		/// </summary>
		internal Guid AssociatedDriverGuid
		{
			get
			{
				return _associatedDriverID;
			}

			set
			{
				_associatedDriverID = value;
			}


		}

		/// <summary>
		/// Getter / Setter for this node's documentation string
		/// </summary>
		public string Documentation
		{
			get
			{
				return _stDocumentation;
			}

			set
			{
				_stDocumentation = value;
			}
		}

		#endregion

		#region Members

		private ConfigNodeCollection _children = new ConfigNodeCollection();
		private GatewayConfigNodeEditorType _editor = GatewayConfigNodeEditorType.EditorPlainText;
		private string _stID = string.Empty;
		private string _stSetting = string.Empty;
		private string _stConfigString = string.Empty;
		private string _stDocumentation = string.Empty;
		private ITreeTableNode _parent;
		private ConfigNodeType _type;
		private GatewayConfigInterfaceType _interface;
		private Icon _icon;
		private bool _bChanged = false;
		private bool _bNew = false;
		private bool _bIsReadOnly = false;
		private bool _bGlobal = false;
		/// <summary>
		/// The guid is created per instance and never reassigned; RemoveNode uses it to locate
		/// children.
		/// </summary>
		private Guid _uniqueID = Guid.NewGuid();
		private Guid _associatedDriverID = Guid.Empty;
		#endregion
	}

	#endregion

	#region class ConfigNodeCollection

	/// <summary>
	/// Strongly typed collection of ConfigNode
	/// </summary>
	public class ConfigNodeCollection : CollectionBase
	{
		/// <summary>
		/// Indexer method for this collection class
		/// </summary>
		public ConfigNode this[int nIndex]
		{
			get
			{
				return (ConfigNode) List[nIndex];
			}

			set
			{
				List[nIndex] = value;
			}
		}

		public int Add(ConfigNode value)
		{
			return List.Add(value);
		}

		public bool Contains(ConfigNode value)
		{
			return List.Contains(value);
		}

		public int IndexOf(ConfigNode value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int nIndex, ConfigNode value)
		{
			List.Insert(nIndex, value);
		}

		public void Remove(ConfigNode value)
		{
			List.Remove(value);
		}

	}

	#endregion
}
