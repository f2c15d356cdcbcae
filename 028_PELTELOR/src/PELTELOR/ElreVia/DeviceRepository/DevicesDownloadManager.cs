/*
 * Downloads device packages over HTTPS and installs them into the device repository, one item at a
 * time, while reporting to an IProgressCallback. For each item, Download tries the item's URLs in
 * order. It appends "device.zip" to each URL and has DownloadFile fetch it to a temp file.
 * DownloadFile starts an asynchronous WebClient download and polls until the completion or
 * certificate handlers change shared state. The archive is then extracted to a temporary folder,
 * and its device.xml is imported through InstallDevice; the first URL that installs ends the item.
 * Error flags and progress counters are instance fields shared between the polling loop and the
 * WebClient event handlers, which is why a second run is refused while one is active.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.IO;
using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    public class DevicesDownloadManager
    {
        public DevicesDownloadManager()
        {
        }

        /// <summary>
        /// Gets the only instance of DevicesDownloadManager.
        /// </summary>
        /// <remarks>Use this method to get an initialized instance of DevicesDownloadManager.</remarks>
        public static DevicesDownloadManager Instance()
        {
            // Created on the first call; later calls return the same object.
            if (s_instance == null)
            {
                s_instance = new DevicesDownloadManager();
            }
            return s_instance;
        }

        /// <summary>
        /// Updates each item's DownloadState in place. The callback gets one task per item, named
        /// by the item's zero-based index and sized 100. Finish is called on every exit path after
        /// the in-progress guard.
        /// </summary>
        public void Download(IRepositorySource source, DeviceDownloadItem[] items, IProgressCallback cb)
        {
            // A second call while a run is active shows an error and returns without touching
            // items or cb. Such a call can arrive through the message pumping in DownloadFile.
            if (_bDownloadInProgress)
            {
                APEnvironment.MessageService.Error(Strings.DownloadInProgress, "DownloadInProgress");
                return;
            }

            try
            {
                _bDownloadInProgress = true;
                // The handler is registered process-wide on ServicePointManager, so it is added
                // for this run only and removed in the finally block; any certificate policy error
                // fails the request and sets _bDownloadError.
                ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(this.OnValidateRemoteCertificate);
                // An idle time of zero means connections are closed as soon as they become idle
                // instead of being kept for reuse.
                ServicePointManager.MaxServicePointIdleTime = 0;

                using (WebClient client = new WebClient())
                {
                    client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(OnWebClientDownloadProgressChanged);
                    client.DownloadFileCompleted += new AsyncCompletedEventHandler(OnWebClientDownloadFileCompleted);
                    // Every request made by this client carries the same user-agent header.
                    client.Headers.Add(USER_AGENT_HEADER, USER_AGENT);

                    // All items are marked Pending before the first download starts.
                    for (int i = 0; i < items.Length; i++)
                    {
                        items[i].DownloadState = DevicesDownloadState.Pending;
                    }

                    for (int nItem = 0; nItem < items.Length; nItem++)
                    {
                        // After an abort, each remaining item is marked Canceled without being
                        // attempted.
                        if (cb.Aborting)
                        {
                            items[nItem].DownloadState = DevicesDownloadState.Canceled;
                        }
                        else
                        {
                            try
                            {
                                // Each item is a progress task of 100 units; the TaskProgress
                                // calls below report increments towards that total.
                                cb.NextTask(nItem.ToString(), 100, string.Empty);
                                items[nItem].DownloadState = DevicesDownloadState.Downloading;

                                if (items[nItem].DownloadInfo.Length > 0)
                                {
                                    // URLs are tried in order; the loop ends early on abort or as
                                    // soon as one of them installs.
                                    foreach (DevicesDownloadInfo downloadInfo in items[nItem].DownloadInfo)
                                    {
                                        if (cb.Aborting)
                                        {
                                            break;
                                        }

                                        // A missing URL only sets the error flag; the next entry
                                        // is still tried.
                                        if (downloadInfo.DownloadUrl == null)
                                        {
                                            _bDownloadError = true;
                                            continue;
                                        }

                                        // Flags and counters are reset for each URL, so an earlier
                                        // URL's failure does not decide this one's outcome.
                                        _bDownloadError = false;
                                        _bErrorFileNotFound = false;
                                        _currentDownloadProgressPercentage = 0;
                                        _nLastDownloadProgressPercentageReported = 0;

                                        LList<DevicesDownloadInfo> archiveDownloadInfo = new LList<DevicesDownloadInfo>();
                                        Uri uriDeviceArchive = new Uri(downloadInfo.DownloadUrl.AbsoluteUri.TrimEnd(new char[] { '\\', '/' }) + "/");
                                        uriDeviceArchive = new Uri(uriDeviceArchive, "device.zip");
                                        // The list holds exactly this one archive URL.
                                        archiveDownloadInfo.Add(new DevicesDownloadInfo(uriDeviceArchive));

                                        foreach (DevicesDownloadInfo item in archiveDownloadInfo)
                                        {
                                            // GetTempFileName creates an empty file that the
                                            // download overwrites; the outer finally block deletes
                                            // it whatever happens.
                                            string stDownloadPath = Path.GetTempFileName();
                                            try
                                            {
                                                // True only when the completion handler marked the
                                                // item DownloadFinished.
                                                if (DownloadFile(client, item.DownloadUrl, stDownloadPath, ref items[nItem], nItem.ToString(), cb, true))
                                                {
                                                    items[nItem].DownloadState = DevicesDownloadState.Installing;
                                                    string stUnzipPath = null;
                                                    try
                                                    {
                                                        using (AuthFileStream authFileStream = AuthFile.OpenRead(stDownloadPath))
                                                        {
                                                            ZipFile zipFile = new ZipFile(authFileStream);

                                                            // Each archive is extracted into a new GUID-named
                                                            // folder under the temp path, which the finally
                                                            // block below removes.
                                                            stUnzipPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                                                            FileSystemHelper.CreateDirectoryIfNotExisting(stUnzipPath);
                                                            string stDeviceFile = string.Empty;
                                                            // The root ends in a backslash so that the prefix
                                                            // test below cannot accept a sibling folder whose
                                                            // name merely starts with the same GUID.
                                                            string stUnzipRoot = Path.GetFullPath(stUnzipPath).TrimEnd(new char[] { '\\', '/' }) + "\\";

                                                            foreach (ZipEntry entry in zipFile)
                                                            {
                                                                // GetFullPath resolves any ".." segments; an entry
                                                                // whose resolved path falls outside the extraction
                                                                // root is skipped.
                                                                string stDestinationFilePath = Path.GetFullPath(stUnzipPath + "\\" + entry.Name);
                                                                if (!stDestinationFilePath.StartsWith(stUnzipRoot, StringComparison.OrdinalIgnoreCase))
                                                                {
                                                                    continue;
                                                                }
                                                                // Data is copied in 64 KB blocks, and a CRC-32 of
                                                                // the written bytes is accumulated along the way.
                                                                Stream inputStream = zipFile.GetInputStream(entry);

                                                                AuthFileStream outputStream = null;
                                                                outputStream = AuthFile.Create(stDestinationFilePath);
                                                                Crc32 crc = new Crc32();
                                                                byte[] buf = new byte[65536];

                                                                if (outputStream != null)
                                                                {
                                                                    int bytesRead;
                                                                    while ((bytesRead = inputStream.Read(buf, 0, buf.Length)) > 0)
                                                                    {
                                                                        outputStream.Write(buf, 0, bytesRead);
                                                                        crc.Update(buf, 0, bytesRead);
                                                                    }

                                                                    outputStream.Close();
                                                                }

                                                                // Only an entry whose whole name is device.xml,
                                                                // ignoring case, is taken; one inside a subfolder
                                                                // has a longer name and does not match. If several
                                                                // entries match, the last one extracted wins.
                                                                if (string.Compare(entry.Name, "device.xml", StringComparison.OrdinalIgnoreCase) == 0)
                                                                {
                                                                    stDeviceFile = stDestinationFilePath;
                                                                }

                                                                inputStream.Close();
                                                            }

                                                            if (!string.IsNullOrEmpty(stDeviceFile))
                                                            {
                                                                // InstallDevice turns a failed import, whether
                                                                // thrown or null, into false.
                                                                if (InstallDevice(stDeviceFile, source))
                                                                {
                                                                    items[nItem].DownloadState = DevicesDownloadState.InstallationFinished;
                                                                }
                                                                else
                                                                {
                                                                    items[nItem].DownloadState = DevicesDownloadState.InstallationError;
                                                                }
                                                            }

                                                            zipFile.Close();
                                                        }
                                                    }
                                                    finally
                                                    {
                                                        if (stUnzipPath != null)
                                                        {
                                                            // Deletion is attempted up to 10 times with 250 ms
                                                            // pauses and stops as soon as the folder is gone. An
                                                            // exception from Directory.Delete leaves this
                                                            // finally and is caught by the item's catch block.
                                                            for (int i = 0; i < 10; i++)
                                                            {
                                                                if (Directory.Exists(stUnzipPath))
                                                                {
                                                                    Directory.Delete(stUnzipPath, true);
                                                                }
                                                                if (Directory.Exists(stUnzipPath) == false)
                                                                {
                                                                    break;
                                                                }
                                                                System.Threading.Thread.Sleep(250);
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // A failed or cancelled download sets the error
                                                    // flag; continue ends this one-element loop after
                                                    // the finally block removes the temp file.
                                                    _bDownloadError = true;
                                                    continue;
                                                }
                                            }
                                            finally
                                            {
                                                if (stDownloadPath != null && AuthFile.Exists(stDownloadPath))
                                                {
                                                    AuthFile.Delete(stDownloadPath);
                                                }
                                            }
                                        }

                                        // The first URL that installs the device ends the search
                                        // for this item.
                                        if (items[nItem].DownloadState == DevicesDownloadState.InstallationFinished)
                                        {
                                            break;
                                        }
                                    }
                                }

                                // An abort takes precedence; an error state is chosen only when no
                                // abort is pending.
                                if (cb.Aborting)
                                {
                                    items[nItem].DownloadState = DevicesDownloadState.Canceled;
                                }
                                else if (_bDownloadError)
                                {
                                    // FileNotFound is used when the last failure's message
                                    // contained "404"; every other failure becomes DownloadError.
                                    if (_bErrorFileNotFound)
                                    {
                                        items[nItem].DownloadState = DevicesDownloadState.FileNotFound;
                                    }
                                    else
                                    {
                                        items[nItem].DownloadState = DevicesDownloadState.DownloadError;
                                    }
                                    // Progress for a failed item is completed to 100. For example,
                                    // if 40 had been reported, TaskProgress receives the remaining
                                    // 60.
                                    _currentDownloadProgressPercentage = 100;
                                    int nProgressPercentageToReport = _currentDownloadProgressPercentage;
                                    cb.TaskProgress(nItem.ToString(), nProgressPercentageToReport - _nLastDownloadProgressPercentageReported);
                                    _nLastDownloadProgressPercentageReported = nProgressPercentageToReport;
                                }
                            }
                            catch
                            {
                                // Any exception for this item, for example during extraction or
                                // cleanup, marks only this item as DownloadError and completes its
                                // progress; the loop then continues with the next item.
                                items[nItem].DownloadState = DevicesDownloadState.DownloadError;
                                _currentDownloadProgressPercentage = 100;
                                int nProgressPercentageToReport = _currentDownloadProgressPercentage;
                                cb.TaskProgress(nItem.ToString(), nProgressPercentageToReport - _nLastDownloadProgressPercentageReported);
                                _nLastDownloadProgressPercentageReported = nProgressPercentageToReport;
                            }
                        }
                    }
                }
            }
            catch
            {
                // An exception outside the per-item handling marks every item as DownloadError,
                // including items that had already finished.
                for (int i = 0; i < items.Length; i++)
                {
                    items[i].DownloadState = DevicesDownloadState.DownloadError;
                }
            }
            finally
            {
                // Removing a newly created delegate works because delegate equality compares
                // target and method.
                ServicePointManager.ServerCertificateValidationCallback -= new RemoteCertificateValidationCallback(this.OnValidateRemoteCertificate);
                cb.Finish();
                // Cleared last, after Finish, so a new run can start only once this one has fully
                // ended.
                _bDownloadInProgress = false;
            }
        }

        /// <summary>
        /// Starts the asynchronous download and polls every 100 ms until the item's state changes,
        /// an error flag is set, or the user aborts. item is passed as the WebClient user state, so
        /// the completion handler changes this same object. Returns true only for DownloadFinished;
        /// a non-HTTPS URL or any thrown exception sets _bDownloadError and returns false.
        /// </summary>
        private bool DownloadFile(WebClient client, Uri downloadUrl, string stPath, ref DeviceDownloadItem item, string stItem, IProgressCallback cb, bool bReportDownloadProgress)
        {
            try
            {
                // The scheme is compared in lower case; any other scheme throws here and is caught
                // below.
                if (downloadUrl.Scheme.ToLower() != "https")
                {
                    throw new Exception("Unsupported request: " + downloadUrl.ToString());
                }

                _bDownloadError = false;
                _bErrorFileNotFound = false;
                _currentDownloadProgressPercentage = 0;
                _nLastDownloadProgressPercentageReported = 0;

                item.DownloadState = DevicesDownloadState.Downloading;
                client.DownloadFileAsync(downloadUrl, stPath, item);

                // The loop relies on the event handlers running between iterations. DoEvents pumps
                // pending messages, through which WebClient can deliver its events when started on
                // a UI thread.
                while ((item.DownloadState == DevicesDownloadState.Downloading) && _bDownloadError == false)
                {
                    if (bReportDownloadProgress)
                    {
                        int nProgressPercentageToReport = _currentDownloadProgressPercentage;
                        // Progress is reported as the increase since the last report: a move from
                        // 30 to 55 sends 25 and remembers 55.
                        cb.TaskProgress(stItem, nProgressPercentageToReport - _nLastDownloadProgressPercentageReported);
                        _nLastDownloadProgressPercentageReported = nProgressPercentageToReport;
                    }
                    if (cb.Aborting)
                    {
                        // Setting Canceled ends the loop at its next test.
                        item.DownloadState = DevicesDownloadState.Canceled;
                        client.CancelAsync();
                    }
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(100);
                }
            }
            catch
            {
                _bDownloadError = true;
            }

            if (bReportDownloadProgress)
            {
                // A final report after the loop passes on the 100 set by the completion handler.
                int nProgressPercentageToReport = _currentDownloadProgressPercentage;
                cb.TaskProgress(stItem, nProgressPercentageToReport - _nLastDownloadProgressPercentageReported);
                _nLastDownloadProgressPercentageReported = nProgressPercentageToReport;
            }

            if (item.DownloadState == DevicesDownloadState.DownloadFinished)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts a certificate only when there are no SSL policy errors. A rejection also sets
        /// _bDownloadError, which ends the polling loop even before the completion event arrives.
        /// </summary>
        private bool OnValidateRemoteCertificate(object sender, X509Certificate cert, X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            if (error == System.Net.Security.SslPolicyErrors.None)
            {
                return true;
            }
            _bDownloadError = true;
            return false;
        }

        private void OnWebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Only stores the latest percentage; the polling loop turns it into callback
            // increments.
            _currentDownloadProgressPercentage = e.ProgressPercentage;
        }

        private void OnWebClientDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The user state is the DeviceDownloadItem that DownloadFile passed to
            // DownloadFileAsync.
            DeviceDownloadItem item = e.UserState as DeviceDownloadItem;

            if (e.Error != null)
            {
                _bDownloadError = true;
                // A "404" in the error message marks the failure as a missing file; Download then
                // reports FileNotFound.
                if (e.Error.Message.Contains("404"))
                {
                    _bErrorFileNotFound = true;
                }
            }
            else
            {
                // The polling loop in DownloadFile ends when it sees this state.
                item.DownloadState = DevicesDownloadState.DownloadFinished;
                _currentDownloadProgressPercentage = 100;
            }
        }

        private bool InstallDevice(string stFilePath, IRepositorySource source)
        {
            try
            {
                // Returns true only when the repository import returns an object; any exception is
                // swallowed and gives false.
                if (APEnvironment.DeviceRepository.ImportDeviceNoSaveDeviceCache(stFilePath, source) != null)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        private const string USER_AGENT = "ELREVIA";
        private static readonly string USER_AGENT_HEADER = "user-agent";
        private static DevicesDownloadManager s_instance;

        /// <summary>
        /// Set for the duration of Download and checked at its start.
        /// </summary>
        private bool _bDownloadInProgress;
        /// <summary>
        /// These fields are shared between the polling loop in DownloadFile and the WebClient and
        /// certificate handlers, and are reset for each URL.
        /// </summary>
        private int _currentDownloadProgressPercentage;
        private int _nLastDownloadProgressPercentageReported;
        private bool _bDownloadError;
        private bool _bErrorFileNotFound;
    }
}
