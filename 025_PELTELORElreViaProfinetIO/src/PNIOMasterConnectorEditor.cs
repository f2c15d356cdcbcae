/*
 * Editors for PROFINET IO master, slave, module and submodule connectors, built on a shared base
 * that records the connector id, the editor frame, and the project handle and object GUID of the
 * connector. Each editor creates its pages in the constructor, registers them with itself on the
 * first Reload, reloads them on every call, and saves only when bCommit is true, reporting
 * exceptions through the message service. The slave, module and submodule editors also collect
 * parameter ids to hide from a safety configuration found on a mapped device, and they stay
 * registered with GsdmlBuffer from construction until Dispose.
 */
#region Using

using System;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.DeviceEditor.Util;

using System.Xml.Serialization;
using System.IO;

#endregion

namespace PELTELOR.ElreVia.ProfinetIO
{
	#region Base Class

	/// <summary>
	/// This base implements no interfaces; each derived editor declares IConnectorEditor and
	/// IBaseDeviceEditor itself.
	/// </summary>
	internal class PNIOMasterConfigConnectorEditorBase
	{
        private int _ConnectorId;
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// These are set by Init and used by GetPNConfig. They stay 0 and Guid.Empty in editors
        /// that never call Init, which includes the module and submodule editors.
        /// </summary>
        internal int projectHandle;
        internal Guid objectGuid = Guid.Empty;
		#region Properties

