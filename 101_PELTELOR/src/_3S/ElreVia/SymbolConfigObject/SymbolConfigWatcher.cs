/*
 * Watches editor events and keeps each application's symbol configuration object in step with
 * them. It subscribes once to online, language-model, compiler-version, object and device events,
 * and every handler looks up the symbol configuration belonging to the affected application before
 * acting. A configuration with GenerateAsSeparateApplication set is pushed with UpdateOnTarget
 * after login or download. Otherwise its language model is supplied during compilation, and its
 * XML export is regenerated on offline boot. Other handlers transfer the XML file to the device,
 * refresh or unload the IecVarAccess library, and delete stale XML files after a rename.
 * InitializeIfNecessary must run before any of this happens, and bInitialized keeps the handlers
 * from being attached twice.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject
{
    using Trace = System.Diagnostics.Trace; // PELTELOR.ElreVia.Trace is a namespace here
	using System;
	using System.IO;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.PlcLogicObject;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.LibManObject;

	static class SymbolConfigWatcher
	{
		/// <summary>
		/// After the first complete run this returns immediately; the flag is set only after every
		/// subscription has been made.
		/// </summary>
		public static void InitializeIfNecessary()
		{
			if (bInitialized)
				return;

			// initialize SymbolConfig object events
			APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnAfterLogin);
			((IOnlineManager2)APEnvironment.OnlineMgr).DuringApplicationDownload += new DuringApplicationDownloadEventHandler(OnDuringDownload);
			((IOnlineManager8)APEnvironment.OnlineMgr).AfterApplicationDownload2 += new AfterApplicationDownload2EventHandler(OnAfterDownload2);
			APEnvironment.OnlineMgr.AfterOfflineBootApplication += new AfterOfflineBootApplicationEventHandler(OnAfterOfflineBootapplication);
			((ILanguageModelManager21)APEnvironment.LanguageModelMgr).BeforeCompile += new CompileEventHandler(OnLanguageModelMgr_BeforeCompile);
			((ILanguageModelManager21)APEnvironment.LanguageModelMgr).AddLateLanguageModel += new AddLanguageModelEventHandler(OnLanguageModelMgr_AddLateLanguageModel);
			((ILanguageModelManager21)APEnvironment.LanguageModelMgr).AfterSimulationModeChanged += LanguageModelMgr_AfterSimulationModeChanged;
			((ILanguageModelManager21)APEnvironment.LanguageModelMgr).AfterLazyLibraryLoad += OnAfterLazyLibraryLoad;
			((ICompilerVersionManager2)APEnvironment.CompilerVersionMgr).CompilerVersionChanged += OnCompilerVersionChanged;
			APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
			APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(OnObjectRenamed);
			APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(OnDeviceUpdated);

			bInitialized = true;
		}

		/// <summary>
		/// Pushes the configuration after login only when the application has a symbol
		/// configuration child that can be read.
		/// </summary>
		private static void OnAfterLogin(object sender, OnlineEventArgs e)
		{
			Guid guidAppl = e.GuidObject;
			IMetaObjectStub mos = Common.GetChildSymbolConfigIf(guidAppl);
			if (mos == null)
				return;

			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			if (mo == null)
				return;

			IOnlineApplication onl = APEnvironment.OnlineMgr.GetApplication(guidAppl);
			// When the application is online, the push happens only if a reference compile context
			// exists, the online code and data ids are non-empty and equal the compiled ids, and
			// the language model is up to date. With no online application these checks are
			// skipped entirely.
			if (onl != null)
			{
				ICompileContext cc =
					APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(guidAppl);
				if (cc == null)
					return;

				Guid guidCodeApp = Guid.Empty, guidDataApp = Guid.Empty;
				APEnvironment.LanguageModelMgr.GetCompiledIds(guidAppl, out guidCodeApp, out guidDataApp);
				bool bRet;
				if ((onl.CodeId == Guid.Empty)
					|| (onl.DataId == Guid.Empty)
					|| (onl.CodeId != guidCodeApp)
					|| (onl.DataId != guidDataApp)
					|| !APEnvironment.LanguageModelMgr.IsUpToDate(guidAppl, out bRet))
				{
					return;
				}
			}

			// Only configurations generated as a separate application are pushed; false marks the
			// push as not being an online change.
			if (mo.Object is SymbolConfigObject symbolconfig
				&& symbolconfig.GenerateAsSeparateApplication)
			{
				symbolconfig.UpdateOnTarget(false);
			}
		}

		private static void OnDuringDownload(object sender, OnlineEventArgs e)
		{
			SymbolConfigObject symbolconfig = Common.GetSymbolConfigObjectForApplication(e.GuidObject);
			if (symbolconfig == null)
				return;

			// bChange becomes true only for OnlineDownloadEventArgs whose KindOf is Change; any
			// other argument type is treated as a full download.
			bool bChange = false;
			OnlineDownloadEventArgs odea = e as OnlineDownloadEventArgs;
			if (odea != null)
				bChange = (KindOfDownloadCommand.Change == odea.KindOf);

			if (symbolconfig.GenerateAsSeparateApplication)
				symbolconfig.UpdateOnTarget(bChange);
		}

		/// <summary>
		/// evaluates the device, whose devicedescription corresponds to given applicationGuid
		/// - assigned to the application through it's own devicedescription
		/// </summary>
		/// <param name="guidAppl">guid of application</param>
		/// <returns>device whose tag corresponds to application's hardwaretag, or null</returns>
		private static IDeviceObject GetDevice(Guid guidAppl)
		{
			// The application is always looked up in the primary project, while the device is read
			// with the application's own project handle.
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return null;

			if (guidAppl == Guid.Empty)
				return null;

			IMetaObject moAppl = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidAppl);
			if (moAppl == null)
				return null;

			IApplicationObject appl = moAppl.Object as IApplicationObject;
			if ((appl == null) || (appl.DeviceGuid == Guid.Empty))
				return null;

			IMetaObject moDevice = APEnvironment.ObjectMgr.GetObjectToRead(moAppl.ProjectHandle, appl.DeviceGuid);
			if (moDevice == null)
				return null;

			return moDevice.Object as IDeviceObject;
		}

		private static void OnAfterDownload2(object sender, OnlineEventArgs e)
		{
			SymbolConfigObject soc = Common.GetSymbolConfigObjectForApplication(e.GuidObject);
			if (soc != null)
			{
				// The XML export is produced when either TransferXMLOnly or GenerateAddressInfo is
				// set, but it is sent to the device only for TransferXMLOnly; the out values are
				// unused here.
				bool bTransferFile = soc.TransferXMLOnly;
				if (bTransferFile || soc.GenerateAddressInfo)
				{
					// create XML only 
					bool bRunStart;
					SymbolConfigSignatureTable usedSigTable, usedTypeTable;
					soc.GenerateXmlExportfile(out bRunStart, out usedSigTable, out usedTypeTable);

					// Here e must be an OnlineDownloadEventArgs, because the direct cast throws
					// otherwise.
					if (bTransferFile)
					{
						// transfer XML to target
						TransferXMLFile(soc, e.GuidObject, ((OnlineDownloadEventArgs)e).KindOf);
					}

				} // bTransferFile || soc.GenerateAddressInfo
			}
		}

		/// <summary>
		/// Only integrated configurations, not separate-application ones, regenerate their XML
		/// export after an offline boot application is created.
		/// </summary>
		private static void OnAfterOfflineBootapplication(object sender, OnlineEventArgs e)
		{
			SymbolConfigObject soc = Common.GetSymbolConfigObjectForApplication(e.GuidObject);
			if (soc != null && !soc.GenerateAsSeparateApplication)
			{
				bool bRunStart;
				SymbolConfigSignatureTable usedSigTable, usedTypeTable;
				soc.GenerateXmlExportfile(out bRunStart, out usedSigTable, out usedTypeTable);
			}
		}

		/// <summary>
		/// Starts an asynchronous download and polls it every 10 ms, reporting progress and pumping
		/// the UI message loop between polls, until the wait handle is signalled.
		/// </summary>
		private static void FileTransfer(IOnlineDevice2 online, AuthFileStream file, string sTargetName)
		{
			DownloadProgress downloadResult = default(DownloadProgress);
			long lCurrentBytes = 0;
			long lMaxBytes = 0;
			IFileDownload2 fileDownload = (IFileDownload2)online.CreateFileDownload(file, sTargetName);
			// Checked transfer is switched off whenever the download object supports it.
			if (fileDownload is ICheckedFileTransfer cfile)
				cfile.DisableCheckedFileTransfer();

			IAsyncResult handle = fileDownload.BeginDownload(true, null, null);
			IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			progressCallback.Abortable = true;

			try
			{
				long currentBytes = 0;
				while (!handle.AsyncWaitHandle.WaitOne(10, false))
				{
					fileDownload.GetProgress(handle, out downloadResult, out lCurrentBytes, out lMaxBytes);
					// make progress
					switch (downloadResult)
					{
						case DownloadProgress.Initialize:
							progressCallback.TaskProgress("Initialize", 0);
							break;

						case DownloadProgress.InProgress:
							// Reports only the bytes added since the previous poll; for example,
							// readings of 1000 and then 2500 report 1000 and then 1500.
							progressCallback.TaskProgress("Download", (int)(lCurrentBytes - currentBytes));
							currentBytes = lCurrentBytes;
							break;

						case DownloadProgress.Filling:
							progressCallback.TaskProgress("Finish", 0);
							break;

						default:
							break;

					}

					// aborted by user?
					if (progressCallback.Aborting)
					{
						// Cancelling does not leave the loop; polling continues until the download
						// signals completion.
						fileDownload.CancelDownload(handle);
					}

					Application.DoEvents();
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex);
				// Any exception raised while polling is written to debug output and replaced by a
				// generic exception, and the progress display is finished in every case.
				throw new Exception("File transfer failed");
			}
			finally
			{
				progressCallback.Finish();
			}

			// EndDownload is reached only when polling completed without an exception.
			fileDownload.EndDownload(handle);
		}

		private static void TransferXMLFile(SymbolConfigObject symbolconfig, Guid guidAppl, KindOfDownloadCommand kindOfCommand)
		{
			// The file is opened before any check, so the finally block closes it even on the
			// early returns below.
			AuthFileStream file = AuthFile.Open(symbolconfig.GetXMLFilename(), FileMode.Open);
			try
			{
				IDeviceObject dev = GetDevice(guidAppl);
				if (dev == null)
					return;

				IOnlineDevice2 online = APEnvironment.OnlineMgr.GetOnlineDevice(dev.MetaObject.ObjectGuid) as IOnlineDevice2;

				if (online == null)
					return;

				if (!online.IsConnected)
					return;

				string sShortName = null;
				string sBootName = null;

				// A change command sends the file as "<app>.boot.xml" and any other command sends
				// it as "<app>.xml"; exactly one of the two names is set, so one transfer happens.
				if (kindOfCommand == KindOfDownloadCommand.Change) // change-command
					sBootName = symbolconfig.GetAppName() + ".boot.xml";
				else // download-command
					sShortName = symbolconfig.GetAppName() + ".xml";

				if (sShortName != null)
					FileTransfer(online, file, sShortName);

				if (sBootName != null)
				{
					// rewind
					file.Position = 0;
					FileTransfer(online, file, sBootName);
				}
			}
			finally
			{
				// close file
				file.Close();
			}
		}

		/// <summary>
		/// Reacts only when the PLC logic object named in the arguments exists in the primary
		/// project, and then walks its subtree.
		/// </summary>
		private static void LanguageModelMgr_AfterSimulationModeChanged(object sender, SimulationModeArgs args)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return;

			int nProjectHandle = project.Handle;
			if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, args.PlCLogicObjectGuid))
				return;

			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, args.PlCLogicObjectGuid);
			UpdateLanguageModelAfterSimulationModeChangedRecursively(mos);
		}

		/// <summary>
		/// Recurses into child applications. For symbol configuration children whose direct IO
		/// access is enabled and has no obstacles, it puts their language model again; all other
		/// children are ignored.
		/// </summary>
		private static void UpdateLanguageModelAfterSimulationModeChangedRecursively(IMetaObjectStub parent)
		{
			foreach (Guid guidChild in parent.SubObjectGuids)
			{
				IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(parent.ProjectHandle, guidChild);
				if (typeof(IApplicationObject).IsAssignableFrom(child.ObjectType))
				{
					UpdateLanguageModelAfterSimulationModeChangedRecursively(child);
				}
				else if (typeof(SymbolConfigObject).IsAssignableFrom(child.ObjectType))
				{
					SymbolConfigObject soc = (SymbolConfigObject)APEnvironment.ObjectMgr.GetObjectToRead(child.ProjectHandle, child.ObjectGuid).Object;
					if (soc.EnableDirectIoAccessSetting
						 && soc.CheckEffectiveDirectIoAccess() == DirectIoAccessObstacles.None
					)
					{
						APEnvironment.LanguageModelMgr.PutLanguageModel(soc, true);
					}
				}
			}
		}

		private static void OnLanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
		{
			// Compiles with no application guid are ignored.
			Guid guidAppl = e.ApplicationGuid;
			if (guidAppl == Guid.Empty)
				return;

			SymbolConfigObject symbolconfig = Common.GetSymbolConfigObjectForApplication(guidAppl);
			if (symbolconfig != null)
			{
				symbolconfig.TryToInsertIecVaraccessLibrary(guidAppl);

				// NOTE: we want to be sure, that clear-values is executed after ALL stuff
				//			 is done, including the inserting of the IecVarAccess library
				symbolconfig.ClearCachedValues();
			}
		}

		private static void OnAfterLazyLibraryLoad(object sender, EventArgs eventArgs)
		{
			// Acts only when GE_V35_8_30 holds and GE_V35_9_0 does not; every other compiler
			// version returns here.
			if (CompilerVersions.GE_V35_9_0 || !CompilerVersions.GE_V35_8_30)
				return;

			var referenceContext = APEnvironment.LanguageModelMgr.ReferenceContexts;
			if (referenceContext == null || referenceContext.Length == 0)
				return;

			foreach (ICompileContext refcontext in referenceContext)
			{
				// Only applications whose reference context holds the
				// __SymbolConfigChangeDetection signature have their integrated configuration's
				// language model put again.
				if (refcontext.GetSignature("__SymbolConfigChangeDetection") != null)
				{
					Guid guidApplication = refcontext.ApplicationGuid;
					SymbolConfigObject symbolconfig = Common.GetSymbolConfigObjectForApplication(guidApplication);
					if (symbolconfig != null && !symbolconfig.GenerateAsSeparateApplication)
					{
						APEnvironment.LanguageModelMgr.PutLanguageModel(symbolconfig, true);
					}
				}
			}
		}

		private static void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return;

			// Check for all symbol configuation objects of the project.
			Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
			// Scans every object in the primary project. Each symbol configuration refreshes its
			// library, then its OPC UA settings using the old and new versions, and clears its
			// cache last.
			foreach (Guid guid in allObjects)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
				if (typeof(SymbolConfigObject).IsAssignableFrom(mos.ObjectType))
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, mos.ObjectGuid);
					if (mo != null)
					{
						if (mo.Object is SymbolConfigObject symbolconfig)
						{
							symbolconfig.TryToRefreshIecVaraccessLibrary();
							symbolconfig.RefreshOPCUAContentSettings(args.PreviousCompilerVersion, args.NewCompilerVersion);
							symbolconfig.ClearCachedValues();
						}
					}

				}
			}
		}

		private static void OnLanguageModelMgr_AddLateLanguageModel(object sender, AddLanguageModelEventArgs e)
		{
			Guid guidAppl = e.ApplicationGuid;
			if (guidAppl == Guid.Empty)
				return;

			// Only integrated configurations take part here; separate-application ones return
			// before any generation.
			IMetaObjectStub mosSymbolconfig = Common.GetChildSymbolConfigIf(guidAppl);
			if (mosSymbolconfig == null)
				return;

			bool bRunStart = false;
			SymbolConfigSignatureTable usedSigTable = null;
			SymbolConfigSignatureTable usedTypeTable = null;

			IMetaObject mo;

			mo = APEnvironment.ObjectMgr.GetObjectToRead(mosSymbolconfig.ProjectHandle, mosSymbolconfig.ObjectGuid);
			SymbolConfigObject soc = mo?.Object as SymbolConfigObject;
			if (soc == null || soc.GenerateAsSeparateApplication)
				return;
			// Produces the language model text together with the XML export, and reports through
			// bRunStart whether the selected signatures and types must be written back.
			string lmObject = soc.GenerateLanguageModelAndXmlExportFile(out bRunStart, out usedSigTable, out usedTypeTable);
			if (lmObject != null)
			{
				e.LanguageModelList.AddLanguageModel(lmObject);
				try
				{
					// A copy of the model is written as UTF-16 little-endian with a byte order
					// mark, but only when the debug path is set and exists; any failure there is
					// traced, not thrown.
					string sLmmDebugPath = Common.DebugPath;
					if (!string.IsNullOrEmpty(sLmmDebugPath) && Directory.Exists(sLmmDebugPath))
					{
						AuthFile.WriteAllText(Path.Combine(sLmmDebugPath, "SymbolConfigLmm.xml"), lmObject, new System.Text.UnicodeEncoding(false, true));
					}
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.Write(ex);
				}
			}

			if (bRunStart)
			{
				mo = null;
				try
				{
					// Writes back the tables returned by the generation call into a modifiable
					// copy of the object and commits it with SetObject(mo, true).
					mo = APEnvironment.ObjectMgr.GetObjectToModify(mosSymbolconfig.ProjectHandle, mosSymbolconfig.ObjectGuid);
					if (mo != null)
					{
						soc = mo.Object as SymbolConfigObject;
						if (soc != null)
						{
							usedSigTable.UpdateCollection(soc.SelectedSignatures);
							usedTypeTable.UpdateCollection(soc.SelectedTypes);
						}

						APEnvironment.ObjectMgr.SetObject(mo, true, typeof(SymbolConfigWatcher));
						// Clearing mo after the commit keeps the finally block from releasing an
						// object that is already committed.
						mo = null;
					}
				}
				catch
				{
					// Any failure while writing back is reported as write-protected and then
					// rethrown; the finally block releases the object without saving.
					Common.AddSymbolConfigurationMessage(Strings.SymbolConfig_Error_SymbolConfigWriteProtected, Severity.Error);
					throw;
				}
				finally
				{
					if (mo != null)
						APEnvironment.ObjectMgr.SetObject(mo, false, typeof(SymbolConfigWatcher));
				}
			}
		}

		private static void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			try
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				if (project == null || project.Handle != e.ProjectHandle)
					return;

				SymbolConfigObject symbolconfig = Common.GetSymbolConfigObjectForApplication(e.ObjectGuid);
				if (symbolconfig == null)
					return;

				string sXMLFile = symbolconfig.GetXMLFilename();
				// The old file name is built by cutting the new name and ".xml" off the end of the
				// current path. For example, "C:\out\App2.xml" renamed from App1: 15 - (4 + 4) = 7
				// characters remain, giving "C:\out\App1.xml".
				int nOffset = e.NewName.Length + ".xml".Length;
				string sOldXMLFile = sXMLFile.Substring(0, sXMLFile.Length - nOffset) + e.OldName + ".xml";
				LongPathFile.Delete(sOldXMLFile, false, true);
			}
			catch (Exception ex)
			{
				// Renames outside the primary project, and any failure here, leave the old file in
				// place; exceptions are only traced.
				System.Diagnostics.Trace.Write(ex);
			}
		}

		private static void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			// Only the removal of a symbol configuration triggers the library unload.
			if (!(e.MetaObject.Object is ISymbolConfigObject))
				return;

			try
			{
				string[] toCheck = System.Linq.Enumerable.ToArray(((ILibraryLoader3)APEnvironment.LibraryLoader).GetReferencedLibraries(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid, null, null));
				bool resultIgnored;
				// A referenced library correlating with the IecVarAccess system reference is
				// unloaded by name; otherwise the IecVarAccess placeholder is unloaded. Any
				// exception during either path is discarded.
				string correlatingLibName = SymbolConfigObject.FindCorrelatingLibIf("IecVarAccess, 3.3.1.20 (System)", toCheck, out resultIgnored);
				if (correlatingLibName != null)
				{
					APEnvironment.LibraryLoader.UnloadSystemLibrary(correlatingLibName, e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);
				}
				else
				{
					((ILibraryLoader6)APEnvironment.LibraryLoader).UnloadSystemPlaceholderLibrary("IecVarAccess", e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid, Guid.Empty);
				}
			}
			catch
			{
			}
		}

		private static void OnDeviceUpdated(object sender, DeviceEventArgs e)
		{
			// Reacts only to devices whose identification type equals 4096.
			if (e.DeviceIdentification.Type != 4096)
				return;

			IMetaObjectStub moDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid);
			foreach (Guid guidSub in moDevice.SubObjectGuids)
			{
				IMetaObjectStub moSub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidSub);
				if (!typeof(IPlcLogicObject).IsAssignableFrom(moSub.ObjectType))
					continue;

				// A new IecVarAccess library might be inserted, set its messages dirty:
				foreach (Guid guidSub2 in moSub.SubObjectGuids)
				{
					SymbolConfigObject symbolConfig = Common.GetSymbolConfigObjectForApplication(guidSub2);
					if (symbolConfig != null)
						symbolConfig.TryToRefreshIecVaraccessLibrary(guidSub2);
				}
				// Only the first PLC logic child of the device is processed, because the loop ends
				// after it.
				break;
			}
		}

		/// <summary>
		/// Set by InitializeIfNecessary once every handler is attached and never reset.
		/// </summary>
		private static bool bInitialized = false;
	} // SymbolConfigWatcher
} // namespace _3S.ElreVia.SymbolConfigObject
