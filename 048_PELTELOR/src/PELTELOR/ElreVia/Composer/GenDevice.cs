using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Device;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections;

namespace PELTELOR.ElreVia.Composer
{
	#region -------------------------- Generator Device --------------------------------------------------

	/// <summary>
	/// the device part of the generator
	/// </summary>
	public class GenDevice : IGenerator
	{
		#region pbm --------------------------- Properties ------------------------------------------------

		/// <summary>
		/// all hidden devices stored for the modules ( o ), get notified if device is changed
		/// </summary>
		public static GenDevStoredDevices StoredHiddenDevices
		{
			get { return s_StoredHiddenDevices; }
			set { s_StoredHiddenDevices = value; }
		}

		#endregion ----------------------- Properties ------------------------------------------------

		#region pbm --------------------------- Methods ---------------------------------------------------

		#region ---------- outer generation functions ----------

		/// <summary>
		/// the function for the check phase
		/// </summary>
		/// <param name="args">the generator args</param>
		/// <param name="toplevel">all toplevel module instances</param>
		/// <param name="storedData">the NO_OPT device data for the const declaration</param>
		/// <returns>true if successful check</returns>
		public bool Check(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, IGenericObject storedData)
		{
			bool bOk = true;
			IList<Pair<Guid, string>> mioErrors = new List<Pair<Guid, string>>();

			// The hidden device cache and the tree are rebuilt from scratch on every check, so
			// nothing from an earlier run leaks into this one.
			StoredHiddenDevices.Clear();
			m_DevTree = new List<IGenDevToplevelModuleObj>();

			//5) Path Buffer for IO and InstanceRef Check
			IOMappingBuffer mapped = new IOMappingBuffer(args.ProjectHandle, toplevel);
			InstRefMappingBuffer mapping = new InstRefMappingBuffer(args.ProjectHandle, toplevel);

			// Wildcard choices are loaded before the trees are built, because
			// BuildSubTreeAndBasicCheckDevices resolves wildcard device types through
			// DevGenWildcardOptions.
			DevGenWildcardOptions.CurrentFile = DevGenOptions.LastSelectedWildcardOptionsFile;
			DevGenWildcardOptions.LoadWildcardOptions();

			//Create Lists of GenDevToplevelModuleObj ( for each toplevel timl that can be inserted
			foreach (IModuleInstance mod in toplevel)
			{
				IGenDevToplevelModuleObj moduleObj = BuildSubTree(args,mod, StoredHiddenDevices, mioErrors);
				if (moduleObj != null)
					m_DevTree.Add(moduleObj);
			}

			//bail out on errors while building the trees
			if (mioErrors.Count > 0)
			{
				DGH.LogErrors(args, mioErrors.ToArray());
				return false;
			}

			//6a) For each module preparation and IO and Instancereference mapping handling
			int n;
			// At most two passes: a pass ends early when no wildcard or property dialog needs
			// answering; answering the wildcard dialog with OK returns false, so mappings are
			// prepared again for the now chosen devices.
			for (n = 2; n > 0; --n)
			{
				mioErrors.Clear();

				foreach (IGenDevModuleObj obj in m_DevTree)
				{
					// A failed preparation skips the IO and instance reference steps for this
					// module, but the other toplevel modules are still processed so that all
					// errors are collected.
					if (!PrepareAutomapping(args, obj, mioErrors))
						continue;

					if (!PrepareAndCheckIOs(args, obj, mapped, mioErrors))
						continue;

					PrepareAndCheckInstRefs(args, obj, mapping, mioErrors);
				}

				// Errors from this pass stay in mioErrors and are logged as warnings on success,
				// or as errors when both passes fail.
				if (CheckAndAskForWildcards(args, m_DevTree, mioErrors))
					break;
			}

			// n reaches 0 only when both passes ended without success, so bOk is false after two
			// unresolved passes or after a cancelled dialog on the second pass.
			bOk = (n > 0);
			if (bOk)
				DGH.LogWarnings(args, mioErrors);
			else
				DGH.LogErrors(args, mioErrors.ToArray());

			return bOk;
		}

		/// <summary>
		/// the function for the generation phase
		/// </summary>
		/// <param name="args">the generator args</param>
		/// <param name="toplevel">all toplevel module instances</param>
		/// <param name="storedData">the NO_OPT mapping data for the const declaration</param>
		/// <param name="cleanup">the IECDeclarationFile to append the generated declaration</param>
		/// <returns>true if successful generation</returns>
		public bool Do(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, ref IGenericObject storedData, out ICleanupAction cleanup)
		{
			cleanup = new ActionNOP();
			List<ICleanupAction> cleanupActions = new List<ICleanupAction>();

			GenDevStoredDevices newStoredDevices = new GenDevStoredDevices();
			foreach (IGenDevToplevelModuleObj devObj in m_DevTree)
			{
				string stHomePath = GenH.GetHomeLocationTL(devObj.Instance);
				// Modules whose home is the POU Pool, or that have no home location, get no
				// devices; the same filter is applied in BuildSubTree.
				if (stHomePath == null || stHomePath.Equals("POU Pool"))
					continue;
				string stFirstHomePathComponent = Fun.First(stHomePath.Split('.'));
				Guid gToplevelDevice = DGH.FindToplevelDeviceByName(args.ProjectHandle, stFirstHomePathComponent);
				if (gToplevelDevice == Guid.Empty)
					continue;
				// The real toplevel device is recorded under the "Toplevel" path so that
				// RemoveUnusedDevices does not treat it as unused.
				newStoredDevices.Set(devObj.Devices["Toplevel"], gToplevelDevice);

				//1) create devices of tree into project
				if (!AddDevices(args, newStoredDevices, devObj))
				{
					args.Logger.Log(ELogSeverity.Error,
						new LoggerPosObject(args.ProjectHandle, devObj.Instance.InstanceGuid, -1, 0),
						string.Format(Strings.DevGen_Err_CouldAddTree_1, devObj.Instance.InstanceName));
					// Returning here leaves the devices and mappings that were already added for
					// earlier trees in place.
					return false;
				}

				//2) connect IOs for each module
				if (!AddIOs(args, devObj, devObj.Name, devObj.HiddenName))
				{
					args.Logger.Log(ELogSeverity.Error,
						new LoggerPosObject(args.ProjectHandle, devObj.Instance.InstanceGuid, -1, 0),
						string.Format(Strings.DevGen_Err_CouldConIO_1, devObj.Instance.InstanceName));
					return false;
				}

				//3) connect InstRefs for each module
				if (!AddInstRefs(args, devObj))
				{
					args.Logger.Log(ELogSeverity.Error,
						new LoggerPosObject(args.ProjectHandle, devObj.Instance.InstanceGuid, -1, 0),
						string.Format(Strings.DevGen_Err_CouldNotConInstRef_1, devObj.Instance.InstanceName));
					return false;
				}
			}

			//if there is a new module inserted before that touches some that has devices with device wildcards in its parents
			//the toplevelcache might not be completly up to date
			IGeneratorData data = GenerateCommand.GetGeneratorData(args.ProjectHandle);
			// Old stored devices not referenced in the new set are deleted from the project, then
			// new paths are merged into the persistent cache.
			RemoveUnusedDevices(args.ProjectHandle, newStoredDevices, data.StoredDevices);
			//Remove devices from dialog back in project
			RemoveTreeDevices(args.ProjectHandle, m_DevTree, true);

			// cleanupActions is never filled here, so the cleanup list is always empty.
			cleanup = new CleanupList(Fun.Reversed(cleanupActions));

			return true;
		}

		#endregion ------- outer generation functions ----------


		#region ---------- Create tree structures with devices/ios/instancereferences ----------