		public int ConnectorId
		{
			get { return _ConnectorId; }
			set { _ConnectorId = value; }
		}
		
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _ParentFrame; }
			set
			{
				// A null value is ignored. Until the first non-null set the frame is null, so
				// GetSafetyConfig throws, and GetHiddenParams catches that.
				if (value == null)
					return;
				_ParentFrame = value;
			}
		}

		// Hides all Parameters (user-defined))
		public virtual bool HideGenericEditor { get {return true; } }

		#endregion
	
		#region HideParameter

		// The filter for hiding or showing parameters
		public virtual HideParameterDelegate GetParameterFilter() { return new HideParameterDelegate(CheckHide); }
		
		// Hide the device parameters listed in the safety configuration
		private bool CheckHide(int paramID, string[] componentPath) {
			// A parameter is hidden only after GetHiddenParams has filled the list; componentPath
			// is not consulted.
			return _hiddenParams != null && _hiddenParams.Contains(paramID);
		}

		// Which parameters will be hidden
		private List<int> _hiddenParams;

		// Gather hidden parameters
		protected void GetHiddenParams() {
			// Any exception while locating or deserializing the safety configuration is swallowed,
			// leaving safeConfig null.
			SafetyConfig safeConfig = null;
			try {
				// if pniomaster has a safeconfig, a slave with safety parameters can not appear
				// => hide the device specific parameters of the master

				safeConfig = GetSafetyConfig();
			} catch (Exception) { }

			// The list is replaced only when a configuration with device parameters is found.
			// Otherwise it keeps its earlier contents, which are null until the first success.
			if (safeConfig != null && safeConfig.DeviceParameters != null) {
				_hiddenParams = new List<int>();
				foreach (SafetyConfigParameter paramater in safeConfig.DeviceParameters) {				
					_hiddenParams.Add(paramater.ParamID);
				}
			}
		}

		/// <summary>
		/// Walks from the hosting connector to its device. If that device is a logical device
		/// flagged physical, it goes through its mapped devices to the first one that can be read
		/// and deserializes that device's DeviceInfo.Custom XML as a SafetyConfig. Returns null
		/// when no such device exists.
		/// </summary>
		private SafetyConfig GetSafetyConfig()
		{
			// Throws if ConnectorEditorFrame is still null; the caller catches the exception.
			IConnector hostCon = ConnectorEditorFrame.GetConnector(ConnectorId, false);
			if (hostCon != null) {
				IDeviceObject masterDevice = hostCon.GetDeviceObject();
				ILogicalDevice logicalDevice = masterDevice as ILogicalDevice;
				if (logicalDevice != null && logicalDevice.IsPhysical) {
					// it is the logical device, we must search the physical one
					foreach(IMappedDevice map in logicalDevice.MappedDevices) {
						if (map.IsMapped) {
							Guid mappedGuid = map.GetMappedDevice;
							if (mappedGuid!=System.Guid.Empty) {
								// The mapped device is looked up in the same project as the master
								// device.
								int projectHandle = masterDevice.MetaObject.ProjectHandle;
								IDeviceObject mappedDevice = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, mappedGuid).Object as IDeviceObject;
								if (mappedDevice != null) {
									string content = mappedDevice.DeviceInfo.Custom;
									XmlSerializer serobj = new XmlSerializer(typeof(SafetyConfig));
									// Returns on the first readable mapped device, so later
									// mappings are never examined. Malformed XML makes Deserialize
									// throw, and GetHiddenParams catches that.
									return serobj.Deserialize(new StringReader(content)) as SafetyConfig;
								}                        
							}
						}
					}
				}
			}
			return null;
		}
		#endregion

        #region gather information about config of underlying devices

		/// <summary>
		/// An explicit connector carries its own meta object; any other connector is resolved
		/// through its device object. The project handle and object GUID kept here identify the
		/// configuration for GetPNConfig.
		/// </summary>
		internal void Init(IConnector con)
		{
			IMetaObject meta;
			if (con is IExplicitConnector) {
				IExplicitConnector econ = con as IExplicitConnector;
                meta = econ.MetaObject;
			} else {
				IDeviceObject d = con.GetDeviceObject();
				meta = d.MetaObject;
			}
			this.projectHandle = meta.ProjectHandle;
			this.objectGuid = meta.ObjectGuid;
		}
		
		/// <summary>
		/// Looks up the PROFINET configuration through the ConfigController singleton, keyed by the
		/// values Init stored.
		/// </summary>
		internal PNIOConfig GetPNConfig() {
			return ConfigController.GetInstance().FindPNConfigByDevice(this.projectHandle, this.objectGuid);
		}

        #endregion

    }

	#endregion

	#region Master

	/// <summary>
	/// Master editor with only the identification page. It never calls GetHiddenParams, and its
	/// filter override returns null.
	/// </summary>
	internal class PNIOMasterConnectorEditor : PNIOMasterConfigConnectorEditorBase, IConnectorEditor, IBaseDeviceEditor, IBaseDeviceEditor2
	{		
		private PNIODeviceIdentificationPage identificationPage;

        private IEditorPage[] _pages;
		private bool _bInit = false;
		
		#region C'tor
		
		public PNIOMasterConnectorEditor(IConnector masterCon) {
			// Init must run before anything reads projectHandle or objectGuid.
			Init(masterCon);
			identificationPage = new PNIODeviceIdentificationPage();
			_pages = new IEditorPage[] { identificationPage };
		}

		#endregion

		#region Device Editor

        // we want to always show the device-specific parameters
		public override HideParameterDelegate GetParameterFilter() { return null; }
		
		public IEditorPage[] Pages { get { return _pages; } }
		
		// Reload everything
		public void Reload() {
			try {
				if (!_bInit) {
                    // The editor pages should unregister themselves
					identificationPage.register(this);

                    identificationPage.Disposed += delegate {
						identificationPage.unregister(this);
					};
					_bInit = true;
				}
				identificationPage.Reload();
			} catch (Exception e) {
				SystemInstances.MessageService.Error(e.ToString(), "Exception");
			}
		}

        // Save!
		public void Save(bool bCommit) {
			if (bCommit) {
				try {
					identificationPage.Save(bCommit);
				} catch (Exception e) {
					SystemInstances.MessageService.Error(e.ToString(), "Exception");
				}
			}
		}
		
		/// <summary>
		/// Position 0 always selects the identification page. For other positions the page decides
		/// from position and length, nOffset is ignored, and the method returns null when the page
		/// declines.
		/// </summary>
		public IEditorPage Select(long lPosition, int nOffset, int nLength) {
			if (lPosition == 0) {
				return identificationPage;
			}
			else {
				if (identificationPage.TrySelect(lPosition, nLength))
					return identificationPage;
			}
			return null;
		}

		/// <summary>
		/// Always 0, so all positions compare equal.
		/// </summary>
		public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2) {
			return 0;
		}

		#endregion
	}
	#endregion

	#region Slave

	/// <summary>
	/// Slave editor with parameter and identification pages, plus an IOxS page when the master
	/// reports supported IOxS modes.
	/// </summary>
	internal class PNIOSlaveConnectorEditor : PNIOMasterConfigConnectorEditorBase, IConnectorEditor, IBaseDeviceEditor, IDisposable, IBaseDeviceEditor2
	{
		private PNIOSlaveParametersPage parameterpage;
		private PNIODeviceIdentificationPage identificationPage;
		private PELTELOR.ElreVia.ProfinetIO.IOxS.IOxSControl ioxsPage;
		
		private IEditorPage[] _pages;
		
		/// <summary>
		/// Read from the master's SupportedIOXS parameter in the constructor; it stays 0 when
		/// reading fails.
		/// </summary>
		private uint ioxsModes;
		private bool _bInit = false;
		
		public IEditorPage[] Pages {
			get { return _pages; }
		}
		
		#region IOxS

		public uint IoxsModes {
			get { return ioxsModes; }
			set { ioxsModes = value; }
		}
		#endregion
		
		#region C'tor
		
		public PNIOSlaveConnectorEditor(IConnector slaveCon) {
			Init(slaveCon);
			try {
				// The slave's master connector is found through the config manager, and its host
				// parameter set is read. Any failure is swallowed, leaving ioxsModes at 0, so no
				// IOxS page is created.
				IConnector hostCon = ConfigController.GetInstance().ConfigManager.GetPNMasterConnector(slaveCon);
            	ParameterSetAdapter psa = new ParameterSetAdapter(hostCon.HostParameterSet as IParameterSet2);
            	ioxsModes = psa.ReadNumber<uint>(ProfinetMasterConstants.SupportedIOXS);
			} catch (Exception) { }

			parameterpage = new PNIOSlaveParametersPage();
			identificationPage = new PNIODeviceIdentificationPage();
			
			// Any nonzero mode value adds the IOxS page as the third page.
			if (IoxsModes > 0) {
				ioxsPage = new PELTELOR.ElreVia.ProfinetIO.IOxS.IOxSControl();
				_pages = new IEditorPage[] { parameterpage, identificationPage, ioxsPage };
			} else {
				_pages = new IEditorPage[] { parameterpage, identificationPage };
			}
			// Paired with RemoveEditor in Dispose; an editor that is never disposed stays
			// registered.
			GsdmlBuffer.AddEditor(this);
		}
		
		#endregion
		
		#region IDisposable Members

		public void Dispose() {
			GsdmlBuffer.RemoveEditor(this);
		}
		
		#endregion
		

		#region Device Editor

        public void Reload() {
			try {
				if (!_bInit) {
                    // The editor pages should unregister themselves
					parameterpage.register(this);
					parameterpage.Disposed += delegate {
						parameterpage.unregister(this);
					};

					identificationPage.register(this);
					
					identificationPage.Disposed += delegate {
						identificationPage.unregister(this);
					};

					// ioxsPage is null when no IOxS modes were read, so every use of it is
					// guarded.
					if (ioxsPage != null) {
						ioxsPage.Register(this);
						
						ioxsPage.Disposed += delegate {
	        				ioxsPage.Unregister(this);
						};
					}

					_bInit = true;
				}
				
				// The hidden parameter list is rebuilt on every reload, before the pages reload.
				GetHiddenParams();
				
				parameterpage.Reload();
				identificationPage.Reload();

				if (ioxsPage != null) { ioxsPage.Reload(); }
				
			} catch (Exception e) {
				SystemInstances.MessageService.Error(e.ToString(), "Exception");
			}
		}

		/// <summary>
		/// The IOxS page is not saved here. If the parameter page throws, the identification page
		/// is not saved either.
		/// </summary>
		public void Save(bool bCommit) {
			if (bCommit) {
				try {
					parameterpage.Save(bCommit);
					identificationPage.Save(bCommit);
				} catch (Exception e) {
					SystemInstances.MessageService.Error(e.ToString(), "Exception");
				}
			}
		}
		
		/// <summary>
		/// Position 0 selects the parameter page, unlike the master editor, where it selects the
		/// identification page; other positions go to the identification page's TrySelect.
		/// </summary>
		public IEditorPage Select(long lPosition, int nOffset, int nLength) {
			if (lPosition == 0) {
				return parameterpage;
			}
			else {
				if (identificationPage.TrySelect(lPosition, nLength))
					return identificationPage;
			}
			return null;
		}

		public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2) {
			return 0;
		}

		#endregion
	} 
	#endregion

	#region Module

	/// <summary>
	/// Module editor with one parameters page; its constructor takes no connector and never calls
	/// Init.
	/// </summary>
	internal class PNIOModuleConnectorEditor : PNIOMasterConfigConnectorEditorBase, IConnectorEditor, IBaseDeviceEditor, IDisposable
	{
		#region Members
        private PNIOModuleParametersPage _configPage;

        private IEditorPage[] _pages;
		
		private bool _bInit = false;
		#endregion

	    #region GenericConnectorEditor Implementation
		public IEditorPage[] Pages { get { return _pages; } }

		#endregion
	
		#region C'tor
		public PNIOModuleConnectorEditor() {
			_configPage = new PNIOModuleParametersPage();

            _pages = new IEditorPage[] { _configPage };
			// Stays registered with GsdmlBuffer until Dispose removes it.
			GsdmlBuffer.AddEditor(this);
		}
		
		#endregion
		
		#region IDisposable Members

		public void Dispose() {
			GsdmlBuffer.RemoveEditor(this);
		}
		
		#endregion
		

		#region Device Editor Members

		public void Reload() {
			try {
				if (!_bInit) { 
                    // The editor pages should unregister themselves
					_configPage.register(this);

                    _configPage.Disposed += delegate {
						_configPage.unregister(this);
					};

					_bInit = true;
				}
				GetHiddenParams();
				_configPage.Reload();
			} catch (Exception e) {
				SystemInstances.MessageService.Error(e.ToString(), "Exception");
			}
		}

        // Save!
		public void Save (bool bCommit) {
			if (bCommit) {
				try {
					_configPage.Save(bCommit);
				} catch (Exception e) {
					SystemInstances.MessageService.Error(e.ToString(), "Exception");
				}
			}
		}
		#endregion
	}
	#endregion

	#region Submodule

	/// <summary>
	/// Same structure as the module editor, but with a submodule parameters page.
	/// </summary>
	internal class PNIOSubmoduleConnectorEditor : PNIOMasterConfigConnectorEditorBase, IConnectorEditor, IBaseDeviceEditor, IDisposable
	{
		#region Members
        private PNIOSubmoduleParametersPage _configPage;
		private IEditorPage[] _pages;
		
		private bool _bInit = false;
		#endregion

	    #region GenericConnectorEditor Implementation

		public IEditorPage[] Pages { get { return _pages; } }

		#endregion
	
		#region C'tor
		public PNIOSubmoduleConnectorEditor() {
			_configPage = new PNIOSubmoduleParametersPage();

			_pages = new IEditorPage[] { _configPage };
			GsdmlBuffer.AddEditor(this);
		}
		#endregion
		
		#region IDisposable Members

		public void Dispose() {
			GsdmlBuffer.RemoveEditor(this);
		}
		
		#endregion
		

		#region Device Editor Members

		public void Reload() {
			try {
				if (!_bInit) { 
                    // The editor pages should unregister themselves
					_configPage.register(this);

                    _configPage.Disposed += delegate {
						_configPage.unregister(this);
					};

					_bInit = true;
				}
				GetHiddenParams();
				_configPage.Reload();
			} catch (Exception e) {
				SystemInstances.MessageService.Error(e.ToString(), "Exception");
			}
		}

        // Save!
		public void Save (bool bCommit) {
			if (bCommit) {
				try {
					_configPage.Save(bCommit);
				} catch (Exception e) {
					SystemInstances.MessageService.Error(e.ToString(), "Exception");
				}
			}
		}
		#endregion
	} 
	#endregion
	
}
