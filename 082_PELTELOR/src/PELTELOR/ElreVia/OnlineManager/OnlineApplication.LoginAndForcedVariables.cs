/*
 * Builds tagged service requests for one application on an online device, sends them and reads the
 * reply tags back. The requests cover creating or reinitialising the application, logging in and
 * out, reading its content, info and file consistency, and setting or claiming execution points.
 * Each request follows the same pattern: create a service from the device, write the application
 * name or session id as aligned data tags, execute it, then walk the returned tags for result
 * codes. TryLogin stores a session id, two GUIDs and a persistent CRC and length in fields; later
 * logout, execution-point and consistency requests send that session id back. A recursive search
 * maps a forced address to a dotted variable path by walking compiled signatures, arrays and
 * user-defined types, and GetForcedVarRefs turns those paths into watch references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Platform.Online2;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.OnlineManager
{
	public partial class OnlineApplication : IOnlineApplication22, IOnlineInstrumentationProvider, IDisposable
    {
		#region IOnlineApplication2/2/3 Members

        /// <summary>
        /// Appends a complex tag with the application name and, if given, the parent application
        /// name to a service writer. When service is null, a new one is created with (2, 3).
        /// ReinitAppOnDevice passes its own writer instead, so the same payload goes out under a
        /// different service. Each name is written as ASCII and then padded with zero bytes up to
        /// the tag's alignment.
        /// </summary>
        public ITaggedServiceWriter CreateAppOnDeviceService(ITaggedServiceWriter service, string stParentApplication)
		{
			if (service == null)
				service = this.OnlineDevice.CreateService(2, 3);

			var complexTag = ((IComplexNodeWriter)service).AddComplexTag(129);
			var cwApp = complexTag.AddDataTag(16, ContentAlignment.Align42);
			cwApp.Write(ApplicationName, System.Text.Encoding.ASCII);
			cwApp.AlignWithFillByte(0);

			// A null or empty parent leaves the parent tag out entirely; no empty tag is sent.
			if (stParentApplication != null && stParentApplication != String.Empty)
			{
				var tw = complexTag.AddDataTag(18, ContentAlignment.Align42);
				tw.Write(stParentApplication, System.Text.Encoding.ASCII);
				tw.AlignWithFillByte(0);
			}
			return service;
		}

		/// <summary>
		/// Sends the creation request and passes any non-Ok code found in a reply tag 1 to
		/// ThrowResultException. A reply without tag 1 returns silently.
		/// </summary>
		public void CreateAppOnDevice(string stParentApplication)
		{
			ITaggedServiceWriter service = CreateAppOnDeviceService(null, stParentApplication);

			var taggedReader = this.OnlineDevice.ExecuteService(service);

			foreach (IServiceTagReader t in taggedReader)
			{
				if (t.TagId == 1)
				{
					var err = (ERROR)t.ReadUShort();
					if (err != ERROR.Ok)
						OnlineUtility.ThrowResultException(err);
				}
			}
		}

        /// <summary>
        /// Sends the creation payload under service 36 and stops at the first tag that carries a
        /// result. Tag 65407 is handed straight to ThrowResultException. For tag 1, AppNotCreated
        /// combined with bForceCreate falls back to a second request through CreateAppOnDevice. Any
        /// other non-Ok code in tag 1 is thrown.
        /// </summary>
        public void ReinitAppOnDevice(string stParentAppName, bool bForceCreate)
		{
			ITaggedServiceWriter service = OnlineDevice.CreateService(2, 36);

			// The return value is not needed because the same writer instance is filled in place.
			CreateAppOnDeviceService(service, stParentAppName);

			var taggedReader = this.OnlineDevice.ExecuteService(service);
			foreach (IServiceTagReader t in taggedReader)
			{
				if (t.TagId == 65407)
				{
                    OnlineUtility.ThrowResultException((ERROR)t.ReadUShort());
					return;
				}
				if (t.TagId == 1)
				{
					ERROR err = (ERROR)t.ReadUShort();

					if (err == ERROR.AppNotCreated && bForceCreate)
					{
						CreateAppOnDevice(stParentAppName);
						return;
					}
					else if (err != ERROR.Ok)
					{
						OnlineUtility.ThrowResultException(err);
					}

					return;
				}
			}
		}

		#endregion Public

		#region Lumping pickup

		/// <summary>
		/// Sends the application name under (2, 1). The persistent CRC and length are reset to 0
		/// before executing, so a reply without tag 18 leaves them at zero. Only the first group
		/// 129 is read, and its result is returned. A top-level 65407 arriving before that group
		/// yields NotSupported. If no matching tag arrives at all, the result stays Failed.
		/// </summary>
		internal ERROR TryLogin()
		{
			ERROR error = ERROR.Failed;

			ITaggedServiceWriter service = _device.CreateService(2, 1);

			var dw = ((IComplexNodeWriter)service).AddDataTag(1, ContentAlignment.Align40);

			dw.Write(ApplicationName, System.Text.Encoding.ASCII);
			dw.AlignWithFillByte(0);

			_dwPersistentCRC = 0;
			_dwPersistentLen = 0;

			foreach (IServiceTagReader t in _device.ExecuteService(service))
			{
				if (t.TagId == 129)
				{
					// this group contains the result and the retain crc
					foreach (IServiceTagReader tag in t)
					{
						if (tag.TagId == 16 || tag.TagId == 65407)
						{
							error = (ERROR)tag.ReadUShort();
							// The result code itself takes 2 bytes, so any further content means a
							// 4-byte session id and two 16-byte GUIDs follow it.
							if (error == ERROR.Ok && tag.ContentSize > 2)
							{
								_dwSessionId = tag.ReadUInt();
                                _guidCode = new Guid(tag.ReadBytes(16));
                                _guidData = new Guid(tag.ReadBytes(16));
							}
						}
						else if (tag.TagId == 18)
						{
							// The CRC and the length are read in this order from one tag.
							_dwPersistentCRC = tag.ReadUInt();
							_dwPersistentLen = tag.ReadUInt();
						}
					}
                    return error;
                }

                if (t.TagId == 65407)
                    return ERROR.NotSupported;
			}

			return error;
		}

        /// <summary>
        /// Gets the PLC runtime version
        /// </summary>
        /// <returns></returns>
        internal Version GetRuntimeVersion()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return new Version(0, 0, 0, 0);

            // search associated online device for this application
            IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, DeviceGuid);
            if (obj == null)
                return new Version(0, 0, 0, 0);

            IDeviceObject deviceObject = obj.Object as IDeviceObject;
            if (deviceObject == null)
                return new Version(0, 0, 0, 0);
            ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
            // The string comes from the target settings matching the device identification.
            // Version's constructor throws on null or malformed text, and the empty catch swallows
            // that.
            string stVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings);
            try
            {
                return new Version(stVersion);
            }
            catch { } // ignore
            return new Version(0, 0, 0, 0);
        }

        internal ERROR GetApplicationContent(out byte[] rawbytes)
        {
            // The result starts as Failed, and any reply tag switches it to Ok. A reply without
            // group 135 therefore returns Ok with rawbytes still null. Inside group 135, tag 5
            // supplies the bytes and 65407 overrides the result.
            var error = ERROR.Failed;

            var service = _device.CreateService(2, 53);
            var w = ((IComplexNodeWriter)service).AddComplexTag(129)
                                                 .AddDataTag(16, ContentAlignment.Align42);
            w.Write(ApplicationName, System.Text.Encoding.ASCII);
            w.AlignWithFillByte(0);

            rawbytes = null;

            foreach (IServiceTagReader t in _device.ExecuteService(service))
            {
                error = ERROR.Ok;
                if (t.TagId == 135)
                {
                    foreach (IServiceTagReader c in t)
                    {
                        if (c.TagId == 5)
                            rawbytes = c.ReadBytes();
                        else if (c.TagId == 65407)
                            error = (ERROR)c.ReadUShort();
                    }
                    return error;
                }
            }

            return error;
        }

        // Gets the application information
        internal ERROR GetApplicationInfo(out OnlineApplicationInfo applicationInfo)
        {
            // Uses the same name payload as GetApplicationContent but under service 41.
            // applicationInfo stays null unless group 135 arrives, while any reply tag already
            // sets the result to Ok.
            var error = ERROR.Failed;

            var service = _device.CreateService(2, 41);
            var w = ((IComplexNodeWriter)service).AddComplexTag(129)
                                                 .AddDataTag(16, ContentAlignment.Align42);
            w.Write(ApplicationName, System.Text.Encoding.ASCII);
            w.AlignWithFillByte(0);

            applicationInfo = null;

            foreach (IServiceTagReader t in _device.ExecuteService(service))
            {
                error = ERROR.Ok;
                if (t.TagId == 135)
                {
                    // Fields are filled only for the tags present; tags that are missing leave the
                    // corresponding properties at their defaults.
                    applicationInfo = new OnlineApplicationInfo();
                    foreach (IServiceTagReader tag in t)
                    {
                        if (tag.TagId == 1)
                            applicationInfo.ProjectName = tag.ReadString(System.Text.Encoding.ASCII);
                        else if (tag.TagId == 2)
                            applicationInfo.Version = tag.ReadString(System.Text.Encoding.ASCII);
                        else if (tag.TagId == 3)
                        {
                            // Tag 3 holds seconds since the Unix epoch in UTC, which are then
                            // converted to local time. For example, 86400 gives 1970-01-02 00:00
                            // UTC before the conversion.
                            var start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                            DateTime offsetUtc = start.AddSeconds(tag.ReadUInt());
                            DateTime offsetLocalTime = offsetUtc.ToLocalTime();
                            applicationInfo.LastModification = offsetLocalTime;
                        }
                        else if (tag.TagId == 4)
                            applicationInfo.Author = tag.ReadString(System.Text.Encoding.ASCII);
                        else if (tag.TagId == 5)
                            applicationInfo.Description = tag.ReadString(System.Text.Encoding.ASCII);
                        else if (tag.TagId == 6)
                            applicationInfo.Profile = tag.ReadString(System.Text.Encoding.ASCII);
                        else if (tag.TagId == 65407)
                            error = (ERROR)tag.ReadUShort();
                        else if (tag.TagId == 8)
                            applicationInfo.CompilerVersion = tag.ReadString(System.Text.Encoding.ASCII);
                    }
                    return error;
                }
            }
            return error;
        }

		internal void Logout(bool bForced)
		{
			// Only an unforced logout raises BeforeApplicationLogout. A handler vetoes the logout
			// by setting args.Exception, which is rethrown before any state has changed.
			if (!bForced)
			{
				// fire event before logout
				if (BeforeApplicationLogout != null)
				{
					OnlineCancelEventArgs args = new OnlineCancelEventArgs(ApplicationGuid);
					BeforeApplicationLogout(this, args);
					if (args.Exception != null)
						throw args.Exception;
				}
			}

			try
			{
                // Clearing FlowControlEnabled goes through its setter, which raises change events
                // and resets the flow cache.
                IsLoggedIn = false;
                FlowControlEnabled = false;

				if (_device != null)
				{
					// The device logout handler is detached before the logout requests are sent.
					_device.AfterDeviceLogout -= OnAfterDeviceLogout;
					// The execution-point flag is sent while the session still exists, so it comes
					// before LogoutFromApp. Failures in either call are swallowed so the
					// disconnect still runs.
					try
					{
						LeaveExecutionpointsActive();
						LogoutFromApp();
					}
					catch { }
				}

				if (_device != null)
				{
					// Devices implementing IOnlineDevice3 get SharedDisconnect with this
					// application passed in; other devices get a plain Disconnect.
					if (_device is Core.Online.IOnlineDevice3)
						((Core.Online.IOnlineDevice3)_device).SharedDisconnect(this);
					else
						_device.Disconnect();
				}
			}
			finally
			{
				// Runs even if disconnecting throws. It drops the device reference and pending
				// async results, resets the status timestamps read by GetInstrumentedValue, and
				// raises AfterApplicationLogout.
				_device = null;

				// cancel asynchronous calls
				_monitoringAsyncResult = null;
				_readStatusAsyncResult = null;
				_flowAsyncResult = null;
				// reset status timer
				_dtLastStatusCallback = DateTime.MinValue;
                _uiLastChangeOfAppState = 0;

				if (AfterApplicationLogout != null)
					AfterApplicationLogout(this, new OnlineEventArgs(this.ApplicationGuid));

                // The delayed timer is restarted only when the frame form exists, the call is on
                // its UI thread, and application monitoring is running. Stopping it first restarts
                // its full interval.
                if (APEnvironment.FrameForm != null && !APEnvironment.FrameForm.InvokeRequired)
                {
                    if (MonitoringTimerController.ApplicationMonitoringTimer.Enabled)
                    {
                        if (_delayedLogoutTimer.Enabled)
                        {
                            _delayedLogoutTimer.Stop();
                        }
                        _delayedLogoutTimer.Start();
                    }
                }
			}
		}

        /// <summary>
        /// Stops application monitoring only if the application is still logged out and no login
        /// has started since. A quick re-login therefore keeps monitoring running. The timer then
        /// stops itself, so each Start gives one tick.
        /// </summary>
        private void delayedLogoutTimer_Tick(object sender, EventArgs e)
        {
            if (MonitoringTimerController.ApplicationMonitoringTimer.Enabled && !IsLoggedIn && !this._bLoginInProgress)
            {
                MonitoringTimerController.StopApplicationTimer(this);
            }

            _delayedLogoutTimer.Stop();
        }


        internal void LogoutFromApp()
		{
			if (this._device == null || this._device.SessionId == -1)	// not logged in
				return;

			// Sends the session id stored by TryLogin; the reply is not inspected.
			ITaggedServiceWriter service = _device.CreateService(2, 2);
			((IComplexNodeWriter)service).AddDataTag(0, ContentAlignment.Align40).Write(_dwSessionId);

			_device.ExecuteService(service);
		}

		/// <summary>
		/// Sets the indicator for leaving the execution points active
		/// </summary>
		private void LeaveExecutionpointsActive()
		{
			if (_bDisposed) throw new ObjectDisposedException(GetType().Name);

			if (this.GetRuntimeVersion() < new Version(3, 5, 5, 0))
				return;

			ITaggedServiceWriter service = _device.CreateService(2, 57);

			((IComplexNodeWriter)service).AddDataTag(17, ContentAlignment.Align40).Write(_dwSessionId);

			((IComplexNodeWriter)service).AddDataTag(24, ContentAlignment.Align40).Write((this.ExecutionpointsRemainActive) ? 1 : 0);
			
			_device.ExecuteService(service);
		}

		/// <summary>
		/// Claim execution points
		/// </summary>
		public bool ClaimExecutionpoints(uint crc)
		{
			if (_bDisposed) throw new ObjectDisposedException(GetType().Name);

			if (this.GetRuntimeVersion() < new Version(3, 5, 5, 0))
				return false;

			bool error = false;
			ITaggedServiceWriter service = _device.CreateService(2, 64);

			((IComplexNodeWriter)service).AddDataTag(17, ContentAlignment.Align40).Write(_dwSessionId);
			((IComplexNodeWriter)service).AddDataTag(25, ContentAlignment.Align40).Write(crc);

			foreach (IServiceTagReader t in _device.ExecuteService(service))
			{
				if (t.TagId == 24)
					error = t.ReadInt() != 0;
				else if (t.TagId == 65407)
					error = false; // not supported on lower versions
			}

			return error;
		}

		/// <summary>
		/// Check consistencies of boot project files
		/// </summary>
		public void CheckFileConsistency(out bool bBootProjectUpToDate, out bool bArchiveUpToDate)
		{
			// Both outputs default to false before any check, so an early return reports both as
			// not up to date.
			bBootProjectUpToDate = false;
			bArchiveUpToDate = false;

			if (this._device == null || this._device.SessionId == -1)
				return;

			ITaggedServiceWriter service = this._device.CreateService(2, 40);
			((IComplexNodeWriter)service).AddDataTag(0, ContentAlignment.Align40).Write(this._dwSessionId);

			foreach (IServiceTagReader t in this._device.ExecuteService(service))
			{
				// Tag 1 carries a result code that is handed to ThrowResultException. Tag 2
				// carries two codes, boot project first and archive second, and each is up to date
				// only when its code is Ok.
				if (t.TagId == 1)
				{
					OnlineUtility.ThrowResultException((ERROR)t.ReadUShort());
				}
				else if (t.TagId == 2)
				{
					ERROR boot = (ERROR)t.ReadUShort();
					ERROR arch = (ERROR)t.ReadUShort();

					bBootProjectUpToDate = boot == ERROR.Ok;
					bArchiveUpToDate = arch == ERROR.Ok;
				}
			}
		}

        /// <summary>
        /// Gets the application name prefixed with all parent device and application names.
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        internal static string GetDevicePrefixedApplicationName(Guid objectGuid)
        {
            // Walks from the object up through ParentObjectGuid until Guid.Empty and prepends only
            // application and device names, skipping other object types. For example, application
            // App under device PLC gives "PLC.App". A primary project must be open.
            LStringBuilder stFullName = new LStringBuilder();
            while (objectGuid != Guid.Empty)
            {
                IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid);
                Debug.Assert(meta != null);
                if (typeof(IApplicationObject).IsAssignableFrom(meta.ObjectType) ||
                    typeof(IDeviceObject).IsAssignableFrom(meta.ObjectType))
                {
                    if (stFullName.Length == 0)
                        stFullName.Insert(0, meta.Name);
                    else
                        stFullName.Insert(0, meta.Name + ".");
                }
                objectGuid = meta.ParentObjectGuid;
            }
            return stFullName.ToString();
        }

        #region PLC online property (monitor, write, force, flow)

		
        /// <summary>
		/// Returns all variable references, that are forced on plc
		/// </summary>
		public IOnlineVarRef[] GetForcedVarRefs()
		{
			// Refreshes the force list and then resolves each force item to a variable path. Items
			// that cannot be resolved or that throw are skipped silently, and so are references
			// that fail to create a watch. The result can therefore have fewer entries than the
			// force list.
			LList<IOnlineVarRef> list = new LList<IOnlineVarRef>();
			this.ReadForceList(true, true);
			LList<ForceItem> allForce = _monitoringHelper.ForceList.GetAllForceItems();

			if (allForce == null)
				return list.ToArray();

			LList<string> listVar = new LList<string>();

			foreach (ForceItem item in allForce)
			{
				try
				{
					string stVar = FindVariable(item, ApplicationGuid);
					if (stVar != null)
						listVar.Add(stVar);
				} catch { }
			}
			string stApp = GetDevicePrefixedApplicationName(ApplicationGuid);
			for (int i = 0; i < listVar.Count; i++)
			{
				// For example, "PLC.App" and "PLC_PRG.x" become "PLC.App.PLC_PRG.x", which the
				// language model then resolves to a reference.
				listVar[i] = stApp + "." + listVar[i];
			}
			foreach (string stRef in listVar)
			{
				try
				{
					IVarRef vr = APEnvironment.LanguageModelMgr.GetVarReference(stRef);
					IOnlineVarRef varRef = APEnvironment.OnlineMgr.CreateWatch(vr);
					IOnlineVarRef5 ovr5 = varRef as IOnlineVarRef5;
					// Only IOnlineVarRef5 watches also receive the full expression as their watch
					// list text.
					if (ovr5 != null)
						ovr5.WatchListExpression = stRef;
					list.Add(varRef);
				}
				catch { }
			}

			return list.ToArray();
		}

		public string FindIoVariableForDirectAddress(IAddressInfo addressInfo)
		{
			// Only absolute addresses are searched; any other address kind, or null, returns null.
			if (addressInfo != null && addressInfo is IAbsoluteAddressInfo)
				return FindVariable(new ForceItem(new AbsoluteAddressInfo((((IAbsoluteAddressInfo)addressInfo).Area),
																		  (((IAbsoluteAddressInfo)addressInfo).Offset),
																		  (((IAbsoluteAddressInfo)addressInfo).BitOffset),
																		  (((IAbsoluteAddressInfo)addressInfo).Size)), null, null), this.ApplicationGuid);
			return null;
		}

		private static string FindVariable(ForceItem forceItem, Guid applicationGuid)
		{
			// Without a reference context nothing can be resolved. Signatures whose name contains
			// "__" are skipped, and the first match found wins.
			ICompileContext context = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(applicationGuid);
			if (context == null)
				return null;

			foreach (ISignature sig in context.AllSignatures)
			{
				if (!sig.OrgName.Contains("__"))
				{
					switch (sig.POUType)
					{
						case Operator.Configuration:
						case Operator.Resource:
							{
								// Configuration and resource signatures search all their
								// variables, without the "__" and hidden filters applied to other
								// signatures.
								string stFoundVariable = FindVariable(forceItem, context, sig);
								if (stFoundVariable != null)
									return stFoundVariable;
								// maybe mapped directly at io root
								if (sig.Name == "IOCONFIG_GLOBALS_MAPPING" && forceItem.AddressInfo != null && context is ICompileContext11)
								{
									// For IOCONFIG_GLOBALS_MAPPING, the address is also looked up
									// as a direct variable when the context implements
									// ICompileContext11.
									IDirectVariable dirVar = ((ICompileContext11)context).FindDirectVariable((IAbsoluteAddressInfo)forceItem.AddressInfo);
									if (dirVar != null)
										return dirVar.ToString();
								}
								break;
							}

						default:
							IScope scope = context.CreateIScope(sig.Id);
							foreach (IVariable var in sig.All)
							{
								if (!var.OrgName.Contains("__") && !var.GetFlag(VarFlag.Hidden))
								{
									string stFoundVariable = FindVariable(forceItem, context, scope, var, sig.OrgName + "." + var.OrgName);
									if (stFoundVariable != null)
										return stFoundVariable;
								}
							}
							break;
					}
				}
			}
			return null;
		}

		private static string FindVariable(ForceItem forceItem, ICompileContext comcon, ISignature signature)
		{
			IScope scope = comcon.CreateIScope(signature.Id);
			foreach (IVariable var in signature.All)
			{
				string stFoundVariable = FindVariable(forceItem, comcon, scope, var, signature.OrgName + "." + var.OrgName);
				if (stFoundVariable != null)
					return stFoundVariable;
			}
			return null;
		}

		private static string FindVariable(ForceItem forceItem, ICompileContext comcon, IScope scope, IVariable variable, string stInstancePath)
		{
			// A top-level variable starts with base area and offset 0; these bases are used only
			// for relative locations.
			return FindVariable(forceItem, comcon, scope, variable, stInstancePath, 0, 0);
		}

		private static string FindVariable(ForceItem forceItem, ICompileContext comcon, IScope scope, IVariable variable, string stInstancePath, int nBaseArea, int nAbsoluteBaseOffset)
		{
			// A variable without a location or a compiled type cannot match.
			if (variable.DataLocation == null || variable.CompiledType == null)
				return null;

			int area = 0;
			int offset = 0;
			int bitNr = -1;
			// Relative locations are offsets inside the enclosing instance, so their area and base
			// offset come from the caller. Absolute locations keep their own area and offset, plus
			// a bit number when they are bit locations. bitNr stays -1 otherwise.
			if (variable.DataLocation.IsRelativ)
			{
				area = nBaseArea;
				offset = nAbsoluteBaseOffset + variable.DataLocation.Offset;
			}
			else
			{
				area = variable.DataLocation.Area;
				offset = variable.DataLocation.Offset;
				if (variable.DataLocation.IsBitLocation)
					bitNr = variable.DataLocation.BitNr;
			}
			int size = variable.CompiledType.Size(scope);
			switch (variable.CompiledType.Class)
			{
				case TypeClass.Array:
					// The forced range must lie inside the array's bytes. For example, an array at
					// offset 100 with size 40 contains a forced item at offset 108 with size 4.
					if (forceItem.AddressInfo.Area == area
						&& forceItem.AddressInfo.Offset >= offset && forceItem.AddressInfo.Offset +  forceItem.AddressInfo.Size <= offset + size)
					{
						// get array dimensions
						LList<IArrayDimension[]> dims = new LList<IArrayDimension[]>();
						LList<IArrayDimension> dimsAll = new LList<IArrayDimension>();
						ICompiledType compType = variable.CompiledType;
						// Nested array types are flattened into dimsAll to compute indices, while
						// dims keeps one group per level so each level gets its own brackets.
						while (compType != null && compType.Class == TypeClass.Array)
						{
							dims.Add(((IArrayType)compType).Dimensions);
							dimsAll.AddRange(((IArrayType)compType).Dimensions);
							compType = ((IArrayType)compType).Base as ICompiledType;
						}
						int compSize = compType.Size(scope);
						// The zero-based linear element index, e.g. (108 - 100) / 4 = 2 for 4-byte
						// elements.
						int offs = (forceItem.AddressInfo.Offset - offset) / compSize;
						LList<int> idx = new LList<int>();
						int nRest = offs;
						// Splits the linear index in row-major order. With ranges 3 and 4 and
						// index 6, the first multiplier is 4, giving 6 / 4 = 1 with remainder 2;
						// the last multiplier is 1, giving 2. The result is [1,2].
						for (int d = 0; d < dimsAll.Count; d++)
						{
							int mult = 1;
							for (int l = d + 1; l < dimsAll.Count; l++)
							{
								bool bDummy = false;
								mult *= dimsAll[l].Range(ref bDummy, scope);
							}
							int partial = nRest / mult;
							idx.Add(partial);
							nRest = nRest % mult;
						}

						// construct array instance path
						// e.g. for dut_array: dut_array[2,5].elem
						int idxDims = 0;
						for (int i = 0; i < dims.Count; i++)
						{
							stInstancePath += "[";
							for (int j = 0; j < dims[i].Length; j++)
							{
								if (j != 0)
									stInstancePath += ",";

								IArrayDimension dim = dims[i][j];
								int val = idx[idxDims++];
								bool bDummy = false;
								// Adds each declared lower bound. For ARRAY[1..3, 0..3], indices
								// [1,2] become the path text [2,2].
								val += dim.LowerBorderInt(ref bDummy, scope);
								stInstancePath += val.ToString(CultureInfo.InvariantCulture);
							}
							stInstancePath += "]";
						}
						// For structured elements the search recurses into the element's members,
						// using the element's start as the base offset. Other elements must match
						// area, exact element offset and element size.
						if (compType.Class == TypeClass.UserDef)
						{
							IUserdefType udt = (IUserdefType)compType;
							ISignature funcOrFubTyp = comcon.GetSignatureById(udt.SignatureId);
							if (funcOrFubTyp != null)
							{
								scope = comcon.CreateIScope(funcOrFubTyp.Id);
								foreach (IVariable var in funcOrFubTyp.All)
								{
									string stFoundVariable = FindVariable(forceItem, comcon, scope, var, stInstancePath + "." + var.OrgName, area, offset + (offs * compSize));
									if (stFoundVariable != null)
										return stFoundVariable;
								}
							}
						}
						else
						{
							// found
							if (forceItem.AddressInfo.Area == area &&
								forceItem.AddressInfo.Offset == offset + (offs * compSize) &&
								forceItem.AddressInfo.Size == compSize
								)
							{
								return stInstancePath;
							}
						}
					}
					return null;

				case TypeClass.UserDef:
					// A user-defined instance must also contain the forced range. Without
					// PropertyInfo, its members are searched with this instance's offset as their
					// base.
					if (forceItem.AddressInfo.Area == area
						&& forceItem.AddressInfo.Offset >= offset && forceItem.AddressInfo.Offset + forceItem.AddressInfo.Size <= offset + size)
					{
						IUserdefType udt = (IUserdefType)variable.CompiledType;
						ISignature funcOrFubTyp = comcon.GetSignatureById(udt.SignatureId);
						if (funcOrFubTyp == null)
							return null;

						if (forceItem.PropertyInfo == null)
						{
							scope = comcon.CreateIScope(funcOrFubTyp.Id);
							foreach (IVariable var in funcOrFubTyp.All)
							{
								string stFoundVariable = FindVariable(forceItem, comcon, scope, var, stInstancePath + "." + var.OrgName, area, offset);
								if (stFoundVariable != null)
									return stFoundVariable;
							}
						}
						else
						{
							// With PropertyInfo, the sub-signature whose FPDataLocation equals the
							// property's area and get offset gives the name, with "__get" removed.
							foreach (ISignature subSig in funcOrFubTyp.SubSignatures)
							{
								IDataLocation dl = subSig.FPDataLocation;
								if ((dl.Area == forceItem.PropertyInfo.AreaProperty) &&
									(dl.Offset == forceItem.PropertyInfo.OffsetGet))
								{
									string stDummy = subSig.OrgName.Replace("__get", "");
									return stInstancePath + "." + stDummy;
								}
							}

						}
					}
					return null;

				default:
					// found
					if (forceItem.AddressInfo.Area == area
						&& forceItem.AddressInfo.Offset == offset)
					{
                        if (forceItem.AddressInfo.BitOffset != 0xFF)
                        {
    						if (bitNr == forceItem.AddressInfo.BitOffset)
						    	return stInstancePath;
                        }
                        else
                            return stInstancePath;
					}
					return null;
			}
		}

		#endregion

		#endregion

        #region IOnlineApplication2 Members

        public bool FlowControlEnabled
        {
            get { return _bFlowControlEnabled; }
            // Events fire only when the value changes. Every assignment of false, even a repeated
            // one, clears the flow cache for the monitoring instance and calls DefineFlowValues,
            // so all subsequent flow status is received again.
            set
            {
                if(value != _bFlowControlEnabled)
                {
                    _bFlowControlEnabled = value;
                    OnFlowControlEnabledChanged(EventArgs.Empty);
                    APEnvironment.OnlineMgr.RaiseFlowControlEnabledChanged(this);
                }

                if (!_bFlowControlEnabled)
                {
                    //  clear cache to receive all subsequent status
                    _flowHelper.Clear(APEnvironment.OnlineMgr.MonitoringInstance);
                    DefineFlowValues();
                }
            }
        }

        protected virtual void OnFlowControlEnabledChanged(EventArgs e)
        {
            if (FlowControlEnabledChanged != null)
                FlowControlEnabledChanged(this, e);
        }

        public event EventHandler FlowControlEnabledChanged;

        #endregion

        #region IOnlineApplication8
        public event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables;
        #endregion

        #region IOnlineApplication10
        public event EventHandler<OnlineCancelEventArgs2> BeforeForceVariables;
        #endregion

        #region IOnlineInstrumentationProvider Members

        /// <summary>
        /// Returns the last application-state change value or the last status callback time; Logout
        /// resets both. Any other type returns null.
        /// </summary>
        public object GetInstrumentedValue(OnlineInstrumentationType type, object data)
        {
            switch (type)
            {
                case OnlineInstrumentationType.LastStatusState:
                    return _uiLastChangeOfAppState;
                case OnlineInstrumentationType.LastStatusCallback:
                    return _dtLastStatusCallback;
            }
            return null;
        }

        #endregion
    }
}