		/// <summary>
		/// create devobjs for the following tree for (toplevel) module mi
		/// </summary>
		/// <param name="args">the generator args</param>
		/// <param name="mi">the (toplevel) modinst to create the tree for</param>
		/// <param name="newStoredDevTree">the cache of the stored devices</param>
		/// <param name="mioErrors">a list to log the occuring errors to</param>
		/// <returns>topmost devobj</returns>
		public static IGenDevToplevelModuleObj BuildSubTree(IGeneratorArgs args, IModuleInstance mi, GenDevStoredDevices newStoredDevTree, IList<Pair<Guid, string>> mioErrors)
		{
			IModuleInstanceObject mio = OH.Resolve<IModuleInstanceObject>(args.ProjectHandle, mi.InstanceGuid);

			if (mio.MetaData == null)
				return null;

			string stHomePath = GenH.GetHomeLocationTL(mio);
			if (stHomePath == null || stHomePath.Equals("POU Pool"))
				return null;

			string stFirstHomePathComponent = Fun.First(stHomePath.Split('.'));
			Guid gToplevelDevice = DGH.FindToplevelDeviceByName(args.ProjectHandle, stFirstHomePathComponent);

			if (gToplevelDevice == Guid.Empty)
				return null;

			IGeneratorData data = GenerateCommand.GetGeneratorData(args.ProjectHandle);
			// The stored device lookup uses the "Toplevel" path with the instance guid as its only
			// element.
			Guid gStoredDevice = data.StoredDevices.Get(new GenDevStoredDevicePath("Toplevel", Fun.Tuple(mio.InstanceGuid)));

			IDeviceObject toplevelDeviceObj = OH.Resolve<IDeviceObject>(args.ProjectHandle, gToplevelDevice);

			//Clone Toplevel
			Guid gHiddenDevice = Guid.Empty;
			IDeviceObject hiddenDeviceObj = null;
			// The clone is created next to the real toplevel device, under the same parent, with a
			// name made unique against its siblings.
			string stHiddenDevName = DGH.MakeDevNameUnique(args.ProjectHandle, toplevelDeviceObj.MetaObject.ParentObjectGuid, toplevelDeviceObj.MetaObject.Name, Guid.Empty);
			gHiddenDevice = DGH.AddDevice(args.ProjectHandle, toplevelDeviceObj.DeviceIdentification, stHiddenDevName, toplevelDeviceObj.MetaObject.ParentObjectGuid, Guid.NewGuid(), true, false);
			if (gHiddenDevice == Guid.Empty)
				return null;

			hiddenDeviceObj = OH.Resolve<IDeviceObject>(args.ProjectHandle, gHiddenDevice);

			//Copy Data in hidden device
			if (!CloneInHiddenDevice(toplevelDeviceObj, ref hiddenDeviceObj))
			{
				mioErrors.Add(new Pair<Guid, string>(gToplevelDevice, string.Format(Strings.DevGen_Err_NoCloneableToplevelDev_2, toplevelDeviceObj.MetaObject.Name, mio.InstanceName)));
				DGH.LogErrors(args, mioErrors.ToArray());
				RemoveHiddenDevice(args.ProjectHandle, gHiddenDevice);
				return null;
			}

			IGenDevToplevelModuleObj devObj = new GenDevToplevelModuleObj(null, mio, gToplevelDevice, gHiddenDevice, toplevelDeviceObj.MetaObject.Name, hiddenDeviceObj.MetaObject.Name);
			//reference dev first (no new device inserted!)
			devObj.Devices["Toplevel"] = new GenDevDeviceObj(devObj, null, new GenDevDeviceDecl("Toplevel", null), false);
			string stError;
			// First call binds the hidden clone, second the real device; an error from either is
			// logged but does not stop the build.
			devObj.Devices["Toplevel"].SetDevice(true, false, out stError);
			if (stError != string.Empty)
				DGH.LogErrors(args, new Pair<Guid, string>(gHiddenDevice, stError));
			devObj.Devices["Toplevel"].SetDevice(false, false, out stError);
			if (stError != string.Empty)
				DGH.LogErrors(args, new Pair<Guid, string>(gToplevelDevice, stError));
			newStoredDevTree.Set(devObj.Devices["Toplevel"], gHiddenDevice);
			// Fills the cache with auto inserted hidden devices so later wildcard decisions can
			// tell apart devices already created for other modules.
			SetAllAutoInsertedDevices(devObj, newStoredDevTree, true);

			//log the current task
			args.ProgressCB.NextTask(mi.InstanceName, CountInstanceChilds(mi), "Instance");

			if (!BuildSubTreeAndBasicCheckDevices(args.ProjectHandle, args.ProgressCB, mio, devObj, newStoredDevTree, mioErrors))
			{
				DGH.LogErrors(args, mioErrors.ToArray());
				RemoveHiddenDevice(args.ProjectHandle, gHiddenDevice);
				return null;
			}

			return devObj;
		}

		/// <summary>
		/// removes a hidden toplevel device that did not become part of the tree
		/// </summary>
		/// <param name="nProj"></param>
		/// <param name="gHiddenDevice"></param>
		private static void RemoveHiddenDevice(int nProj, Guid gHiddenDevice)
		{
			using (new NoObjectProtection())
			{
				if (OH.Exists(nProj, gHiddenDevice))
					((IObjectManager2)OH.OM).RemoveObjectWithoutParentCheck(nProj, gHiddenDevice);
			}
		}

		/// <summary>
		/// Setzt alle in modObj gespeicherten Devices die automatisch erzeugt wurden ins Tree-Cache für mögliche Wildcard-Distinguishing
		/// </summary>
		/// <param name="bHiddenAndTransient">Versteckte und transiente devices sonst nur Transiente</param>
		/// <param name="modObj"></param>
		/// <param name="stored"></param>
		public static void SetAllAutoInsertedDevices(IGenDevModuleObj modObj, GenDevStoredDevices stored, bool bHiddenAndTransient)
		{
			foreach (IGenDevDeviceObj device in new List<IGenDevDeviceObj>(modObj.Devices.Values))
			{
				IDeviceObject deviceObj = device.GetDevice(bHiddenAndTransient);
				if (device.AutoInserted && deviceObj != null && deviceObj.MetaObject != null)
					stored.Set(device, deviceObj.MetaObject.ObjectGuid);
			}
		}

		/// <summary>
		/// Count total number of all Childs in Instance recursively
		/// </summary>
		/// <param name="mi"></param>
		/// <returns></returns>
		public static int CountInstanceChilds(IModuleInstance mi)
		{
			//Attention: works only for IModuleInstance (no InstanceObject)
			int nChilds = 0;
			foreach (ISlotInstance slotInstance in mi.Slots)
			{
				foreach (IModuleConnection connection in slotInstance.Modules)
				{
					if (connection.Ownership != ESlotOwnership.Internal)
						continue;
					nChilds ++;
					nChilds += CountInstanceChilds(connection.Target);
				}
			}
			return nChilds;
		}

		/// <summary>
		/// Clone all serializable values in src in destHidden and exclude from storing
		/// </summary>
		/// <param name="src"></param>
		/// <param name="destHidden"></param>
		/// <returns></returns>
		public static bool CloneInHiddenDevice(IDeviceObject src, ref IDeviceObject destHidden)
		{
			// Exclusion and disabling happen even when copying fails, so a hidden clone never
			// takes part in the build.
			bool bRet = DGH.CloneSeriaziableValues(src, destHidden);
			DGH.ExcludeAndDisable(ref destHidden);
			return bRet;			
		}

		/// <summary>
		/// removes the toplevel devices of the tree from the project and clears the stored devices
		/// </summary>
		/// <param name="nProj"></param>
		/// <param name="devTree"></param>
		/// <param name="bHiddenAndTransient"></param>
		public static void RemoveTreeDevices(int nProj, IList<IGenDevToplevelModuleObj> devTree, bool bHiddenAndTransient)
		{
			using (new NoObjectProtection())
			{
				foreach (IGenDevToplevelModuleObj topObj in devTree)
				{
					// Each toplevel is checked for existence first because it may already have
					// been removed with another tree.
					if (OH.Exists(nProj, topObj.GetToplevelDevice(bHiddenAndTransient)))
						((IObjectManager2)OH.OM).RemoveObjectWithoutParentCheck(nProj, topObj.GetToplevelDevice(bHiddenAndTransient));
				}
			}

			// Hidden mode clears only the session cache; otherwise the persistent stored devices
			// of the project are cleared.
			if (bHiddenAndTransient)
			{
				StoredHiddenDevices.Clear();
				return;
			}

			IGeneratorData data = GenerateCommand.GetGeneratorData(nProj);
			data.StoredDevices.Clear();
		}

