/*
 * Shared static helpers for backing up and restoring a controller over an online connection. They
 * convert packed 32-bit version and ID values to and from text, and move files between host and
 * device by polling asynchronous transfers while feeding a progress callback. They also pack host
 * files into a zip archive and pick boot applications from a backup's file list. Retain,
 * application-list and runtime-version requests are built as tagged services on a device the
 * caller supplies. The retain and version helpers expect that device to be connected already,
 * while activation and the run-state check connect and disconnect by themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.Compression.Zip;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
   internal static class BRHelper
   {
      /// <summary>
      /// Kept as a Version object; GetRawStringFromVersion would encode it as 50661376
      /// (0x03050800).
      /// </summary>
      internal static readonly Version MINIMUM_REQUIRED_VERSION = new Version(3, 5, 8, 0);
      internal static readonly string PLC_LOGIC_PLACEHOLDER = "$PlcLogic$";
      internal static readonly string BACKUP_FILE_PATH = "$TBF$";
      internal static readonly string NO_INFO = "-";
      internal static readonly string NO_BYTES = "0 bytes";
      internal static readonly string DEVICE_TYPE = "DEVICE_TYPE=";
      internal static readonly string DEVICE_ID = "DEVICE_ID=";
      internal static readonly string DEVICE_VERSION = "DEVICE_VERSION=";
      internal static readonly string MODE_APP = "APP";
      internal static readonly string MODE_FW = "FW";
      internal static readonly string MODE_SIMPLE = "SIMPLE";
      internal static readonly string BACKUP_MODE = "BACKUP_MODE=";
      internal static readonly string STOP = "STOP";
      internal static readonly string MANDATORY = "MANDATORY";
      internal static readonly string OPTIONAL = "OPTIONAL";
      internal static readonly string OK = "OK";
      internal static readonly string EXTENSION_CRC = ".CRC";
      internal static readonly string EXTENSION_APP = ".APP";
      internal static readonly string COMMENT_IDENTIFIER = "{COMMENT}";
      internal static readonly string TEMP_DIRECTORY = "BackupAndRestoreFiles";
      internal static readonly string META_INFO_FILE = "meta.info";
      internal static readonly string BACKUP_FILE_EXTENSION = ".tbf";
      /// <summary>
      /// Filter string for file dialogs: backup files by the .tbf extension first, then any file.
      /// </summary>
      internal static readonly string BACKUP_FILE_FILTER = string.Format("Backup Files|*{0}|All files|*.*", BACKUP_FILE_EXTENSION);

      /// <summary>
      /// Reply groups here are the request group plus 0x80: 32 gives 160, just as COMMAND_GROUP_APP
      /// 2 gives COMMAND_GROUP_APP_REPLY 130.
      /// </summary>
      internal const long SG_BACKUP = 32;
      internal const long SG_BACKUP_REPLY = 160;
      internal const int SRV_BACKUP_CAPABILITIES = 1;
      internal const int SRV_BACKUP_INFO = 2;
      internal const int SRV_BACKUP_START = 3;
      internal const int SRV_BACKUP_END = 4;
      internal const int SRV_RESTORE_REQ = 5;
      internal const int SRV_RESTORE_START = 6;
      internal const int SRV_RESTORE_END = 7;

      internal const int TAG_GLOBAL_ERROR = 0xFF7F;
      internal const int TAGBACKUP_GLOBAL_BLOCK = 142;
      internal const int TAGBACKUP_COMMAND = 15;
      internal const int TAGBACKUP_STATUS = 16;
      internal const int TAGBACKUP_DEVICE_INFO_BLOCK = 145;
      internal const int TAGBACKUP_APPLICATION_INFO_BLOCK = 146;
      internal const int TAGBACKUP_CMP_INFO_BLOCK = 147;
      internal const int TAGBACKUP_TARGET_IDENT = 20;
      internal const int TAGBACKUP_FILE_ENTRY = 21;
      internal const int TAGBACKUP_NAME = 22;
      internal const int TAGBACKUP_HANDLE = 23;

      internal const uint CMDBACKUP_NORMAL = 0x00;
      internal const uint CMDBACKUP_START = 0x01;
      internal const uint CMDBACKUP_CONTINUE = 0x02;
      internal const uint CMDBACKUP_ABORT = 0x03;
      internal const uint CMDBACKUP_FORCE = 0x04;

      private const ushort COMMAND_GROUP_APP = 2;
      private const ushort COMMAND_GROUP_APP_REPLY = 130;
      private const ushort SRV_SAVE_RETAINS = 54;
      private const ushort SRV_RESTORE_RETAINS = 55;
      private const int TAG_APPL_RETAIN_STATE = 20;
      private const int TAG_BOOTPROJECT_APP_NAME = 112;
      private const int TAG_SERVICE_RESULT = 1;
      private const ushort RESULT_OK = 0;

      /// <summary>
      /// Chunk size for the reads in AddFileToZip.
      /// </summary>
      internal const int BUFFER_SIZE_16K = 16384;

      /// <summary>
      /// Optional is zero, meaning neither the mandatory bit (bit 0) nor the requires-stop bit (bit
      /// 1) is set.
      /// </summary>
      internal const uint BACKUP_BIT_OPTIONAL = 0x00;
      internal const uint BACKUP_BIT_MANDATORY = 0x01;
      internal const uint BACKUP_BIT_REQUIRES_STOP = 0x02;
      /// <summary>
      /// An entry kind: bit 1 marks a directory, zero a plain file.
      /// </summary>
      internal const uint FLAG_DIRECTORY = 0x02;
      internal const uint FLAG_FILE = 0x0;

      /// <summary>
      /// Parses the three strings as decimal unsigned integers; if any is empty, non-numeric,
      /// negative or above uint.MaxValue, null is returned instead of a partial identification.
      /// </summary>
      internal static IDeviceIdentification CreateDeviceIdentification(string stType, string stID, string stVersion)
      {
         uint uiType = 0;
         uint uiID = 0;
         uint uiVersion = 0;

         if (uint.TryParse(stType, out uiType) && uint.TryParse(stID, out uiID) && uint.TryParse(stVersion, out uiVersion))
            return CreateDeviceIdentification(uiType, uiID, uiVersion);

         return null;
      }

      /// <summary>
      /// Any exception from the DeviceIdentification constructor is swallowed and reported as null,
      /// so callers need only a null check.
      /// </summary>
      internal static IDeviceIdentification CreateDeviceIdentification(uint uiType, uint uiID, uint uiVersion)
      {
         try
         {
            return new DeviceIdentification(uiType, uiID, uiVersion);
         }
         catch
         {
         }

         return null;
      }

      /// <summary>
      /// Unpacks one byte per version part, most significant first: "50661376" (0x03050800) gives
      /// 3.5.8.0. Text that is not a decimal uint leaves 0.0.0.0.
      /// </summary>
      internal static Version GetVersionFromRawString(string stRawVersion)
      {
         Version version = new Version(0, 0, 0, 0);

         uint rawVersion;
         if (uint.TryParse(stRawVersion, out rawVersion))
         {
            try
            {
               version = new Version((int)((rawVersion >> 24) & 0xFF), (int)((rawVersion >> 16) & 0xFF), (int)((rawVersion >> 8) & 0xFF), (int)(rawVersion & 0xFF));
            }
            catch
            {
            }
         }

         return version;
      }

      internal static string GetRawStringFromVersion(Version version)
      {
         uint rawVersion = (uint)((version.Major << 24) +
                                       (version.Minor << 16) +
                                       (version.Build << 8) +
                                       (version.Revision));
         if (rawVersion < 0)
            return "0";

         return rawVersion.ToString();
      }

      /// <summary>
      /// Reads the text as hex: the first four characters form the high 16 bits and the rest the
      /// low part, so "0001000A" gives 65536+10 = 65546. Null, too short or non-hex text yields
      /// "0".
      /// </summary>
      internal static string GetRawIDfromIDString(string stID)
      {
         uint rawID = 0;
         try
         {
            rawID = ((uint.Parse(stID.Substring(0, 4), System.Globalization.NumberStyles.HexNumber)) << 16) + (uint.Parse(stID.Substring(4), System.Globalization.NumberStyles.HexNumber));
         }
         catch
         {
         }

         return rawID.ToString();
      }

      /// <summary>
      /// Integer division truncates: 20000 bytes reads "19 KB (20000 bytes)" and 20000000 bytes "19
      /// MB (20000000 bytes)". Sizes of 10000 bytes or fewer stay in plain bytes.
      /// </summary>
      internal static string GetWellFormattedFileSize(long nSize)
      {
         string stFileSize = nSize.ToString() + " bytes";

         if (nSize > 10000000)
            stFileSize = (nSize / 1048576).ToString() + " MB (" + nSize.ToString() + " bytes)";
         else if (nSize > 10000)
            stFileSize = (nSize / 1024).ToString() + " KB (" + nSize.ToString() + " bytes)";

         return stFileSize;
      }

      /// <summary>
      /// Builds a path from the system temp folder, the product path component, the
      /// BackupAndRestoreFiles folder and the suffix, then creates it when missing so callers can
      /// write there at once.
      /// </summary>
      internal static string GetTempDirectory(string stSuffix)
      {
         string stTemp = System.IO.Path.GetTempPath();
         stTemp = System.IO.Path.Combine(stTemp, APEnvironment.Engine.OEMCustomization.ProductPathComponent);
         stTemp = System.IO.Path.Combine(stTemp, BRHelper.TEMP_DIRECTORY);
         stTemp = System.IO.Path.Combine(stTemp, stSuffix);

         if (!System.IO.Directory.Exists(stTemp))
            System.IO.Directory.CreateDirectory(stTemp);

         return stTemp;
      }

      /// <summary>
      /// Copies a host file to the device path and blocks the caller until done while pumping UI
      /// messages. Returns true on success. Cancellation and OnlineManagerException propagate
      /// unchanged, and any other failure becomes a BackupAndRestoreException naming the device
      /// path.
      /// </summary>
      internal static bool ExecuteFileTransferToDevice(IOnlineDevice10 online, string stPathHost, string stPathRts, IProgressCallback callback)
      {
         DownloadProgress downloadProgress = default(DownloadProgress);

         try
         {
            long nTotal = 0;
            long nUnknown = -1;
            long nLastBytesRead = 0;

            AuthFileStream fs = new AuthFileStream(stPathHost, FileMode.Open);
            if (null != callback)
               callback.NextTask(Strings.FileTransfer + ": " + stPathRts, (int)fs.Length, " bytes");

            IFileDownload2 fileDownload = online.CreateFileDownload(fs, stPathRts) as IFileDownload2;
            // Checked transfer is switched off only when the download object supports that option.
            if (fileDownload is ICheckedFileTransfer)
               ((ICheckedFileTransfer)fileDownload).DisableCheckedFileTransfer();
            IAsyncResult asyncResult = fileDownload.BeginDownload(true, null, null);
            try
            {
               // Polls every 10 ms until the asynchronous download signals completion.
               while (!asyncResult.AsyncWaitHandle.WaitOne(10, false))
               {
                  fileDownload.GetProgress(asyncResult, out downloadProgress, out nTotal, out nUnknown);
                  if (null != callback)
                  {
                     switch (downloadProgress)
                     {
                        case DownloadProgress.Size:
                           callback.TaskProgress(Strings.ReadingFileInfo, 0);
                           break;
                        case DownloadProgress.StartOfTransfer:
                           callback.TaskProgress(Strings.FileTransferInitialize, 0);
                           break;
                        case DownloadProgress.Download:
                           // nTotal is cumulative, so only the growth since the previous poll is
                           // reported: totals of 4096 then 12288 report 4096 and then 8192.
                           callback.TaskProgress(Strings.FileTransferDownload, (int)(nTotal - nLastBytesRead));
                           nLastBytesRead = nTotal;
                           break;
                        case DownloadProgress.Finalize:
                           callback.TaskProgress(Strings.FileTansferFinish, 0);
                           break;
                     }

                     if (callback.Aborting)
                     {
                        // The transfer is cancelled first; the cancellation exception then passes
                        // through both catch blocks unchanged.
                        fileDownload.CancelDownload(asyncResult);
                        throw new CancelledByUserException();
                     }
                  }
                  // The wait runs on the calling thread, so UI messages are pumped between polls.
                  Application.DoEvents();
               }
            }
            catch (Exception exc)
            {
               asyncResult = null;
               throw exc;
            }
            finally
            {
               // The host file is closed on every path, before EndDownload collects the result.
               fs.Close();
            }
            // Reached only when the wait loop ended without an exception.
            fileDownload.EndDownload(asyncResult);
         }
         catch (Exception exc)
         {
            if (exc is OnlineManagerException || exc is CancelledByUserException)
               throw exc;

            throw new BackupAndRestoreException(string.Format(Strings.BackupAndRestore_Aborting_FileTransferFailed, stPathRts));
         }

         return true;
      }

      /// <summary>
      /// Mirrors the download: copies a device file into a newly created or overwritten host file,
      /// with the same exception handling and return value.
      /// </summary>
      internal static bool ExecuteFileTransferFromDevice(IOnlineDevice10 online, string stPathHost, string stPathRts, IProgressCallback callback)
      {
         UploadProgress uploadProgress = default(UploadProgress);

         try
         {
            AuthFileStream fs = new AuthFileStream(stPathHost, FileMode.Create);

            long nTotal = 0;
            long nUnknown = -1;
            long nLastBytesRead = 0;
            bool bFirstTask = true;

            IFileUpload2 fileUpload = online.CreateFileUpload(fs, stPathRts) as IFileUpload2;

            IFileUpload3 fileUpload3 = fileUpload as IFileUpload3;
            // Upload objects that accept a host path are told where the data is written.
            if (fileUpload3 != null)
               fileUpload3.SetHostPath(stPathHost);

            if (fileUpload is ICheckedFileTransfer)
               ((ICheckedFileTransfer)fileUpload).DisableCheckedFileTransfer();
            IAsyncResult asyncResult = fileUpload.BeginUpload(true, null, null);
            try
            {

               // The size is not known yet, so the task starts with -1 and an empty unit.
               if (null != callback)
                  callback.NextTask(Strings.FileTransfer + ": " + stPathRts, -1, "");
               while (!asyncResult.AsyncWaitHandle.WaitOne(10, false))
               {
                  fileUpload.GetProgress(asyncResult, out uploadProgress, out nTotal, out nUnknown);

                  if (null != callback)
                  {
                     switch (uploadProgress)
                     {
                        case UploadProgress.Size:
                           callback.TaskProgress(Strings.ReadingFileInfo, 0);
                           break;
                        case UploadProgress.StartOfTransfer:
                           callback.TaskProgress(Strings.FileTransferInitialize, 0);
                           break;
                        case UploadProgress.Upload:
                           // On the first upload progress the task is restarted with nUnknown as
                           // its size in bytes. After that, deltas of nTotal are reported as in
                           // the download.
                           if (bFirstTask)
                           {
                              callback.NextTask(Strings.FileTransfer + ": " + stPathRts, (int)nUnknown, " bytes");
                              bFirstTask = false;
                           }
                           callback.TaskProgress(Strings.FileTransferUpload, (int)(nTotal - nLastBytesRead));
                           nLastBytesRead = nTotal;
                           break;
                        case UploadProgress.Finalize:
                           callback.TaskProgress(Strings.FileTansferFinish, 0);
                           break;
                     }

                     if (callback.Aborting)
                     {
                        fileUpload.CancelUpload(asyncResult);
                        throw new CancelledByUserException();
                     }
                  }
                  Application.DoEvents();
               }
            }
            catch (Exception exc)
            {
               asyncResult = null;
               throw exc;
            }
            finally
            {
               fs.Close();
            }
            fileUpload.EndUpload(asyncResult);
         }
         catch (Exception exc)
         {
            if (exc is OnlineManagerException || exc is CancelledByUserException)
               throw exc;

            throw new BackupAndRestoreException(string.Format(Strings.BackupAndRestore_Aborting_FileTransferFailed, stPathRts));
         }

         return true;
      }

      /// <summary>
      /// Writes one host file as an entry into an open zip stream, which the caller still owns and
      /// closes. The entry takes the file's last write time and length. Data goes in 16 KiB chunks,
      /// each fed into a CRC-32 that is set on the entry after the data.
      /// </summary>
      internal static void AddFileToZip(ZipOutputStream stream, string stHostFilaAndPath, string stEntryName, IProgressCallback callback)
      {
         Crc32 crc = new Crc32();
         AuthFileStream fs = null;

         try
         {
            fs = AuthFile.OpenRead(stHostFilaAndPath);
            byte[] buffer = new byte[BRHelper.BUFFER_SIZE_16K];

            ZipEntry entry = new ZipEntry(stEntryName);
            entry.DateTime = System.IO.File.GetLastWriteTime(stHostFilaAndPath);
            entry.Size = fs.Length;

            stream.PutNextEntry(entry);

            int iRead = 0;
            while (true)
            {
               iRead = fs.Read(buffer, 0, BUFFER_SIZE_16K);
               if (iRead == 0)
                  break;

               if (null != callback)
               {
                  // On abort the loop just stops, so the entry holds only the chunks written so
                  // far and no exception is raised.
                  if (callback.Aborting)
                     break;

                  // Progress is counted in bytes per chunk read.
                  callback.TaskProgress(Strings.BackupAndRestore_ZippingFile, iRead);
               }

               stream.Write(buffer, 0, iRead);
               crc.Update(buffer, 0, iRead);
            }

            entry.Crc = crc.Value;
            stream.Flush();
         }
         finally
         {
            if (null != fs)
               fs.Close();
         }
      }

      /// <summary>
      /// Returns base names whose entry is seen twice among files ending in .APP or .CRC, matched
      /// case-insensitively, so an app and its checksum file qualify. For "/x/Plc.app" and
      /// "/x/Plc.crc", the first adds "Plc" as false and the second sets it true; a lone "Plc.app"
      /// stays false.
      /// </summary>
      internal static IList<string> GetValidBootApplications(IBackupAndRestoreInformation info)
      {
         if (info == null)
            throw new ArgumentException("Backup Info is null!");

         LDictionary<string, bool> dict = new LDictionary<string, bool>();
         IList<string> validApplications = new LList<string>();

         foreach (IBackupFileEntry entry in info.FileEntries)
         {
            // Device paths use forward slashes; they are converted before GetFileName takes the
            // last segment.
            string stName = System.IO.Path.GetFileName(entry.Path.Replace("/", "\\"));
            string stKey = System.IO.Path.GetFileNameWithoutExtension(stName);
            // Only names with at most one dot pass, so "Plc.app.bak" is skipped. A name with no
            // dot passes this check but matches neither extension.
            if (stName.IndexOf(".") == stName.LastIndexOf("."))
            {
               if (stName.ToUpperInvariant().EndsWith(BRHelper.EXTENSION_APP))
               {
                  if (dict.ContainsKey(stKey))
                     dict[stKey] = true;
                  else
                     dict.Add(stKey, false);
               }
               else if (stName.ToUpperInvariant().EndsWith(BRHelper.EXTENSION_CRC))
               {
                  if (dict.ContainsKey(stKey))
                     dict[stKey] = true;
                  else
                     dict.Add(stKey, false);
               }
            }
         }

         foreach (KeyValuePair<string, bool> kv in dict)
         {
            if (kv.Value)
               validApplications.Add(kv.Key);
         }

         return validApplications;
      }

      /// <summary>
      /// Opens a shared connection under a fresh owner object, restores retains for the given
      /// applications, then optionally registers them as boot applications. The connection is
      /// released in finally if still connected, also when a step throws.
      /// </summary>
      internal static void ActivateBootApplicationsAndRetains(IOnlineDevice10 online, IList<string> validApplications, bool bActivateBootApps)
      {
         if (online == null || validApplications == null)
            throw new ArgumentException("Online device or application info is null!");

         object owner = new object();
         try
         {
            online.SharedConnect(owner);

            // The result of the restore is not checked, so a failed restore does not stop
            // activation.
            RestoreRetains(online, validApplications);

            if (bActivateBootApps && validApplications.Count > 0)
            {
               // Clears the CmpApp keys Application.10 down to Application.1 before writing, so
               // entries from an earlier list do not stay beside the new ones.
               for(int i = 10;i > 0; i--)
                  ConfigHandler.RemoveConfigString(online, "CmpApp", "Application." + i.ToString());

               // Slots are numbered from 1 in list order: ["A", "B"] writes Application.1=A and
               // Application.2=B.
               int nBootIndex = 1;
               foreach (string stBootApp in validApplications)
               {
                  ConfigHandler.WriteConfigString(online, "CmpApp", "Application." + nBootIndex.ToString(), stBootApp);
                  ++nBootIndex;
               }
            }
         }
         finally
         {
            if (online.IsConnected)
               online.SharedDisconnect(owner);
         }
      }

      /// <summary>
      /// Reads the application list under a shared connection. It reports each application that is
      /// running, in single cycle, or stopped in a started or source-downloaded state. The two out
      /// lists stay parallel, with names[i] matching the display state in states[i].
      /// </summary>
      internal static bool CheckIfAnyAppIsRunning(IOnlineDevice10 online, out IList<string> listNames, out IList<string> listStates)
      {
         if (online == null)
            throw new ArgumentException("Online device must not be null!");

         listNames = new LList<string>();
         listStates = new LList<string>();

         string[] stAppNames;
         ApplicationState[] appStates;

         object owner = new object();
         try
         {
            online.SharedConnect(owner);
            online.ReadApplicationList(out stAppNames, out appStates);
         }
         finally
         {
            if (online.IsConnected)
               online.SharedDisconnect(owner);
         }

         bool bRunning = false;
         // Null arrays or arrays of unequal length are ignored, returning false with both lists
         // empty.
         if (null != appStates && null != stAppNames && stAppNames.Length == appStates.Length)
         {
            for (int n = 0; n < appStates.Length; n++)
            {
               if (appStates[n] == ApplicationState.AS_RUN)
               {
                  listNames.Add(stAppNames[n]);
                  listStates.Add(Strings.Application_State_Run);
                  bRunning = true;
               }
               else if (appStates[n] == ApplicationState.AS_SINGLE_CYCLE)
               {
                  listNames.Add(stAppNames[n]);
                  listStates.Add(Strings.Application_State_Single_Cycle);
                  bRunning = true;
               }
               else if (appStates[n] == ApplicationState.AS_STARTEDBUTSTOPPED || appStates[n] == ApplicationState.AS_SOURCECODEDOWNLOADEDBUTSTOPPED)
               {
                  // Both stopped variants share the breakpoint state label.
                  listNames.Add(stAppNames[n]);
                  listStates.Add(Strings.Application_State_Breakpoint);
                  bRunning = true;
               }

            }
         }

         return bRunning;
      }

      /// <summary>
      /// Sends the save-retains service with the retain state as a 16-bit value, then scans the
      /// reply for the result tag. Returns true when a reply of group 130 carries result 0.
      /// CancelledByUserException is rethrown; other exceptions end in false.
      /// </summary>
      internal static bool SaveRetains(IOnlineDevice10 connectedOnlineDevice, RetainState state)
      {
         bool bSaved = false;

         try
         {
            ITaggedServiceWriter writer = connectedOnlineDevice.CreateService(COMMAND_GROUP_APP, SRV_SAVE_RETAINS);
            IDataNodeWriter nodeWriter = writer.AddDataTag(TAG_APPL_RETAIN_STATE, ContentAlignment.Align40);
            nodeWriter.Write((ushort)state);
            // Pads the tag with zero bytes up to its alignment.
            nodeWriter.AlignWithFillByte(0);

            IServiceReader reader = connectedOnlineDevice.ExecuteService(writer);
            // A reply of any other group leaves the result false.
            if (reader.Header.CommandGroup == COMMAND_GROUP_APP_REPLY)
            {
               foreach (IServiceTagReader tags in reader)
               {
                  if (tags.TagId == TAG_SERVICE_RESULT)
                  {
                     ushort nResult = tags.ReadUShort();
                     if (nResult == RESULT_OK)
                        bSaved = true;
                     else
                        throw new BackupAndRestoreException(Strings.BackupAndRestore_ErrorSavingRetains);
                  }
               }
            }
         }
         catch (CancelledByUserException exc)
         {
            throw exc;
         }
         catch
         {
         }

         return bSaved;
      }

      /// <summary>
      /// Sends one ASCII name tag per application in a single restore-retains request and returns
      /// true when the reply carries result 0. A null or empty list sends nothing and returns
      /// false, and any exception also ends in false.
      /// </summary>
      internal static bool RestoreRetains(IOnlineDevice10 connectedOnlineDevice, IList<string> validApplications)
      {
         bool bRestored = false;

         try
         {
            if (null != validApplications && validApplications.Count > 0)
            {
               ITaggedServiceWriter writer = connectedOnlineDevice.CreateService(COMMAND_GROUP_APP, SRV_RESTORE_RETAINS);
               foreach (string stKey in validApplications)
               {
                  IDataNodeWriter nodeWriter = writer.AddDataTag(TAG_BOOTPROJECT_APP_NAME, ContentAlignment.Align40);
                  nodeWriter.Write(stKey, Encoding.ASCII);
                  nodeWriter.AlignWithFillByte(0);
               }

               IServiceReader reader = connectedOnlineDevice.ExecuteService(writer);
               if (reader.Header.CommandGroup == COMMAND_GROUP_APP_REPLY)
               {
                  foreach (IServiceTagReader tags in reader)
                  {
                     if (tags.TagId == TAG_SERVICE_RESULT)
                     {
                        ushort nResult = tags.ReadUShort();
                        if (nResult == RESULT_OK)
                           bRestored = true;
                        else
                           throw new BackupAndRestoreException(Strings.BackupAndRestore_ErroRestoringRetains);
                     }
                  }
               }
            }
         }
         catch
         {
         }

         return bRestored;
      }

      /// <summary>
      /// Calls the capabilities service and decodes tag 6 of the reply as a packed version, high
      /// byte first, like GetVersionFromRawString. A zero value, a missing tag or any exception
      /// leaves 0.0.0.0.
      /// </summary>
      internal static Version GetTargetRuntimeVersion(IOnlineDevice10 connectedOnlineDevice)
      {
         Version version = new Version("0.0.0.0");

         try
         {
            ITaggedServiceWriter writer = connectedOnlineDevice.CreateService(1, SRV_BACKUP_CAPABILITIES);

            UInt32 startSystemCommand = 0;
            UInt32 minSystemMajorVersion = 0;
            UInt32 minSystemMinorVersion = 0;

            // The request tag carries three 32-bit zeros.
            IDataNodeWriter capabilitiesWriter = writer.AddDataTag(1, ContentAlignment.Align40);
            capabilitiesWriter.Write(startSystemCommand);
            capabilitiesWriter.Write(minSystemMajorVersion);
            capabilitiesWriter.Write(minSystemMinorVersion);

            IServiceReader serviceReader = connectedOnlineDevice.ExecuteService(writer);
            foreach (IServiceTagReader tags in serviceReader)
            {
               if (tags.TagId == 6)
               {
                  UInt32 nVersion = tags.ReadUInt();
                  if (nVersion > 0)
                     version = new Version(string.Format("{0}.{1}.{2}.{3}", ((nVersion >> 24) & 0xFF), ((nVersion >> 16) & 0xFF), ((nVersion >> 8) & 0xFF), (nVersion & 0xFF)));
               }
            }
         }
         catch
         {
         }

         return version;
      }

      /// <summary>
      /// Starts a directory listing for the device path and waits in 10 ms steps while pumping UI
      /// messages. EndGetDirectoryInfo is called afterwards whether or not the wait saw completion.
      /// </summary>
      internal static IDirInfo[] GetDirectoryInfos(IDirectoryFunctionService dfs, string stRtsPath)
      {
         IAsyncResult async;

         //Manual timeout of ten seconds
         DateTime dateTime = DateTime.Now;
         TimeSpan timeout = new TimeSpan(0, 0, 10);
         async = dfs.BeginGetDirectoryInfos(null, null, stRtsPath, true);
         while (!async.AsyncWaitHandle.WaitOne(10, false))
         {
            Application.DoEvents();

            DateTime now = DateTime.Now;
            // A clock set back makes now earlier than the start; that ends the wait too, as does
            // passing the timeout.
            if (now < dateTime || now - dateTime > timeout)
               break;
         }

         return dfs.EndGetDirectoryInfo(async);
      }
   }
}
