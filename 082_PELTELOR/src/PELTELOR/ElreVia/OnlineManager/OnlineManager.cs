/*
 * Central online hub that hands out and caches online device and online application objects, a
 * gateway list, variable watches and sync-file downloads, and re-raises the events of every object
 * it creates under its own name. On the first call of most public methods, Initialize subscribes
 * to project save/close, device update and view closing, so project shutdown can log out,
 * disconnect and dispose everything cached. Gateways are read lazily from a user option value as
 * XML text and written back after every list change and on each project save. A per-application
 * list of prepared values, filled on login and cleared on logout, lets editor closing warn the
 * user. Sync files from pluggable providers are sent to a connected device with directory creation
 * and a shared progress bar.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.Utilities;
using Objects = PELTELOR.ElreVia.Core.Objects;
using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;
using Device = PELTELOR.ElreVia.Core.Device;
using Components = PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region ---------- OnlineManager ----------

	/// <summary>
	/// The class implements every level of the versioned manager and sync-file interfaces at once,
	/// so a caller may cast it to any of them and always reaches the same members and the same
	/// cached state.
	/// </summary>
	[TypeGuid("{3E3236F8-9606-4f4d-83C9-7EF6C7FEB81E}")]
	[SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
	public class OnlineManager :
		IOnlineManager13, IOnlineManager12, IOnlineManager11, IOnlineManager10,
		IOnlineManager9, IOnlineManager8, IOnlineManager7, IOnlineManager6,
		IOnlineManager5, IOnlineManager4, IOnlineManager3, IOnlineManager2, IOnlineManager,
		ISyncOnlineFileManager2, ISyncOnlineFileManager,
		ISystemInstanceRequiresInitialization
	{
		#region ---------- Private members ----------

		/// <summary>
		/// Holds one PreparedValuesItem per logged-in application: HandleAppLogin adds or resets
		/// it, HandleAppLogout removes it, and OnProjectClosed empties the list; OnViewClosing
		/// reads it to decide whether to warn.
		/// </summary>
		private LList<PreparedValuesItem> _listPreparedValuesItem = new LList<PreparedValuesItem>();

		#region Gateway member

		/// <summary>
		/// Name sent with the file download notification when sync files are sent for the device
		/// itself (empty application guid); the finally block in DownloadSyncFiles compares against
		/// it to choose the matching "finished" mode.
		/// </summary>
		private const string DEVICE_IDENTIFIER = "<DEVICE>";
		/// <summary>
		/// Name of the sub key below the user option root that holds the serialized gateway list;
		/// LoadGateways and SaveGateways both create or open it.
		/// </summary>
		private static readonly string GATEWAYS_OPTION_KEY = "{3D39F659-856A-4643-A7E9-CC580B7E2F5E}";
		/// <summary>
		/// Value name inside that sub key; its string content is the complete XML archive of the
		/// gateway list.
		/// </summary>
		private static readonly string GATEWAYLIST_VALUE = "GatewayList";

        /// <summary>
        /// Source of gateway drivers for GetGatewayDrivers and GetGatewayDriver, and reachable
        /// internally through the GatewayClientManager property.
        /// </summary>
        private GatewayClientManager _gwClientMgr = new GatewayClientManager();
        /// <summary>
        /// Stays null until the Gateways property is first read; SaveGateways uses the null state
        /// to skip writing a list that was never loaded.
        /// </summary>
        private GatewayInstanceList _gatewayInstanceList;
        /// <summary>
        /// Prefix placed in front of controller paths that have no "$" placeholder in
        /// DownloadSingleSyncFile, and used there for an empty controller path.
        /// </summary>
        internal static readonly string PLC_LOGIC_PLACEHOLDER_DOLLAR = "$PlcLogic$";
        /// <summary>
        /// Directory name that CheckAndCreateDirectoriesRecursively also accepts as a match for the
        /// first path segment.
        /// </summary>
        internal static readonly string PLC_LOGIC_PLACEHOLDER_BASIC = "PlcLogic";
		#endregion

		/// <summary>
		/// Cache of online applications keyed by the application object guid; an entry is stored
		/// only after its events are subscribed, and is removed through
		/// UnsubscribeFromOnlineAppEvents so the handlers go with it.
		/// </summary>
		private LDictionary<Guid, IOnlineApplication> _onlineApps = new LDictionary<Guid, IOnlineApplication>();
		/// <summary>
		/// Cache of online devices keyed by resource object guid, filled only by GetOnlineDevice;
		/// OnProjectClosing disconnects, disposes and then clears every entry.
		/// </summary>
		private LDictionary<Guid, IOnlineDevice> _onlineDevices = new LDictionary<Guid, IOnlineDevice>();
		/// <summary>
		/// Created in the constructor with a back reference to this manager; watches, parameter
		/// watches and watch clearing all go through it.
		/// </summary>
		private Monitoring _monitoring;
		/// <summary>
		/// Last fallback of RaiseProvideCredentials; set through SetProvideCredentialsHandler and
		/// null until then.
		/// </summary>
		private ProvideCredentialsHandler _provideCredentialsCallback = null;
		/// <summary>
		/// Stack of temporary credential contexts: the last added one is current, and the list is
		/// set back to null when the last context is removed.
		/// </summary>
		private List<ITemporaryLoginCredentialsContext> _temporaryLoginCredentialsContexts = null;

		/// <summary>
		/// Starts with a default handler and can only be replaced with a non-null one, so
		/// SendUserNotification never has to check it.
		/// </summary>
		private IRuntimeNotificationHandler _runtimeNotificationHandler = new RuntimeNotificationHandler();

		/// <summary>
		/// Set once by Initialize; many public methods test it and call Initialize first, so event
		/// subscriptions happen on first use instead of at construction.
		/// </summary>
		private bool _bInitialized = false;
		#endregion

		#region ---------- Constructor ----------

		/// <summary>
		/// Only the monitoring helper is built here; subscriptions to environment events wait for
		/// Initialize.
		/// </summary>
		public OnlineManager()
		{
			// Monitoring receives this manager, so it must be created after the other field
			// initializers have run, which the constructor body guarantees.
			_monitoring = new Monitoring(this);
		}
		#endregion

		#region ---------- internal methods ----------

		/// <summary>
		/// Forwards to the monitoring helper; returns whatever watches it has prepared for the
		/// given application.
		/// </summary>
		internal OnlineVarRef[] GetPreparedOnlineVarRefs(Guid guidApplication)
		{
			return _monitoring.GetPreparedOnlineVarRefs(guidApplication);
		}

		/// <summary>
		/// Internal accessor for the same Monitoring instance the public methods use.
		/// </summary>
		internal Monitoring MonitoringInstance
		{
			get { return _monitoring; }
		}

        /// <summary>
        /// Gives other internal code access to the single gateway client manager owned here.
        /// </summary>
        internal GatewayClientManager GatewayClientManager
        {
            get 
            {
                return _gwClientMgr; 
            }
        }
		
		#endregion

        #region ---------- ISystemInstanceRequiresInitialization ----------

        /// <summary>
        /// Called once all system instances exist; only then can the feature support provider
        /// attach to the events it listens to.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            OnlineDeviceFeatureSupportProvider.AttachToEvents();
        }
        #endregion

        #region ---------- IOnlineManager8 ----------

        /// <summary>
        /// Builds all gateway config editor factories and returns the first whose DriverGuid equals
        /// the given guid, or null when none matches.
        /// </summary>
        public IGatewayConfigEditorFactory GetGatewayConfigEditorFactory(Guid driverGuid)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            // Enumerable.FirstOrDefault returns null for an empty sequence or when no factory
            // matches.
            return Enumerable.FirstOrDefault(APEnvironment.CreateGatewayConfigEditorFactories(), f => f.DriverGuid.Equals(driverGuid));
        }
        #endregion

		#region ---------- IOnlineManager2 ----------

		/// <summary>
		/// Looks a gateway up by name with a case-sensitive string comparison over the whole list;
		/// a null name returns null without searching.
		/// </summary>
		public IGateway GetGateway(string stName)
		{
			if (!_bInitialized)
			{
				Initialize();
			}

			if (stName == null) return null;
			foreach (GatewayInstance gw in Gateways)
			{
				if (gw.Name == stName)
                {
					// A new wrapper is built on every call, so two lookups of the same gateway
					// give equal content but different wrapper objects.
					return new GatewayWrapper(gw);
                }
			}
			return null;
		}

		/// <summary>
		/// Looks a gateway up by guid through the list indexer; Guid.Empty returns null without
		/// touching the list, and a missing entry is returned as null.
		/// </summary>
		public IGateway GetGateway(Guid guidGateway)
		{
			if (!_bInitialized)
			{
				Initialize();
			}

			if (guidGateway.Equals(Guid.Empty)) return null;
			GatewayInstance gw = Gateways[guidGateway];
			return (gw == null) ? null : new GatewayWrapper(gw);
		}

		/// <summary>
		/// Returns a fresh array of wrappers sized to the current gateway count and filled in the
		/// list's enumeration order; an empty list gives an empty array.
		/// </summary>
		public IGateway[] GetGateways()
		{
			if (!_bInitialized)
			{
				Initialize();
			}

			// Gateways is read again in the loop; both reads refer to the same lazily loaded list.
			IGateway[] arrGateways = new IGateway[Gateways.Count];
			int nCounter = 0;
			foreach (GatewayInstance gw in Gateways)
			{
				arrGateways[nCounter] = new GatewayWrapper(gw);
				nCounter++;
			}
			return arrGateways;
		}

		/// <summary>
		/// Gives the new gateway a freshly generated guid and otherwise behaves like the guid
		/// overload.
		/// </summary>
		public IGateway AddGateway(string stName, Guid guidDriver, IGatewayParams paramsDriver)
		{
			// normally stName should also contain a valid user name or full qualified user name + password
			// to avoid missing valid gateway users while trying to login.
			return AddGateway(stName, Guid.NewGuid(), guidDriver, paramsDriver);
		}

		/// <summary>
		/// Only the guid is checked for duplicates; a gateway with an existing guid throws
		/// ArgumentException, while names are not compared here.
		/// </summary>
		public IGateway AddGateway(string stName, Guid guidGateway, Guid guidDriver, IGatewayParams paramsDriver)
		{
			if (!_bInitialized)
			{
				Initialize();
			}

			// GetGateway returns null for Guid.Empty, so an empty guid passes this check.
			if (GetGateway(guidGateway) != null)
            {
				throw new ArgumentException("A gateway with the specified guid already exists");
            }
			// The instance is created before it is stored, so the stored entry and the returned
			// wrapper share the same GatewayInstance.
			GatewayInstance newGw = new GatewayInstance(guidGateway, stName, guidDriver, paramsDriver);
			Gateways[guidGateway] = newGw;
			// The rename handler lets the list follow later name changes of this gateway.
			newGw.GatewayRenamed += OnGatewayRenamed;
			return new GatewayWrapper(newGw);
		}

		/// <summary>
		/// Removing an unknown guid is a no-op; GetGateway serves as the existence check.
		/// </summary>
		public void RemoveGateway(Guid guidGateway)
		{
			if (!_bInitialized)
			{
				Initialize();
			}

			if (GetGateway(guidGateway) == null) return;
			Gateways.Remove(guidGateway);
		}

		/// <summary>
		/// Removing an unknown name is a no-op; the name lookup is case-sensitive as in GetGateway.
		/// </summary>
		public void RemoveGateway(string stName)
		{
			if (!_bInitialized)
			{
				Initialize();
			}

			if (GetGateway(stName) == null) return;
			Gateways.Remove(stName);
		}
		#endregion

		#region ---------- Gateway persistence ----------

        /// <summary>
        /// Loads the list on first access and only then attaches the change handler, so entries
        /// filled in during loading cannot trigger a save.
        /// </summary>
        private GatewayInstanceList Gateways
        {
            get
            {
                // LoadGateways always assigns a new list, even when reading fails, so the handler
                // below can be attached safely.
                if (_gatewayInstanceList == null)
                {
                    LoadGateways();
                    _gatewayInstanceList.GatewaysChanged += new EventHandler(OnGatewaysChanged);
                }
                return _gatewayInstanceList;
            }
        }

        /// <summary>
        /// Every change to the list rewrites the whole stored value through SaveGateways.
        /// </summary>
        private void OnGatewaysChanged(object sender, EventArgs e)
        {
            Debug.Assert(sender == _gatewayInstanceList);
            SaveGateways();
        }

        /// <summary>
        /// Drops the entry stored under the old name and stores the instance again under its guid,
        /// so name-based lookups match the new name.
        /// </summary>
        private void OnGatewayRenamed(object sender, GatewayRenamedEventArgs e)
        {
            Gateways.Remove(e.OldName);
            Gateways[e.GatewayInstance.GatewayGuid] = e.GatewayInstance;
        }

        /// <summary>
        /// Serializes the whole gateway list to XML in memory, reads it back as text and stores
        /// that text in the user option key.
        /// </summary>
        private void SaveGateways()
        {
            // Nothing is written while the list has never been loaded, so a project save without
            // gateway use leaves the stored value untouched.
            if (_gatewayInstanceList == null)
            {
                return;
            }
            IOptionKey iKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(GATEWAYS_OPTION_KEY);
            ChunkedMemoryStream memory = new ChunkedMemoryStream();
            IArchiveWriter archWriter = APEnvironment.CreateXmlArchiveWriter();
            // When the writer supports it, collections are written in the non-generic form.
            if (archWriter is IArchiveWriter4)
            {
                (archWriter as IArchiveWriter4).ForceNonGenericCollectionSerialization = true;
            }

            // The archive is written as UTF-8; the StreamReader below detects the encoding when
            // reading back.
            archWriter.Initialize(memory, System.Text.Encoding.UTF8);
            archWriter.Save(_gatewayInstanceList);
            // Rewinds the stream so the reader starts at the first byte of the archive.
            memory.Seek(0, SeekOrigin.Begin);
            StreamReader sr = new StreamReader(memory);

            string text = sr.ReadToEnd();
            // Assigning the value replaces any previously stored gateway list.
            iKey[GATEWAYLIST_VALUE] = text;

            sr.Close();
            memory.Close();
        }

        /// <summary>
        /// Creates a new empty list and, if the option value exists, fills it from the stored XML
        /// text; errors are reported through OnlineMessages and not rethrown, so callers always get
        /// a list.
        /// </summary>
        private void LoadGateways()
        {
            IOptionKey iKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(GATEWAYS_OPTION_KEY);

            // Assigned before reading, so a failed read still leaves a non-null list that holds
            // whatever was read.
            _gatewayInstanceList = new GatewayInstanceList();

            ChunkedMemoryStream memory = null;
            StreamWriter sw = null;
            try
            {
                // With no stored string value the list simply stays empty.
                if (iKey.HasValue(GATEWAYLIST_VALUE, typeof(string)))
                {
                    string text = (string)iKey[GATEWAYLIST_VALUE];

                    // The text is written back into a memory stream so the archive reader can
                    // parse it as a stream.
                    memory = new ChunkedMemoryStream();
                    sw = new StreamWriter(memory);

                    sw.Write(text);
                    sw.Flush();

                    // Rewinds after flushing so the reader sees the text from the start.
                    memory.Seek(0, SeekOrigin.Begin);
                    IArchiveReader archReader = APEnvironment.CreateXmlArchiveReader();
                    archReader.Initialize(memory);
                    archReader.Fill(_gatewayInstanceList);
                }
            }
            catch (Exception e)
            {
                // A missing type gets a fixed localized message; any other failure reports the
                // exception message itself.
                if (e is Components.TypeNotFoundException)
                {
                    OnlineMessages.Error(Guid.Empty, Strings.ErrFailedToLoadGateways);
                }
                else
                {
                    OnlineMessages.Error(Guid.Empty, e.Message);
                }
            }
            finally
            {
                // Both streams are closed whether or not reading succeeded.
                if (sw != null)
                {
                    sw.Close();
                }
                if (memory != null)
                {
                    memory.Close();
                }

                // install observers to keep names equal
                foreach (object o in Gateways)
                {
                    // The Gateways getter returns the field assigned above, so this does not
                    // reload; the rename handler is attached to every entry read, even after a
                    // partial load.
                    GatewayInstance gw = o as GatewayInstance;
                    if (gw != null)
                    {
                        gw.GatewayRenamed += new GatewayInstance.GatewayRenamedEventHandler(this.OnGatewayRenamed);
                    }
                }
            }
        }
		#endregion

		#region ---------- IOnlineManager interface ----------

        /// <summary>
        /// Returns the drivers known to the gateway client manager.
        /// </summary>
        public IGatewayDriver[] GetGatewayDrivers()
		{
			if (!_bInitialized)
			{
				Initialize();
			}

            // Initialize runs first, as in the other public entry points.
            return _gwClientMgr.GetGatewayDrivers();
		}

        /// <summary>
        /// Searches for the identified driver and returns a corresponding IGatewayDriver object.
        /// </summary>
        /// <param name="driverGuid"></param>
        /// <returns>A corresponding IGatewayDriver object if the driver could be found, else null</returns>
        public IGatewayDriver GetGatewayDriver(Guid driverGuid)
        {
            if (!_bInitialized)
            {
                Initialize();
            }

            return _gwClientMgr.GetDriver(driverGuid);
        }

        /// <summary>
        /// An unknown gateway name does not fail: the device is then built with Guid.Empty as its
        /// gateway guid. The result is not cached.
        /// </summary>
        public IOnlineDevice CreateOnlineDevice(string stGatewayName, IDeviceAddress addrDevice)
		{
			if (!_bInitialized)
			{
				Initialize();
			}

			IGateway gw = GetGateway(stGatewayName);
			// GetGateway returns a wrapper, so only its guid is passed on to the device.
			return new OnlineDevice((gw != null) ? gw.GatewayGuid : Guid.Empty, addrDevice);
		}

		/// <summary>
		/// Chooses the device implementation for a resource object: standard device when there is
		/// no device object or no custom class; a custom device as is; a wrapper around a standard
		/// device, optionally wrapped again by an extension wrapper. This overload neither calls
		/// Initialize nor caches.
		/// </summary>
		public IOnlineDevice CreateOnlineDevice(Guid resObjectGuid)
		{
			try
			{
			// A null device object means there is no device description to look up, so the
			// standard device is used.
			DeviceObject.IDeviceObject dev = OnlineDevice.GetDeviceObjectFromGuid(resObjectGuid);
			if(dev == null) // internal purpose?
				return new OnlineDevice(resObjectGuid); // implicit standard handling
				
				// Asks the device description for a custom online device class; null means none is
				// configured.
				object obj = OnlineSettings.CreateCustomClassInstance(OnlineSettingsFormat.ONLINE_DEVICE, dev);
			if (obj == null) return new OnlineDevice(resObjectGuid);
			ICustomOnlineDevice iFace = obj as ICustomOnlineDevice;
			IOnlineDeviceWrapper iWrap = obj as IOnlineDeviceWrapper;
			// ICustomOnlineDevice is tested first, so an object implementing both interfaces is
			// used as a full custom device.
			if (iFace != null)
			{
				iFace.Initialize(resObjectGuid);
				return iFace;
			}
			else if (iWrap != null)
			{
				// The wrapper is handed a standard device to delegate to.
				iWrap.Initialize(resObjectGuid, new OnlineDevice(resObjectGuid));
					// check if we should wrap the user implementation with a second wrapper for plugin extensions:
					obj = OnlineSettings.CreateCustomClassInstance(OnlineSettingsFormat.ONLINE_DEVICE_EXT, dev);
					// The resulting chain is extension wrapper, then user wrapper, then standard
					// device; without a usable extension wrapper the user wrapper is returned.
					if ( obj == null)
						return iWrap; // return user implementation -> standard case !
					IOnlineDeviceWrapper iWrapExt = obj as IOnlineDeviceWrapper;
					if ( iWrapExt == null)
						return iWrap; 
					// new wrapper must call the user implementation
					iWrapExt.Initialize(resObjectGuid, iWrap);
					return iWrapExt;
			}
			else
				throw new OnlineSettingsException(dev, OnlineSettingsFormat.ONLINE_DEVICE, "Specified type does not implemented the necessary interface (ICustomOnlineDevice or IOnlineDeviceWrapper)");
		}
		catch (OnlineSettingsException e)
		{	// continue then "as is"
				// Only OnlineSettingsException is caught here; it is reported under the resource
				// guid and the standard device is returned, while other exceptions propagate to
				// the caller.
				OnlineMessages.Error(resObjectGuid, "Created standard online device because of error in device description '"
										+ e.m_dev.DeviceInfo.Name + "':\n" + e.Message); // we don't have a valid device yet for resourceKey !
				// implicit standard handling
				return new OnlineDevice(resObjectGuid);
		}
		}


		/// <summary>
		/// Forwards to the monitoring helper without calling Initialize.
		/// </summary>
		public IMonitoringExpression[] GetMonitoringExpressions(IOnlineVarRef[] variables)
		{
			return MonitoringInstance.GetMonitoringExpressions(variables);
		}

		/// <summary>
		/// Picks the application implementation from the owning device's description, like
		/// CreateOnlineDevice(Guid); the out flag is true only when a custom or wrapper instance is
		/// returned, and it controls the flow control subscription.
		/// </summary>
		private IOnlineApplication CreateOnlineApplication(Guid oapplObjectGuid, out bool bIsCustomOnlineApplication)
		{
			// Set to false first so every exit path, including the fallbacks, leaves it defined.
			bIsCustomOnlineApplication = false;
			try
			{
			// look for custom configuration for element type
			IOnlineApplicationObject app = OnlineApplication.GetOnlApplObjectFromGuid(oapplObjectGuid);
			// A guid that is not an application object with online support throws
			// ArgumentException, which is not caught here; GetApplication catches it and returns
			// null.
			if (app == null)
				throw new ArgumentException("Cannot create an OnlineApplication for a guid that does not refer to an ApplicationObject with online support");
		
				//
				// if owner device is not there, we have to use the standard handling
				//
				if (app.DeviceGuid == Guid.Empty)
					return new OnlineApplication(oapplObjectGuid);
				// Without a device object there is no description to consult, so the standard
				// application is returned.
				DeviceObject.IDeviceObject dev = OnlineDevice.GetDeviceObjectFromGuid(app.DeviceGuid);
				if (dev == null)
					return new OnlineApplication(oapplObjectGuid);

			// Null means no custom application class is configured for this device.
			object obj = OnlineSettings.CreateCustomClassInstance(OnlineSettingsFormat.ONLINE_APPL, dev);
			if (obj == null) return new OnlineApplication(oapplObjectGuid);
			ICustomOnlineApplication iFace = obj as ICustomOnlineApplication;
			IOnlineApplicationWrapper iWrap = obj as IOnlineApplicationWrapper;
			// As for devices, the full custom interface wins over the wrapper interface.
			if (iFace != null)
			{
				iFace.Initialize(app);
					bIsCustomOnlineApplication = true;
				return iFace;
			}
			else if (iWrap != null)
			{
				// The wrapper delegates to a new standard application for the same guid.
				iWrap.Initialize(app, new OnlineApplication(oapplObjectGuid));
					bIsCustomOnlineApplication = true;
				return iWrap;
			}
			else
				throw new OnlineSettingsException(dev, OnlineSettingsFormat.ONLINE_APPL, "Specified type does not implemented the necessary interface (ICustomOnlineApplication or IOnlineApplicationWrapper)");
		}
		catch (OnlineSettingsException e)

		{
				// A bad configuration is reported under the application guid and the standard
				// application is used instead.
				OnlineMessages.Error(oapplObjectGuid, "Created standard online application because of error in device description '"
										+ e.m_dev.DeviceInfo.Name + "':\n" + e.Message);
				// standard handling
				return new OnlineApplication(oapplObjectGuid);
		}
		}

		/// <summary>
		/// Reacts only to updates in the primary project and drops the cached applications below
		/// the updated device, so the next GetApplication builds them anew.
		/// </summary>
		private void OnDeviceUpdated(object sender, DeviceObject.DeviceEventArgs e)
		{
			// Updates from other open projects are ignored.
			if (APEnvironment.Engine.Projects.PrimaryProject != null &&
				APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
			{
				RemoveOnlineApplications(e.ObjectGuid, e.ProjectHandle);
			}
		}

		//  CR26341 / QAS-00055635 - IDE crashed
		private void RemoveOnlineApplications(Guid deviceObjectGuid, int nProjectHandle)
		{
			// Guids are collected first and removed in a second loop, so the dictionary is not
			// changed while its Values are enumerated.
			LList<Guid> guidsToBeRomoved = new LList<Guid>();

			try
			{
			foreach (IOnlineApplication oapp in _onlineApps.Values)
			{
				// Walks up the parent chain to the topmost object; an application counts as
				// belonging to the device only if that topmost object is the device. For example
				// app, then folder, then device D whose parent is Guid.Empty: the root is D.
				Objects.IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, oapp.ApplicationGuid);
				while (mosParent.ParentObjectGuid != Guid.Empty)
				{
					mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosParent.ParentObjectGuid);
				}
				// Only the root is compared, not the intermediate parents.
				if (mosParent.ObjectGuid == deviceObjectGuid)
				{
					guidsToBeRomoved.Add(oapp.ApplicationGuid);
				}
			}

			// Removed applications are unsubscribed and dropped from the cache; they are not
			// logged out or disposed here.
			foreach (Guid g in guidsToBeRomoved)
			{
				IOnlineApplication oldApp = _onlineApps[g];
				UnsubscribeFromOnlineAppEvents(oldApp);
				_onlineApps.Remove(g);
				}
			}
			catch (Exception e)
			{
				// Any exception, such as a missing object stub, stops the whole scan and is only
				// written to debug output.
				Debug.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// Returns the cached device for a resource guid, or creates one, subscribes to its events
		/// and caches it, so repeated calls give the same instance.
		/// </summary>
		public IOnlineDevice GetOnlineDevice(Guid resObjectGuid)
		{
			if (!_bInitialized)
			{
				Initialize();
			}

			// Creation and subscription happen only on the first request for this guid.
			if (!_onlineDevices.ContainsKey(resObjectGuid))
			{
				IOnlineDevice newOnlDevice = CreateOnlineDevice(resObjectGuid);
				newOnlDevice.AfterDeviceLogin += OnAfterDeviceLogin;
				newOnlDevice.AfterDeviceLogout += OnAfterDeviceLogout;
				newOnlDevice.BeforeDeviceLogin += OnBeforeDeviceLogin;
				newOnlDevice.BeforeDeviceLogout += OnBeforeDeviceLogout;

				// The before-write event exists only from IOnlineDevice18 onward.
				if (newOnlDevice is IOnlineDevice18)
				{
					(newOnlDevice as IOnlineDevice18).BeforeWriteVariables += OnBeforeWriteVariables;
				}

				// Stored after subscribing, so a cached device always has its events routed
				// through this manager.
				_onlineDevices[resObjectGuid] = newOnlDevice;
			}
			return _onlineDevices[resObjectGuid];
		}

		/// <summary>
		/// Returns the cached application or creates, subscribes and caches a new one; Guid.Empty
		/// and creation failures return null and cache nothing, so a later call tries again.
		/// </summary>
		public IOnlineApplication GetApplication(Guid onlineApplicationObjectGuid)
		{
			if (!_bInitialized)
			{
				Initialize();
			}

            if (!_onlineApps.ContainsKey(onlineApplicationObjectGuid))
			{
                // Compares the request with Guid.Empty; an empty guid is refused without trying to
                // create anything.
                Guid guidApplicationId = Guid.Empty;
                if (guidApplicationId.Equals(onlineApplicationObjectGuid))
                {
                    Debug.WriteLine("Cannot create an OnlineApplication for a guid that does not refer to an ApplicationObject with online support");
                    return null;
                }

				try
				{
					bool bIsCustomOnlineApplication = false;
					// The out flag from creation decides whether the flow control event is
					// subscribed.
					IOnlineApplication onlApp = CreateOnlineApplication(onlineApplicationObjectGuid, out bIsCustomOnlineApplication);
					SubscribeForOnlineAppEvents(onlApp, bIsCustomOnlineApplication);
					_onlineApps[onlineApplicationObjectGuid] = onlApp;
				}
				catch (Exception ex)
				{
					// Exceptions, such as the ArgumentException for a non-application guid, end up
					// only in debug output.
					Debug.WriteLine(ex.ToString());
					return null;
				}
			}
			return _onlineApps[onlineApplicationObjectGuid];
		}

		/// <summary>
		/// Attaches this manager's handlers to every event the application supports, checked
		/// interface by interface; UnsubscribeFromOnlineAppEvents must list the same events so
		/// nothing stays attached.
		/// </summary>
		private void SubscribeForOnlineAppEvents(IOnlineApplication app, bool bIsCustomOnlineApplication)
		{
			app.AfterApplicationLogin += OnAfterApplicationLogin;
			app.AfterApplicationLogout += OnAfterApplicationLogout;
			app.BeforeApplicationLogin += OnBeforeApplicationLogin;
			app.BeforeApplicationLogout += OnBeforeApplicationLogout;
			app.ApplicationStateChanged += OnApplicationStateChanged;
			app.OperatingStateChanged += OnOperatingStateChanged;
			app.CurrentPositionChanged += OnCurrentPositionChanged;
			// The casts for interface levels 6, 9, 13 and 20 start from app2, so those events are
			// attached only when the object also implements IOnlineApplication2.
			IOnlineApplication2 app2 = app as IOnlineApplication2;
			if (app2 != null)
			{
				app2.BeforeApplicationDownload += OnBeforeApplicationDownload;
				app2.DuringApplicationDownload += OnDuringApplicationDownload;
				app2.AfterApplicationDownload += OnAfterApplicationDownload;
			}
			IOnlineApplication6 app6 = app2 as IOnlineApplication6;
			if (app6 != null)
			{
				app6.OnForcingVariables += ForcingVariables;
				app6.OnWritingVariables += WritingVariables;
			}
			IOnlineApplication9 app9 = app2 as IOnlineApplication9;
			if (app9 != null)
			{
				app9.AfterApplicationReset += OnAfterApplicationReset;
				app9.BeforeOfflineBootapplication += OnBeforeOfflineBootApplication;
				app9.AfterOfflineBootapplication += OnAfterOfflineBootApplication;
			}
			IOnlineApplication13 app13 = app2 as IOnlineApplication13;
			if (app13 != null)
			{
				app13.AfterApplicationDownload2 += OnAfterApplicationDownload2; 
			}
			IOnlineApplication20 app20 = app2 as IOnlineApplication20;
			if (app20 != null)
			{
				app20.BeforeWriteVariables += OnBeforeWriteVariables;
				app20.BeforeForceVariables += OnBeforeForceVariables;
			}

			// Flow control changes are followed only for custom or wrapped applications; standard
			// ones report through RaiseFlowControlEnabledChanged instead.
			if(bIsCustomOnlineApplication && app is IOnlineApplication12)
			{
				(app as IOnlineApplication12).FlowControlEnabledChanged += OnApplicationFlowControlEnabledChanged;
			}
		}

		/// <summary>
		/// Mirrors SubscribeForOnlineAppEvents event by event, again casting the higher levels from
		/// app2.
		/// </summary>
		private void UnsubscribeFromOnlineAppEvents(IOnlineApplication app)
		{
			app.AfterApplicationLogin -= OnAfterApplicationLogin;
			app.AfterApplicationLogout -= OnAfterApplicationLogout;
			app.BeforeApplicationLogin -= OnBeforeApplicationLogin;
			app.BeforeApplicationLogout -= OnBeforeApplicationLogout;
			app.ApplicationStateChanged -= OnApplicationStateChanged;
			app.OperatingStateChanged -= OnOperatingStateChanged;
			app.CurrentPositionChanged -= OnCurrentPositionChanged;
			IOnlineApplication2 app2 = app as IOnlineApplication2;
			if (app2 != null)
			{
				app2.BeforeApplicationDownload -= OnBeforeApplicationDownload;
				app2.DuringApplicationDownload -= OnDuringApplicationDownload;
				app2.AfterApplicationDownload -= OnAfterApplicationDownload;
			}
			IOnlineApplication6 app6 = app2 as IOnlineApplication6;
			if (app6 != null)
			{
				app6.OnForcingVariables -= ForcingVariables;
				app6.OnWritingVariables -= WritingVariables;
			}
			IOnlineApplication9 app9 = app2 as IOnlineApplication9;
			if (app9 != null)
			{
				app9.AfterApplicationReset -= OnAfterApplicationReset;
				app9.BeforeOfflineBootapplication -= OnBeforeOfflineBootApplication;
				app9.AfterOfflineBootapplication -= OnAfterOfflineBootApplication;
			}
			IOnlineApplication13 app13 = app2 as IOnlineApplication13;
			if (app13 != null)
			{
				app13.AfterApplicationDownload2 -= OnAfterApplicationDownload2;
			}
			IOnlineApplication20 app20 = app2 as IOnlineApplication20;
			if (app20 != null)
			{
				app20.BeforeWriteVariables -= OnBeforeWriteVariables;
				app20.BeforeForceVariables -= OnBeforeForceVariables;
			}
			// Unlike the subscription, the flow control handler is removed for any
			// IOnlineApplication12, whether it was custom or not.
			if(app is IOnlineApplication12)
			{
				(app as IOnlineApplication12).FlowControlEnabledChanged -= OnApplicationFlowControlEnabledChanged;
			}
		}

		/// <summary>
		/// Builds a description without a target identification and with an empty vendor name.
		/// </summary>
		public ITargetDescription CreateTargetDescription(IDeviceAddress addrDevice, IDeviceAddress addrParent, string stNodeName, string stTargetName)
		{
			if (!_bInitialized)
			{
				Initialize();
			}

			return new DeviceDescription(addrDevice, addrParent, null, stNodeName, stTargetName, "");
		}

		/// <summary>
		/// Shorter form: the single name goes to the node name, target and vendor stay empty, and
		/// Initialize is not called.
		/// </summary>
		public ITargetDescription CreateTargetDescription(IDeviceAddress address, IDeviceAddress parent, string stName)
		{
			return new DeviceDescription(address, parent, null, stName, "", "");
		}

		/// <summary>
		/// Returns a new empty parameter set on each call.
		/// </summary>
		public IGatewayParams CreateGatewayParams()
		{
			return new GatewayParams();
		}

		/// <summary>
		/// Creates a watch through the monitoring helper and, for IOnlineVarRef3 results, routes
		/// its prepared-value changes into ChangingPreparedValues, which updates the
		/// prepared-values tracking.
		/// </summary>
		public IOnlineVarRef CreateWatch(LanguageModel.IVarRef varRef)
		{
			if (!_bInitialized)
			{
				Initialize();
			}

			IOnlineVarRef3 pVarRef = _monitoring.CreateWatch(varRef) as IOnlineVarRef3;
			if (pVarRef != null)
			{
				// Without this subscription a prepared value set on the watch would never reach
				// HandleChangingOfPreparedVariables.
				pVarRef.OnChangingPreparedValues += this.ChangingPreparedValues;
			}
			return pVarRef;
		}

		/// <summary>
		/// Saving any project also stores the gateway list, which is a no-op if the list was never
		/// loaded.
		/// </summary>
		private void OnProjectSaved(object sender, Objects.ProjectSavedEventArgs e)
		{
			SaveGateways();
		}

		/// <summary>
		/// When the primary project closes (or no primary project remains), asks the user once if
		/// visible applications are logged in, then logs out and disposes every cached application
		/// and disconnects and disposes every cached device, with a progress bar.
		/// </summary>
		private void OnProjectClosing(object sender, Objects.ProjectClosingEventArgs e)
		{
			if (e.Exception is CancelledByUserException)
				return;

			// A closing that was already cancelled by the user is ignored entirely.
			if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
			{
				// Hidden applications are left out so they do not trigger the prompt, but the loop
				// below logs out all cached applications.
				IOnlineApplication[] applicationsToLogout = GetLoggedInApplications(true);
				if (applicationsToLogout.Length > 0)
				{
					// Anything but OK cancels the project closing and leaves all online objects
					// untouched.
					if (PromptResult.OK != APEnvironment.MessageService.Prompt(Strings.WarningProjectClosing,
												PromptChoice.OKCancel, PromptResult.OK, "WarningProjectClosing"))
					{
						e.Cancel(new OperationCanceledException());
						return;
					}
				}
				// The progress bar covers both phases; the finally block below always finishes it.
				IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation();
				try
				{
					cb.NextTask(Strings.ProgressLogoutApplications, _onlineApps.Count, "");
					MonitoringInstance.ClearWatches(); // don't check if app's currently loggedin, we want to send deleted watch entries as with a working logout
					foreach (IOnlineApplication app in _onlineApps.Values)
					{
						try
						{
							// Logout failures are swallowed per application so one failing
							// application does not stop the others.
							if (app.IsLoggedIn)
							{
								cb.TaskProgress(GetApplicationName(app));
								app.Logout();
							}
							else
								cb.TaskProgress("");
						}
						catch { }
						finally
						{
							// Disposal runs whether or not logout succeeded.
							if (app is IDisposable)
								(app as IDisposable).Dispose();
						}
					}
					// Cleared after the loop so the enumeration above is not disturbed.
					_onlineApps.Clear();

					// Second phase: devices, after all applications are logged out.
					cb.NextTask(Strings.ProgressDisconnectDevices, _onlineDevices.Count, "");
					foreach (IOnlineDevice dev in _onlineDevices.Values)
					{
						try
						{
							if(dev.IsConnected)
							{
								// ForceDisconnect is used where available; older devices fall back
								// to Disconnect.
								if(dev is IOnlineDevice11)
									(dev as IOnlineDevice11).ForceDisconnect();
								else
									dev.Disconnect();

								cb.TaskProgress(GetDeviceName(dev));
							}
							else
								cb.TaskProgress("");
						}
						catch
						{
						}
						finally
						{
							if(dev is IDisposable)
								(dev as IDisposable).Dispose();
						}
					}
					// After clearing, the next GetOnlineDevice call creates fresh device objects.
					_onlineDevices.Clear();
				}
				catch
				{
				}
				finally
				{
					// Finish is always called, even if an exception escaped the loops.
					cb.Finish();
				}
			}
		}

		/// <summary>
		/// The prepared-values list is emptied only when the closed project is the primary one.
		/// </summary>
		private void OnProjectClosed(object sender, Objects.ProjectClosedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null &&
				APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
			{
				_listPreparedValuesItem.Clear();
			}
		}

        /// <summary>
        /// When an editor view with online mode closes, finds the prepared-values item of its
        /// online application, and if a prepared variable belongs to the edited object's signature,
        /// asks the user; answering Cancel keeps the view open. Any exception lets the view close.
        /// </summary>
        private void OnViewClosing(object sender, PELTELOR.ElreVia.Core.Views.ViewCancelEventArgs e)
        {
            if (e.View is PELTELOR.ElreVia.Core.Views.IEditorView)
            {
                try
                {
                    if (((PELTELOR.ElreVia.Core.Views.IEditorView)e.View).Editor is PELTELOR.ElreVia.OnlineUI.IHasOnlineMode)
                    {
                        PELTELOR.ElreVia.OnlineUI.IHasOnlineMode o = ((PELTELOR.ElreVia.Core.Views.IEditorView)e.View).Editor as PELTELOR.ElreVia.OnlineUI.IHasOnlineMode;
                        // Editors that are not bound to an online application are never checked.
                        if (o.OnlineState.OnlineApplication != Guid.Empty)
                        {
                            int i;
                            // Only the first item for the application that actually holds prepared
                            // variables is examined; the break at the end stops the scan after it.
                            for (i = 0; i < _listPreparedValuesItem.Count; i++)
                            {
                                if (_listPreparedValuesItem[i].ApplicationGuid == o.OnlineState.OnlineApplication && _listPreparedValuesItem[i].ItemCount > 0)
                                {
                                    // No compile context or no signature for the edited object
                                    // ends the check without a prompt.
                                    PELTELOR.ElreVia.Core.LanguageModel.ICompileContext compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(_listPreparedValuesItem[i].ApplicationGuid);
                                    if (compileContext == null)
                                    {
                                        break;
                                    }
                                    PELTELOR.ElreVia.Core.LanguageModel.ISignature s = compileContext.GetSignature(((PELTELOR.ElreVia.Core.Views.IEditorView)e.View).Editor.ObjectGuid);
                                    if (s == null)
                                    {
                                        break;
                                    }
                                    // Each prepared variable is matched to the editor by its
                                    // signature id.
                                    foreach (PELTELOR.ElreVia.Core.LanguageModel.IVarRef vr in _listPreparedValuesItem[i].PreparedVarReferences)
                                    {
                                        // The id from IVarRef2 takes precedence over the one from
                                        // a qualified watch expression; an id is used only if it
                                        // is above -1, otherwise the starting value of -2 is
                                        // compared.
                                        int nPrepSignId = -2;
                                        if (vr is PELTELOR.ElreVia.Core.LanguageModel.IVarRef2 && ((PELTELOR.ElreVia.Core.LanguageModel.IVarRef2)vr).SignatureId > -1)
                                        {
                                            nPrepSignId = ((PELTELOR.ElreVia.Core.LanguageModel.IVarRef2)vr).SignatureId;
                                        }
                                        else if (vr.WatchExpression is PELTELOR.ElreVia.Core.LanguageModel.IQualifiedNameExpression && ((PELTELOR.ElreVia.Core.LanguageModel.IQualifiedNameExpression)vr.WatchExpression).SignatureId > -1)
                                        {
                                            nPrepSignId = ((PELTELOR.ElreVia.Core.LanguageModel.IQualifiedNameExpression)vr.WatchExpression).SignatureId;
                                        }

                                        // The first variable of this signature decides; the user
                                        // is asked at most once per closing.
                                        if (nPrepSignId == s.Id)
                                        {
                                            // OK leaves the close going ahead; Cancel sets
                                            // e.Cancel so the view stays open.
                                            if (PromptResult.Cancel != APEnvironment.MessageService.Prompt(Strings.Prompt_CloseEditorButPreparedValues, PromptChoice.OKCancel, PromptResult.OK, "Prompt_CloseEditorButPreparedValues"))
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                e.Cancel = true;
                                                break;
                                            }
                                        }
                                    }
                                    // Ends the scan after the first matching item, whether or not
                                    // a prompt was shown.
                                    break;
                                }
                            }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Subscribes to project save, closing and closed, device updates and, if the frame
        /// supports IFrame4, view closing, then marks the manager initialized.
        /// </summary>
        private void Initialize()
        {
            APEnvironment.ObjectMgr.ProjectSaved += OnProjectSaved;
            APEnvironment.ObjectMgr.ProjectClosing += OnProjectClosing;
            APEnvironment.ObjectMgr.ProjectClosed += OnProjectClosed;
            APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
#region CR32725 ElreVia V2.3.9.60 compatibility
            // The view closing handler is attached only when a frame exists and implements
            // IFrame4; otherwise editor closing is never checked.
            if((APEnvironment.Engine.Frame != null) && (APEnvironment.Engine.Frame is  PELTELOR.ElreVia.Core.Views.IFrame4))
            {
                (APEnvironment.Engine.Frame as PELTELOR.ElreVia.Core.Views.IFrame4).ViewClosing += this.OnViewClosing;
            }

#endregion

			// Set last, after all subscriptions are in place.
			_bInitialized = true;
        }

        /// <summary>
        /// Walks from the application up to the root object and returns true as soon as one of them
        /// is of a hidden object type or any hidden-object adorner hides it; any exception returns
        /// false.
        /// </summary>
        private bool IsHiddenApplication(int nProjectHandle, IOnlineApplication app)
        {
            try
            {
                Guid guidCurrentObject = app.ApplicationGuid;
                do
                {
                    IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidCurrentObject);
                    // The type test includes the application object itself, not only its parents.
                    if (typeof(IHiddenObject).IsAssignableFrom(mosCurrent.ObjectType))
                    {
                        return true;
                    }
                    foreach (IHiddenObjectAdorner hoa in APEnvironment.HiddenObjectAdorners)
                    {
                        if (hoa.ShouldBeHidden(mosCurrent))
                        {
                            return true;
                        }
                    }
                    // The walk ends after the object whose parent is Guid.Empty has been checked.
                    guidCurrentObject = mosCurrent.ParentObjectGuid;
                }
                while (guidCurrentObject != Guid.Empty);
            }
            catch { }
            return false;
        }

		/// <summary>
		/// Builds "device.application" for progress text; "&lt;?&gt;" stands for a device name that
		/// cannot be found, and "&lt;?&gt;" alone is returned when even the application stub cannot
		/// be read.
		/// </summary>
		private string GetApplicationName(IOnlineApplication app)
		{
			try
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				IMetaObjectStub mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, app.ApplicationGuid);
				if (app.OnlineDevice != null)
				{
					return GetDeviceName(app.OnlineDevice) + "." + mosApplication.Name;
				}
				return "<?>." + mosApplication.Name;
			}
			catch
			{
			}
			return "<?>";
		}

		/// <summary>
		/// Finds a device's display name through its device object guid for IOnlineDevice10, or
		/// through the standard OnlineDevice's object, falling back to "&lt;?&gt;".
		/// </summary>
		private string GetDeviceName(IOnlineDevice device)
		{
			try
			{
				// The IOnlineDevice10 route is tried first, so wrappers that implement it are
				// named without being the concrete OnlineDevice class.
				if (device is IOnlineDevice10)
				{
					return APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, (device as IOnlineDevice10).DeviceObjectGuid).Name;
				}
				if (device is OnlineDevice)
				{
					return ((Objects.IObject)(device as OnlineDevice).DeviceObject).MetaObject.Name;
				}
			}
			catch
			{
			}
			return "<?>";
		}
		#endregion

		#region ---------- IOnlineManager3 ----------

		/// <summary>
		/// Every public event here is stored in a WeakMulticastDelegate field through CombineUnique
		/// and Remove, and is raised by the matching private handler in the Handlers region with
		/// this manager as sender.
		/// </summary>
		public event BeforeDeviceLoginEventHandler BeforeDeviceLogin
		{
			add { _ehBeforeDeviceLogin = WeakMulticastDelegate.CombineUnique(_ehBeforeDeviceLogin, value); }
			remove { _ehBeforeDeviceLogin = WeakMulticastDelegate.Remove(_ehBeforeDeviceLogin, value); }
		}
		private WeakMulticastDelegate _ehBeforeDeviceLogin;

		public event AfterDeviceLoginEventHandler AfterDeviceLogin
		{
			add { _ehAfterDeviceLogin = WeakMulticastDelegate.CombineUnique(_ehAfterDeviceLogin, value); }
			remove { _ehAfterDeviceLogin = WeakMulticastDelegate.Remove(_ehAfterDeviceLogin, value); }
		}
		private WeakMulticastDelegate _ehAfterDeviceLogin;

		public event BeforeDeviceLogoutEventHandler BeforeDeviceLogout
		{
			add { _ehBeforeDeviceLogout = WeakMulticastDelegate.CombineUnique(_ehBeforeDeviceLogout, value); }
			remove { _ehBeforeDeviceLogout = WeakMulticastDelegate.Remove(_ehBeforeDeviceLogout, value); }
		}
		private WeakMulticastDelegate _ehBeforeDeviceLogout;

		public event AfterDeviceLogoutEventHandler AfterDeviceLogout
		{
			add { _ehAfterDeviceLogout = WeakMulticastDelegate.CombineUnique(_ehAfterDeviceLogout, value); }
			remove { _ehAfterDeviceLogout = WeakMulticastDelegate.Remove(_ehAfterDeviceLogout, value); }
		}
		private WeakMulticastDelegate _ehAfterDeviceLogout;

		public event BeforeApplicationLoginEventHandler BeforeApplicationLogin
		{
			add { _ehBeforeApplicationLogin = WeakMulticastDelegate.CombineUnique(_ehBeforeApplicationLogin, value); }
			remove { _ehBeforeApplicationLogin = WeakMulticastDelegate.Remove(_ehBeforeApplicationLogin, value); }
		}
		private WeakMulticastDelegate _ehBeforeApplicationLogin;

		public event AfterApplicationLoginEventHandler AfterApplicationLogin
		{
			add { _ehAfterApplicationLogin = WeakMulticastDelegate.CombineUnique(_ehAfterApplicationLogin, value); }
			remove { _ehAfterApplicationLogin = WeakMulticastDelegate.Remove(_ehAfterApplicationLogin, value); }
		}
		private WeakMulticastDelegate _ehAfterApplicationLogin;

		public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout
		{
			add { _ehBeforeApplicationLogout = WeakMulticastDelegate.CombineUnique(_ehBeforeApplicationLogout, value); }
			remove { _ehBeforeApplicationLogout = WeakMulticastDelegate.Remove(_ehBeforeApplicationLogout, value); }
		}
		private WeakMulticastDelegate _ehBeforeApplicationLogout;

		public event AfterApplicationLogoutEventHandler AfterApplicationLogout
		{
			add { _ehAfterApplicationLogout = WeakMulticastDelegate.CombineUnique(_ehAfterApplicationLogout, value); }
			remove { _ehAfterApplicationLogout = WeakMulticastDelegate.Remove(_ehAfterApplicationLogout, value); }
		}
		private WeakMulticastDelegate _ehAfterApplicationLogout;

		public event ApplicationStateChangedEventHandler ApplicationStateChanged
		{
			add { _ehApplicationStateChanged = WeakMulticastDelegate.CombineUnique(_ehApplicationStateChanged, value); }
			remove { _ehApplicationStateChanged = WeakMulticastDelegate.Remove(_ehApplicationStateChanged, value); }
		}
		private WeakMulticastDelegate _ehApplicationStateChanged;

		public event OperatingStateChangedEventHandler OperatingStateChanged
		{
			add { _ehOperatingStateChanged = WeakMulticastDelegate.CombineUnique(_ehOperatingStateChanged, value); }
			remove { _ehOperatingStateChanged = WeakMulticastDelegate.Remove(_ehOperatingStateChanged, value); }
		}
		private WeakMulticastDelegate _ehOperatingStateChanged;

		public event CurrentPositionChangedEventHandler CurrentPositionChanged
		{
			add { _ehCurrentPositionChanged = WeakMulticastDelegate.CombineUnique(_ehCurrentPositionChanged, value); }
			remove { _ehCurrentPositionChanged = WeakMulticastDelegate.Remove(_ehCurrentPositionChanged, value); }
		}
		private WeakMulticastDelegate _ehCurrentPositionChanged;
		#endregion

		#region ---------- IOnlineManager4 ----------

		public IOnlineVarRef CreateParameterWatch(Guid guidDevice, int nModuleId, long lParameterId, int nBitOffset, string stType)
		{
			if (!_bInitialized)
			{
				Initialize();
			}

#pragma warning disable 618
			// Delegates straight to the monitoring helper.
			return _monitoring.CreateParameterWatch(guidDevice, nModuleId, lParameterId, nBitOffset, stType);
#pragma warning restore 618
		}

		public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload
		{
			add { _ehBeforeApplicationDownload = WeakMulticastDelegate.CombineUnique(_ehBeforeApplicationDownload, value); }
			remove { _ehBeforeApplicationDownload = WeakMulticastDelegate.Remove(_ehBeforeApplicationDownload, value); }
		}
		private WeakMulticastDelegate _ehBeforeApplicationDownload;

		public event DuringApplicationDownloadEventHandler DuringApplicationDownload
		{
			add { _ehDuringAppliationDownload = WeakMulticastDelegate.CombineUnique(_ehDuringAppliationDownload, value); }
			remove { _ehDuringAppliationDownload = WeakMulticastDelegate.Remove(_ehDuringAppliationDownload, value); }
		}
		private WeakMulticastDelegate _ehDuringAppliationDownload;

		public event AfterApplicationDownloadEventHandler AfterApplicationDownload
		{
			add { _ehAfterApplicationDownload = WeakMulticastDelegate.CombineUnique(_ehAfterApplicationDownload, value); }
			remove { _ehAfterApplicationDownload = WeakMulticastDelegate.Remove(_ehAfterApplicationDownload, value); }
		}
		private WeakMulticastDelegate _ehAfterApplicationDownload;

		public event AfterApplicationDownload2EventHandler AfterApplicationDownload2
		{
			add { _ehAfterApplicationDownload2 = WeakMulticastDelegate.CombineUnique(_ehAfterApplicationDownload2, value); }
			remove { _ehAfterApplicationDownload2 = WeakMulticastDelegate.Remove(_ehAfterApplicationDownload2, value); }
		}
		private WeakMulticastDelegate _ehAfterApplicationDownload2;

		public event AfterApplicationResetEventHandler AfterApplicationReset
		{
			add { _ehAfterApplicationReset = WeakMulticastDelegate.CombineUnique(_ehAfterApplicationReset, value); }
			remove { _ehAfterApplicationReset = WeakMulticastDelegate.Remove(_ehAfterApplicationReset, value); }
		}
		private WeakMulticastDelegate _ehAfterApplicationReset;
		#endregion

		#region ---------- IOnlineManger5 ----------

		/// <summary>
		/// Packs type, id and version into a TargetIdent and builds a full description; Initialize
		/// is not called.
		/// </summary>
		public ITargetDescription2 CreateTargetDescription2(IDeviceAddress addrDevice, IDeviceAddress addrParent, uint uiTargetType, uint uiTargetId, uint uiTargetVersion, string stNodeName, string stDeviceName, string stVendorName)
		{
			TargetIdent oTargetIdent = new TargetIdent(uiTargetType, uiTargetId, uiTargetVersion);
			return new DeviceDescription(addrDevice, addrParent, oTargetIdent, stNodeName, stDeviceName, stVendorName);
		}
		#endregion
		#region ---------- IOnlineManager6 ----------

		/// <summary>
		/// Extended parameter watch with module instance and client-controlled flag, delegated to
		/// the monitoring helper.
		/// </summary>
		public IOnlineVarRef2 CreateParameterWatch(Guid guidDevice, int nModuleType, int nInstance, long lParameterId, int nBitOffset, string stType, bool bClientControlled)
		{
			if (!_bInitialized)
			{
				Initialize();
			}

			return _monitoring.CreateParameterWatch(guidDevice, nModuleType, nInstance, lParameterId, nBitOffset, stType, bClientControlled);
		}

		/// <summary>
		/// Returns the cached applications that are logged in, optionally leaving out hidden ones;
		/// with no primary project an empty array is returned.
		/// </summary>
		public IOnlineApplication[] GetLoggedInApplications(bool bIgnoreHidden)
		{
			LList<IOnlineApplication> lstLoginApps = new LList<IOnlineApplication>();
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			if (proj == null)
			{
				return new IOnlineApplication[0];
			}
			foreach (IOnlineApplication OnlineApp in _onlineApps.Values)
			{
				if (OnlineApp.IsLoggedIn)
				{
					// With bIgnoreHidden false every logged-in application is kept and the hidden
					// check is skipped.
					if (bIgnoreHidden == false || !this.IsHiddenApplication(proj.Handle, OnlineApp))
					{
						lstLoginApps.Add(OnlineApp);
					}
				}
			}

			IOnlineApplication[] foundApps = new IOnlineApplication[lstLoginApps.Count];
			lstLoginApps.CopyTo(foundApps);

			return foundApps;
		}

		/// <summary>
		/// Registers the credentials callback; replacing an existing one throws
		/// InvalidOperationException unless overwriting is allowed, and null is accepted and clears
		/// the callback.
		/// </summary>
		public void SetProvideCredentialsHandler(ProvideCredentialsHandler callback, bool bAllowOverwrite)
		{
			if (_provideCredentialsCallback != null && bAllowOverwrite == false)
			{
				throw new InvalidOperationException("The provide credentials callback is already registered");
			}
			_provideCredentialsCallback = callback;
		}

		/// <summary>
		/// Top of the context stack: the most recently added context that has not been removed, or
		/// null.
		/// </summary>
		internal ITemporaryLoginCredentialsContext CurrentTemporaryLoginCredentialsContext
		{
			get
			{
				if (_temporaryLoginCredentialsContexts == null || _temporaryLoginCredentialsContexts.Count == 0)
				{
					return null;
				}
				return _temporaryLoginCredentialsContexts[_temporaryLoginCredentialsContexts.Count - 1];
			}
		}

		/// <summary>
		/// Asks for login credentials: first the current temporary context, once per argument
		/// object, then the registered callback; returns true when someone handled the request and
		/// false when nobody could.
		/// </summary>
		internal bool RaiseProvideCredentials(object sender, IOnlineManagerProvideCredentialsArgs args)
		{
			ITemporaryLoginCredentialsContext context = CurrentTemporaryLoginCredentialsContext;
			if (context != null)
			{
				// A context already asked for these arguments is not asked again; the login is
				// cancelled with an authentication failure instead of looping.
				if (args.ContextQueried)
				{
					// context is queried already
					args.Cancel(new AuthenticationFailedException(Strings.InvalidUserAuthentication));
					return true;
				}

				// The flag is set after the query, so a second call with the same arguments takes
				// the branch above.
				bool bResult = context.QueryForCredentials(sender, args);
				args.ContextQueried = true;

				if (bResult)
				{
					return true;
				}

				// fall back to callback / IDE dialog
				CredentialSourceKind permittedSourceKinds = context.PermittedSourceKindsForFallback;
				// A context that allows no fallback source ends the request here with false.
				if (permittedSourceKinds == CredentialSourceKind.NONE)
				{
					// no fall back
					return false;
				}

				// set permitted sources (at least the gateway file is allowed)
				args.PermittedSourceKinds = permittedSourceKinds;
			}

			// Without a callback the request stays unhandled; otherwise the callback's own result
			// is not checked and the request counts as handled.
			if (_provideCredentialsCallback == null)
			    return false;

            _provideCredentialsCallback(sender, args);
			return true;
		}
		#endregion

		#region ---------- IOnlineManager7 ----------

		/// <summary>
		/// Null throws ArgumentNullException, so the handler field is never null.
		/// </summary>
		public void SetRuntimeNotificationHandler(IRuntimeNotificationHandler handler)
		{
			if(handler == null)
				throw new ArgumentNullException("RuntimeNotificationHandler");

			_runtimeNotificationHandler = handler;
		}
		public IRuntimeNotificationHandler RuntimeNotificationHandler
		{
			get
			{
				return _runtimeNotificationHandler;
			}
		}

		/// <summary>
		/// Translates a runtime logger text with a translator built from the device object of an
		/// IOnlineDevice10; if no translator can be built, the original text is returned.
		/// </summary>
		private string GetLoggerText(IOnlineDevice onlDevice, string sComponentName, int iInfoID, string sText)
		{
			ILoggerTextTranslator iTranslator = null;
			try // to find the local object for the 'device' 
			{
				ILoggerTextTranslatorFactory iTransFac = APEnvironment.CreateLoggerTextTranslatorFactory();
				// get Device Objectguid because LoggerTextTranslator Factory requires DeviceObject and not a Resourceobject!
				IOnlineDevice10 ond = onlDevice as IOnlineDevice10;
				// Only devices exposing DeviceObjectGuid can be translated; other devices fall
				// through to the raw text.
				if (ond != null)
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, ond.DeviceObjectGuid);
					if(mo != null)
					{
						DeviceObject.IDeviceObject3 devObj = mo.Object as DeviceObject.IDeviceObject3;
						iTranslator = iTransFac.CreateLoggerTextTranslator(devObj);
					}
				}
			}
			catch { } // ignore all exceptions, continue with default text

			if (iTranslator != null)
			{
				string sInfoText = string.Empty;
				// The newer translator interface is given a fixed culture name of "en-en".
				if (iTranslator is ILoggerTextTranslator2)
				{
					sInfoText = (iTranslator as ILoggerTextTranslator2).GetTranslatedLoggerText(sComponentName, (uint)iInfoID, sText, "en-en");
				}else
				{
					sInfoText = iTranslator.GetTranslatedLoggerText(sComponentName, (uint)iInfoID, sText);
				}
				// The translator is disposed after one use.
				iTranslator.Dispose();
				iTranslator = null;
				return sInfoText;
			}else
			{
				return sText;
			}

		}
		/// <summary>
		/// Formats the (translated) text into the notification string and passes it to the runtime
		/// notification handler according to the class id bits.
		/// </summary>
		public void SendUserNotification(IOnlineDevice onlDevice, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sText)
		{
			LStringBuilder sbMessage = new LStringBuilder();

			string sLoggerText = GetLoggerText(onlDevice, sCmpName, iInfoID, sText);
			sbMessage.AppendFormat(Strings.RuntimeNotification, sLoggerText);

			// Bits are tested in the order INFO, WARNING, ERROR, EXCEPTION and only the first set
			// bit is used; a class id with both INFO and ERROR set is reported as information, and
			// one with none of them is not reported.
			if ((iClassID & (int)PELTELOR.ElreVia.Logging.LoggerClass.INFO) != 0) _runtimeNotificationHandler.Information(sbMessage.ToString(), sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sText);
			else if ((iClassID & (int)PELTELOR.ElreVia.Logging.LoggerClass.WARNING) != 0) _runtimeNotificationHandler.Warning(sbMessage.ToString(), sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sText);
			else if ((iClassID & (int)PELTELOR.ElreVia.Logging.LoggerClass.ERROR) != 0) _runtimeNotificationHandler.Error(sbMessage.ToString(), sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sText);
			else if ((iClassID & (int)PELTELOR.ElreVia.Logging.LoggerClass.EXCEPTION) != 0) _runtimeNotificationHandler.Exception(sbMessage.ToString(), sCmpName, uiCmpId, iClassID, iErrorID, iInfoID, sText);
		}
		#endregion

		#region ---------- IOnlineManager8 ----------

		public event BeforeOfflineBootApplicationEventHandler BeforeOfflineBootApplication
		{
			add { _ehBeforeOfflineBootApplication = WeakMulticastDelegate.CombineUnique(_ehBeforeOfflineBootApplication, value); }
			remove { _ehBeforeOfflineBootApplication = WeakMulticastDelegate.Remove(_ehBeforeOfflineBootApplication, value); }
		}
		private WeakMulticastDelegate _ehBeforeOfflineBootApplication;

		public event AfterOfflineBootApplicationEventHandler AfterOfflineBootApplication
		{
			add { _ehAfterOfflineBootApplication = WeakMulticastDelegate.CombineUnique(_ehAfterOfflineBootApplication, value); }
			remove { _ehAfterOfflineBootApplication = WeakMulticastDelegate.Remove(_ehAfterOfflineBootApplication, value); }
		}
		private WeakMulticastDelegate _ehAfterOfflineBootApplication;

		/// <summary>
		/// Pushes a context onto the stack and returns an object whose Dispose removes exactly that
		/// context; null throws ArgumentNullException.
		/// </summary>
		public IDisposable SetTemporaryLoginCredentialsContext(ITemporaryLoginCredentialsContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			if (_temporaryLoginCredentialsContexts == null)
			{
				_temporaryLoginCredentialsContexts = new List<ITemporaryLoginCredentialsContext>();
			}
			_temporaryLoginCredentialsContexts.Add(context);

			return new TemporaryLoginCredentialsContextCleaner(this, context);
		}

		/// <summary>
		/// Removes its context from the manager's stack on Dispose; if it is never disposed, the
		/// finalizer does the removal on the primary thread and emits a warning naming the context
		/// type and its assembly.
		/// </summary>
		private sealed class TemporaryLoginCredentialsContextCleaner : IDisposable
		{
			private readonly OnlineManager _onlineManager;
			private readonly ITemporaryLoginCredentialsContext _context;
			/// <summary>
			/// Keeps the manager and the context so removal works by reference, in any order
			/// relative to other contexts.
			/// </summary>
			public TemporaryLoginCredentialsContextCleaner(OnlineManager onlineManager, ITemporaryLoginCredentialsContext context)
			{
				Debug.Assert(context != null);
				Debug.Assert(onlineManager != null);

				_onlineManager = onlineManager;
				_context = context;
			}
			/// <summary>
			/// Explicit disposal also suppresses the finalizer.
			/// </summary>
			public void Dispose()
			{
				Dispose(true);
			}

			private void Dispose(bool bDisposing)
			{
				// Remove matches this context's reference, so nested contexts can be released out
				// of order; an empty list is set back to null.
				_onlineManager._temporaryLoginCredentialsContexts.Remove(_context);
				if (_onlineManager._temporaryLoginCredentialsContexts.Count == 0)
				{
					_onlineManager._temporaryLoginCredentialsContexts = null;
				}
				if (bDisposing)
				{
					GC.SuppressFinalize(this);
				}
			}

			/// <summary>
			/// The finalizer runs on the finalizer thread, so the cleanup and the warning are
			/// handed to the primary thread.
			/// </summary>
			~TemporaryLoginCredentialsContextCleaner()
			{
				APEnvironment.Engine.InvokeInPrimaryThread(new Action(this.DisposeFromFinalizerThread), null, true);
			}

			/// <summary>
			/// Runs on the primary thread: removes the context, then warns that it was not
			/// disposed.
			/// </summary>
			private void DisposeFromFinalizerThread()
			{
				Dispose(false);

				string text = string.Format(
					"ITemporaryLoginCredentialsContext of type '{0}' from plugin '{1}' was not properly disposed!",
					_context.GetType().FullName, _context.GetType().Assembly.FullName);
				// The richer message service also receives the context and the manager along with
				// the warning.
				if (APEnvironment.Engine.MessageService is IMessageService3)
				{
					(APEnvironment.Engine.MessageService as IMessageService3)
					.Warning(text, "ITemporaryLoginCredentialsContextNotProperlyDisposed", _context, _onlineManager);
				}
				else
				{
					APEnvironment.MessageService.Warning(text, "ITemporaryLoginCredentialsContextNotProperlyDisposed");
				}
			}
		}
		#endregion

		#region---------- IOnlineManager10 ----------

		/// <summary>
		/// Raised when an application forces variables; ForcingVariables forwards it and then
		/// clears prepared values, keeping forced ones.
		/// </summary>
		public event OnForcingVariablesEventHandler OnForcingVariables
		{
            add { _ehOnForcingVariables = WeakMulticastDelegate.CombineUnique(_ehOnForcingVariables, value); }
            remove { _ehOnForcingVariables = WeakMulticastDelegate.Remove(_ehOnForcingVariables, value); }
        }
        private WeakMulticastDelegate _ehOnForcingVariables;

        public event OnWritingVariablesEventHandler OnWritingVariables
        {
            add { _ehOnWritingVariables = WeakMulticastDelegate.CombineUnique(_ehOnWritingVariables, value); }
            remove { _ehOnWritingVariables = WeakMulticastDelegate.Remove(_ehOnWritingVariables, value); }
        }
        private WeakMulticastDelegate _ehOnWritingVariables;

        /// <summary>
        /// Raised from ChangingPreparedValues whenever a watch created by CreateWatch changes its
        /// prepared value.
        /// </summary>
        public event OnChangingPreparedValuesEventHandler OnChangingPreparedValues
        {
            add { _ehOnChangingPreparedValues = WeakMulticastDelegate.CombineUnique(_ehOnChangingPreparedValues, value); }
            remove { _ehOnChangingPreparedValues = WeakMulticastDelegate.Remove(_ehOnChangingPreparedValues, value); }
        }
        private WeakMulticastDelegate _ehOnChangingPreparedValues;

		/// <summary>
		/// Asks each online feature checker in turn, then, unless one of them rules the feature
		/// out, returns the answer of OnlineDeviceFeatureSupportProvider.
		/// </summary>
		public bool CheckActiveApplicationFeatureSupport(OnlineFeatureEnum featureName)
		{
            foreach (IOnlineFeatureChecker checker in APEnvironment.CreateOnlineFeatureCheckers())
            {
                try
                {
                    bool bIsSupported = false;
                    // A checker returning true lets the loop go on to the next one; the first that
                    // returns false ends the loop, and its out flag then selects between the two
                    // outcomes described below.
                    if (!checker.CheckActiveApplicationFeatureSupport(featureName, ref bIsSupported))
                    {
                        // any plkw plugin decides that the feature is not supported; there is no need to ask the 
                        // other plkws...
                        if (bIsSupported)
                        {
                            return false;
                        }
                        // ..or it does not belong to any plkw -> continue with OnlineSupport (DeviceCommunication.dll)
                        break;
                    }
                }
                catch { }
            }
            // Reached when all checkers returned true, when one returned false with its flag
            // unset, or when there are no checkers; exceptions thrown by a checker are ignored and
            // the next one is asked.
            return OnlineDeviceFeatureSupportProvider.OnlineFeatureSupported(featureName);
		}

        /// <summary>
        /// Passes a primary project switch on to the feature support provider.
        /// </summary>
        public void UpdateFeatureSupport(IProject oldProject, IProject newProject)
        {
            OnlineDeviceFeatureSupportProvider.OnPrimaryProjectSwitched(oldProject, newProject);
        }

        /// <summary>
        /// Application-specific feature check, answered entirely by the feature support provider.
        /// </summary>
        public bool CheckOnlineApplicationFeatureSupport(OnlineFeatureEnum featureName, IOnlineApplication onlineApplication)
        {
            return OnlineDeviceFeatureSupportProvider.OnlineApplicationFeatureSupported(featureName, onlineApplication);
        }
        #endregion

		#region---------- IOnlineManager11 ----------

		/// <summary>
		/// Installs a custom application object for an application guid; returns false if the guid
		/// is not an online-capable application or if the cached instance is logged in, and
		/// otherwise replaces the cached instance.
		/// </summary>
		public bool SetCustomOnlineApplication(Guid applicationGuid, ICustomOnlineApplication customOnlineApp)
		{
			IOnlineApplicationObject app = OnlineApplication.GetOnlApplObjectFromGuid(applicationGuid);
			if (app == null)
				return false;

			// A cached instance that is not logged in is unsubscribed and its watches are cleared
			// before the replacement.
			if(_onlineApps.ContainsKey(applicationGuid))
			{
				IOnlineApplication oldOnlApp = _onlineApps[applicationGuid];
				if(oldOnlApp != null && oldOnlApp.IsLoggedIn)
				{
					// not allowed to set a custom application instance while the application is logged in;
					return false;
				}
				// application is not logged in but it exists in the OnlineManager->cleanup:
				UnsubscribeFromOnlineAppEvents(oldOnlApp);
				// Watches of the old instance are cleared here so they do not stay registered for
				// the application.
				this.MonitoringInstance.ClearWatches(applicationGuid); // dangling watches must removed, they are still on the host !
			}
			// The custom object is initialized with the application object, then subscribed as
			// custom so flow control changes are followed too.
			customOnlineApp.Initialize(app);
			SubscribeForOnlineAppEvents(customOnlineApp, true);
			this._onlineApps[applicationGuid] = customOnlineApp;
			return true;
		}

		/// <summary>
		/// Removes the cached instance only if it is an ICustomOnlineApplication; standard and
		/// wrapper instances stay cached, and after removal GetApplication builds a new one.
		/// </summary>
		public void RemoveCustomOnlineApplication(Guid applicationGuid)
		{
			if (_onlineApps.ContainsKey(applicationGuid))
			{
				// this has been a custom Online Application?
				ICustomOnlineApplication customApp = _onlineApps[applicationGuid] as ICustomOnlineApplication;
				// Unsubscribing, clearing watches and removing the entry happen in this order so
				// no handler fires for a removed entry.
				if (customApp != null)
				{
					// remove this reference !
					UnsubscribeFromOnlineAppEvents(customApp);
					this.MonitoringInstance.ClearWatches(applicationGuid); // dangling watches must removed
					_onlineApps.Remove(applicationGuid);
				}
			}
		}
		#endregion

		#region---------- IOnlineManager12 ----------

		/// <summary>
		/// For watch or prepared-value references with a stack-relative address, finds the stack
		/// frame of the reference and writes its frame pointer into all address infos; returns
		/// false only when no pointer could be found while a non-top frame would be needed.
		/// </summary>
		public bool SetStackFrameInStackRelativeVarRef(IOnlineApplication onlineApp, LanguageModel.IVarRef3 varRef)
		{
			bool retval = true;

			ICallStackEntry2 stackFrame = null;
			// References at their normal location, or without stack-relative addresses, are left
			// unchanged and the method returns true.
			if (!varRef.GetFlag(LanguageModel.VarRefFlag.NORMAL_LOCATION) // only for watch expr or prepared value
				&& varRef.AddressInfo is LanguageModel.IAddressInfo4
				&& (varRef.AddressInfo as LanguageModel.IAddressInfo4).ContainsStackRelativeAddress)
			{
				// The call stack is only queried while the application runs or a breakpoint has
				// been hit; in any other state no frame is looked up.
				if((onlineApp.ApplicationState == ApplicationState.Run) || ((onlineApp.OperatingState & OperatingState.BreakpointTriggered) != 0))
				{
					// app is in a proper state and may be queried for information about call stack
					stackFrame = StackMonitoringHelper.FindStackFrameForVarRef(onlineApp, varRef);
				}

				// A pointer of 0 stands for "not found" and is still written into the address
				// infos below.
				ulong framePointer = 0;
				if (stackFrame != null)
				{
					framePointer = stackFrame.StackPointer;
				}
				// For example, stopped without a breakpoint and with two call stack entries: the
				// frame stays null, the pointer is 0, null differs from CallStack[0], so false is
				// returned.
				if (framePointer == 0 && onlineApp.CallStack.Length > 0 && stackFrame != onlineApp.CallStack[0])
				{
					// unable to find addresses for top level frame
					retval = false;
				}

				// Runs in every stack-relative case, so the address infos always hold the pointer
				// just computed, even 0.
				StackMonitoringHelper.SetFramePointerInAllAddressInfos(varRef.AddressInfo, framePointer);
			}

			return retval;
		}
		#endregion

		#region---------- IOnlineManager13 ----------

		/// <summary>
		/// Creates a device on a named gateway with a device identification and optionally looks up
		/// a custom implementation by that identification; returns null for an unknown gateway
		/// name. The result is not cached.
		/// </summary>
		public IOnlineDevice CreateOnlineDevice(string stGatewayName, IDeviceAddress addrDevice, Device.IDeviceIdentification ident, bool bLookForCustomImplementation)
		{
			IOnlineDevice pOnlDev = null, pOnlineDeviceRoot = null;
			if(!_bInitialized)
			{
				Initialize();
			}

			// Unlike the two-argument overload, an unknown gateway gives null instead of a device
			// with an empty gateway guid.
			IGateway gw = GetGateway(stGatewayName);
			if(gw != null)
			{
				pOnlineDeviceRoot = new OnlineDevice(gw.GatewayGuid, addrDevice);
				(pOnlineDeviceRoot as OnlineDevice).SetDeviceIdentification(ident);

                #region CR33211 - Online engineering of IoT Devices
                // Without the lookup flag the standard device built above is returned.
                if (bLookForCustomImplementation)
                {
                    try
                    {
                        // The silent lookup is keyed on the identification because there is no
                        // resource object yet.
                        Object obj = OnlineSettings.CreateCustomClassInstanceSilently(OnlineSettingsFormat.ONLINE_DEVICE, ident);
                        if (obj != null)
                        {
                            ICustomOnlineDevice iFace = obj as ICustomOnlineDevice;
                            IOnlineDeviceWrapper iWrap = obj as IOnlineDeviceWrapper;
                            if (iFace != null)
                            {
                                // Custom devices and wrappers are initialized with Guid.Empty, as
                                // no resource object guid exists for this device.
                                iFace.Initialize(Guid.Empty);
                                pOnlDev = iFace;
                            }
                            else if (iWrap != null)
                            {
                                iWrap.Initialize(Guid.Empty, pOnlineDeviceRoot);
                                pOnlDev = iWrap;

                                // check if we should wrap the user implementation with a second wrapper for plugin extensions:
                                obj = OnlineSettings.CreateCustomClassInstanceSilently(OnlineSettingsFormat.ONLINE_DEVICE_EXT, ident);
                                if (obj != null)
                                {
                                    IOnlineDeviceWrapper iWrapExt = obj as IOnlineDeviceWrapper;
                                    if (iWrapExt != null)
                                    {
                                        // new wrapper must call the user implementation
                                        iWrapExt.Initialize(Guid.Empty, iWrap);
                                        pOnlDev = iWrapExt;
                                    }
                                    else
                                        pOnlDev = iWrap; // return user implementation -> standard case !

                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine(e.Message);
                    }
                }
                #endregion

                // Any failed or missing custom lookup, including a caught exception, leaves
                // pOnlDev null and falls back to the standard device.
                if (pOnlDev == null)
                {
                    pOnlDev = pOnlineDeviceRoot; // standard implementation
                }
			}

			// Null only when the gateway name was not found.
			return pOnlDev;
        }

		/// <summary>
		/// Forwarded from devices implementing IOnlineDevice18 and applications implementing
		/// IOnlineApplication20, so subscribers see writes from both sources.
		/// </summary>
		public event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables
		{
			add { _ehBeforeWriteVariables = WeakMulticastDelegate.CombineUnique(_ehBeforeWriteVariables, value); }
			remove { _ehBeforeWriteVariables = WeakMulticastDelegate.Remove(_ehBeforeWriteVariables, value); }
		}
		private WeakMulticastDelegate _ehBeforeWriteVariables;

		public event EventHandler<OnlineCancelEventArgs2> BeforeForceVariables
		{
			add { _ehBeforeForceVariables = WeakMulticastDelegate.CombineUnique(_ehBeforeForceVariables, value); }
			remove { _ehBeforeForceVariables = WeakMulticastDelegate.Remove(_ehBeforeForceVariables, value); }
		}
		private WeakMulticastDelegate _ehBeforeForceVariables;
        #endregion

		#region ---------- Flow control ----------

		/// <summary>
		/// A plain .NET event, unlike the weak delegate events above; raised from
		/// RaiseFlowControlEnabledChanged and from custom applications' own events.
		/// </summary>
		public event EventHandler<OnlineEventArgs> FlowControlEnabledChanged;

		/// <summary>
		/// Used by standard online applications to report a flow control change under their
		/// application guid.
		/// </summary>
		internal void RaiseFlowControlEnabledChanged(OnlineApplication onlineApplication)
		{
			OnlineEventArgs args = new OnlineEventArgs(onlineApplication.ApplicationGuid);
			OnFlowControlEnabledChanged(args);
		}

		/// <summary>
		/// Passes OnlineEventArgs on unchanged; any other argument type is replaced by
		/// OnlineEventArgs carrying the sender's application guid, or Guid.Empty if the sender is
		/// not an application.
		/// </summary>
		private void OnApplicationFlowControlEnabledChanged(object sender, EventArgs e)
		{
			if (e is OnlineEventArgs)
			{
				OnFlowControlEnabledChanged(e as OnlineEventArgs);
				return;
			}
			Guid guidApplication = Guid.Empty;
			if (sender is IOnlineApplication)
			{
				guidApplication = (sender as IOnlineApplication).ApplicationGuid;
			}
			OnFlowControlEnabledChanged(new OnlineEventArgs(guidApplication));
		}

		/// <summary>
		/// Raises the event only when there are subscribers.
		/// </summary>
		protected void OnFlowControlEnabledChanged(OnlineEventArgs e)
		{
			if (FlowControlEnabledChanged != null)
			{
				FlowControlEnabledChanged(this, e);
			}
		}
		#endregion

		#region---------- Handlers ----------

		/// <summary>
		/// Each handler below re-raises the source event with this manager as sender and the same
		/// argument object, so a cancellation set by a subscriber is visible to the device or
		/// application that raised it.
		/// </summary>
		private void OnBeforeDeviceLogin(object sender, OnlineCancelEventArgs e)
		{
			if (_ehBeforeDeviceLogin != null)
			{
				_ehBeforeDeviceLogin.Invoke(this, e);
			}
		}
		private void OnAfterDeviceLogin(object sender, OnlineEventArgs e)
		{
			if (_ehAfterDeviceLogin != null)
			{
				_ehAfterDeviceLogin.Invoke(this, e);
			}
		}
		private void OnBeforeDeviceLogout(object sender, OnlineCancelEventArgs e)
		{
			if (_ehBeforeDeviceLogout != null)
			{
				_ehBeforeDeviceLogout.Invoke(this, e);
			}
		}
		private void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
		{
			if (_ehAfterDeviceLogout != null)
			{
				_ehAfterDeviceLogout.Invoke(this, e);
			}
		}
		private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
		{
			if (_ehBeforeApplicationLogin != null)
			{
				_ehBeforeApplicationLogin.Invoke(this, e);
			}
		}

		/// <summary>
		/// Listeners are notified first; the prepared-values entry for the application is created
		/// or reset afterwards.
		/// </summary>
		private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
		{
			if (_ehAfterApplicationLogin != null)
			{
				_ehAfterApplicationLogin.Invoke(this, e);
			}
			#region CR28437: DeviceSettings for operation methods | initially fill _listPreparedValuesItem for observer
			HandleAppLogin(e.GuidObject);
			#endregion
		}

		private void OnBeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
		{
			if (_ehBeforeApplicationLogout != null)
			{
				_ehBeforeApplicationLogout.Invoke(this, e);
			}
		}

		/// <summary>
		/// Listeners are notified before the prepared-values entry of the application is dropped.
		/// </summary>
		private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
		{
			if (_ehAfterApplicationLogout != null)
			{
				_ehAfterApplicationLogout.Invoke(this, e);
			}
			#region CR28437: DeviceSettings for operation methods | remove prepared values from observer
			HandleAppLogout(e.GuidObject);
			#endregion
		}

		// state:
		private void OnApplicationStateChanged(object sender, OnlineEventArgs e)
		{
			if (_ehApplicationStateChanged != null)
			{
				_ehApplicationStateChanged.Invoke(this, e);
			}

		}
		private void OnOperatingStateChanged(object sender, OnlineEventArgs e)
		{
			if (_ehOperatingStateChanged != null)
			{
				_ehOperatingStateChanged.Invoke(this, e);
			}
		}
		private void OnCurrentPositionChanged(object sender, OnlineEventArgs e)
		{
			if (_ehCurrentPositionChanged != null)
			{
				_ehCurrentPositionChanged.Invoke(this, e);
			}
		}

		/// <summary>
		/// For any download other than an online change, the application's watches are cleared
		/// before listeners are told; if the arguments carry no download kind, nothing is cleared.
		/// </summary>
		private void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
		{
			OnlineCancelDownloadEventArgs e2 = e as OnlineCancelDownloadEventArgs;  // may be null !

			if (e2 != null && e2.KindOf != KindOfDownloadCommand.ONLINE_CHANGE)
			{
				// erase all watches of this application, because there is no interest
				// using them.
				MonitoringInstance.ClearWatches(e.ObjectGuid);
			}
			// Listeners are notified after the watches are cleared.
			if (_ehBeforeApplicationDownload != null)
			{
				_ehBeforeApplicationDownload.Invoke(this, e);
			}
		}

        private void OnDuringApplicationDownload(object sender, OnlineEventArgs e)
        {
            if (_ehDuringAppliationDownload != null)
            {
                _ehDuringAppliationDownload.Invoke(this, e);
            }
        }
		private void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
		{
			if (_ehAfterApplicationDownload != null)
			{
				_ehAfterApplicationDownload.Invoke(this, e);
			}
		}

		private void OnAfterApplicationDownload2(object sender, OnlineEventArgs e)
		{
			if (_ehAfterApplicationDownload2 != null)
			{
				_ehAfterApplicationDownload2.Invoke(this, e);
			}
		}

		private void OnAfterApplicationReset(object sender, OnlineResetEventArgs e)
		{
			if (_ehAfterApplicationReset != null)
			{
				_ehAfterApplicationReset.Invoke(this, e);

			}
		}

		/// <summary>
		/// Forwards a forcing event, then clears the application's prepared values while keeping
		/// forced ones.
		/// </summary>
		private void ForcingVariables(object sender, OnlineEventArgs e)
		{
			if (_ehOnForcingVariables != null)
			{
				_ehOnForcingVariables.Invoke(this, e);
			}
			HandleForcingOrWritingOfVariables(e.GuidObject, true, false);
		}

		/// <summary>
		/// Forwards a writing event only if it carries no cause or its cause is
		/// FROM_SAME_ONLINE_MANAGEMENT; the prepared values are cleared in every case.
		/// </summary>
		private void WritingVariables(object sender, OnlineEventArgs e)
		{
			if (_ehOnWritingVariables != null)
			{

				if (!(e is OnlineEventArgs2)
					|| ((e as OnlineEventArgs2).Cause == OnlineEventCause.FROM_SAME_ONLINE_MANAGEMENT))
				{
					_ehOnWritingVariables.Invoke(this, e);
				}
			}
			// Writing clears prepared values without keeping forced ones, in contrast to forcing.
			HandleForcingOrWritingOfVariables(e.GuidObject, false, false);
		}

		private void OnBeforeWriteVariables(object sender, OnlineCancelEventArgs e)
		{
			if (_ehBeforeWriteVariables != null)
			{
				_ehBeforeWriteVariables.Invoke(this, e);
			}
		}

		private void OnBeforeForceVariables(object sender, OnlineCancelEventArgs e)
		{
			if (_ehBeforeForceVariables != null)
			{
				_ehBeforeForceVariables.Invoke(this, e);
			}
		}

		/// <summary>
		/// Forwards a prepared-value change with the variable reference, then updates the tracking
		/// list; the sender is the watch that changed.
		/// </summary>
		private void ChangingPreparedValues(object sender, LanguageModel.IVarRef varRef)
		{
			if (_ehOnChangingPreparedValues != null)
			{
				_ehOnChangingPreparedValues.Invoke(this, varRef);
			}

			HandleChangingOfPreparedVariables(sender as IOnlineVarRef, varRef);
		}

		private void OnBeforeOfflineBootApplication(object sender, OnlineCancelEventArgs e)
		{
			if (_ehBeforeOfflineBootApplication != null)
			{
				_ehBeforeOfflineBootApplication.Invoke(this, e);
			}
		}

		private void OnAfterOfflineBootApplication(object sender, OnlineEventArgs e)
		{
			if (_ehAfterOfflineBootApplication != null)
			{
				_ehAfterOfflineBootApplication.Invoke(this, e);
			}
		}
		#endregion

        #region CR25425: Prepared Variables
        /// <summary>
        /// Resets the existing prepared-values item of the application or adds a new one, so each
        /// application guid has at most one item; exceptions are swallowed.
        /// </summary>
        private void HandleAppLogin(Guid guidApplication)
        {
            try
            {
                bool bItemFound = false;
                for (int i = 0; i < _listPreparedValuesItem.Count; i++)
                {
                    if (_listPreparedValuesItem[i].ApplicationGuid == guidApplication)
                    {
                        // An existing item is cleared with keepForced false and internal variables
                        // included, so a new login starts with no prepared values.
                        _listPreparedValuesItem[i].ClearVariables(false, true);
                        bItemFound = true;
                        break;
                    }
                }
                if (!bItemFound)
                {
                    _listPreparedValuesItem.Add(new PreparedValuesItem(guidApplication));
                }
            }
            catch { }
        }

        /// <summary>
        /// Removes the first item for the application and stops, so the removal does not shift the
        /// index used by a continuing loop; exceptions are swallowed.
        /// </summary>
        private void HandleAppLogout(Guid guidApplication)
        {
            try
            {
                for (int i = 0; i < _listPreparedValuesItem.Count; i++)
                {
                    if (_listPreparedValuesItem[i].ApplicationGuid == guidApplication)
                    {
                        _listPreparedValuesItem.Remove(_listPreparedValuesItem[i]);
                        break;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Adds the variable to the application's item when the watch now has a prepared value and
        /// removes it when the value became null; without an item for that application nothing
        /// happens.
        /// </summary>
        private void HandleChangingOfPreparedVariables(IOnlineVarRef onlVarRef, LanguageModel.IVarRef varRef)
        {
            for (int i = 0; i < _listPreparedValuesItem.Count; i++)
            {
                if (_listPreparedValuesItem[i].ApplicationGuid == varRef.ApplicationGuid)
                {
                    if (onlVarRef.PreparedValue == null)
                    {
                        _listPreparedValuesItem[i].Remove(varRef);
                    }
                    else
                    {
                        _listPreparedValuesItem[i].Add(varRef);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Clears the application's item with the given flags: forcing passes true, false and
        /// writing passes false, false.
        /// </summary>
        private void HandleForcingOrWritingOfVariables(Guid guidApplication, bool bKeepForcedVariables, bool bClearInternalVariablesToo)
        {
            for (int i = 0; i < _listPreparedValuesItem.Count; i++)
            {
                if (_listPreparedValuesItem[i].ApplicationGuid == guidApplication)
                {
                    _listPreparedValuesItem[i].ClearVariables(bKeepForcedVariables, bClearInternalVariablesToo);
                    return;
                }
            }
        }
        #endregion

        #region Sync Files

        #region Class SyncOnlineFileInternalProvider
        /// <summary>
        /// Pairs one sync-file provider with a cache of the file lists it last returned, keyed by
        /// device object guid.
        /// </summary>
        internal class SyncOnlineFileInternalProvider
        {
            private ISyncOnlineFileProvider _provider;
            private LDictionary<Guid, IList<ISyncOnlineFile>> _files = new LDictionary<Guid, IList<ISyncOnlineFile>>();

            /// <summary>
            /// The file cache starts empty and is filled by SetFilesForObject.
            /// </summary>
            internal SyncOnlineFileInternalProvider(ISyncOnlineFileProvider provider)
            {
                _provider = provider;
            }

            internal ISyncOnlineFileProvider Provider
            {
                get { return _provider; }
                set { _provider = value; }
            }

            /// <summary>
            /// Returns the cached list or null when the device object has never been cached.
            /// </summary>
            internal IList<ISyncOnlineFile> GetFilesForObject(Guid guidDeviceObject)
            {
                IList<ISyncOnlineFile> retVal = null;

                _files.TryGetValue(guidDeviceObject, out retVal);

                return retVal;
            }

            /// <summary>
            /// Adds or overwrites the entry; a null list is stored as well.
            /// </summary>
            internal void SetFilesForObject(Guid guidDeviceObject, IList<ISyncOnlineFile> files)
            {
                if (_files.ContainsKey(guidDeviceObject))
                {
                    _files[guidDeviceObject] = files;
                } else
                {
                    _files.Add(guidDeviceObject, files);
                }
            }
        }
        #endregion

        /// <summary>
        /// Built once from the environment's provider factory and then kept; providers added later
        /// are not picked up.
        /// </summary>
        private IList<SyncOnlineFileInternalProvider> _chachedProvider = null;

        /// <summary>
        /// Directory flag of an IDirInfo entry; entries are compared with ==, so only this exact
        /// value counts as a directory.
        /// </summary>
        private const int DIRFLAG_DIR = 0x02;

        /// <summary>
        /// Creates the internal provider wrappers on first access.
        /// </summary>
        private IList<SyncOnlineFileInternalProvider> CachedProvider
        {
            get
            {
                if (_chachedProvider == null)
                {
                    _chachedProvider = new List<SyncOnlineFileInternalProvider>((from p in APEnvironment.CreateSyncOnlineFileProviders() select new SyncOnlineFileInternalProvider(p)));
                }

                return _chachedProvider;
            }
        }

        #region ISyncOnlineFileManager Members

        /// <summary>
        /// Gets a copy of the current ISyncFileProvider list.
        /// UI should display a limited number of them so that the user can select a specific file transfer.
        /// </summary>
        public IList<ISyncOnlineFileProvider> SyncOnlineFileProvider
        {
            get
            {
                // Returns a new list each call, so a caller changing it does not affect the cached
                // providers.
                List<ISyncOnlineFileProvider> retVal = new List<ISyncOnlineFileProvider>();

                if (CachedProvider != null && CachedProvider.Count > 0)
                {
                    foreach (SyncOnlineFileInternalProvider p in CachedProvider)
                    {
                        retVal.Add(p.Provider);
                    }
                }

                return retVal;
            }
        }


        /// <summary>
        /// Gets all ISyncFileInformation for specific device object (resource). This could be done
        /// after a duble click into the resource.
        /// </summary>
        /// <param name="guidDeviceObject">The guid of the device object (resource).</param>
        /// <returns>A list of ISyncFileInformation for the resource object.</returns>
        public IList<ISyncOnlineFile> GetSyncFileInformation(Guid guidDeviceObject)
        {
            // Defaults to hiding providers that report themselves as invisible.
            return GetSyncFileInformation(guidDeviceObject, false);
        }


        /// <summary>
        /// Gets all ISyncFileInformation for specific device object (resource). This could be done
        /// after a duble click into the resource. Boolean parameter defines whether all sync files should be displayed or only the relevant ones.
        /// </summary>
        /// <param name="guidDeviceObject">The guid of the device object (resource).</param>
        /// <param name="bShowAllSyncFiles">true - all sync files; false - sync files with visible provider only.</param>
        /// <returns>A list of ISyncFileInformation for the resource object.</returns>
        public IList<ISyncOnlineFile> GetSyncFileInformation(Guid guidDeviceObject, bool bShowAllSyncFiles)
        {
            // Collects the sync files of a device object from all providers, refreshing a
            // provider's cached list when it reports it is out of date; a failing provider is
            // traced and skipped.
            LList<ISyncOnlineFile> retVal = new LList<ISyncOnlineFile>();

            if (CachedProvider != null && CachedProvider.Count > 0)
            {
                foreach (SyncOnlineFileInternalProvider p in CachedProvider)
                {
                    #region CR32740

                    // Providers without the IsVisible property are always included.
                    if (!bShowAllSyncFiles && p.Provider is ISyncOnlineFileProvider2)
                    {
                        if (((ISyncOnlineFileProvider2)p.Provider).IsVisible == false)
                        {
                            continue;
                        }
                    }
                    #endregion
                    try
                    {
                        IList<ISyncOnlineFile> files = p.GetFilesForObject(guidDeviceObject);

                        // The cached list is used as is unless the provider reports it is out of
                        // date, in which case the fresh list replaces the cache.
                        if (!p.Provider.IsUpToDate(guidDeviceObject))
                        {
                            files = p.Provider.UpdateFileInformation(guidDeviceObject);
                            p.SetFilesForObject(guidDeviceObject, files);
                        }

                        if (files != null && files.Count > 0)
                        {
                            retVal.AddRange(files);
                        }
                    } catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine(e.Message);
                    } 
                }
            }

            return retVal;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="onlineDevice">
        /// The online device where all IFileDownload interfaces should be downloaded.
        /// </param>
        /// <param name="specificProvider">
        /// Specifies whether all providers or only a specific one should handle the request.
        /// If null all providers are used...
        /// </param>
        public void DownloadSyncFiles(IOnlineDevice10 onlineDevice, Guid guidApplication, ISyncOnlineFileProvider specificProvider)
        {
            // Defaults to BEFORE_LOGIN timing and no online change.
            DownloadSyncFiles(onlineDevice, guidApplication, specificProvider, SyncOnlineFileTiming.BEFORE_LOGIN, false);
        }

        /// <summary>
        /// Downloads all ISyncOnlineFiles from all ISyncOnlineFileProvider to the specified target system.
        /// This method is recommended to use if possibel else use <link ISyncOnlineFileManger.DownloadSyncFiles(IOnlineDeviceEx, ISyncOnlineFileProvider, SyncOnlineFileTiming)>
        /// </summary>
        /// <param name="onlineDevice">
        /// The online device where all IFileDownload interfaces should be downloaded.
        /// </param>
        /// <param name="specificProvider">
        /// Specifies whether all providers or only a specific one should handle the request.
        /// If null all providers are used...
        /// </param>
        /// <param name="tag">An ammendment to identify the correct event.</param>
        public void DownloadSyncFiles(IOnlineDevice10 onlineDevice, Guid guidApplication, ISyncOnlineFileProvider specificProvider, object tag)
        {
            // This overload passes the supplied tag on as the timing.
            DownloadSyncFiles(onlineDevice, guidApplication, specificProvider, tag, false);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="onlineDevice"></param>
        /// <param name="guidApplication"></param>
        /// <param name="specificProvider"></param>
        /// <param name="tag"></param>
        /// <param name="bIsOnlineChange"></param>
        public void DownloadSyncFiles(IOnlineDevice10 onlineDevice, Guid guidApplication, ISyncOnlineFileProvider specificProvider, object tag, bool bIsOnlineChange)
        {
            // Checks that the device is connected, offers IOnlineDevice17 with a runtime version
            // of at least RTS_VERSION_3550, that the tag is a SyncOnlineFileTiming and that file
            // transfer is supported; each failed check throws.
            if (onlineDevice == null || !onlineDevice.IsConnected)
                throw new InvalidOperationException(Strings.DeviceNotLoggedIn);
            if (!(onlineDevice is IOnlineDevice17 && ((IOnlineDevice17)onlineDevice).RuntimeSystemVersion >= OnlineDevice.RTS_VERSION_3550))
                throw new InvalidOperationException(Strings.SyncFilesDownloadRequires3550);

            if (!(tag is SyncOnlineFileTiming))
                throw new ArgumentException("Parameter 'tag' is invalid!");
            
            if (!FileTransferHelper.CheckFileTransferSupport(onlineDevice))
                throw new InvalidOperationException(Strings.FileTransferError_NotSupported);

            SyncOnlineFileTiming timing = (SyncOnlineFileTiming)tag;

            if (CachedProvider != null && CachedProvider.Count > 0)
            {
                // Progress bar for various sync clients (.jpg pictures, .vcm files...)
                IProgressCallback callback = null;
                // Stays empty unless a start notification was sent and accepted; only then is a
                // matching "finished" notification sent in the finally block.
                string stApplicationNameForNotification = string.Empty;
                // The progress callback is passed by reference to DownloadSingleSyncFile, which
                // creates it on the first transfer, so all files share one progress operation that
                // is finished once below.
                try
                {
                  // CR35845 - SyncFiles can not be downloaded separately from command line, because VAR REFERENCE is not available
                    // download first the sync files for the given provider (e.g. visualization) before other files because of possible
                    // dependencies between provider files
                    if (timing == SyncOnlineFileTiming.AFTER_DOWNLOAD)
                    {
                        // After a download only ISyncOnlineFileProvider3 providers are used,
                        // through GetSyncFilesFast; no notification, no prepare or clean-up and no
                        // cache are involved, and the method returns after this loop.
                        foreach (SyncOnlineFileInternalProvider internalProvider in CachedProvider)
                        {
                            if (specificProvider == null || specificProvider == internalProvider.Provider)
                            {
                                if (internalProvider.Provider is ISyncOnlineFileProvider3)
                                {
                                    IList<ISyncOnlineFile> files = ((ISyncOnlineFileProvider3)internalProvider.Provider).GetSyncFilesFast(onlineDevice.DeviceObjectGuid, guidApplication, timing, bIsOnlineChange);
                                    if ((files != null) && (files.Count >= 0)) 
                                    {
                                        foreach (ISyncOnlineFile syncFile in files)
                                        {
                                            DownloadSingleSyncFile(onlineDevice, syncFile, guidApplication, timing, ref callback);   
                                        }                                        
                                    }                                    
                                }
                            }
                        }
                        return;
                    }

                    // notify target to operate
                    if (guidApplication == Guid.Empty)
                    {
                        // With no application, the device itself is announced in resource mode; if
                        // the device refuses, the name is cleared so no "finished" notification
                        // follows.
                        stApplicationNameForNotification = DEVICE_IDENTIFIER;
                        if (!((IOnlineDevice17)onlineDevice).SendFileDownloadNotificationService(stApplicationNameForNotification, FileDownloadNotificationMode.Resource))
                        {
                            stApplicationNameForNotification = string.Empty;
                        }
                    } else if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication))
                    {
                        // With an application that exists in the primary project, its name is
                        // announced in application mode; an unknown application guid sends no
                        // notification at all.
                        stApplicationNameForNotification = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication).Name;
                        if (!((IOnlineDevice17)onlineDevice).SendFileDownloadNotificationService(stApplicationNameForNotification, FileDownloadNotificationMode.Application))
                        {
                            stApplicationNameForNotification = string.Empty;
                        }
                    }

                    // Each selected provider first decides through PrepareTransfer whether it has
                    // anything to send; only then is its file list refreshed or taken from the
                    // cache and each file offered for download.
                    foreach (SyncOnlineFileInternalProvider internalProvider in CachedProvider)
                    {
                        if (specificProvider == null || specificProvider == internalProvider.Provider)
                        {
                            IList<ISyncOnlineFile> files = null;
                            bool bNeedToBeTransfered = false;

                            if (internalProvider.Provider is ISyncOnlineFileProvider2)
                            {
                                #region CR32722
                                // The extended prepare call also receives the online change flag.
                                bNeedToBeTransfered = ((ISyncOnlineFileProvider2)internalProvider.Provider).PrepareTransfer(onlineDevice.DeviceObjectGuid, guidApplication, timing, bIsOnlineChange);
                                #endregion
                            } else
                            {
                                bNeedToBeTransfered = internalProvider.Provider.PrepareTransfer(onlineDevice.DeviceObjectGuid, guidApplication, timing);
                            }

                            if (bNeedToBeTransfered)
                            {
                                try
                                {
                                    // An out-of-date provider list is refreshed and stored before
                                    // the files are sent.
                                    if (!internalProvider.Provider.IsUpToDate(onlineDevice.DeviceObjectGuid))
                                    {
                                        files = internalProvider.Provider.UpdateFileInformation(onlineDevice.DeviceObjectGuid);
                                        internalProvider.SetFilesForObject(onlineDevice.DeviceObjectGuid, files);
                                    } else
                                    {
                                        files = internalProvider.GetFilesForObject(onlineDevice.DeviceObjectGuid);
                                    }

                                    if (files != null && files.Count > 0)
                                    {
                                        foreach (ISyncOnlineFile file in files)
                                        {
                                            DownloadSingleSyncFile(onlineDevice, file, guidApplication, timing, ref callback);
                                        }
                                    }
                                }
                                finally
                                {
                                    // Clean-up runs only for providers whose prepare step returned
                                    // true, and it runs even if a file download throws.
                                    internalProvider.Provider.CleanUpTransfer(onlineDevice.DeviceObjectGuid, guidApplication);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // notify target to stop operating
                    if (timing != SyncOnlineFileTiming.AFTER_DOWNLOAD && onlineDevice.IsConnected && !String.IsNullOrEmpty(stApplicationNameForNotification))
                    {
                        // The "finished" notification is sent only for the non-after-download
                        // path, while the device is still connected and a start was accepted;
                        // failures are ignored.
                        try
                        {
                            if (stApplicationNameForNotification == DEVICE_IDENTIFIER)
                            {
                                ((IOnlineDevice17)onlineDevice).SendFileDownloadNotificationService(stApplicationNameForNotification, FileDownloadNotificationMode.ResourceFinished);
                            }
                            else
                            {
                                ((IOnlineDevice17)onlineDevice).SendFileDownloadNotificationService(stApplicationNameForNotification, FileDownloadNotificationMode.ApplicationFinished);
                            }
                        }
                        catch { }
                    }

                    // The shared progress bar is finished once for all files.
                    if (callback != null)
                    {
                        callback.Finish();
                        callback = null;
                    }
                }
            }
        }


        /// <summary>
        /// Sends one sync file if it belongs to the given application (or to none) and has the
        /// given timing; resolves the controller path, creates missing directories, then transfers
        /// the file while polling progress.
        /// </summary>
        private void DownloadSingleSyncFile(IOnlineDevice10 onlineDevice, ISyncOnlineFile syncFile, Guid guidApplication, SyncOnlineFileTiming timing, ref IProgressCallback cb)
        {
            bool bShouldBeTransfered = false;
            
            // For example, a file with an empty application and BEFORE_LOGIN timing is sent for
            // any application at BEFORE_LOGIN, and skipped for any other timing.
            if (guidApplication == syncFile.Application || syncFile.Application == Guid.Empty)
            {
                if (timing == syncFile.Timing)
                {
                    bShouldBeTransfered = true;
                }
            }

            if (bShouldBeTransfered)
            {
                System.IO.Stream fileStream = null;

                // Dynamic files come from the provider, trying the newer GetStream first and
                // GetFileStream if that yields null; other files are opened from HostFilePath
                // combined with Name.
                if (syncFile.IsDynamicStream)
                {
                    #region CR32722
                    if (syncFile.Provider is ISyncOnlineFileProvider2)
                    {
                        fileStream = ((ISyncOnlineFileProvider2)syncFile.Provider).GetStream(syncFile.DeviceObject, syncFile.Application, syncFile.Name, syncFile.Tag);
                    }
                    #endregion
                    if (fileStream == null)
                    {
                        fileStream = syncFile.Provider.GetFileStream(syncFile.DeviceObject, syncFile.Application, syncFile.Name, syncFile.Tag);
                    }
                } else
                {
                    fileStream = new PELTELOR.ElreVia.Utilities.AuthFileStream(System.IO.Path.Combine(syncFile.HostFilePath, syncFile.Name), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                }

                // A missing or empty stream, or a null controller path, makes the file be skipped
                // silently.
                if (fileStream == null || fileStream.Length == 0 || syncFile.RtsFilePath == null)
                {
                    return;
                }
                
                // Normalises the controller path to forward slashes; an empty path becomes the PLC
                // logic placeholder, and a path that starts with no "$" placeholder gets a leading
                // "/" and then the "$PlcLogic$" prefix. Example: "img\a" becomes "/img/a", then
                // "$PlcLogic$/img/a", and after the trailing-slash step "$PlcLogic$/img/a/".
                string stRtsPath = syncFile.RtsFilePath.Replace(@"\", @"/");
                #region CR32765 Legacy Support
                // A file flagged for its legacy path uses that path with only the slashes
                // converted; a null legacy path skips the file.
                if ((syncFile is ISyncOnlineFile2) && ((ISyncOnlineFile2)syncFile).UseLegacyHostPath)
                {
                    if (((ISyncOnlineFile2)syncFile).LegacyHostPath == null)
                    {
                        return;
                    }
                    stRtsPath = ((ISyncOnlineFile2)syncFile).LegacyHostPath.Replace(@"\", @"/");
                } else
                {
                    if (stRtsPath == string.Empty)
                    {
                        stRtsPath = PLC_LOGIC_PLACEHOLDER_DOLLAR;
                    } else
                    {
                        if (!stRtsPath.StartsWith("/") && !stRtsPath.StartsWith("$"))
                        {
                            stRtsPath = "/" + stRtsPath;
                        }
                        if (!stRtsPath.StartsWith("$"))
                        {
                            stRtsPath = PLC_LOGIC_PLACEHOLDER_DOLLAR + stRtsPath;
                        }
                    }
                }
                #endregion
                // Strips one leading "/" when more follows and makes sure the path ends in "/";
                // for instance "$visu$" becomes "$visu$/".
                if (stRtsPath != string.Empty)
                {
                    if (stRtsPath.StartsWith("/") && stRtsPath.Length > 1)
                    {
                        stRtsPath = stRtsPath.Substring(1);
                    }
                    if (!stRtsPath.EndsWith("/"))
                    {
                        stRtsPath = stRtsPath + "/";
                    }
                }
                
                // Only a legacy path of "/" or "\" gets here as "/"; it becomes empty, so the file
                // is written under just its name.
                if (stRtsPath == "/")
                {
                    stRtsPath = string.Empty;
                }
                else if (!IsPreDefinedPlaceholder(syncFile.RtsFilePath))
                {
                    // The placeholder test uses the unmodified RtsFilePath, so a path of exactly
                    // "$visu$" skips the directory check while "$visu$/sub" does not.
                    CheckDirectoryStructure(onlineDevice, stRtsPath);
                }
                // A set RtsFileName replaces the host file name on the controller.
                if (!string.IsNullOrEmpty(syncFile.RtsFileName))
                {
                    stRtsPath += syncFile.RtsFileName;
                }
                else
                {
                    stRtsPath += syncFile.Name;
                }

                // The download is treated as IFileDownload2, and checked transfer is switched off
                // where the download supports it.
                IFileDownload2 download = onlineDevice.CreateFileDownload(fileStream, stRtsPath) as IFileDownload2;
                if (download is ICheckedFileTransfer)
                {
                    (download as ICheckedFileTransfer).DisableCheckedFileTransfer();
                }
                // The transfer starts asynchronously; completion is detected through the wait
                // handle below.
                IAsyncResult asyncResult = download.BeginDownload(true, null, null);

                // The progress bar is created for the first file that is actually sent and is
                // abortable.
                if (cb == null)
                {
                    cb = APEnvironment.Engine.StartLengthyOperation();
                    cb.Abortable = true;
                }
                
                try
                {
                    DownloadProgress dlProgress;
                    long currentValue = 0, maxValue = -1, maxOldValue = 0;

                    // The file length sets the task's total, cast to int.
                    cb.NextTask(string.Format(Strings.SyncFilesDownloadInfo, syncFile.Name), (int)fileStream.Length, Strings.SyncFilesBytes);

                    // Polls every 10 ms until the transfer finishes, updating progress, passing on
                    // an abort and pumping window messages so the UI stays responsive.
                    while (!asyncResult.AsyncWaitHandle.WaitOne(10, false))
                    {
                        download.GetProgress(asyncResult, out dlProgress, out currentValue, out maxValue);

                        switch (dlProgress)
                        {
                            case DownloadProgress.DLPROGRESS_INIT:
                                cb.TaskProgress(Strings.SyncFilesInit, 0);
                                break;
                            case DownloadProgress.DLPROGRESS_TRANSFER:
                                // With IProgressCallback2 the absolute byte count is shown;
                                // otherwise only the growth since the last reading is reported,
                                // e.g. readings 100 then 250 report 100 and then 150.
                                if (cb is IProgressCallback2)
                                {
                                    (cb as IProgressCallback2).TaskProgressAbsolute(Strings.SyncFilesDownloading, (int)currentValue);
                                } else
                                {
                                    cb.TaskProgress(Strings.SyncFilesDownloading, (int)(currentValue - maxOldValue));
                                }
                                maxOldValue = currentValue;
                                break;
                            case DownloadProgress.DLPROGRESS_FINISHED:
                                cb.TaskProgress(Strings.SyncFilesFinished, 0);
                                break;
                        }
                        
                        // While the user is aborting, the cancel request is repeated on each
                        // polling pass.
                        if (cb.Aborting)
                        {
                            download.CancelDownload(asyncResult);
                        }

                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                catch (Exception exc)
                {
                    // On an exception the progress bar is finished and the reference set to null,
                    // so the caller's finally block does not finish it again, and the error is
                    // rethrown with a localized prefix.
                    if (cb != null)
                    {
                        cb.Finish();
                        cb = null;
                    }
                    Debug.WriteLine(exc);
                    throw new Exception(Strings.SyncFilesFailed + " " + exc.Message);   
                    // will be rethrow as it should be...
                }
                finally
                {
                    // The stream is closed in every case, and where both sides support it the
                    // up-to-date flag of the download is copied to the sync file.
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                    if (syncFile is ISyncOnlineFile2 && download is IFileDownload3)
                    {
                        (syncFile as ISyncOnlineFile2).AlreadyUpToDate = (download as IFileDownload3).AlreadyUpToDate;
                    }
                }
                // Called after the wait loop; exceptions it throws are outside the catch above and
                // reach the caller unwrapped.
                download.EndDownload(asyncResult);
            }
        }

        /// <summary>
        /// Check if the specified RTS path refers to a pre-defined directory/placeholder ($PlcLogic$, $visu$ etc. - hardcoded to avoid false negatives).
        /// </summary>
        /// <param name="stRtsPath"></param>
        /// <returns>true if the specified RTS path refers to a pre-defined directory/placeholder ($PlcLogic$, $visu$ etc.)</returns>
        private bool IsPreDefinedPlaceholder(string stRtsPath)
        {
            // Only these five exact strings count as predefined placeholders; anything longer,
            // such as "$visu$/sub", returns false.
            if (stRtsPath == "$visu$" ||
                stRtsPath == "$alarms$" || 
                stRtsPath == "$trend$" || 
                stRtsPath == "$_cnc$" || 
                stRtsPath == "$ac_persistence$")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits the controller path at "/" and checks each level from the root, creating missing
        /// directories through the device's directory service.
        /// </summary>
        private void CheckDirectoryStructure(IOnlineDevice10 onlineDevice, string stRtsPath)
        {
            string[] dirs = stRtsPath.Split(new char[] { '/' });
            if (dirs.Length > 0)
            {
                IDirectoryFunctionService dfs = onlineDevice.CreateDirFunctionService();
                CheckAndCreateDirectoriesRecursively(dfs, dirs, 0);
            }
        }

        /// <summary>
        /// Checks segment nIndex inside the path built from the earlier segments and recurses to
        /// the next one; the walk stops at the end or at the first empty segment. For
        /// "$PlcLogic$/img/a/": index 0 lists "" and needs no creation, index 1 looks for "img" in
        /// "$PlcLogic$/", index 2 for "a" in "$PlcLogic$/img/", index 3 is empty and stops.
        /// </summary>
        private void CheckAndCreateDirectoriesRecursively(IDirectoryFunctionService dfs, string[] stDirs, int nIndex)
        {
            if (stDirs.Length > nIndex && !string.IsNullOrEmpty(stDirs[nIndex]))
            {
                string stRtsDirToCheck = "";
                if (nIndex > 0)
                {
                    // The parent path joins segments 0 to nIndex-1 with "/" and ends with "/"; at
                    // index 0 it stays empty, meaning the root listing.
                    stRtsDirToCheck = stDirs[0];
                    for (int i = 1; i < nIndex; i++)
                    {
                        stRtsDirToCheck = stRtsDirToCheck + "/" + stDirs[i];
                    }
                    if (!stRtsDirToCheck.EndsWith("/"))
                    {
                        stRtsDirToCheck += "/";
                    }
                }

                IDirInfo[] infos = FileTransferHelper.GetDirectoryInfos(dfs, stRtsDirToCheck);

                bool bDirectoryFound = false;
                foreach (IDirInfo info in infos)
                {
                    if (info.Flag == DIRFLAG_DIR)
                    {
                        if (nIndex == 0)
                        {
                            // At the first level a directory named by PLC_LOGIC_PLACEHOLDER_BASIC
                            // also counts as a match.
                            if (info.Name == PLC_LOGIC_PLACEHOLDER_BASIC || info.Name == stDirs[nIndex])
                            {
                                bDirectoryFound = true;
                                break;
                            }
                        } else
                        {
                            if (info.Name == stDirs[nIndex])
                            {
                                bDirectoryFound = true;
                                break;
                            }
                        }
                    }
                }
                
                if (!bDirectoryFound)
                {
                    // Segments ending in "$" are placeholders and are never created, even when no
                    // matching directory was listed.
                    if (!stDirs[nIndex].EndsWith("$"))
                    {
                        dfs.CreateDirectory(stRtsDirToCheck + stDirs[nIndex] + "/");
                    }
                }
                
                // Recursion continues with the next segment only if one exists.
                if (stDirs.Length > nIndex + 1)
                {
                    CheckAndCreateDirectoriesRecursively(dfs, stDirs, ++nIndex);
                }
            }
        }
        #endregion

        #endregion

    }           // end OnlineManager

	#endregion


} // end namespace