		/// <summary>
		/// removes the devices that are no longer used from the project and takes over the new stored devices
		/// </summary>
		/// <param name="nProj"></param>
		/// <param name="newStoredData"></param>
		/// <param name="oldStoredData"></param>
		public static void RemoveUnusedDevices(int nProj, GenDevStoredDevices newStoredData, GenDevStoredDevices oldStoredData)
		{
			using (new NoObjectProtection())
			{
				// All removals form one compound undo step.
				using (new CompoundUndoAction(OH.GetUndoManager(nProj)))
				{
					foreach (Guid gDevice in oldStoredData.AllDeviceGuids)
					{
						// Devices still used by the new generation are kept.
						if (newStoredData.IsDeviceGuidSet(gDevice))
							continue;

						if (OH.Exists(nProj, gDevice))
						{
							IMetaObjectStub stub = OH.GetStub(nProj, gDevice);
							// Devices without a parent are only dropped from the cache, not
							// removed from the project.
							if (OH.HasParent(stub))
								((IObjectManager2)OH.OM).RemoveObjectWithoutParentCheck(nProj, gDevice);
						}
						// The entry is dropped even when the device no longer exists, so the cache
						// never points to deleted objects.
						oldStoredData.Remove(gDevice);
					}
				}

				foreach (GenDevStoredDevicePath path in newStoredData.AllPathes)
				{
					// Existing paths keep their old guid; only paths missing from the old cache
					// take the new value.
					if (oldStoredData.Get(path) == Guid.Empty)
						oldStoredData.Set(path, newStoredData.Get(path));
				}
			}
		}

