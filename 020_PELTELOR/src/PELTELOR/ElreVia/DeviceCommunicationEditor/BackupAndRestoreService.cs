/*
 * Backs up files from a connected controller into a ZIP archive and restores such an archive onto
 * the device, either driven by BackupAndRestoreControl or, in no-UI mode, by direct calls. Invoke
 * must come first: it stores the online device and the session id that names the local temp folder
 * used by every transfer and extraction. A backup reads the device's file list, copies each file
 * into the temp folder and zips it with a line-based meta info file. A restore reads that meta
 * file back and streams each archive entry through the temp folder to the device. Every device
 * operation runs between a shared connect and a disconnect in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Implements IBackupAndRestoreService; one instance holds the state of one session, set by
	/// Invoke and released by Shutdown.
	/// </summary>
	[TypeGuid("{C3FD6E5F-695D-46E9-8998-E63453418287}")]
	public class BackupAndRestoreService : IBackupAndRestoreService
	{
		#region member variables

		/// <summary>
		/// Eight-character prefix of a new Guid that names the session's temp subfolder; it is
		/// replaced before each backup and each archive load, so earlier extractions are not
		/// reused.
		/// </summary>
		private string					_stSessionGuid = string.Empty;
		/// <summary>
		/// True when the service was invoked without UI; the *NoUI methods require it, and it
		/// suppresses the file selection dialog.
		/// </summary>
		private bool					_bRunNoUI;
		/// <summary>
		/// Created only in UI mode, so it stays null when _bRunNoUI is true.
		/// </summary>
		private BackupAndRestoreControl	_control;
		/// <summary>
		/// Device used by all transfers; it is cast to IOnlineDevice3, IOnlineDevice7 or
		/// IOnlineDevice20 where those calls are needed.
		/// </summary>
		private IOnlineDevice11			_online;

		#endregion

		#region interface members

		/// <summary>
		/// Returns null before Invoke and whenever the service runs without UI.
		/// </summary>
		public Control Control
		{
			get
			{
				return _control;
			}
		}

		/// <summary>
		/// Must be called before any other member, because every device operation dereferences
		/// _online.
		/// </summary>
		public void Invoke(IOnlineDevice11 online, bool bRunNoUI)
		{
			if (online == null)
			{
				throw new ArgumentException("Online device must not be null.", "online");
			}

			_bRunNoUI = bRunNoUI;
			_online = online;
			// Starts a first session id so that GetInformationFromBackupFile has a temp folder
			// even before any backup or load.
			_stSessionGuid = Guid.NewGuid().ToString().Substring(0, 8);
			if (!_bRunNoUI)
			{
				// The control receives this service so that its UI actions reach the internal
				// Start/End methods and the loaders below.
				_control = new BackupAndRestoreControl(online, true, this);
			}
		}

		/// <summary>
		/// Shuts down the control first and then recursively deletes the temp directory BRHelper
		/// returns for an empty session id; delete failures are ignored.
		/// </summary>
		public void Shutdown()
		{
			if (_control != null)
			{
				_control.Shutdown();
			}

			//Delete local temp directory if exists
			try
			{
				string stDirectory = BRHelper.GetTempDirectory(string.Empty);
				if (Directory.Exists(stDirectory))
				{
					Directory.Delete(stDirectory, true);
				}
			}
			catch
			{
				//don't need to take care if we couldn't delete the files
			}
		}

		/// <summary>
		/// Each no-UI wrapper calls CheckInvalidUIMode first, so it throws
		/// InvalidOperationException unless Invoke got bRunNoUI = true.
		/// </summary>
		public IBackupAndRestoreInformation ReadBackupInformationFromDeviceNoUI()
		{
			CheckInvalidUIMode();
			return ReadBackupInformationFromDevice();
		}

		public void StartCreatingBackupFileNoUI(IBackupAndRestoreInformation info, string stPathAndFileName)
		{
			CheckInvalidUIMode();
			// A null callback disables progress reporting and abort checks inside the backup.
			StartCreatingBackupFile(info, stPathAndFileName, null);
		}

		public void EndCreatingBackupFileNoUI(bool bError)
		{
			CheckInvalidUIMode();
			EndCreatingBackupFile(bError);
		}

		public void StartRestoreToDeviceNoUI(bool bForce, bool bActivateBootApps, IBackupAndRestoreInformation info)
		{
			CheckInvalidUIMode();
			// Passes no callback, so a restore started this way cannot be aborted by the user.
			StartRestoreToDevice(bForce, bActivateBootApps, info, null);
		}

		public void EndRestoreToDeviceNoUI(bool bError)
		{
			CheckInvalidUIMode();
			EndRestoreToDevice(bError);
		}

		/// <summary>
		/// Has no UI-mode check and extracts the meta file into the current session's temp folder.
		/// </summary>
		public IBackupAndRestoreInformation GetInformationFromBackupFile(string stPathAndFileName)
		{
			return ExtractMetaInfoFromBackupFile(stPathAndFileName);
		}

		#endregion


		#region Start/End...

		/// <summary>
		/// Builds the archive in a fixed order: validate info, write the meta file, connect, save
		/// retains, copy every listed device file into the temp folder, zip the meta file and then
		/// the copies, and save retains again. The connection is always released, even when the
		/// copy or zip step fails.
		/// </summary>
		internal void StartCreatingBackupFile(IBackupAndRestoreInformation info, string stPathAndFileName, IProgressCallback callback)
		{
			Debug.WriteLine("START BACKUP");

			// Both checks run before anything touches the device or the disk.
			if (info == null || info.DeviceIdentification == null)
			{
				throw new BackupAndRestoreException(Strings.BackupAndRestore_InvalidDeviceIdent);
			}

			if (info.FileEntries == null || info.FileEntries.Count == 0)
			{
				throw new BackupAndRestoreException(Strings.BackupAndRestore_NoFilesToBackup);
			}

			//generate us
			object us = new object();

			//delete old temp files and generate new session guid
			_stSessionGuid = Guid.NewGuid().ToString().Substring(0, 8);

			//create CSV file first
			string stMetaInfoFilePath = BRHelper.GetTempDirectory(_stSessionGuid);
			// The meta file sits at the root of the session folder, and the device files sit below
			// it under their own relative paths.
			string stCSVFilePath = Path.Combine(stMetaInfoFilePath, BRHelper.META_INFO_FILE);
			// The cast requires info to be the concrete BackupAndRestoreInformation type,
			// otherwise an InvalidCastException is thrown before connecting.
			SaveMetaInfoFile(stCSVFilePath, (BackupAndRestoreInformation)info);

			// The object created above acts as the owner token for the shared connection; the same
			// token must be passed to SharedDisconnect in the finally block.
			try
			{
				((IOnlineDevice3)_online).SharedConnect(us);

				//set abort possible
				if (callback != null)
				{
					// Set only after the meta file is written and the connection is open, so an
					// abort can only happen during the transfers and zipping.
					callback.Abortable = true;
				}

				// Retains are saved with BeforeFileTransfer ahead of any file transfer; the
				// matching AfterFileTransfer call runs only when the whole archive was written.
				BRHelper.SaveRetains(_online, RetainState.BeforeFileTransfer);

				// Device paths use forward slashes; they are turned into backslashes so that, for
				// example, "App/x.app" lands at "<temp>\App\x.app".
				foreach (IBackupFileEntry entry in info.FileEntries)
				{
					//create directory if not already done
					string stTargetPath = Path.Combine(stMetaInfoFilePath, entry.Path.Replace("/", "\\"));
					// Creates missing parent folders, since the transfer helper writes straight to
					// stTargetPath.
					if (!Directory.Exists(Path.GetDirectoryName(stTargetPath)))
					{
						Directory.CreateDirectory(Path.GetDirectoryName(stTargetPath));
					}

					//transfer files to PC
					BRHelper.ExecuteFileTransferFromDevice(_online, stTargetPath, entry.Path, callback);
				}

				//Create / Overwrite ZIP backup
				ZipOutputStream zipos;
				// FileMode.Create overwrites an existing archive of the same name.
				using (AuthFileStream fs = new AuthFileStream(stPathAndFileName, FileMode.Create))
				{
					zipos = new ZipOutputStream(fs);

					//add meta info first
					BRHelper.AddFileToZip(zipos, stCSVFilePath, BRHelper.META_INFO_FILE, callback);

					//then all transferred files
					foreach (IBackupFileEntry entry in info.FileEntries)
					{
						if (callback != null)
						{
							// Progress total is the size reported by the device for this entry,
							// cast to int.
							callback.NextTask(Strings.BackupAndRestore_BackupInProgress + ": " + entry.Path, (int)entry.FileSize, " bytes");
						}

						string stAppPath = Path.Combine(stMetaInfoFilePath, entry.Path.Replace("/", "\\"));
						// Entries are stored under backslash paths; restore and LoadMetaInfoFile
						// therefore try both slash styles when looking them up.
						BRHelper.AddFileToZip(zipos, stAppPath, entry.Path.Replace("/", "\\"), callback);

						// Abort is checked only between files, after the current one has been
						// added.
						if (callback != null && callback.Aborting)
						{
							throw new CancelledByUserException();
						}
					}

					// Finish writes the ZIP central directory; it must run before the using block
					// disposes the underlying file stream.
					zipos.Flush();
					zipos.Finish();
				}

				// Skipped when any earlier step throws, including a user abort.
				BRHelper.SaveRetains(_online, RetainState.AfterFileTransfer);

			}
			finally
			{
				// Disconnect errors are swallowed so that an exception from the try block is the
				// one the caller sees.
				try
				{
					if (_online.IsConnected)
					{
						((IOnlineDevice3)_online).SharedDisconnect(us);
					}
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Only logs; it performs no cleanup whether bError is true or false.
		/// </summary>
		internal void EndCreatingBackupFile(bool bError)
		{
			Debug.WriteLine("END BACKUP");
			//nothing to do here yet
		}

		/// <summary>
		/// Restores in a fixed order: validate info and the archive path, connect, check runtime
		/// version and capability, confirm that every listed entry exists in the ZIP, refuse when
		/// applications are running (unless forced), reset origin if boot applications are listed,
		/// then unzip each entry to the temp folder and download it, and finally activate boot
		/// applications and retains.
		/// </summary>
		internal void StartRestoreToDevice(bool bForce, bool bActivateBootApps, IBackupAndRestoreInformation info, IProgressCallback callback)
		{
			Debug.WriteLine("START RESTORE");

			// Becomes true when any listed entry carries the StopApplication bit; it decides
			// whether running applications block the restore.
			bool flag_has_mandatory_entries = false;
			//generate us
			object us = new object();

			if (info == null || info.DeviceIdentification == null)
			{
				throw new BackupAndRestoreException(Strings.BackupAndRestore_InvalidDeviceIdent);
			}

			// info.FileName is set by ExtractMetaInfoFromBackupFile, so info normally comes from
			// one of the archive loaders.
			if (!AuthFile.Exists(info.FileName))
			{
				throw new BackupAndRestoreException(Strings.BackupAndRestore_NoBackupsFound);
			}

			if (info.FileEntries == null || info.FileEntries.Count == 0)
			{
				throw new BackupAndRestoreException(Strings.BackupAndRestore_NoFilesToBackup);
			}

			long max_file_size = 0L;

			try
			{
				((IOnlineDevice3)_online).SharedConnect(us);

				// Same minimum runtime version gate as in ReadBackupInformationFromDevice.
				if ( BRHelper.GetTargetRuntimeVersion(_online) < BRHelper.MINIMUM_REQUIRED_VERSION)
				{
					throw new BackupAndRestoreException(Strings.BackupAndRestore_NotSupported);
				}

				//check ability but only TDS is allowed (TDCon-CON ist ja immer implicit)
				if (info.Mode != BackupAndRestoreMode.ForcedDirectDownload && ReadBackupCapabilities() == BackupAndRestoreMode.Undefined)
				{
					// Reached when the archive is not a forced direct download and the device
					// reports Undefined capability; archives in ForcedDirectDownload mode skip the
					// capability query entirely.
					throw new BackupAndRestoreException(Strings.BackupAndRestore_NotSupported);
				}

				//open backup file and get all contents
				ZipEntry entry;
				using (AuthFileStream fs = AuthFile.OpenRead(info.FileName))
				{
					// The ZIP is read through the authenticated stream; the cast assumes
					// AuthFile.OpenRead returns a FileStream-derived stream.
					ZipFile zipfile = new ZipFile((FileStream)fs);
				
					//check if files contained in the ZIP are in the database
					foreach (IBackupFileEntry fileentry in info.FileEntries)
					{
						// First lookup uses the path exactly as written in the meta file; the
						// second retries with backslashes, matching how StartCreatingBackupFile
						// names entries.
						entry = zipfile.GetEntry(fileentry.Path);
						//in some cases linux style is used
						if (entry == null)
						{ 
							entry = zipfile.GetEntry(fileentry.Path.Replace("/", "\\"));
						}

						if (entry == null)
						{
							// This validation pass runs before the device is changed in any way,
							// so an incomplete archive fails without touching the device.
							throw new BackupAndRestoreException(Strings.BackupAndRestore_IncosistentBackupFile);
						}

						max_file_size = Math.Max(entry.Size, max_file_size);
						// Bitwise test, so an entry flagged Mandatory|StopApplication also sets
						// the flag.
						flag_has_mandatory_entries = flag_has_mandatory_entries || (((int)fileentry.Flags & (int)BackupAndRestoreFlags.StopApplication) == (int)BackupAndRestoreFlags.StopApplication);
					}

					//set abort possible
					if( callback != null )
					{
						callback.Abortable = true;
					}

					//ensure to check for stopped app by default --> refuse to stop running instance
					if (flag_has_mandatory_entries && !bForce && info.Mode != BackupAndRestoreMode.ForcedDirectDownload)
					{
						IList<string> stApplicationsNames = new LList<string>();
						IList<string> stApplicationStates = new LList<string>();
						// The check runs only when a StopApplication entry exists, bForce is false
						// and the mode is not ForcedDirectDownload; entries gathered from the file
						// system carry no flags, so direct-download backups never reach it.
						if (BRHelper.CheckIfAnyAppIsRunning(_online, out stApplicationsNames, out stApplicationStates))
						{
							string stErrorMsg = Strings.BackupAndRestore_RestoreAborted_WrongAppState;
							string stAppsAndState = System.Environment.NewLine;
							// Builds one line per application; for example, two running apps A and
							// B give the message, a blank line, "A (state)", "B (state)", two
							// newlines and the stop hint.
							for (int i=0; i < stApplicationsNames.Count; i++)
							{
								stAppsAndState += System.Environment.NewLine + stApplicationsNames[i] + " (" + stApplicationStates[i] + ")";
							}
							stErrorMsg += stAppsAndState + System.Environment.NewLine + System.Environment.NewLine + Strings.BackupAndRestore_PleaseStopApplications;
							throw new BackupAndRestoreException(stErrorMsg);
						}
					}

					//initialize buffer to read zip file
					byte[] data = new byte[BRHelper.BUFFER_SIZE_16K];

					// Origin is reset only when the backup lists valid boot applications, and this
					// happens before any file is downloaded.
					IList<string> applications = BRHelper.GetValidBootApplications(info);
					if (applications != null && applications.Count > 0)
					{
						// Devices implementing IOnlineDevice20 get the configurable reset; all
						// others must implement IOnlineDevice7, otherwise the cast throws.
						if (_online is IOnlineDevice20)
						{
							((IOnlineDevice20)_online).ResetOrigin(ResetOriginConfigurations.ResetOrigin);
						}
						else
						{
							((IOnlineDevice7)_online).ResetOrigin();
						}
						
					}

					//check if the files of this backup could be downloaded to the device
					foreach (IBackupFileEntry fileentry in info.FileEntries)
					{
						// The validation pass above already proved that each entry exists in one
						// of the two slash styles, so entry is not null here.
						entry = zipfile.GetEntry(fileentry.Path);
						//in some cases linux style is used
						if (entry == null)
						{
							entry = zipfile.GetEntry(fileentry.Path.Replace("/", "\\"));
						}
						Stream fileInputStream = zipfile.GetInputStream(entry);

						//create directory if not already done
						string stTargetPath = CombineWithinDirectory(BRHelper.GetTempDirectory(_stSessionGuid), fileentry.Path.Replace("/", "\\"));
						// stTargetPath comes from CombineWithinDirectory, which throws when the
						// entry path would resolve outside the session temp folder (for example
						// "..\x").
						if (!Directory.Exists(Path.GetDirectoryName(stTargetPath)))
						{
							Directory.CreateDirectory(Path.GetDirectoryName(stTargetPath));
						}

						//transfer files from PC
						using (AuthFileStream tempfile = AuthFile.Open(stTargetPath, FileMode.Create))
						{
							int bytesRead = 0;
							if (callback != null)
							{
								callback.NextTask(Strings.BackupAndRestore_RestoreInProgress + ": " + entry.Name, (int)entry.Size, " bytes");
							}

							while (true)
							{
								// Reads up to 16384 bytes per pass until the entry stream returns
								// 0.
								bytesRead = fileInputStream.Read(data, 0, 16384);

								//wer're finished
								if (bytesRead == 0)
								{
									break;
								}

								if (callback != null)
								{
									if (callback.Aborting)
									{
										// Leaves the loop early on abort; the exception is thrown
										// after the temp file is closed and before the download
										// starts.
										break;
									}

									callback.TaskProgress(Strings.BackupAndRestore_UnzippingFile, bytesRead);
								}

								//local copy
								tempfile.Write(data, 0, bytesRead);
							}
							fileInputStream.Close();
							// Forces the temp file to the size the ZIP entry declares, so it ends
							// at exactly entry.Size bytes.
							tempfile.SetLength(entry.Size);
							tempfile.Flush();
							tempfile.Close();
						}

						//abort sooner
						if (callback != null && callback.Aborting)
						{
							throw new CancelledByUserException();
						}

						//download file to device
						BRHelper.ExecuteFileTransferToDevice(_online, stTargetPath, fileentry.Path, callback);	
					}

					// Runs only after every file was downloaded; an exception or abort in the loop
					// skips activation.
					BRHelper.ActivateBootApplicationsAndRetains(_online, applications, bActivateBootApps);
				}
			}
			finally
			{
				try
				{
					if (_online.IsConnected)
					{
						((IOnlineDevice3)_online).SharedDisconnect(us);
					}
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Only logs; bError is not used.
		/// </summary>
		internal void EndRestoreToDevice(bool bError)
		{
			Debug.WriteLine("END RESTORE");
			//nothing to do here yet
		}

		#endregion


		#region Helpers

		/// <summary>
		/// Connects, gates on the runtime version, asks ReadBackupCapabilities for the mode and
		/// fills the file list by the matching method: a recursive directory walk for
		/// ForcedDirectDownload, or the paged backup info service for App, Firmware and
		/// AppAndFirmware.
		/// </summary>
		internal IBackupAndRestoreInformation ReadBackupInformationFromDevice()
		{
			Debug.WriteLine("READ BACKUP INFO FROM DEVICE");
			string stVendorIdent;
			string stDeviceIdent;
			string stVersion;
			//generate us
			object us = new object();

			BackupAndRestoreInformation info = new BackupAndRestoreInformation();

			try
			{
				((IOnlineDevice3)_online).SharedConnect(us);

				//check version --> necessary for backup and restore
				if ( BRHelper.GetTargetRuntimeVersion(_online) < BRHelper.MINIMUM_REQUIRED_VERSION)
				{
					// Thrown inside the try, so the finally block still disconnects.
					throw new BackupAndRestoreException(Strings.BackupAndRestore_NotSupported);
				}

				//check ability first
				info.Mode = ReadBackupCapabilities();

				//new type (dir info)
				if (info.Mode == BackupAndRestoreMode.ForcedDirectDownload)
				{
					//determine device ident
					try
					{
						// Any exception from GetTargetIdent is ignored here; a missing ident is
						// caught by the null check below.
						info.DeviceIdentification = _online.GetTargetIdent(out stVendorIdent, out stDeviceIdent, out stVersion);
					}
					catch
					{
						//TLK message component not loaded
					}

					if (info.DeviceIdentification == null)
					{
						throw new BackupAndRestoreException(Strings.BackupAndRestore_InvalidDeviceIdent);
					}

					// Retains are saved before the directory listing; the walk starts at the PLC
					// logic placeholder and collects every file beneath it.
					BRHelper.SaveRetains(_online, RetainState.BeforeGetDirInfo);
					IDirectoryFunctionService dfs = ((IOnlineDevice3)_online).CreateDirFunctionService();
					ReadSimpleBackupDetailsRecursively(dfs, info, BRHelper.PLC_LOGIC_PLACEHOLDER);
				}
				//old type
				if (info.Mode != BackupAndRestoreMode.Undefined && info.Mode != BackupAndRestoreMode.ForcedDirectDownload)
				{
					//determine device ident and versions
					ReadBackupDetails(info);

					// For the older modes the ident comes from the TARGET_IDENT tag in the service
					// reply; no such tag leaves it null and causes this exception.
					if (info.DeviceIdentification == null)
					{
						throw new BackupAndRestoreException(Strings.BackupAndRestore_InvalidDeviceIdent);
					}
				}
			}
			finally
			{
				try
				{
					if (_online.IsConnected)
					{
						((IOnlineDevice3)_online).SharedDisconnect(us);
					}
				}
				catch
				{ }
			}

			// With Undefined mode neither branch runs, so the result has no ident and no file
			// entries.
			return info;
		}

		/// <summary>
		/// Lets the user or the defaults pick an archive from the device's backup folder, downloads
		/// it into a fresh session folder and reads its meta info; returns null when the chosen
		/// name is empty.
		/// </summary>
		internal IBackupAndRestoreInformation LoadBackupFileFromDevice(IProgressCallback callback)
		{
			Debug.WriteLine("READ BACKUP FILE FROM DEVICE");
			//generate us
			object us = new object();
			IBackupAndRestoreInformation info = null;

			try
			{
				((IOnlineDevice3)_online).SharedConnect(us);

				//select right file to load
				string stBackupFileName = SelectBackupFileToLoadFromDevice();

				//set abort possible
				if(callback != null)
				{
					// Set after the selection so that cancelling the dialog is reported as
					// OperationCanceledException rather than as an abort.
					callback.Abortable = true;
				}

				if (stBackupFileName != string.Empty)
				{
					// New session id so that the downloaded archive and its extracted meta file do
					// not mix with earlier sessions.
					_stSessionGuid = Guid.NewGuid().ToString().Substring(0, 8);
					string stBackupFilePath = Path.Combine(BRHelper.GetTempDirectory(_stSessionGuid), stBackupFileName);

					// The remote path joins BACKUP_FILE_PATH and the name with "/"; a false result
					// from the transfer becomes a NoInformation exception.
					if (BRHelper.ExecuteFileTransferFromDevice(_online, stBackupFilePath, BRHelper.BACKUP_FILE_PATH + "/" + stBackupFileName, callback))
					{
						info = ExtractMetaInfoFromBackupFile(stBackupFilePath);
					}
					else
					{
						throw new BackupAndRestoreException(Strings.BackupAndRestore_NoInformation);
					}
				}
			}
			finally
			{
				try
				{
					if (_online.IsConnected)
					{
						((IOnlineDevice3)_online).SharedDisconnect(us);
					}
				}
				catch
				{ }
			}

			return info;
		}

		/// <summary>
		/// Lists the device backup folder and keeps plain files ending in BACKUP_FILE_EXTENSION;
		/// without UI the first match is used, with UI the dialog decides.
		/// </summary>
		private string SelectBackupFileToLoadFromDevice()
		{
			string stResult = string.Empty;

			//check availability of backup files (by root folder)
			IDirInfo[] dirinfos = BRHelper.GetDirectoryInfos(((IOnlineDevice3)_online).CreateDirFunctionService(), BRHelper.BACKUP_FILE_PATH);
			
			if ( dirinfos == null || dirinfos.Length == 0)
			{
				// Both an empty listing and a listing without matching files end in
				// NoBackupsFound.
				throw new BackupAndRestoreException(Strings.BackupAndRestore_NoBackupsFound);
			}

			//check available matching backup file entries
			IList<IDirInfo> availableFiles = new LList<IDirInfo>();
			foreach (IDirInfo fileinfo in dirinfos)
			{
				if (fileinfo.Flag == BRHelper.FLAG_FILE && fileinfo.Name.EndsWith(BRHelper.BACKUP_FILE_EXTENSION))
				{
					availableFiles.Add(fileinfo);
				}
			}

			if (availableFiles.Count == 0)
			{
				throw new BackupAndRestoreException(Strings.BackupAndRestore_NoBackupsFound);
			}

			// Default choice, used unchanged in no-UI mode.
			stResult = availableFiles[0].Name;

			//take users choice if applicable
			if (availableFiles.Count > 0 && !_bRunNoUI)
			{
			    BackupAndRestoreSelectionDialog dlg = new BackupAndRestoreSelectionDialog(availableFiles);
				// Cancel throws OperationCanceledException; OK with no name selected throws
				// InvalidFileName.
				if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					if (dlg.SelectedDirInfo != null && !String.IsNullOrEmpty(dlg.SelectedDirInfo.Name))
					{
						stResult = dlg.SelectedDirInfo.Name;
					}
					else
					{
						throw new BackupAndRestoreException(Strings.InvalidFileName);
					}
				}
				else
				{
					throw new OperationCanceledException();
				}
			}

			return stResult;
		}

		/// <summary>
		/// Returns null when the dialog is cancelled or the chosen file does not exist; a new
		/// session id is made only when a file is actually loaded.
		/// </summary>
		internal IBackupAndRestoreInformation LoadBackupFileFromDisc()
		{
			Debug.WriteLine("READ BACKUP FILE FROM DISC");
			IBackupAndRestoreInformation info = null;

			// Select the file to extract from the disc
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = BRHelper.BACKUP_FILE_FILTER;
			ofd.DefaultExt = BRHelper.BACKUP_FILE_EXTENSION;

			if (ofd.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				if (AuthFile.Exists(ofd.FileName))
				{
					_stSessionGuid = Guid.NewGuid().ToString().Substring(0, 8);
					info = ExtractMetaInfoFromBackupFile(ofd.FileName);
				}
			}

			return info;
		}

		/// <summary>
		/// Copies the META_INFO_FILE entry from the archive into the session temp folder, parses it
		/// with LoadMetaInfoFile and records the archive path on the result; any failure along the
		/// way, including a missing meta entry, becomes a FileNotValid exception.
		/// </summary>
		private IBackupAndRestoreInformation ExtractMetaInfoFromBackupFile(string stZipFileAndPath)
		{
			IBackupAndRestoreInformation info = null;

			try
			{
				AuthFileStream fs;
				using (fs = AuthFile.OpenRead(stZipFileAndPath))
				{
					ZipFile zipfile = new ZipFile(fs);

					//extract 'meta info' CSV file into the local temp. folder
					ZipEntry entryCSV = zipfile.GetEntry(BRHelper.META_INFO_FILE);
					Stream fileInputStream = zipfile.GetInputStream(entryCSV);

					string stMetaFilePath = Path.Combine(BRHelper.GetTempDirectory(_stSessionGuid), BRHelper.META_INFO_FILE);
					using (AuthFileStream metafile = AuthFile.Open(stMetaFilePath, FileMode.Create))
					{
						// Copies with a 4096-byte buffer; the meta file is overwritten if it
						// already exists.
						fileInputStream.CopyTo(metafile, 4096);
						fileInputStream.Close();
						metafile.Flush();
						metafile.Close();
					}

					fs.Close();
					// The open ZipFile is passed on so entry sizes can be looked up while parsing.
					info = LoadMetaInfoFile(stMetaFilePath, zipfile);
					// The restore later reopens the archive by this path.
					info.FileName = stZipFileAndPath;
				}
			}
			catch
			{
				throw new BackupAndRestoreException(Strings.FileNotValid);
			}
			
			return info;
		}

		/// <summary>
		/// Pages through the device's backup info: the first request sends the start command, each
		/// later request sends continue with the handle from the previous reply, and a returned
		/// handle of 0 stops the loop.
		/// </summary>
		private void ReadBackupDetails(IBackupAndRestoreInformation info)
		{
			bool flag = true;
			int nHandle = 0;

			do
			{
				nHandle = ReadBackupDetailsRecursively(info, flag, nHandle);
				flag = false;
			}
			while (nHandle != 0);
		}

		/// <summary>
		/// Sends one backup info request and appends every non-empty file entry found in the
		/// device, application and component blocks to info.FileEntries; the return value is the
		/// next handle, which the reply's HANDLE tag sets and a global error tag resets to 0.
		/// </summary>
		private int ReadBackupDetailsRecursively(IBackupAndRestoreInformation info, bool bStart, int nHandle)
		{
			ITaggedServiceWriter serviceWriter;
			serviceWriter = _online.CreateService(BRHelper.SG_BACKUP, BRHelper.SRV_BACKUP_INFO);
			IDataNodeWriter value = serviceWriter.AddDataTag(BRHelper.TAGBACKUP_COMMAND, ContentAlignment.Align40);

			if (bStart)
			{
				value.Write(BRHelper.CMDBACKUP_START);
			}
			else
			{
				value.Write(BRHelper.CMDBACKUP_CONTINUE);
				value = serviceWriter.AddDataTag(BRHelper.TAGBACKUP_HANDLE, ContentAlignment.Align40);
				value.Write(nHandle);
			}

			IServiceReader serviceReader = _online.ExecuteService(serviceWriter);
			// When the reply carries another command group or command, no tag is read and the
			// handle passed in is returned unchanged.
			if (serviceReader.Header.CommandGroup == BRHelper.SG_BACKUP_REPLY && serviceReader.Header.Command == BRHelper.SRV_BACKUP_INFO)
			{
				//response successful, handle is valid
				foreach (IServiceTagReader tag in serviceReader)
				{
					if (tag.TagId == BRHelper.TAGBACKUP_GLOBAL_BLOCK)
					{
						IServiceTagEnumerator IServiceTagEnumerator = tag.GetEnumerator();
						while (IServiceTagEnumerator.MoveNext())
						{
							if (IServiceTagEnumerator.Current.TagId == BRHelper.TAGBACKUP_STATUS)
							{
								// The status value is read but not kept.
								IServiceTagEnumerator.Current.ReadUInt();
							}
						}
					}
					else if (tag.TagId == BRHelper.TAGBACKUP_DEVICE_INFO_BLOCK)
					{
						IServiceTagEnumerator IServiceTagEnumerator = tag.GetEnumerator();
						while (IServiceTagEnumerator.MoveNext())
						{
							if (IServiceTagEnumerator.Current.TagId == BRHelper.TAGBACKUP_STATUS)
							{
								IServiceTagEnumerator.Current.ReadUInt();
							}
							else if (IServiceTagEnumerator.Current.TagId == BRHelper.TAGBACKUP_TARGET_IDENT)
							{
								uint nType = IServiceTagEnumerator.Current.ReadUInt();
								uint nID = IServiceTagEnumerator.Current.ReadUInt();
								uint nVersion = IServiceTagEnumerator.Current.ReadUInt();
								// The three values are read in the order type, id, version and
								// passed to BRHelper in that order.
								info.DeviceIdentification = BRHelper.CreateDeviceIdentification(nType, nID, nVersion);
							}
							else if (IServiceTagEnumerator.Current.TagId == BRHelper.TAGBACKUP_FILE_ENTRY)
							{
								BackupFileEntry bfe = new BackupFileEntry();

								// Every file entry tag has the same layout in all three blocks:
								// size, flags, one ignored value, then an ASCII path.
								bfe.FileSize = IServiceTagEnumerator.Current.ReadUInt();
								bfe.Flags = (BackupAndRestoreFlags)IServiceTagEnumerator.Current.ReadUInt();
								IServiceTagEnumerator.Current.ReadUInt(); //dummy read for open flag
								bfe.Path = IServiceTagEnumerator.Current.ReadString(System.Text.Encoding.ASCII);

								if (!string.IsNullOrEmpty(bfe.Path))
								{
									info.FileEntries.Add(bfe);
								}
							}
						}
					}
					else if (tag.TagId == BRHelper.TAGBACKUP_APPLICATION_INFO_BLOCK)
					{
						IServiceTagEnumerator IServiceTagEnumerator = tag.GetEnumerator();
						while (IServiceTagEnumerator.MoveNext())
						{
							if (IServiceTagEnumerator.Current.TagId == BRHelper.TAGBACKUP_STATUS)
							{
								IServiceTagEnumerator.Current.ReadUInt();
							}
							else if (IServiceTagEnumerator.Current.TagId == BRHelper.TAGBACKUP_NAME)
							{
								// Application names are read and discarded; entries are not
								// grouped by application.
								IServiceTagEnumerator.Current.ReadString(System.Text.Encoding.ASCII);
							}
							else if (IServiceTagEnumerator.Current.TagId == BRHelper.TAGBACKUP_FILE_ENTRY)
							{
								BackupFileEntry bfe = new BackupFileEntry();

								bfe.FileSize = IServiceTagEnumerator.Current.ReadUInt();
								bfe.Flags = (BackupAndRestoreFlags)IServiceTagEnumerator.Current.ReadUInt();
								IServiceTagEnumerator.Current.ReadUInt(); //dummy read for open flag
								bfe.Path = IServiceTagEnumerator.Current.ReadString(System.Text.Encoding.ASCII);

								if (!string.IsNullOrEmpty(bfe.Path))
								{
									info.FileEntries.Add(bfe);
								}
							}
						}
					}
					else if (tag.TagId == BRHelper.TAGBACKUP_CMP_INFO_BLOCK)
					{
						IServiceTagEnumerator IServiceTagEnumerator = tag.GetEnumerator();
						while (IServiceTagEnumerator.MoveNext())
						{
							if (IServiceTagEnumerator.Current.TagId == BRHelper.TAGBACKUP_STATUS)
							{
								IServiceTagEnumerator.Current.ReadUInt();
							}
							else if (IServiceTagEnumerator.Current.TagId == BRHelper.TAGBACKUP_NAME)
							{
								IServiceTagEnumerator.Current.ReadString(System.Text.Encoding.ASCII);
							}
							else if (IServiceTagEnumerator.Current.TagId == BRHelper.TAGBACKUP_FILE_ENTRY)
							{
								BackupFileEntry bfe = new BackupFileEntry();

								bfe.FileSize = IServiceTagEnumerator.Current.ReadUInt();
								bfe.Flags = (BackupAndRestoreFlags)IServiceTagEnumerator.Current.ReadUInt();
								IServiceTagEnumerator.Current.ReadUInt(); //dummy read for open flag
								bfe.Path = IServiceTagEnumerator.Current.ReadString(System.Text.Encoding.ASCII);

								if (!string.IsNullOrEmpty(bfe.Path))
								{
									info.FileEntries.Add(bfe);
								}
							}
						}
					}
					else if (tag.TagId == BRHelper.TAGBACKUP_HANDLE)
					{
						// The handle is read as a signed int and returned for the next continue
						// request.
						nHandle = tag.ReadInt();
					}
					else if (tag.TagId == BRHelper.TAG_GLOBAL_ERROR)
					{
						nHandle = 0;
						// Leaves the tag loop at once, so tags after the error are not processed.
						break; //finish while
					}
				}
			}

			return nHandle;
		}

		/// <summary>
		/// Walks the device file system depth-first from stPath and adds one entry per file, with
		/// the path built by joining names with "/".
		/// </summary>
		private void ReadSimpleBackupDetailsRecursively(IDirectoryFunctionService dfs, IBackupAndRestoreInformation info, string stPath)
		{
			IDirInfo[] dirinfos = BRHelper.GetDirectoryInfos(dfs, stPath);
			stPath.ToLowerInvariant().Replace("$", "");
			// Culture decimal separator, removed from the size text in the parenthesised format
			// below.
			string strNumberDecimalSeparator = ComponentManager.Singleton.EffectiveCulture.NumberFormat.NumberDecimalSeparator;

			if (dirinfos != null)
			{
				//first find directories then files in a much easier way
				foreach (IDirInfo info2 in dirinfos)
				{
					//2 = Directory -->
					if (info2.Flag == BRHelper.FLAG_DIRECTORY && info2.Name != "." && info2.Name != "..")
					{
						// Directories whose additional info has the bit with value 2 set are
						// skipped along with their content.
						if (info2 is IDirInfo2 && ((int)((IDirInfo2)info2).AdditionalDirInfoFlags & 2) > 0)
						{
							continue;
						}

						// Recurses before later siblings are processed, so the entries of a
						// subfolder precede the files after it in the listing.
						ReadSimpleBackupDetailsRecursively(dfs, info, stPath + "/" + info2.Name);
					}
					// 0 = File -->
					else if (info2.Flag == BRHelper.FLAG_FILE)
					{
						long size = 0;
						// An exact byte size is used when the entry provides one; otherwise the
						// size is parsed from the display text.
						if (info2 is IDirInfo3)
						{
							size = ((IDirInfo3)info2).Size;
						}
						else
						{
							string stFileSizeWithPostfix = info2.GetFileSize();
							// try to extract the pure numerical file size "xxxx.xx [kb]"							
							if(stFileSizeWithPostfix.Contains("("))
							{
								// For "1.234 (1234 bytes)", taking the text after "(" and cutting
								// at the first space leaves "1234", and dot and culture separator
								// are removed; for "512 bytes" the else branch cuts at the space
								// to "512".
								stFileSizeWithPostfix = stFileSizeWithPostfix.Substring(stFileSizeWithPostfix.IndexOf("(") + 1);
								
								if(stFileSizeWithPostfix.Contains(" "))
								{
									stFileSizeWithPostfix = stFileSizeWithPostfix.Substring(0, stFileSizeWithPostfix.IndexOf(" "));
									stFileSizeWithPostfix = stFileSizeWithPostfix.Replace(".", "");
									stFileSizeWithPostfix = stFileSizeWithPostfix.Replace(strNumberDecimalSeparator, "");
								}
							}
							else if(stFileSizeWithPostfix.Contains(" "))
							{
								stFileSizeWithPostfix = stFileSizeWithPostfix.Substring(0, stFileSizeWithPostfix.IndexOf(" "));
							}
							// Don't use international number format here, because the PLC doesn't use it to format the number!!!
							if(!long.TryParse(stFileSizeWithPostfix, out size))
							{
								// Text that still does not parse as a long aborts the whole walk
								// with the file name in the message.
								throw new System.InvalidOperationException(Strings.FileSizeError + " (" + info2.Name + ")");
							}
						}
						
						string stFileNameAndPath = stPath + "/" + info2.Name; // "$PlcLogic$/ApplicationName/filename.ext"
						BackupAndRestoreFlags flags = (BackupAndRestoreFlags)0;
						// Entries get the file-system component name and no flags, which
						// SaveMetaInfoFile writes as OPTIONAL.
						BackupFileEntry bfe = new BackupFileEntry(Strings.BackupAndRestore_FileSystem, stFileNameAndPath, size, flags);
						info.FileEntries.Add(bfe);
					}
				}
			}
		}

		/// <summary>
		/// Returns ForcedDirectDownload when "$PlcLogic$" can be listed and the SysFile
		/// PlcLogicPrefix setting reads "1"; otherwise asks the device through the backup
		/// capabilities service, where status 1, 2 and 3 map to App, Firmware and AppAndFirmware
		/// and any other value leaves Undefined.
		/// </summary>
		private BackupAndRestoreMode ReadBackupCapabilities()
		{
			uint uMode = 0;
			BackupAndRestoreMode ret = BackupAndRestoreMode.Undefined;

			// first we need to check whether the $PlcLogic$ directory / archive file is accessible
			try
			{
				// Any exception from the listing or the config read is ignored and the service
				// query below is tried instead.
				if (BRHelper.GetDirectoryInfos(((IOnlineDevice3)_online).CreateDirFunctionService(), "$PlcLogic$") != null)
				{
					if (ConfigHandler.ReadConfigString(_online, "SysFile", "PlcLogicPrefix") == "1")
					{
						ret = BackupAndRestoreMode.ForcedDirectDownload;
					}
				}
				else
				{
					ret = BackupAndRestoreMode.Undefined;
				}
			}
			catch
			{
			}

			if (ret != BackupAndRestoreMode.ForcedDirectDownload)
			{
				//prepare a CGM request to query the availability of backup and restore
				ITaggedServiceWriter serviceWriter;
				serviceWriter = _online.CreateService(BRHelper.SG_BACKUP, BRHelper.SRV_BACKUP_CAPABILITIES);

				IServiceReader serviceReader = _online.ExecuteService(serviceWriter);

				if (serviceReader.Header.CommandGroup == BRHelper.SG_BACKUP_REPLY && serviceReader.Header.Command == BRHelper.SRV_BACKUP_CAPABILITIES)
				{
					foreach (IServiceTagReader tag in serviceReader)
					{
						if (tag.TagId == BRHelper.TAGBACKUP_STATUS)
						{
							// When several status tags are present, the last recognised value
							// wins.
							uMode = tag.ReadUInt();
							if (uMode == 1u)
							{
								ret = BackupAndRestoreMode.App;
							}
							else if (uMode == 2u)
							{
								ret = BackupAndRestoreMode.Firmware;
							}
							else if (uMode == 3u)
							{
								ret = BackupAndRestoreMode.AppAndFirmware;
							}
						}
					}
				}
			}

			return ret;
		}

		private IBackupAndRestoreInformation LoadMetaInfoFile(string stMetaInfoFilePath, ZipFile zip)
		{
			IBackupAndRestoreInformation info = new BackupAndRestoreInformation();
			try
			{
				//read all lines from file
				string[] lines = AuthFile.ReadAllLines(stMetaInfoFilePath, System.Text.Encoding.UTF8);

				//get ident data from header
				string stIdentType = lines[0].Replace(" ", "").Replace(BRHelper.DEVICE_TYPE, "");
				// Spaces are removed before the prefix is stripped, so the prefix constants are
				// matched without spaces.
				string stIdentID = lines[1].Replace(" ", "").Replace(BRHelper.DEVICE_ID, "");
				string stIdentVersion = lines[2].Replace(" ", "").Replace(BRHelper.DEVICE_VERSION, "");
				info.DeviceIdentification = BRHelper.CreateDeviceIdentification(stIdentType, stIdentID, stIdentVersion);

				//get backup and restore type
				string stBRMode = lines[3].Replace(" ", "").Replace(BRHelper.BACKUP_MODE, "").ToUpperInvariant();
				bool flagA = stBRMode.Contains(BRHelper.MODE_APP);
				bool flagF = stBRMode.Contains(BRHelper.MODE_FW);

				// SIMPLE takes precedence over APP and FW; a mode line with none of them leaves
				// the default mode.
				if (stBRMode.Contains(BRHelper.MODE_SIMPLE))
				{
					info.Mode = BackupAndRestoreMode.ForcedDirectDownload;
				}
				else if (flagA && flagF)
				{
					info.Mode = BackupAndRestoreMode.AppAndFirmware;
				}
				else if (flagF)
				{
					info.Mode = BackupAndRestoreMode.Firmware;
				}
				else if (flagA)
				{
					info.Mode = BackupAndRestoreMode.App;
				}

				//read target entries
				bool flag_has_comment = false;
				string stComponent = string.Empty;
				for (int i = 4; i < lines.Length; i++)
				{
					string stLine = lines[i].Trim();

					// Once the comment marker is seen, every later line, brackets included, is
					// added to the comment.
					if (stLine.ToUpperInvariant() == BRHelper.COMMENT_IDENTIFIER)
					{
						flag_has_comment = true;
					}
					// if not comment than component
					else if (!flag_has_comment && stLine.StartsWith("[") && stLine.EndsWith("]"))
					{
						stComponent = stLine.Substring(1, stLine.Length - 2);
					}
					else if (flag_has_comment)
					{
						// Lines are joined with newlines, with none after the file's last line.
						info.Comment += stLine;
						if (i < lines.Length - 1)
						{
							info.Comment += System.Environment.NewLine;
						}
					}
					else if (!string.IsNullOrEmpty(stLine))
					{
						//FILE ENTRY
						BackupAndRestoreFlags flags = (BackupAndRestoreFlags)0;

						//get flag and path depending on format (new and old version)
						string[] fileparts = stLine.Split(new char[] { '|' });

						// A line without "|" is taken as a bare path with no flags.
						if (fileparts.Length == 1)
						{
							stLine = fileparts[0].Trim();
						}
						else if (fileparts.Length > 1)
						{
							//get flags if any
							for (int k = 0; k < fileparts.Length - 1; k++)
							{
								// Every part before the last is a flag; for
								// "MANDATORY|STOP|a/b.app" this yields Mandatory|StopApplication
								// and the path "a/b.app", and parts that are neither MANDATORY nor
								// STOP (such as OPTIONAL) add nothing.
								if (fileparts[k].Trim().ToUpperInvariant() == BRHelper.MANDATORY)
								{
									flags |= BackupAndRestoreFlags.Mandatory;
								}
								else if (fileparts[k].Trim().ToUpperInvariant() == BRHelper.STOP)
								{
									flags |= BackupAndRestoreFlags.StopApplication;
								}
							}

							//extract path
							stLine = fileparts[fileparts.Length - 1].Trim();
						}

						//get the file size from the zip file by using the path
						ZipEntry entry = zip.GetEntry(stLine);
						//in some cases linux style is used
						if (entry == null)
						{
							// Tries the backslash form that StartCreatingBackupFile uses for entry
							// names.
							entry = zip.GetEntry(stLine.Replace("/", "\\"));
						}

						//add entry
						info.FileEntries.Add(new BackupFileEntry(stComponent, stLine, (long)((uint)entry.Size), flags));
					}
				}
			}
			catch (Exception excep)
			{
				throw new BackupAndRestoreException(Strings.Error_BR_InconsistentMetaInfoFile + System.Environment.NewLine + excep.Message);
			}

			return info;
		}

		/// <summary>
		/// Writes the format LoadMetaInfoFile reads: three ident lines, the mode line, then the
		/// file lines with a "[component]" header each time the component changes, and the comment
		/// last.
		/// </summary>
		private void SaveMetaInfoFile(string stMetaInfoFilePath, IBackupAndRestoreInformation info)
		{
			try
			{
				//create header
				IList<string> lines = new LList<string>();
				lines.Add(BRHelper.DEVICE_TYPE + info.DeviceIdentification.Type.ToString());
				// Spaces are removed from the id before BRHelper converts it to its raw form.
				lines.Add(BRHelper.DEVICE_ID + BRHelper.GetRawIDfromIDString(info.DeviceIdentification.Id.Replace(" ", "")));
				lines.Add(BRHelper.DEVICE_VERSION + BRHelper.GetRawStringFromVersion(new Version(info.DeviceIdentification.Version)));

				if (info.Mode == BackupAndRestoreMode.ForcedDirectDownload)
				{
					lines.Add(BRHelper.BACKUP_MODE + BRHelper.MODE_SIMPLE);
				}
				else if (info.Mode == BackupAndRestoreMode.AppAndFirmware)
				{
					lines.Add(BRHelper.BACKUP_MODE + BRHelper.MODE_APP + "|" + BRHelper.MODE_FW);
				}
				else if (info.Mode == BackupAndRestoreMode.App)
				{
					lines.Add(BRHelper.BACKUP_MODE + BRHelper.MODE_APP);
				}
				else if (info.Mode == BackupAndRestoreMode.Firmware)
				{
					lines.Add(BRHelper.BACKUP_MODE + BRHelper.MODE_FW);
				}

				//create targets
				string stCurrentComponent = string.Empty;
				foreach (BackupFileEntry entry in info.FileEntries)
				{
					// Headers are written on every change, so a component whose entries are not
					// adjacent gets more than one header.
					if (entry.Component != stCurrentComponent)
					{
						lines.Add("[" + entry.Component + "]");
						stCurrentComponent = entry.Component;
					}

					string stLine = entry.Path;
					// Flags are compared exactly: Mandatory, StopApplication or both get their
					// markers, and any other value is written as OPTIONAL.
					if (entry.Flags == (BackupAndRestoreFlags.Mandatory | BackupAndRestoreFlags.StopApplication))
					{
						stLine = BRHelper.MANDATORY + "|" + BRHelper.STOP + "|" + stLine;
					}
					else if (entry.Flags == BackupAndRestoreFlags.Mandatory)
					{
						stLine = BRHelper.MANDATORY + "|" + stLine;
					}
					else if (entry.Flags == BackupAndRestoreFlags.StopApplication)
					{
						stLine = BRHelper.STOP + "|" + stLine;
					}
					else
					{
						stLine = BRHelper.OPTIONAL + "|" + stLine;
					}

					lines.Add(stLine);
				}

				//create comment
				if (!string.IsNullOrEmpty(info.Comment))
				{
					lines.Add(BRHelper.COMMENT_IDENTIFIER);
					// A multi-line comment is written as one string with embedded newlines and
					// comes back as several lines, which the loader joins again.
					lines.Add(info.Comment);
				}

				AuthFile.WriteAllLines(stMetaInfoFilePath, lines, System.Text.Encoding.UTF8);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Resolves stRelativePath against the base folder and rejects any result outside it; the
		/// trailing separator keeps a sibling such as "C:\T\abc2" from matching the base
		/// "C:\T\abc", and the comparison ignores case.
		/// </summary>
		private static string CombineWithinDirectory(string stBaseDirectory, string stRelativePath)
		{
			string stBase = Path.GetFullPath(stBaseDirectory);
			if (!stBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				stBase += Path.DirectorySeparatorChar;
			}

			string stFullPath = Path.GetFullPath(Path.Combine(stBase, stRelativePath));
			if (!stFullPath.StartsWith(stBase, StringComparison.OrdinalIgnoreCase))
			{
				throw new BackupAndRestoreException(Strings.BackupAndRestore_IncosistentBackupFile);
			}

			return stFullPath;
		}

		/// <summary>
		/// Guard for the *NoUI interface methods.
		/// </summary>
		private void CheckInvalidUIMode()
		{
			if (!_bRunNoUI)
			{
				throw new InvalidOperationException("It's not allowed to call this method when the service is invoked with '_bRunNoUI = false'!");
			}
		}

		#endregion

	}
}
