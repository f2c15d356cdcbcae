/*
 * Downloads the compiled application to the connected device and creates its boot project there.
 * The outer Download can regenerate code first. It then fetches the download info and picks one of
 * two transfers. The compact transfer builds the image in memory first; the plain transfer lets
 * the download command build the image itself. Both transfers are wrapped in optional file syncs
 * before and after the boot project transfer and end with an after-download notification. The
 * stored data and code identifiers and the application state are shared by both transfers.
 * CreateBootProject either copies boot files for encrypted applications or asks the device through
 * a boot-project command, and a private helper maps a retain variable write onto its implicit
 * retain variable.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region ElreviaApplication
	public partial class OnlineApplication : IOnlineApplication22
	{
		#region IOnlineApplicationOnlineChange2 Members



        /// <summary>
        /// Runs the whole download sequence: optional code generation, target settings lookup,
        /// download info, the chosen transfer with its file syncs, and finally the notification
        /// whose code depends on the transfer kind.
        /// </summary>
        internal void Download(bool bOnlineChange, bool bGenerateCode, BootProjectTransferMode transferMode)
        {
            bool bUpToDate;
            if (bGenerateCode)
            {
                bUpToDate = false;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 1))
                {
                    bool bUnknownVariables;
                    // The newer compile context interface is preferred; if the context does not
                    // implement it, the language model manager's own check is used instead. The
                    // unknown-variables result is not used here.
                    ICompileContext5 comcon = APEnvironment.LanguageModelMgr.GetCompileContext(this.ApplicationGuid) as ICompileContext5;
                    if (comcon != null)
                    {
                        bUpToDate = comcon.IsUpToDate(out bUnknownVariables);
                    }
                    else
                    {
                        bUpToDate = APEnvironment.LanguageModelMgr.IsUpToDate(this.ApplicationGuid, out bUnknownVariables);
                    }
                }
                else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 2, 10))
                {
                    bool bUnknownVariables;
                    bUpToDate = APEnvironment.LanguageModelMgr.IsUpToDate(this.ApplicationGuid, out bUnknownVariables);
                }

                if (!bUpToDate)
                {
                    // A false return aborts the whole operation before anything is sent to the
                    // device.
                    if (!APEnvironment.LanguageModelMgr.GenerateCode(this.ApplicationGuid, bOnlineChange, false))
                    {
                        throw new GenerateCodeFailedException(Strings.GenerateCodeFailed);
                    }
                }
            }
            IDeviceObject deviceObj = GetDeviceObjectFromGuid(this.DeviceGuid);
            // Target settings come from the device identification of the device object this
            // application belongs to; the compact-download setting read from them chooses the
            // transfer below.
            PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObj.DeviceIdentification);

			bool isCompact = LocalTargetSettings.CompactDownload.GetBoolValue(targetSettings);
            // Both transfers need the download info; a null result stops the operation with an
            // error naming the application.
            IDownloadInfo dli = APEnvironment.LanguageModelMgr.GetDownloadInfo(this.ApplicationGuid, bOnlineChange, false);
            if (dli == null)
            {
                throw new OnlineManagerException(String.Format(Strings.ErrNoDownloadInfo, this.ApplicationName));
            }
			if (isCompact)
			{
				// The sync after the transfer is requested only if the sync before it actually
				// ran, because the after-transfer call skips the device support checks.
				bool bSyncDone = this.DownloadSyncFilesChecked(bOnlineChange, SyncOnlineFileTiming.BeforeBootProjectTransfer);
				DownloadCompact(bOnlineChange, dli, transferMode);
				if (bSyncDone)
				{
					this.DownloadSyncFilesChecked(bOnlineChange, SyncOnlineFileTiming.AfterBootProjectTransfer);
				}
				// The compact transfer reports one notification code whether or not an online
				// change was requested, unlike the plain transfer below.
				this.OnAfterDownload2(48);
			}
			else
			{
				bool bSyncDone = this.DownloadSyncFilesChecked(bOnlineChange, SyncOnlineFileTiming.BeforeBootProjectTransfer);
				Download(bOnlineChange, dli, transferMode);
				if (bSyncDone)
				{
					this.DownloadSyncFilesChecked(bOnlineChange, SyncOnlineFileTiming.AfterBootProjectTransfer);
				}
				// The plain transfer reports a different notification code for an online change
				// (6) than for a full download (5).
				if (bOnlineChange)
				{
					this.OnAfterDownload2(6);
				}
				else
				{
					this.OnAfterDownload2(5);
				}
			}
		}

		// Syncs the download files if the device supports it
		// Returns true if the files were synced
		private bool DownloadSyncFilesChecked(bool bOnlineChange, SyncOnlineFileTiming timing)
        {
			// Stays false unless the checks below confirm support, so the sync is skipped when the
			// device is not an IOnlineDevice17, reports an empty device object guid or runs an
			// older runtime.
			bool bDoSync = false;

			// Always skip during fast online change
            if (bOnlineChange)
            {
				// A fast online change skips both sync points: the caller gets false before the
				// transfer and therefore never requests the second sync.
				ICompileContext19 comcon19 = APEnvironment.LanguageModelMgr.GetCompileContext(this.ApplicationGuid) as ICompileContext19;
				if(comcon19 != null && comcon19.bFastOnlineChange)
				{
					return false;
				}
            }

			// The sync after the boot project transfer is only requested if the sync before it was done,
			// otherwise only runtime systems of version 3.5.5.0 and later are checked for support
            if (timing == SyncOnlineFileTiming.AfterBootProjectTransfer)
            {
				bDoSync = true;
            }
            else if ((this.OnlineDevice is IOnlineDevice17)
				&& ((IOnlineDevice17)this.OnlineDevice).RuntimeSystemVersion >= RTS_VERSION_3550
				&& ((IOnlineDevice10)(IOnlineDevice17)this.OnlineDevice).DeviceObjectGuid != Guid.Empty)
            {
					// Any failure while reading the device object or its settings, or while
					// probing the device, counts as no support instead of failing the download.
					try
					{
						IDeviceObject deviceObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, ((IOnlineDevice10)(IOnlineDevice17)this.OnlineDevice).DeviceObjectGuid).Object as IDeviceObject;
						PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObj.DeviceIdentification);

						// Skip check for explicit feature support if the device doesn't have the setting
						PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings2 tgtSettings2 = targetSettings as PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings2;
						if (tgtSettings2 != null)
						{
							// Check file transfer flag only if old-style settings (feature-file-transfer-ex) are not supported
							if (tgtSettings2.HasSetting(LocalTargetSettings.OnlyExplicitFeaturesSupported.Path)
								&& LocalTargetSettings.OnlyExplicitFeaturesSupported.GetBoolValue(targetSettings))
							{
								// When only explicit features are supported, a missing file
								// transfer setting leaves the sync off rather than reading a
								// default.
								if (tgtSettings2.HasSetting(LocalTargetSettings.FileTransferSupported.Path))
								{
									bDoSync = LocalTargetSettings.FileTransferSupported.GetBoolValue(targetSettings);
								}
							}
							else	// Old-style settings are supported, simply take them.
							{
								bDoSync = LocalTargetSettings.FileTransferSupported.GetBoolValue(targetSettings);
							}
						}
						else
						{
							bDoSync = LocalTargetSettings.FileTransferSupported.GetBoolValue(targetSettings);
						}

						// Try getting some of the feature's functions as a final check
						if (bDoSync)
						{
							// Even when the settings claim support, the device itself must pass
							// the helper's probe, so a mismatch between settings and device turns
							// the sync off.
							if (!FileTransferHelper.CheckFileTransferSupport(this.OnlineDevice))
							{
								bDoSync = false;
							}
						}
					}
					catch
					{
						bDoSync = false;
					}
            }
			if (bDoSync)
			{
				// The sync uses this application's object guid and the given timing; the returned
				// flag tells the caller whether to request the matching after-transfer sync.
				APEnvironment.OnlineMgr.DownloadSyncFiles((IOnlineDevice10)(this.OnlineDevice as IOnlineDevice17), _onlapplobjectguid, null, timing, bOnlineChange);
			}
			return bDoSync;
		}

		/// <summary>
		/// Builds the full download image on the host and hands it to the download command as one
		/// stream with its byte count. Only full downloads are accepted: a request for an online
		/// change throws before any work is done.
		/// </summary>
		public void DownloadCompact(bool bOnlineChange, IDownloadInfo dli, BootProjectTransferMode transferMode)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(this.GetType().Name);

			//No online change supported
			if (bOnlineChange)
				throw new OnlineManagerException("No online change supported");

			// Only an online change with the data and code identifiers last downloaded has nothing
			// to send; a full download always runs so the application is replaced even when unchanged.
			if(bOnlineChange && dli.DataId == this._guidData && dli.CodeId == this._guidCode)
				return;

			IDeviceObject deviceObj = GetDeviceObjectFromGuid(this.DeviceGuid);
			uint nSize = 0;
			bool bSwapBytesOnTarget = false;

			// A big-endian target sets the swap flag passed to the image generator; every other
			// byte order leaves it false.
			if (this.TargetByteOrder == TargetByteOrder.BigEndian)
				bSwapBytesOnTarget = true;
			IOnlineApplicationObject5 appObj = GetOnlApplObjectFromGuid(this.ApplicationGuid) as IOnlineApplicationObject5;
			// The writer and its chunked memory stream hold the generated image until the download
			// command has sent it; the writer is closed only after Execute returns.
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(new PELTELOR.ElreVia.Utilities.ChunkedMemoryStream());
			CompactDownloadStream streamWriter = new CompactDownloadStream(bw);

			try
			{
				// Generate fills the writer and returns the number of bytes produced, which is
				// later passed to Execute as the image size.
				nSize = streamWriter.Generate(appObj, deviceObj.DeviceIdentification, bSwapBytesOnTarget, dli);
			}
			catch(Exception ex)
			{
				// The generator is told about the failure before the exception is translated: the
				// message "Code area too short" becomes an out-of-memory error, any other
				// non-empty message is embedded in the download-failed text, and an empty message
				// gives the plain download-failed text.
				streamWriter.Error();
				if (ex.Message == "Code area too short")
					throw new DeviceOutOfMemoryException(Strings.OutOfMemory);
				else if (ex.Message != "")
					throw new OnlineManagerException(String.Format(Strings.DownloadFailedWithDetails, ex.Message));
				else
					throw new OnlineManagerException(Strings.DownloadFailed);
			}

			streamWriter = null;

			if(bOnlineChange && dli.DataId == this._guidData && dli.CodeId == this._guidCode)
				return;

			// For a full download the application is marked empty before the transfer starts; the
			// state-changed event fires only when the state actually changes.
			if(!bOnlineChange && _appState != ApplicationState.Empty)
			{
				_appState = ApplicationState.Empty;
				if(ApplicationStateChanged != null)
					ApplicationStateChanged(this, new PELTELOR.ElreVia.Core.Online.OnlineEventArgs(this.ApplicationGuid));
			}

			DownloadCommand downloadCom = new DownloadCommand(this, bOnlineChange, false, transferMode);
			// Execute takes the stored data and code identifiers by reference, so after a
			// successful transfer they describe what is now on the device.
			downloadCom.Execute(ref this._guidData, ref this._guidCode, dli, bw, nSize);
			bw.Close();

			// The force list is reset after every executed transfer and before any reply is
			// examined, so it is reset even when the transfer is then reported as failed.
			this.ResetForceList();

			string[] unresolvedReferences = downloadCom.GetUnresolvedReferences();
			SignatureMismatch[] signatureMismatches = downloadCom.GetSignatureMismatches();
			VersionMismatch[] versionMismatches = downloadCom.GetVersionMismatches();
			string[] unresolvedApplications = downloadCom.GetUnresolvedApplications();

			// Unresolved references, signature mismatches and version mismatches are reported
			// together in one exception carrying all three arrays; unresolved system applications
			// are raised only when none of those occurred.
			if((unresolvedReferences != null && unresolvedReferences.Length != 0) ||
				(signatureMismatches != null && signatureMismatches.Length != 0) ||
				(versionMismatches != null && versionMismatches.Length != 0))
			{
                string message = String.Format(Strings.UnresolvedReferencesException, 
                    unresolvedReferences.Length, signatureMismatches.Length, versionMismatches.Length);
                throw new UnresolvedReferencesException2(message, unresolvedReferences, signatureMismatches, versionMismatches);
			}

			if(unresolvedApplications != null && unresolvedApplications.Length != 0)
			{
				throw new UnresolvedSystemApplicationsException(String.Format(Strings.UnresolvedApplicationException, unresolvedApplications.Length)
					, unresolvedApplications);
			}

			// Known runtime replies map to specific exceptions; any other non-zero reply is
			// written to debug output with its code and then raised as a generic download failure,
			// while zero means success.
			ERROR execError = downloadCom.Reply;
			switch(execError)
			{
				case ERROR.NoMemory:
					throw new DeviceOutOfMemoryException(Strings.OutOfMemory);
				case ERROR.AppCreateBootprojectFailed:
					throw new OnlineManagerException(Strings.CreateBootprojectFailed);
				case ERROR.AppCreateBootprojectFailedDiskFull:
					throw new OnlineManagerException(Strings.CreateBootprojectFailed + ". " + Strings.ErrNoDiskSpaceOnDevice);
				case ERROR.Exception:
					throw new OnlineManagerException(Strings.DownloadException);
				default:
					if (execError != 0)
					{
                        System.Diagnostics.Debug.WriteLine(String.Format(Strings.DownloadFailedWithDetails, "Runtime error code: " + execError.ToString()));
                        throw new OnlineManagerException(Strings.DownloadFailed);   // Exception text is the same but it helps in postprocessing
					}
					break;
			}
		}

        /// <summary>
        /// Lets the download command build and send the image itself, which is why no stream and a
        /// size of zero are passed to Execute.
        /// </summary>
        internal void Download(bool bOnlineChange, IDownloadInfo dli, BootProjectTransferMode transferMode)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(this.GetType().Name);

            DownloadCommand downloadCom = new DownloadCommand(this, bOnlineChange, false, transferMode);

            // An online change whose data and code identifiers both equal the stored ones returns
            // without contacting the device; a full download always goes on.
            if (bOnlineChange && dli.DataId == this._guidData && dli.CodeId == this._guidCode)
                return;

            if (!bOnlineChange && _appState != ApplicationState.Empty)
            {
                _appState = ApplicationState.Empty;
                if (ApplicationStateChanged != null)
                    ApplicationStateChanged(this, new PELTELOR.ElreVia.Core.Online.OnlineEventArgs(this.ApplicationGuid));
            }

            // The identifiers updated here are the ones the early-return check above compares
            // against on the next online change.
            downloadCom.Execute(ref this._guidData, ref this._guidCode, dli, null, 0);

            this.ResetForceList();

            string[] unresolvedReferences = downloadCom.GetUnresolvedReferences();
            SignatureMismatch[] signatureMismatches = downloadCom.GetSignatureMismatches();
            VersionMismatch[] versionMismatches = downloadCom.GetVersionMismatches();
            string[] unresolvedApplications = downloadCom.GetUnresolvedApplications();

            if ((unresolvedReferences != null && unresolvedReferences.Length != 0) ||
                (signatureMismatches != null && signatureMismatches.Length != 0) ||
                (versionMismatches != null && versionMismatches.Length != 0))
            {
                string message = String.Format(Strings.UnresolvedReferencesException, 
                    unresolvedReferences.Length, signatureMismatches.Length, versionMismatches.Length);
                throw new UnresolvedReferencesException2(message, unresolvedReferences, signatureMismatches, versionMismatches);
            }

            if (unresolvedApplications != null && unresolvedApplications.Length != 0)
            {
                throw new UnresolvedSystemApplicationsException(String.Format(Strings.UnresolvedApplicationException, unresolvedApplications.Length)
                    , unresolvedApplications);
            }

			// The abort text depends on whether an online change or a full download was refused.
			// For the certificate replies below, an empty line and a detail text, sometimes with a
			// hint, are added to it; the first three security replies use the abort text alone.
			string sOperationAborted = Strings.X509DeviceAbortedDownload;
			if(bOnlineChange)
				sOperationAborted = Strings.X509DeviceAbortedOnlineChange;

			switch(downloadCom.Reply)
            {
				case ERROR.NoMemory:
					throw new DeviceOutOfMemoryException(Strings.OutOfMemory);
				case ERROR.AppCreateBootprojectFailed:
                    throw new OnlineManagerException(Strings.CreateBootprojectFailed);
                case ERROR.AppCreateBootprojectFailedDiskFull:
                    throw new OnlineManagerException(Strings.CreateBootprojectFailed + ". " + Strings.ErrNoDiskSpaceOnDevice);
				case ERROR.Exception:
					throw new OnlineManagerException(Strings.DownloadException);
				case ERROR.AppLoadingCIntegrationModulesFailed:
					throw new OnlineManagerException(Strings.ErrAppLoadingCIntegrationModules);
				// Several encryption errors which are shown only if download operation was not aborted
				case ERROR.SecurityChecksFailed:
				case ERROR.InvalidSequence:
				case ERROR.OperationDenied:
					throw new OnlineManagerException(sOperationAborted);
				// For a missing decryption certificate, for example, the message is the abort
				// text, an empty line, the missing-certificate text and a hint to check the
				// encryption settings.
				case ERROR.ERR_CERT_MISSING:
					sOperationAborted += Environment.NewLine + Environment.NewLine + Strings.X509Err_DecryptCertMissing + " " + Strings.X509Help_CheckEncryptionSettings;
					throw new OnlineManagerException(sOperationAborted);
				case ERROR.AppDecryptionFailed:
					sOperationAborted += Environment.NewLine + Environment.NewLine + Strings.X509Err_DecryptFailed;
					throw new OnlineManagerException(sOperationAborted);
				case ERROR.AppEncryptionMissing:
					sOperationAborted += Environment.NewLine + Environment.NewLine + Strings.X509Err_NotEncrypted + " " + Strings.X509Help_CheckEncryptionSettings;
					throw new OnlineManagerException(sOperationAborted);
				case ERROR.ERR_CERT_UNTRUSTED:
					sOperationAborted += Environment.NewLine + Environment.NewLine + Strings.X509Err_SignatureCertUntrusted + " " + Strings.X509Help_SelectDifferentSignatureCert;
					throw new OnlineManagerException(sOperationAborted);
				case ERROR.AppSignatureMismatch:
					sOperationAborted += Environment.NewLine + Environment.NewLine + Strings.X509Err_SignatureInvalid;
					throw new OnlineManagerException(sOperationAborted);
				case ERROR.AppSignatureMissing:
					sOperationAborted += Environment.NewLine + Environment.NewLine + Strings.X509Err_SignatureMissing + " " + Strings.X509Help_CheckEncryptionSettings;
					throw new OnlineManagerException(sOperationAborted);
				case ERROR.AppEncryptionAndSignatureMissing:
					sOperationAborted += Environment.NewLine + Environment.NewLine + Strings.X509Err_NotEncryptedAndSigned + " " + Strings.X509Help_CheckEncryptionSettings;
					throw new OnlineManagerException(sOperationAborted);
                default:
                    if (downloadCom.Reply != 0)
                    {
                        throw new OnlineManagerException(Strings.DownloadFailed);
                    }
                    break;
            }
        }

        /// <summary>
        /// Creates the boot project on the device by one of two routes and raises failures through
        /// a shared reply switch. Applications with X509 encrypted download get their boot files
        /// copied by file transfer; every other application goes through a boot-project download
        /// command.
        /// </summary>
        public void CreateBootProject()
        {
		    if (_bDisposed)
			    throw new ObjectDisposedException(this.GetType().Name);

			// Starts as Ok, so after a successful file copy the shared switch below passes.
			ERROR execError = ERROR.Ok;

			if(OnlApplObject is PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject9 && ((PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject9)OnlApplObject).EncryptedDownloadWithX509Certificates)
			{
				// The device must support file transfer (otherwise an error message is displayed)
				// => Enumerate the PLC logic directory and try to find the application's subdir within.
				// The boot project is created by copying the APP and CRC files to the folder "$PLC_LOGIC/<ApplicationName>".
				if(this.OnlineDevice is PELTELOR.ElreVia.Core.Online.IOnlineDevice6)
				{
					// The PLC logic directory must already contain a subdirectory whose name
					// equals the application name exactly; a null listing counts as not found.
					PELTELOR.ElreVia.Core.Online.IDirInfo[] dirInfos = FileTransferHelper.GetDirectoryInfos(((PELTELOR.ElreVia.Core.Online.IOnlineDevice6)this.OnlineDevice).CreateDirFunctionService(), OnlineManager.PLC_LOGIC_PLACEHOLDER_DOLLAR);
					bool bSubDirFound = false;
					if(dirInfos != null)
					{
						foreach(PELTELOR.ElreVia.Core.Online.IDirInfo di in dirInfos)
						{
							if(di.Name == this.ApplicationName)
							{
								bSubDirFound = true;
								break;
							}
						}
					}

					if(bSubDirFound)
					{
						// For an application named Pump the files are Pump.app and Pump.crc,
						// uploaded to the PLC logic placeholder followed by /Pump/Pump.app and
						// /Pump/Pump.crc.
						string sAppFileName = this.ApplicationName + ".app";
						string sCrcFileName = this.ApplicationName + ".crc";
						string sAppFileDest = OnlineManager.PLC_LOGIC_PLACEHOLDER_DOLLAR + "/" + this.ApplicationName;

						string sAppFilePath = sAppFileDest + "/" + sAppFileName;
						string sCrcFilePath = sAppFileDest + "/" + sCrcFileName;
						IProgressCallback progressCallback = null;
						try
						{
							// The copy runs as an abortable lengthy operation; the finally block
							// finishes it even when the copy fails.
							progressCallback = APEnvironment.Engine.StartLengthyOperation();
							progressCallback.Abortable = true;
							using(MemoryStream downLoadStream = new MemoryStream())
							{
								System.IO.BinaryWriter bwDownLoad = new System.IO.BinaryWriter(downLoadStream);
								// The application image is streamed into memory, and both the
								// writer and its stream are flushed so the CRC covers the complete
								// content.
								this.StreamDownloadCommand(bwDownLoad, true);
								bwDownLoad.Flush();
								bwDownLoad.BaseStream.Flush();
								
								downLoadStream.Position = 0;

								using(MemoryStream crcMemStream = new MemoryStream())
								{
									this.GenerateCRCStream(downLoadStream, crcMemStream);

									// Both streams are rewound because computing the CRC moved the
									// image stream and writing the CRC moved its own stream to the
									// end; each upload reads its stream from the start.
									downLoadStream.Position = 0;
									crcMemStream.Position = 0;
									Helper.DownloadSingleFile(this.OnlineDevice as IOnlineDevice2, downLoadStream, sAppFileName, sAppFilePath, progressCallback);
									Helper.DownloadSingleFile(this.OnlineDevice as IOnlineDevice2, crcMemStream, sCrcFileName, sCrcFilePath, progressCallback);
								}
							}
							((PELTELOR.ElreVia.Core.Online.IOnlineDevice6)this.OnlineDevice).RegisterBootApplication(this.ApplicationName);

							progressCallback.NextTask(Strings.ProgressFinishDownload, 0, "");
						}
						catch(System.Exception ex)
						{
							Debug.WriteLine(ex.Message);
							// Any failure during streaming, upload or registration is not rethrown
							// here but becomes the create-bootproject-failed reply, which the
							// switch below raises.
							execError = ERROR.AppCreateBootprojectFailed;
						}
						finally{
							if(progressCallback != null)
							{
								progressCallback.Finish();
							}
						}
					}
					else
					{
						// A missing application subdirectory aborts with the missing-feature text
						// and the other PLC logic placeholder in parentheses.
						throw new OnlineManagerException(Strings.CreateBootprojectFailed + ". " + Strings.X509OpAborted_MissingFeatureSupport + " (" + OnlineManager.PLC_LOGIC_PLACEHOLDER_BASIC + ")");
					}

				}
				else
				{
					throw new OnlineManagerException(Strings.CreateBootprojectFailed + ". " + Strings.X509OpAborted_MissingFeatureSupport);
				}
			}
			else
			{
				IDownloadInfo dli = APEnvironment.LanguageModelMgr.GetOnlineBootProjectInfo(this.ApplicationGuid);

				DownloadCommand downloadCom = new DownloadCommand(this, false, true, 0);			// default: no X509 relevant boot project transfer

				// Local empty identifiers are passed, so a boot project transfer leaves the
				// application's stored data and code identifiers untouched.
				Guid guidData = System.Guid.Empty;
				Guid guidCode = System.Guid.Empty;
            
				downloadCom.Execute(ref guidData, ref guidCode, dli, null, 0);
				// A device that does not implement the service is reported before the force list
				// is reset or any reply is evaluated.
				if(downloadCom.ServiceNotImplemented)
				{
					throw new OnlineManagerException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CreateBootProjectNotImplemented"));
				}

				this.ResetForceList();

				string[] unresolvedReferences = downloadCom.GetUnresolvedReferences();
				SignatureMismatch[] signatureMismatches = downloadCom.GetSignatureMismatches();
				VersionMismatch[] versionMismatches = downloadCom.GetVersionMismatches();

				// This route checks references and mismatches but, unlike the download methods,
				// does not check unresolved system applications.
				if((unresolvedReferences != null && unresolvedReferences.Length != 0) ||
					(signatureMismatches != null && signatureMismatches.Length != 0) ||
					(versionMismatches != null && versionMismatches.Length != 0))
				{
					throw new UnresolvedReferencesException2(
						String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UnresolvedReferencesException"),
						unresolvedReferences.Length, signatureMismatches.Length, versionMismatches.Length),
						unresolvedReferences, signatureMismatches, versionMismatches);
				}
				execError = downloadCom.Reply;
			}
			switch(execError)
			{
				case ERROR.NoMemory:
					throw new DeviceOutOfMemoryException(Strings.OutOfMemory);
				case ERROR.AppCreateBootprojectFailed:
					throw new OnlineManagerException(Strings.CreateBootprojectFailed);
				case ERROR.AppCreateBootprojectFailedDiskFull:
					throw new OnlineManagerException(Strings.CreateBootprojectFailed + ". " + Strings.ErrNoDiskSpaceOnDevice);
				// AppNotCreated is mapped to the not-present message only here, in the boot
				// project switch.
				case ERROR.AppNotCreated:
					throw new OnlineManagerException(Strings.NotPresent);
				default:
					if (execError != 0)
						throw new OnlineManagerException(Strings.DownloadFailed);
					break;
			}

			// The notification and the boot duplicate run only when the switch did not throw, that
			// is after a successful creation by either route.
			this.OnAfterDownload2(35);

			APEnvironment.LanguageModelMgr.CreateBootDuplicate(ApplicationGuid);
		}



		public IAsyncResult BeginDownload(AsyncCallback callback, object state, bool bOnlineChange)
		{
			return null;
		}

		public void EndDownload(IAsyncResult asyncResult)
		{
		}
		#endregion

		/// <summary>
		/// Redirects a write on a retain variable to its implicit retain variable. The written
		/// variable is looked up by the device-prefixed application name plus the watch expression,
		/// or only the left side of a component access. If the variable carries the
		/// retain_implicit_variable attribute, the signature's variable with that original name
		/// supplies the target area and offset. The result keeps the original bit offset, size and
		/// prepared values. Null means no redirection, and any exception also gives null.
		/// </summary>
		private ImplicitMonitoringExpression LookForImplicitRetainVariables(PELTELOR.ElreVia.Core.LanguageModel.ISignature signImplicitRetain, PELTELOR.ElreVia.Core.Online.IMonitoringExpression exprToWrite, PELTELOR.ElreVia.Core.LanguageModel.ICompileContext comcon, PELTELOR.ElreVia.Core.LanguageModel.IScope scope)
		{
			try
			{
				string sPrefixedApplicationName = GetDevicePrefixedApplicationName(this.ApplicationGuid);
				ImplicitMonitoringExpression exprImplicit = null;
				PELTELOR.ElreVia.Core.LanguageModel.IVariable retainVariable = null;
				PELTELOR.ElreVia.Core.LanguageModel.ICompoAccessExpression accessExpr = null;
				if(exprToWrite.VarRef.WatchExpression is PELTELOR.ElreVia.Core.LanguageModel.ICompoAccessExpression)
				{
					accessExpr = exprToWrite.VarRef.WatchExpression as PELTELOR.ElreVia.Core.LanguageModel.ICompoAccessExpression;
					retainVariable = APEnvironment.LanguageModelMgr.GetVariable(sPrefixedApplicationName + "." + accessExpr.Left.ToString(), true);
				}
				else
				{
					retainVariable = APEnvironment.LanguageModelMgr.GetVariable(sPrefixedApplicationName + "." + exprToWrite.VarRef.WatchExpression.ToString(), true);
				}
				if(retainVariable != null)
				{
					if(retainVariable.HasAttribute("retain_implicit_variable"))
					{
						string sImplicitRetainOrgName = retainVariable.GetAttributeValue("retain_implicit_variable");
						foreach (PELTELOR.ElreVia.Core.LanguageModel.IVariable vr in signImplicitRetain.All)
						{
							if(vr.OrgName == sImplicitRetainOrgName)
							{
								PELTELOR.ElreVia.Core.LanguageModel.IDataLocation dataImplicitRetain = vr.DataLocation;
								ImplicitAddressInfo implicitRetainAddress = null;

								if (accessExpr != null)
								{
									if (scope != null && scope is PELTELOR.ElreVia.Core.LanguageModel.IScope3 && retainVariable.CompiledType is PELTELOR.ElreVia.Core.LanguageModel.IUserdefType2)
									{
										// The member is resolved through the variable's
										// user-defined type, and only a single matching signature
										// is used.
										PELTELOR.ElreVia.Core.LanguageModel.ISignature[] signs = ((PELTELOR.ElreVia.Core.LanguageModel.IScope3)scope as PELTELOR.ElreVia.Core.LanguageModel.IScope2).FindSignature(((PELTELOR.ElreVia.Core.LanguageModel.IUserdefType2)retainVariable.CompiledType).NameExpression);
										if (signs != null && signs.Length == 1)
										{
											PELTELOR.ElreVia.Core.LanguageModel.IVariable varByAccessExpr = signs[0][accessExpr.Right.ToString()];
											if (varByAccessExpr != null)
											{
												// A member that is itself a user-defined type, or
												// that has no relative data location, cannot be
												// redirected, so the whole lookup returns null.
												if (varByAccessExpr.CompiledType is PELTELOR.ElreVia.Core.LanguageModel.IUserdefType || varByAccessExpr.DataLocation == null || !varByAccessExpr.DataLocation.IsRelativ)
												{
													return null;
												}

												// The target offset is the implicit retain
												// variable's offset plus the member's relative
												// offset; for example 100 and 8 give 108.
												implicitRetainAddress = new ImplicitAddressInfo(dataImplicitRetain.Area,
													(dataImplicitRetain.Offset + varByAccessExpr.DataLocation.Offset),
													(exprToWrite.VarRef.AddressInfo as PELTELOR.ElreVia.Core.LanguageModel.IAbsoluteAddressInfo).BitOffset,
													(exprToWrite.VarRef.AddressInfo as PELTELOR.ElreVia.Core.LanguageModel.IAbsoluteAddressInfo).Size);
											}
										}
									}
								}
								else if (exprToWrite.VarRef.AddressInfo is PELTELOR.ElreVia.Core.LanguageModel.IAbsoluteAddressInfo)
								{
									// A plain variable maps onto the implicit retain variable's
									// own offset, and bit offset and size are copied from the
									// write's absolute address.
									implicitRetainAddress = new ImplicitAddressInfo(dataImplicitRetain.Area,
										dataImplicitRetain.Offset,
										(exprToWrite.VarRef.AddressInfo as PELTELOR.ElreVia.Core.LanguageModel.IAbsoluteAddressInfo).BitOffset,
										(exprToWrite.VarRef.AddressInfo as PELTELOR.ElreVia.Core.LanguageModel.IAbsoluteAddressInfo).Size);
								}
								else
								{
									return null;
								}

								// The reference name is the prefixed application name, the
								// signature's original name, a dot and the implicit variable's
								// original name, joined in that order.
								exprImplicit =
									new ImplicitMonitoringExpression(
										new ImplicitVarRef(this.ApplicationGuid, sPrefixedApplicationName + signImplicitRetain.OrgName + "." + sImplicitRetainOrgName, implicitRetainAddress)
									)
									{
										PreparedValue = exprToWrite.PreparedValue,
										PreparedRawValue = exprToWrite.PreparedRawValue
									};
								return exprImplicit;
							}
						}
					}
				}
			}
			catch
			{
			}
			return null;
		}
	}
	#endregion
}