		/// <summary>
		/// Cecks and Adapts devices if necessary ... and creates Property list for all remaining wildcards for Application Level
		/// </summary>
		/// <param name="args"></param>
		/// <param name="devTree"></param>
		/// <param name="mioErrors"></param>
		/// <returns></returns>
		public bool CheckAndAskForWildcards(IGeneratorArgs args, IList<IGenDevToplevelModuleObj> devTree, IList<Pair<Guid, string>> mioErrors)
		{
			using (WildcardDialog dlg = new WildcardDialog(devTree))
			{
				// Returning false after an accepted wildcard dialog makes the caller run another
				// pass for the chosen devices without showing the properties dialog now.
				if (dlg.NeedsShow())
				{
					if (dlg.ShowDialog(SystemInstances.FrameForm) != DialogResult.OK)
						mioErrors.Add(new Pair<Guid, string>(Guid.Empty, Strings.DevGen_Err_WildcardStop));
					return false;
				}
			}

			using (PropertiesDialog dlg = new PropertiesDialog(devTree))
			{
				if (dlg.NeedsShow())
				{
					if (dlg.ShowDialog(SystemInstances.FrameForm) != DialogResult.OK)
						mioErrors.Add(new Pair<Guid, string>(Guid.Empty, Strings.DevGen_Err_NotAllDemsStop));
					// Any shown properties dialog returns false, even on OK, so the caller runs
					// another pass; only Cancel adds an error.
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Creates the devobj tree of the given mio
		/// </summary>
		/// <param name="nProj"></param>
		/// <param name="pc"></param>
		/// <param name="mio"></param>
		/// <param name="parentDevObj"></param>
		/// <param name="newStoredDevTree"></param>
		/// <param name="mioErrors"></param>
		/// <returns></returns>
		public static bool BuildSubTreeAndBasicCheckDevices(int nProj, IProgressCallback pc, IModuleInstanceObject mio, IGenDevModuleObj parentDevObj, GenDevStoredDevices newStoredDevTree, IList<Pair<Guid, string>> mioErrors)
		{
			IDevGenDecl decl = DGH.GetDevGenDecl(mio);
			IGenDevModuleObj devObj = parentDevObj;
			string stError;

			pc.TaskProgress(parentDevObj.Instance.InstanceName);

			// Modules without a device generator declaration add no node; their submodules attach
			// to the parent node instead.
			if (decl != null) //add to tree
			{
				//create mod object
				devObj = new GenDevModuleObj(parentDevObj, mio, DGH.BuildGenerGeneratedDeviceParametersObj(decl.GeneratedParameters));
				parentDevObj.Children.Add(devObj);

				//preexisting devices
				foreach (IGenDevDeviceDecl devDecl in decl.GeneratedDevices)
				{
					IGenDevDeviceObj devB = null;
					if (devDecl is IGenDevDeviceIDDecl)
					{
						devB = new GenDevDeviceObj(devObj, devDecl as IDeviceIdentification, devDecl, false);
					}
					else if (devDecl is IGenDevWildcardDecl && !(devDecl is IGenDevFlexiWildcardDecl))
					{
						devB = new GenDevWildcardObj(devObj, devDecl as IGenDevWildcardDecl, false);
						// The wildcard device type is looked up with the key
						// "WildcardType:DeviceID".
						devB.DeviceIdentification = DevGenWildcardOptions.GetWildcardTypeDevice((devB as IGenDevWildcardObj).WildcardDecl.WildcardType + ":" + devB.Decl.DeviceID);
					}
					else if (devDecl is IGenDevFlexiWildcardDecl)
					{
						devB = new GenDevFlexiWildcardObj(devObj, devDecl as IGenDevFlexiWildcardDecl, false);
						devB.DeviceIdentification = DevGenWildcardOptions.GetWildcardTypeDevice((devB as IGenDevFlexiWildcardObj).WildcardDecl.WildcardType + ":" + devB.Decl.DeviceID);
					}

					if (devB == null)
						continue;
					devObj.Devices[devDecl.DeviceID] = devB;

					//hidden devices
					try
					{
						IDeviceObject devHidden = devB.SetDevice(true, true, out stError);

						if (stError != string.Empty)
							mioErrors.Add(new Pair<Guid, string>(devObj.Instance.InstanceGuid, stError));

						IDeviceObject devRef = devB.SetDevice(false, false, out stError);
						// A missing hidden device is an error only when a device identification
						// was resolved; an unresolved wildcard is left for the dialog.
						if (devHidden == null && devB.DeviceIdentification != null)
							mioErrors.Add(new Pair<Guid, string>(devB.ModuleDeviceObj.Instance.MetaObject.ObjectGuid, string.Format(Strings.DevGen_Err_CouldNotAddToHidden_1, devB.Decl.DeviceID)));

						//Ensure matching versions of toplevel and dependent module
						else if (devRef != null && devHidden != null && devHidden.MetaObject != null && devRef.MetaObject != null 
							&& DGH.DevIdEq(devHidden.DeviceIdentification, devRef.DeviceIdentification))
							if (!CloneInHiddenDevice(devRef, ref devHidden))
								mioErrors.Add(new Pair<Guid, string>(devRef.MetaObject.ObjectGuid,
									string.Format(Strings.DevGen_Err_NoCloneableToplevelDev_2, devRef.MetaObject.Name, mio.InstanceName)));
						if (devHidden != null && devHidden.MetaObject != null)
						{
							newStoredDevTree.Set(devB, devHidden.MetaObject.ObjectGuid);
							SetAllAutoInsertedDevices(devObj, newStoredDevTree, true);
						}
					}
					catch (Exception rex)
					{
						mioErrors.Add(new Pair<Guid, string>(mio.InstanceGuid, rex.Message));
					}
				}

				// Parameters are first applied to hidden devices so that mapping searches see
				// them; AddDevices applies them to the real ones later.
				AddAndSetParametersOfModule(nProj, null, devObj, true);

				//now for each io decl create a genDevIOObj
				foreach (IGenDevIODecl ioDecl in decl.GeneratedIOs)
				{
					if (ioDecl is IGenDevIOConnectionDecl)
						devObj.IOs[ioDecl.IOID] = new GenDevIOObj(devObj, null, null, ioDecl);
					else if (ioDecl is IGenDevIODemandDecl)
						devObj.IOs[ioDecl.IOID] = new GenDevIODemandObj(devObj, null, null, ioDecl as IGenDevIODemandDecl);
				}

				//and for each instRef decl a genDevInstRefObj
				foreach (IGenDevInstRefDecl instRefDecl in decl.GeneratedInstRefs)
				{
					if (instRefDecl is IGenDevInstRefDemandDecl)
						devObj.InstRefs[instRefDecl.InstRefID] = new GenDevInstRefDemandObj(instRefDecl as IGenDevInstRefDemandDecl, devObj);
				}
			}

			bool bOk = true;
			//traverse sub-modules
			foreach (IModuleInstance mod in GenH.Submodules(mio))
			{
				IModuleInstanceObject modObj = OH.Resolve<IModuleInstanceObject>(nProj, mod.InstanceGuid);
				if (!BuildSubTreeAndBasicCheckDevices(nProj, pc, modObj, devObj, newStoredDevTree, mioErrors))
					bOk = false;
			}

			return bOk;
		}

		/// <summary>
		/// Prepares the AutoMapping
		/// </summary>
		/// <param name="args">the generator args</param>
		/// <param name="currentDevObj">the devObj of the current module</param>
		/// <param name="mioErrors">a list of errors to log</param>
		/// <returns>true if there was no error</returns>
		public bool PrepareAutomapping(IGeneratorArgs args, IGenDevModuleObj currentDevObj, IList<Pair<Guid, string>> mioErrors)
		{
			//for the IOs without existing mapping prepare the Automapping
			foreach (IGenDevIOObj genIOObj in currentDevObj.IOs.Values)
			{
				// moduleIO is assumed to exist; PrepareAutoIO reads its Id, so a missing
				// declaration fails there.
				IModuleIoDecl moduleIO = Fun.Find(decl => GenH.StrEqCI(decl.Id, genIOObj.Decl.IOID),
					currentDevObj.Instance.MetaData.Ios);

				PrepareAutoIO(args, currentDevObj, moduleIO);

			}

			// for InstanceRefs without Mapping use AutoMapping
			foreach (IGenDevInstRefObj genInstRefObj in currentDevObj.InstRefs.Values)
			{
				IModuleInstRefDecl moduleInstRef = Fun.Find(decl => GenH.StrEqCI(decl.Id, genInstRefObj.Decl.InstRefID),
					currentDevObj.Instance.MetaData.InstanceRefs);

				PrepareAutoInstRef(args, currentDevObj, genInstRefObj);
			}

			//recurse for all modules in tree			
			bool bOk = true;
			foreach (IGenDevModuleObj child in currentDevObj.Children)
			{
				if (!PrepareAutomapping(args, child, mioErrors))
					bOk = false;
			}

			return bOk;
		}

		/// <summary>
		/// for InstanceRefs without Mapping use AutoMapping
		/// </summary>
		/// <param name="args"></param>
		/// <param name="currentDevObj"></param>
		/// <param name="genInstRefObj"></param>
		public void PrepareAutoInstRef(IGeneratorArgs args, IGenDevModuleObj currentDevObj, IGenDevInstRefObj genInstRefObj)
		{
			IModuleInstRef instRef = Fun.Find(ir => GenH.StrEqCI(ir.DeclId, genInstRefObj.Decl.InstRefID),
				currentDevObj.Instance.InstReferences);

			// Only missing or automatic mappings are replaced; mappings laid by the user are kept.
			if (instRef == null || instRef is InstRefAutoMapping)
			{
				// "(AUTO)" is a placeholder target that AddInstRefs replaces with the found FB.
				IUndoableAction action = DGH.MapInstRefAction(currentDevObj, genInstRefObj.Decl.InstRefID, new InstRefAutoMapping(genInstRefObj.Decl.InstRefID, new List<string>(Fun.Tuple("(AUTO)"))), instRef);
				action.Redo();
				args.UndoManager.AddAction(action);
			}
		}

		/// <summary>
		/// for ConnectIOs without Mapping use AutoMapping
		/// </summary>
		/// <param name="args"></param>
		/// <param name="currentDevObj"></param>
		/// <param name="moduleIO"></param>
		public void PrepareAutoIO(IGeneratorArgs args, IGenDevModuleObj currentDevObj, IModuleIoDecl moduleIO)
		{
			IIoMapping map = Fun.Find(ioMap => GenH.StrEqCI(ioMap.DeclId, moduleIO.Id),
				currentDevObj.Instance.IoMapping);

			if (map == null || map is IoAutoMapping)
			{
				IIoMapping oldMap = map;

				IUndoableAction action = new GenericObjAction<IModuleInstanceObject>(
					currentDevObj.Instance.MetaObject.ProjectHandle, currentDevObj.Instance.InstanceGuid,
					new Proc1<IModuleInstanceObject>(mioW =>
						{
							// An earlier automatic mapping is removed first so each IO has a
							// single mapping.
							if (oldMap != null)
								mioW.RemoveIoMapping(moduleIO.Id);
							mioW.MapIo(new IoAutoMapping(moduleIO.Id, new IoVoidConnection()));
						}),
						new Proc1<IModuleInstanceObject>(mioW =>
						{
							// Undo removes the prepared mapping and restores the previous one, if
							// any.
							if (Fun.Find(ioMap => GenH.StrEqCI(ioMap.DeclId, moduleIO.Id), ((IModuleInstance)mioW).IoMapping) != null)
								mioW.RemoveIoMapping(moduleIO.Id);
							if (oldMap != null)
								mioW.MapIo(oldMap);
						}),
					"Prepare Automapping", "Un-Prepare Automapping");

				action.Redo();
				args.UndoManager.AddAction(action);
			}
		}

		/// <summary>
		/// finds a matching parameter for an io demand
		/// </summary>
		/// <param name="args"></param>
		/// <param name="moduleIO"></param>
		/// <param name="genIODem"></param>
		/// <param name="currentDevObj"></param>
		/// <param name="mapped"></param>
		/// <param name="foundDev"></param>
		/// <param name="dataElem"></param>
		/// <returns></returns>
		public ParamLoc FindMatchingParameter(IGeneratorArgs args, IModuleIoDecl moduleIO, IGenDevIODemandObj genIODem, IGenDevModuleObj currentDevObj, IOMappingBuffer mapped
			, out IGenDevDeviceObj foundDev, out IDataElement dataElem)
		{
			foundDev = null;
			dataElem = null;
			// The search starts at the current module and walks to the root, so the nearest device
			// with a match wins.
			for (IGenDevModuleObj scanMod = currentDevObj; scanMod != null; scanMod = scanMod.Parent)
			{
				IGenDevFlexiWildcardObj flexiWildcard = null;
				int deviceCount = 0;
				bool bWildcardDefined = true;
				// The loop repeats for one module while a flexi wildcard keeps adding a device; it
				// stops when none is added.
				while (bWildcardDefined)
				{
					foreach (IGenDevDeviceObj genDevObj in new List<IGenDevDeviceObj>(scanMod.Devices.Values))
					{
						++deviceCount;
						if (genIODem.DemandDecl.ParentID == null || GenH.StrEqCI(genDevObj.Decl.DeviceID, genIODem.DemandDecl.ParentID))
						{
							if (Fun.ForAll(genIODem.DemandDecl.Properties,
								prop => genDevObj.OfferingProperties.AllProperties.Contains(prop))//could be moved outside the loops ... optimisation
								&& genDevObj.GetDevice(true) != null)
							{
								bool bWasAlreadyMapped = false;
								IDataElement found = null;
								// Connector -1 stands for the device's own parameters without a
								// connector id; real connectors follow.
								for (int connNr = -1; connNr < genDevObj.GetDevice(true).Connectors.Count; ++connNr) //this is made with connector nr -1 cause core doesnt seem to make real use of connectors
								{
									IParameterSet paramSet = null;
									int? connID = (connNr == -1) ? null : (int?)genDevObj.GetDevice(true).Connectors[connNr].ConnectorId;
									paramSet = IOH.GetParamSet(genDevObj.GetDevice(true), connID);

									if (paramSet == null || paramSet.Count == 0)
										continue;

									foreach (IParameter par in paramSet)
									{
										// Parameters with no channel or read only outputs are not
										// mapping targets.
										if (par.ChannelType == ChannelType.None || par.ChannelType == ChannelType.OutputReadOnly)
											continue;

										DPath elemPath;
										found = FindMatchingDataElement(args, genDevObj, genIODem, connID, par, genIODem.DemandDecl.Properties, moduleIO, mapped, out elemPath, out bWasAlreadyMapped);

										if (found != null)
										{
											foundDev = genDevObj;
											dataElem = found;

											ParamLoc loc = new ParamLoc(new DPath(OH.GetObjPath(foundDev.GetDevice(true)), '.'),
												connID, (uint)par.Id, elemPath, "" + par.VisibleName + elemPath);
											return loc;
										}
									}
								}
								if (genDevObj is IGenDevFlexiWildcardObj && found == null)
								{
									// A flexi wildcard becomes a candidate for a new device only
									// when every compatible element was already mapped.
									if (bWasAlreadyMapped)
										flexiWildcard = (IGenDevFlexiWildcardObj)genDevObj;
								}
							}
						}
					}
					//check if we need to add a flexi wildcard
					if (scanMod.Devices.Values.Count == deviceCount && flexiWildcard != null)
					{
						string stError;
						//add the fw here
						IGenDevFlexiWildcardObj newDev = flexiWildcard.AddDevice(out stError);

						if (stError != string.Empty)
							args.Logger.Log(ELogSeverity.Warning, new LoggerPosObject(args.ProjectHandle, scanMod.Instance.InstanceGuid, -1, 0), stError);
						//loop again since the added device may offer a match
						if (newDev != null)
							bWildcardDefined = true;
						else
							bWildcardDefined = false;

					}
					else
						bWildcardDefined = false;

				}
			}
			foundDev = null;
			dataElem = null;
			return null;
		}

		/// <summary>
		/// finds possibly matching dataelement for an io demand in a device
		/// parameter stuff is moved to a recursive core call
		/// </summary>
		/// <param name="args"></param>
		/// <param name="genDevObj"></param>
		/// <param name="genIODem"></param>
		/// <param name="connectorId"></param>
		/// <param name="par"></param>
		/// <param name="demandedProps"></param>
		/// <param name="moduleIO"></param>
		/// <param name="mapped"></param>
		/// <param name="elemPath"></param>
		/// <param name="bWasAlreadyMapped">true If a comptaible Mapping path was found that was already mapped</param>
		/// <returns>a dataelement if there was something found or null</returns>
		public IDataElement FindMatchingDataElement(IGeneratorArgs args, IGenDevDeviceObj genDevObj, IGenDevIODemandObj genIODem, int? connectorId, IParameter par, IList<string> demandedProps, IModuleIoDecl moduleIO, IOMappingBuffer mapped, out DPath elemPath, out bool bWasAlreadyMapped)
		{
			IDeviceObject devObj = genDevObj.GetDevice(true);
			Stack<string> grownElemPath = new Stack<string>();
			elemPath = null;
			bWasAlreadyMapped = false;

			if (!DGH.IOMatchesParameter(moduleIO, par))
				return null;

			IDataElement possible = null;
			// The recursion fills a stack of identifiers; it is reversed here so the path reads
			// from root to leaf.
			FindMatchingDataElementsRec(devObj, connectorId, par, par, demandedProps, moduleIO, mapped, ref possible, grownElemPath, ref bWasAlreadyMapped);
			elemPath = new DPath(Fun.Reversed(grownElemPath));
			return possible;
		}

		/// <summary>
		/// decends the element recursively and takes the first possible matching dataelement
		/// </summary>
		/// <param name="devObj"></param>
		/// <param name="connectorId"></param>
		/// <param name="par"></param>
		/// <param name="elem"></param>
		/// <param name="demandedProps"></param>
		/// <param name="moduleIO"></param>
		/// <param name="mapped"></param>
		/// <param name="possible"></param>
		/// <param name="elemPath"></param>
		/// <param name="bWasAlreadyMapped">true If a comptaible Mapping path was found that was already mapped</param>
		public void FindMatchingDataElementsRec(IDeviceObject devObj, int? connectorId, IParameter par, IDataElement elem, IList<string> demandedProps, IModuleIoDecl moduleIO, IOMappingBuffer mapped, ref IDataElement possible, Stack<string> elemPath, ref bool bWasAlreadyMapped)
		{
			IList<string> offeredProps;
			DPath elemPathList = new DPath(Fun.Reversed(elemPath));
			string elemID = DGH.BuildDataElementIdString(connectorId, par.Id, elemPathList);
			// Offered properties are looked up by element id; an element with none can still match
			// an empty demand.
			if (!GeneratedDeviceProperties.SortedPropertiesOfDevId(devObj.DeviceIdentification).TryGetValue(elemID, out offeredProps))
				offeredProps = new List<string>();

			if (Fun.ForAll(demandedProps, stProp => offeredProps.Contains(stProp))
					&& IOH.TypeMatches(moduleIO, elem.GetTypeString()))
			{
				ParamLoc loc = new ParamLoc(new DPath(OH.GetObjPath(devObj), '.'),
					connectorId, (uint)par.Id, elemPathList, "" + par.VisibleName + elemPathList);
				// An element already taken by another IO is skipped, but noted so the caller can
				// add a flexi device.
				if (!mapped.IsSet(loc.ToString()))
				{
					possible = elem;
				}
				else
					bWasAlreadyMapped = true;
			}

			if (possible != null || !elem.HasSubElements)
				return;

			//descend subelems
			foreach (IDataElement subElem in elem.SubElements)
			{
				elemPath.Push(subElem.Identifier);
				FindMatchingDataElementsRec(devObj, connectorId, par, subElem, demandedProps, moduleIO, mapped, ref possible, elemPath, ref bWasAlreadyMapped);
				if (possible != null)
					return;
				// Popping after a failed descent restores the path for the next sibling; on
				// success the path is left as found.
				elemPath.Pop();
			}
		}

		/// <summary>
		/// finds the parameter for a connect io
		/// </summary>
		/// <param name="args"></param>
		/// <param name="genIOCon"></param>
		/// <param name="currentDevObj"></param>
		/// <param name="mapped"></param>
		/// <param name="foundDev"></param>
		/// <param name="dataElem"></param>
		/// <returns></returns>
		public ParamLoc FindParameter(IGeneratorArgs args, IGenDevIOConnectionDecl genIOCon, IGenDevModuleObj currentDevObj, IOMappingBuffer mapped
			, out IGenDevDeviceObj foundDev, out IDataElement dataElem)
		{
			IParameter par = null;
			foundDev = null;
			dataElem = null;
			IGenDevModuleObj scanMod = currentDevObj;
			//scan modules to find parameter or fail-exit
			while (scanMod != null)
			{
				foreach (IGenDevDeviceObj genDevObj in new List<IGenDevDeviceObj>(scanMod.Devices.Values))
				{
					// Wildcards do not offer IOs.
					if (genDevObj is IGenDevWildcardObj) // Wildcards do not offer IOs
						continue;

					if (genIOCon.ParentID == null || GenH.StrEqCI(genDevObj.Decl.DeviceID, genIOCon.ParentID))
					{
						par = DGH.GetParameter(genDevObj.GetDevice(true), genIOCon.ConnectorID, genIOCon.ParameterID);
						if (par != null)
						{
							foundDev = genDevObj;
							IModuleIoDecl moduleIO = Fun.Find(decl => GenH.StrEqCI(decl.Id, genIOCon.IOID),
								currentDevObj.Instance.MetaData.Ios);

							if (!DGH.IOMatchesParameter(moduleIO, par))
							{
								args.Logger.Log(ELogSeverity.Error,
									new LoggerPosObject(args.ProjectHandle, currentDevObj.Instance.InstanceGuid, -1, 0),
									String.Format(Strings.DevGen_Err_TypeMismatch_2, par.Id.ToString(), moduleIO.DisplayName));
								return null;
							}

							DPath subelemPath;
							dataElem = IOH.GetSubElem(par, new DPath(genIOCon.ElemPath, '.'), out subelemPath);
							if (dataElem == null)
							{
								args.Logger.Log(ELogSeverity.Error,
									new LoggerPosObject(args.ProjectHandle, currentDevObj.Instance.InstanceGuid, -1, 0),
									string.Format(Strings.DevGen_Err_NoSubElemFound_3, genIOCon.ElemPath, genIOCon.ParameterID,
									foundDev.GetDevice(true).DeviceInfo.Name));
								return null;
							}

							ParamLoc loc = new ParamLoc(new DPath(OH.GetObjPath(foundDev.GetDevice(true)), '.'),
								genIOCon.ConnectorID, (uint)genIOCon.ParameterID, new DPath(genIOCon.ElemPath, '.'), "" + par.VisibleName + subelemPath);

							// A location already in use clears par so the search moves to the
							// parent module.
							if (mapped.IsSet(loc.ToString()))
								par = null; //make it fail save
							else
								return loc;
						}
					}
				}
				// The parent is taken only when nothing usable was found; a found parameter has
				// returned already.
				if (par == null)
					scanMod = scanMod.Parent;
			}

			return null;
		}

		///<summary>
		///reviews automatically laid mappings and decides on candidates
		///returns true on success
		///</summary>
		public bool PrepareAndCheckIOs(IGeneratorArgs args, IGenDevModuleObj currentDevObj, IOMappingBuffer mapped
												, IList<Pair<Guid, string>> mioErrors)
		{
			// Connection IOs are placed before demand IOs so fixed connections claim their
			// locations first.
			return (PrepareAndCheckConnectIOsRec(args, currentDevObj, mapped, mioErrors) && PrepareAndCheckDemandIOsRec(args, currentDevObj, mapped, mioErrors));
		}

		///<summary>
		///preparation phase for connectIOs
		///returns true on success
		///</summary>
		public bool PrepareAndCheckConnectIOsRec(IGeneratorArgs args, IGenDevModuleObj currentDevObj, IOMappingBuffer mapped
												, IList<Pair<Guid, string>> mioErrors)
		{
            bool bOk = PrepareAndCheckConnectIOs(args, currentDevObj, mapped, mioErrors);
			foreach (IGenDevModuleObj child in currentDevObj.Children)
			{
				if (!PrepareAndCheckConnectIOsRec(args, child, mapped, mioErrors))
					bOk = false; //no return to keep collecting errors
			}

			return bOk;
		}

		///<summary>
		///preparation phase for connectIOs
		///</summary>
		private bool PrepareAndCheckConnectIOs(IGeneratorArgs args, IGenDevModuleObj currentDevObj, IOMappingBuffer mapped
												, IList<Pair<Guid, string>> mioErrors)
		{
			IIoMapping map;
			IDataElement dataElem;
			IGenDevDeviceObj genDev;
			ParamLoc loc;
			IModuleIoDecl moduleIO;
			IGenDevIOConnectionDecl genIOCon;
			foreach (IGenDevIOObj genIOObj in Fun.Filter(filtObj => filtObj.Decl is IGenDevIOConnectionDecl, currentDevObj.IOs.Values))
			{
				map = Fun.Find(ioMap => GenH.StrEqCI(ioMap.DeclId, genIOObj.Decl.IOID),
				currentDevObj.Instance.IoMapping);

				if (map is IoAutoMapping)
				{

					dataElem = null;
					genDev = null;
					loc = null;
					moduleIO = Fun.Find(decl => GenH.StrEqCI(decl.Id, genIOObj.Decl.IOID),
								currentDevObj.Instance.MetaData.Ios);



					genIOCon = genIOObj.Decl as IGenDevIOConnectionDecl;

					loc = FindParameter(args, genIOCon, currentDevObj, mapped, out genDev, out dataElem);
					if (loc == null)
					{
						mioErrors.Add(new Pair<Guid, string>(currentDevObj.Instance.InstanceGuid,
							string.Format(Strings.DevGen_Err_NoParFound_2, genIOCon.ParameterID, currentDevObj.Instance.InstanceName)));
						// The first failure stops this module; the rest of its IOs stay
						// unprepared.
						return false;
					}

					if (!IOH.TypeMatches(moduleIO, dataElem.GetTypeString()))
					{
						mioErrors.Add(new Pair<Guid, string>(currentDevObj.Instance.InstanceGuid,
							string.Format(Strings.DevGen_Err_IECTypeMismatch_4, genIOCon.ElemPath, genIOCon.ParameterID,
							genDev.GetDevice(true).DeviceInfo.Name, moduleIO.DisplayName)));
						return false;
					}

					genIOObj.ParamLoc = loc;
					genIOObj.Device = genDev;
					// Recording the location keeps later IOs in this run from claiming it.
					mapped.Set(loc.ToString());
				}
			}

			return true;
		}


		///<summary>
		///preparation phase for demandIOs
		///returns true on success
		///</summary>
		public bool PrepareAndCheckDemandIOsRec(IGeneratorArgs args, IGenDevModuleObj currentDevObj, IOMappingBuffer mapped
		, IList<Pair<Guid, string>> mioErrors)
		{
			bool bOk = PrepareAndCheckDemandIOs(args, currentDevObj, mapped, mioErrors);

			foreach (IGenDevModuleObj child in currentDevObj.Children)
			{
				if (!PrepareAndCheckDemandIOsRec(args, child, mapped, mioErrors))
					bOk = false; //no return to keep collecting errors
			}
			return bOk;
		}

		///<summary>
		///preparation phase for demandIOs
		///</summary>
		private bool PrepareAndCheckDemandIOs(IGeneratorArgs args, IGenDevModuleObj currentDevObj, IOMappingBuffer mapped
												, IList<Pair<Guid, string>> mioErrors)
		{
			IIoMapping map;
			IDataElement dataElem;
			IGenDevDeviceObj genDev;
			ParamLoc loc;
			IModuleIoDecl moduleIO;
			IGenDevIODemandObj genIODem;

			foreach (IGenDevIOObj genIOObj in Fun.Filter(filtObj => filtObj.Decl is IGenDevIODemandDecl, currentDevObj.IOs.Values))
			{
				map = Fun.Find(ioMap => GenH.StrEqCI(ioMap.DeclId, genIOObj.Decl.IOID),
				currentDevObj.Instance.IoMapping);

				if (map is IoAutoMapping)
				{
					dataElem = null;
					genDev = null;
					loc = null;

					moduleIO = Fun.Find(decl => GenH.StrEqCI(decl.Id, genIOObj.Decl.IOID),
						currentDevObj.Instance.MetaData.Ios);

					genIODem = genIOObj as IGenDevIODemandObj;
					loc = FindMatchingParameter(args, moduleIO, genIODem, currentDevObj, mapped
						, out genDev, out dataElem);

					if (loc == null)
					{
						// A demand without a match is added as a message but not as failure, so it
						// becomes a warning if the check succeeds.
						mioErrors.Add(new Pair<Guid, string>(currentDevObj.Instance.InstanceGuid,
							 string.Format(Strings.DevGen_Warn_NoMatchingPar_1, genIODem.DemandDecl.IOID)));
						genIOObj.ParamLoc = null;
						continue;
					}
					genIOObj.ParamLoc = loc;
					genIOObj.Device = genDev;
					mapped.Set(loc.ToString());
				}
			}

			return true;
		}

		#region instanceRef preparation

		public bool PrepareAndCheckInstRefs(IGeneratorArgs args, IGenDevModuleObj currentDevObj, InstRefMappingBuffer mapping
																, IList<Pair<Guid, string>> mioErrors)
		{
			return PrepareAndCheckDemandInstRefsRec(args, currentDevObj, mapping, mioErrors);
		}

		///<summary>
		///preparation phase for demandInstances
		///returns true on success
		///</summary>
		public bool PrepareAndCheckDemandInstRefsRec(IGeneratorArgs args, IGenDevModuleObj currentDevObj, InstRefMappingBuffer mapping
																, IList<Pair<Guid, string>> mioErrors)
		{
			bool bOk = PrepareAndCheckDemandInstRefs(args, currentDevObj, mapping, mioErrors);

			foreach (IGenDevModuleObj child in currentDevObj.Children)
			{
				if (!PrepareAndCheckDemandInstRefsRec(args, child, mapping, mioErrors))
					bOk = false; //no return to keep collecting errors
			}
			return bOk;
		}

		///<summary>
		///preparation phase for demandInstances
		///</summary>
		public bool PrepareAndCheckDemandInstRefs(IGeneratorArgs args, IGenDevModuleObj currentDevObj, InstRefMappingBuffer mapping
																, IList<Pair<Guid, string>> mioErrors)
		{
			IGenDevInstRefDemandObj genInstDem;
			IModuleInstRef instRef;
			IGenDevDeviceObj genDev;
			IRequiredLib fbLib;
			IFbInstance fbInst;

			foreach (IGenDevInstRefObj refObj in Fun.Filter(filtObj => filtObj.Decl is IGenDevInstRefDemandDecl, currentDevObj.InstRefs.Values))
			{

				genInstDem = (IGenDevInstRefDemandObj)refObj;
				//again check if automap was found or laid by user
				instRef = Fun.Find(ir => GenH.StrEqCI(ir.DeclId, refObj.Decl.InstRefID),
							currentDevObj.Instance.InstReferences);

				if (instRef is InstRefAutoMapping)
				{
					fbInst = FindMatchingFB(args, currentDevObj, genInstDem, instRef, mapping, mioErrors, out fbLib, out genDev);
					if (fbInst == null)
					{
						mioErrors.Add(new Pair<Guid, string>(currentDevObj.Instance.InstanceGuid,
							String.Format(Strings.DevGen_Warn_NoMatchingFB_1, genInstDem.DemandDecl.InstRefID)));
						continue;
					}
					refObj.Device = genDev;
					refObj.TargetFB = fbInst.Instance.Variable;
					// Marking the FB path keeps other demands from binding the same instance.
					mapping.Set(DGH.GetFBPath(genDev.GetDevice(true), fbLib, fbInst));
				}
			}

			return true;
		}

		/// <summary>
		/// finds a matching FB for an InstRefDemand
		/// </summary>
		/// <param name="args"></param>
		/// <param name="currentDevObj"></param>
		/// <param name="instRefDemand"></param>
		/// <param name="instRefModule"></param>
		/// <param name="mapping"></param>
		/// <param name="mioErrors"></param>
		/// <param name="foundLib"></param>
		/// <param name="foundDev"></param>
		/// <returns></returns>
		public IFbInstance FindMatchingFB(IGeneratorArgs args, IGenDevModuleObj currentDevObj, IGenDevInstRefDemandObj instRefDemand
			, IModuleInstRef instRefModule, InstRefMappingBuffer mapping, IList<Pair<Guid, string>> mioErrors
			, out IRequiredLib foundLib, out IGenDevDeviceObj foundDev)
		{
			for (IGenDevModuleObj scanMod = currentDevObj; scanMod != null; scanMod = scanMod.Parent)
			{
				foreach (IGenDevDeviceObj genDevObj in new List<IGenDevDeviceObj>(scanMod.Devices.Values))
				{
					if (genDevObj.GetDevice(true) == null)
						continue;
					for (int connNr = -1; connNr < genDevObj.GetDevice(true).Connectors.Count; ++connNr)
					{
						IRequiredLibsList libs = null;
						int? connID = (connNr == -1) ? null : (int?)genDevObj.GetDevice(true).Connectors[connNr].ConnectorId;
						libs = DGH.GetRequiredLibs(genDevObj.GetDevice(true), connID);

						// Libraries are assumed non-null for every connector, including -1.
						if (libs.Count <= 0)
							continue;

						foreach (IRequiredLib reqLib in libs)
						{
							foreach (IFbInstance fbInst in reqLib.FbInstances)
							{
								IList<string> offeringProps;
								string devFbID = DGH.BuildLibFBIdString(reqLib, fbInst);
								if (!GeneratedDeviceProperties.SortedPropertiesOfDevId(genDevObj.DeviceIdentification).TryGetValue(devFbID, out offeringProps))
									offeringProps = new List<string>();

								if (Fun.ForAll(instRefDemand.DemandDecl.Properties, stProp => offeringProps.Contains(stProp)))
								{
									string mappingPath = DGH.GetFBPath(genDevObj.GetDevice(true), reqLib, fbInst);
									if (!mapping.IsSet(mappingPath))
									{
										foundDev = genDevObj;
										foundLib = reqLib;
										return fbInst;
									}
								}
							}
						}
					}
				}
			}

			foundLib = null;
			foundDev = null;
			return null;
		}

		#endregion instanceRef preparation
		#region IO stuff
		/// <summary>
		/// internal function to add editor objects in the correct order (recursive)
		/// </summary>
		/// <param name="args">the generator args</param>
		/// <param name="currentDevObj">the root of the current devObj</param>
		/// <param name="topDevName">the name of the toplevel device</param>
		/// <param name="topDevHiddenName">the name of the hidden toplevel device</param>
		/// <returns>success of operation</returns>
		public bool AddIOs(IGeneratorArgs args, IGenDevModuleObj currentDevObj, string topDevName, string topDevHiddenName)
		{
			//AddIO
			foreach (IGenDevIOObj genIOObj in currentDevObj.IOs.Values)
			{
				// Only IOs mapped onto devices under this tree's hidden toplevel are applied; the
				// name identifies the tree.
				if (genIOObj.ParamLoc != null && GenH.StrEqCI(genIOObj.ParamLoc.DevicePath.Components[0], topDevHiddenName))
				{
					IModuleIoDecl moduleIO = Fun.Find(decl => GenH.StrEqCI(decl.Id, genIOObj.Decl.IOID),
						currentDevObj.Instance.MetaData.Ios);

					IIoMapping map = Fun.Find(ioMap => GenH.StrEqCI(ioMap.DeclId, moduleIO.Id),
						currentDevObj.Instance.IoMapping);

					if (map == null || map is IoAutoMapping)
					{
						Guid gModuleInstance = currentDevObj.Instance.InstanceGuid;
						IDeviceObject deviceObj = genIOObj.Device.GetDevice(false);
						if (deviceObj == null)
							return false;

						// The location is rebuilt on the real device path while keeping connector,
						// parameter and element path from the hidden one.
						ParamLoc loc = new ParamLoc(new DPath(OH.GetObjPath(deviceObj)),
							genIOObj.ParamLoc.ConnectorId, genIOObj.ParamLoc.ParameterId, genIOObj.ParamLoc.SubElemPath
							, genIOObj.ParamLoc.VisibleParamName);
						IIoChannel conn = new IoChannel(loc);

						IUndoableAction autoMapAct = DGH.AutoMapAction(args.ProjectHandle, gModuleInstance, moduleIO.Id, conn);
						args.UndoManager.AddAction(autoMapAct);

						//undo automap with null connection if automap existed before
						if (map != null)
							DGH.AutoMapAction(args.ProjectHandle, gModuleInstance, moduleIO.Id, null).Undo();

						autoMapAct.Redo(); //redo at the end cause same Action instance

					}
				}
			}

			//Recurse for children
			bool bOk = true;
			foreach (IGenDevModuleObj child in currentDevObj.Children)
			{
				if (!AddIOs(args, child, topDevName, topDevHiddenName))
					bOk = false;
			}

			return bOk;
		}

		#endregion IO stuff

		#region InstRef stuff

		/// <summary>
		/// internal function to add for all modules in the current tree and sets related names
		/// </summary>
		/// <param name="args"></param>
		/// <param name="currentDevObj"></param>
		/// <returns></returns>
		public bool AddInstRefs(IGeneratorArgs args, IGenDevModuleObj currentDevObj)
		{
			//Add each InstanceRef
			foreach (IGenDevInstRefObj instRefObj in currentDevObj.InstRefs.Values)
			{
				IModuleInstRef instRef = Fun.Find(ir => GenH.StrEqCI(ir.DeclId, instRefObj.Decl.InstRefID),
						currentDevObj.Instance.InstReferences);

				// Only demands with a found FB replace the "(AUTO)" placeholder; unlike the IO
				// path the action is not added to the undo manager.
				if (instRef is InstRefAutoMapping && instRefObj.TargetFB != null)
				{
					IUndoableAction mapAction = DGH.MapInstRefAction(currentDevObj, instRefObj.Decl.InstRefID,
						new InstRefAutoMapping(instRefObj.Decl.InstRefID, new List<string>(Fun.Tuple(instRefObj.TargetFB)))
						, instRef);
					mapAction.Redo();
				}
			}

			//recurse for all modules in tree
			bool bOk = true;
			foreach (IGenDevModuleObj child in currentDevObj.Children)
			{
				if (!AddInstRefs(args, child))
					bOk = false;
			}

			return bOk;
		}
		#endregion InstRef stuff



		#endregion ---------- Create tree structures with devices/ios/instancereferences ----------

		#region ---------- for GenCommands.cs ----------

		/// <summary>
		/// add devices to project (if nonexistent)
		/// </summary>
		public static bool AddDevices(IGeneratorArgs args, GenDevStoredDevices newStoredDevices, IGenDevModuleObj parentDevObj)
		{
			bool success = true;
			// Toplevel devices are not created, since they already exist in the project.
			if (!(parentDevObj is IGenDevToplevelModuleObj)) //settle toplevel devices later
			{
				if (!CreateDeviceObjects(args, newStoredDevices, parentDevObj))
					return false;
				AddAndSetParametersOfModule(args.ProjectHandle, args.Logger, parentDevObj, false);
			}
			foreach (IGenDevModuleObj child in parentDevObj.Children)
			{
				if (!AddDevices(args, newStoredDevices, child))
					success = false;
			}
			return success;
		}

		/// <summary>
		/// tries to insert devices that are necessary but not laid for the module owning devObj
		/// </summary>
		/// <param name="args"></param>
		/// <param name="newStoredDevices"></param>
		/// <param name="devObj"></param>
		/// <returns></returns>
		public static bool CreateDeviceObjects(IGeneratorArgs args, GenDevStoredDevices newStoredDevices, IGenDevModuleObj devObj)
		{
			string stError;

			for (int nDev = 0; nDev < devObj.Devices.Values.Count; nDev++)
			{
				IGenDevDeviceObj deviceDecl = Fun.Nth(nDev, devObj.Devices.Values);
				IDeviceObject dev = deviceDecl.SetDevice(false, true, out stError);
				if (stError != string.Empty)
					args.Logger.Log(ELogSeverity.Error, new LoggerPosObject(args.ProjectHandle, devObj.Instance.InstanceGuid, -1, 0), stError);
				if (dev != null)
				{
					newStoredDevices.Set(deviceDecl, dev.MetaObject.ObjectGuid);
					// Cache is refreshed after each created device so later wildcard devices see
					// earlier ones.
					SetAllAutoInsertedDevices(devObj, newStoredDevices, false);
				}
				else if (!deviceDecl.AutoInserted)
					return false;
			}
			return true;
		}

		/// <summary>
		/// find device and set requested values and parameters
		/// </summary>
		/// <param name="nProj"></param>
		/// <param name="logger"></param>
		/// <param name="devObj"></param>
		/// <param name="bHiddenAndTransient"></param>
		public static void AddAndSetParametersOfModule(int nProj, ILogger logger, IGenDevModuleObj devObj, bool bHiddenAndTransient)
		{
			foreach (string target in devObj.Parameters.Keys)
			{
				foreach (IGenDevParameterDecl decl in devObj.Parameters[target].ParameterDecls)
				{
					// Target devices are searched from this module up through its parents; the
					// nearest with a matching id wins.
					IGenDevDeviceObj genDev = FindDeviceInParents(devObj, target);

					if (genDev == null)
					{
						if (logger != null)
							logger.Log(ELogSeverity.Warning,
								new LoggerPosObject(nProj, devObj.Instance.InstanceGuid, -1, 0),
								string.Format(Strings.DevGen_Warn_DevNotFound_2, target, devObj.Instance.InstanceName));
						continue;
					}
					if (genDev.GetDevice(bHiddenAndTransient) == null)
						continue;
					IDeviceObject deviceW = OH.ResolveW<IDeviceObject>(genDev.GetDevice(bHiddenAndTransient));
					AddAndSetParameter(nProj, logger, devObj, decl, deviceW);
				}
			}
		}

		/// <summary>
		/// tries to find the device for devObj in the devObjs or its parents devices
		/// </summary>
		/// <param name="devObj"></param>
		/// <param name="stTargetDev"></param>
		/// <returns></returns>
		private static IGenDevDeviceObj FindDeviceInParents(IGenDevModuleObj devObj, string stTargetDev)
		{
			IGenDevDeviceObj genDev = null;
			for (IGenDevModuleObj modObj = devObj; modObj != null; modObj = modObj.Parent)
			{
				genDev = Fun.Find(gdo => GenH.StrEqCI(gdo.Decl.DeviceID, stTargetDev),
					modObj.Devices.Values);
				if (genDev != null)
					break;

			}
			return genDev;
		}

		/// <summary>
		/// add parameter to module using decl
		/// </summary>
		/// <param name="nProj"></param>
		/// <param name="logger"></param>
		/// <param name="devObj"></param>
		/// <param name="decl"></param>
		/// <param name="deviceW"></param>
		/// <returns></returns>
		private static bool AddAndSetParameter(int nProj, ILogger logger, IGenDevModuleObj devObj, IGenDevParameter decl, IDeviceObject deviceW)
		{
			using (new CommitWrapper(deviceW.MetaObject))
			{
				if (decl is IGenDevSetParameterDecl)
				{
					IGenDevSetParameterDecl sDecl = (IGenDevSetParameterDecl)decl;
					IParameter par = DGH.GetParameter(deviceW, decl.ConnectorID, decl.ParameterID);
					if (par == null)
					{
						if (logger != null)
							logger.Log(ELogSeverity.Warning, new LoggerPosObject(nProj, devObj.Instance.InstanceGuid, -1, 0),
							   string.Format(Strings.DevGen_Warn_ParNotFound_2, sDecl.ParameterID, deviceW.MetaObject.Name));
						return false;
					}
					DPath subelemPath;
					IDataElement dataElem = IOH.GetSubElem(par, new DPath(decl.ElemPath, '.'), out subelemPath);
					if (dataElem == null)
					{
						if (logger != null)
							logger.Log(ELogSeverity.Warning, new LoggerPosObject(nProj, devObj.Instance.InstanceGuid, -1, 0),
								string.Format(Strings.DevGen_Warn_SubElemNotFound_3, sDecl.ElemPath, sDecl.ParameterID, deviceW.MetaObject.Name));
						return false;
					}
					dataElem.Value = sDecl.Value;
				}
				else if (decl is IGenDevAddParameterDecl)
				{
					IGenDevAddParameterDecl adDecl = (IGenDevAddParameterDecl)decl;
					IParameter par = DGH.AddOrGetParameter(deviceW, adDecl.ConnectorID, adDecl.ParameterID, adDecl.ParameterName, adDecl.ParameterType);
					// With no logger a failure to add falls through and returns true.
					if (par == null && logger != null)
					{
						logger.Log(ELogSeverity.Warning, new LoggerPosObject(nProj, devObj.Instance.InstanceGuid, -1, 0),
							   string.Format(Strings.DevGen_Warn_ParNotAdded_2, adDecl.ParameterID, deviceW.MetaObject.Name));
						return false;
					}
				}
			}
			return true;
		}
		#endregion ---------- for GenCommands.cs -------------


		#endregion ------------------------ Methods ---------------------------------------------------

		#region ---------------------- Fields --------------------------------------------------------
		private IList<IGenDevToplevelModuleObj> m_DevTree;
		#endregion ------------------- Fields --------------------------------------------------------
		private static GenDevStoredDevices s_StoredHiddenDevices = new GenDevStoredDevices();
	}
	#endregion ---------------------- Genrator for devices --------------------------------------------
}
