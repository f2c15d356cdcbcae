/*
 * Downloads and installs a batch of libraries over HTTPS, one item at a time, while keeping the UI
 * responsive. Download tries each item's download infos in order. For a remote-source info it
 * first fetches an index text file, plus a per-version index when the version is "*", to learn the
 * real file name and type. It then downloads that file to the temp folder and installs it into the
 * workspace repository, stopping at the first info that installs. DownloadFile starts an
 * asynchronous WebClient transfer and polls until the event handlers, which share only instance
 * fields with it, report completion or an error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;

using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// One shared instance obtained through Instance(). Per-transfer state lives in instance fields
    /// that the WebClient handlers and the polling loop both use, so only one Download run may be
    /// active at a time.
    /// </summary>
    public class LibraryDownloadManager
    {
        /// <summary>
        /// These extensions are used to classify the names read from index files and to name the
        /// temp files. They are compared with a leading dot added, because Path.GetExtension
        /// returns ".library" and not "library".
        /// </summary>
        private static readonly string COMPILED_LIBRARY_FILE_EXT = "compiled-library";
        private static readonly string COMPILED_LIBRARY_GE33_FILE_EXT = "compiled-library-ge33";
        private static readonly string SOURCE_LIBRARY_FILE_EXT = "library";

        /// <summary>
        /// Sent as the user-agent header on every request made by the WebClient of a Download run.
        /// </summary>
        private const string USER_AGENT = "ELREVIA";
        private static readonly string USER_AGENT_HEADER = "user-agent";

        private static LibraryDownloadManager s_instance;

        /// <summary>
        /// Creates the instance on the first call and returns that same instance on every later
        /// call.
        /// </summary>
        public static LibraryDownloadManager Instance()
        {
            if (s_instance == null)
            {
                s_instance = new LibraryDownloadManager();
            }
            return s_instance;
        }

        /// <summary>
        /// Set for the whole Download run. DownloadFile pumps messages with Application.DoEvents,
        /// so a UI action can call Download again while a run is active; this flag turns such a
        /// call into an error message.
        /// </summary>
        private bool _bDownloadInProgress;
        /// <summary>
        /// Latest percentage written by the WebClient progress and completion handlers; the polling
        /// loop in DownloadFile reads it.
        /// </summary>
        private int _currentDownloadProgressPercentage;
        /// <summary>
        /// Percentage already passed to the callback. TaskProgress receives increments, not totals,
        /// so readings of 30 and then 75 are sent as 30 and then 45.
        /// </summary>
        private int _nLastDownloadProgressPercentageReported;
        /// <summary>
        /// Shared error flag, set by the completion handler, the certificate callback,
        /// DownloadFile's catch and the Download loop. It ends DownloadFile's wait loop early.
        /// After an item's infos are processed, its value marks the item as DownloadError.
        /// </summary>
        private bool _bDownloadError;

        /// <summary>
        /// Processes the items one after another on the calling thread. Each item gets one callback
        /// task, named by its index, with a total of 100. Every run that gets past the in-progress
        /// check ends with cb.Finish.
        /// </summary>
        public void Download(LibraryDownloadItem[] items, IProgressCallback cb)
        {
            // The return happens before the try, so in this case cb.Finish is not called and the
            // item states are left as they were.
            if (_bDownloadInProgress)
            {
                APEnvironment.MessageService.Error(Strings.DownloadInProgress, "DownloadInProgress");
                return;
            }

            try
            {
                _bDownloadInProgress = true;

                // ServicePointManager is process-wide, so the callback is added here and removed
                // in the finally; it is attached only while this run lasts.
                ServicePointManager.ServerCertificateValidationCallback += OnValidateRemoteCertificate;
                ServicePointManager.MaxServicePointIdleTime = 0; // use a new TCP connection for every request

                // A single WebClient serves every index and library request of the run, and its
                // handlers report into the shared fields.
                using (WebClient client = new WebClient())
                {
                    // event handler to track the current download progress
                    client.DownloadProgressChanged += OnWebClientDownloadProgressChanged;
                    client.DownloadFileCompleted += OnWebClientDownloadFileCompleted;
                    client.Headers.Add(USER_AGENT_HEADER, USER_AGENT);

                    // All items are marked Pending first, so items not yet reached show as waiting
                    // while earlier ones download.
                    for (int i = 0; i < items.Length; i++)
                    {
                        items[i].DownloadState = LibraryDownloadState.Pending;
                    }

                    for (int i = 0; i < items.Length; i++)
                    {
                        // Once the user aborts, every remaining item is marked Canceled without
                        // any network access.
                        if (cb.Aborting)
                        {
                            items[i].DownloadState = LibraryDownloadState.Canceled;
                            continue;
                        }

                        // Declared outside the try so the finally can delete the downloaded
                        // library file whether installation succeeded, failed or threw.
                        string stFilePath = null;

                        try
                        {
                            // One task per item; its 100 units match the percentage increments
                            // reported by DownloadFile and the error paths below.
                            cb.NextTask(i.ToString(), 100, string.Empty);

                            items[i].DownloadState = LibraryDownloadState.Downloading;

                            // The infos are alternative sources tried in order, and the loop stops
                            // at the first one whose library installs.
                            if (items[i].DownloadInfo.Length > 0)
                            {
                                foreach (LibraryDownloadInfo info in items[i].DownloadInfo)
                                {
                                    if (cb.Aborting)
                                    {
                                        break;
                                    }

                                    // A null info or URL sets the error flag and skips ahead. A
                                    // later info clears the flag at the start of its own attempt,
                                    // so only the last attempt decides whether the item becomes
                                    // DownloadError.
                                    if ((info == null) || (info.DownloadUrl == null))
                                    {
                                        _bDownloadError = true;
                                        continue;
                                    }

                                    // Resets the shared state so values from the previous info or
                                    // item do not leak into this attempt.
                                    _bDownloadError = false;
                                    _currentDownloadProgressPercentage = 0;
                                    _nLastDownloadProgressPercentageReported = 0;

                                    LibraryDownloadInfo info2Download = null;
                                    string stLibraryName = null;

                                    if (info.LibraryType == LibraryType.RemoteSource)
                                    {
                                        Version newestVersion = null;

                                        // we have a remote source info, we must resolve the library file name first
                                        // we do this by downloading the index XML that's part of the source download info
                                        Uri libraryIndexUrl = new Uri(string.Format("{0}/{1}", info.DownloadUrl.OriginalString, "index"));
                                        // Temp file for the index. The finally below deletes it
                                        // whether or not the download and parsing succeeded.
                                        string stIndexFilePath = Path.GetTempFileName();

                                        try
                                        {
                                            // A throwaway item carries the state of index
                                            // downloads, so the real item's state is untouched.
                                            // Passing false keeps index downloads out of the
                                            // progress bar.
                                            LibraryDownloadItem dlItem = new LibraryDownloadItem();
                                            dlItem.DownloadState = LibraryDownloadState.Downloading;

                                            if (DownloadFile(client, libraryIndexUrl, stIndexFilePath, ref dlItem, i.ToString(), cb, false))
                                            {
                                                if (items[i].Version == "*")
                                                {
                                                    // we have to find the newest version first, we must read the index file for the manager library
                                                    newestVersion = ReadNewestVersionFromFile(stIndexFilePath);

                                                    if (newestVersion != null)
                                                    {
                                                        // found newest version, so download the index file for the ccorresponding versionized library
                                                        libraryIndexUrl = new Uri(string.Format("{0}/{1}/{2}", info.DownloadUrl.OriginalString, newestVersion.ToString(), "index"));
                                                        string stNewestVersionIndexFilePath = Path.GetTempFileName();

                                                        try
                                                        {
                                                            dlItem.DownloadState = LibraryDownloadState.Downloading;

                                                            if (DownloadFile(client, libraryIndexUrl, stNewestVersionIndexFilePath, ref dlItem, i.ToString(), cb, false))
                                                            {
                                                                stLibraryName = ReadLibraryFileNameFromFile(stNewestVersionIndexFilePath);
                                                            }
                                                        }
                                                        finally
                                                        {
                                                            if (AuthFile.Exists(stNewestVersionIndexFilePath))
                                                            {
                                                                AuthFile.Delete(stNewestVersionIndexFilePath);
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // For a fixed version, the base index names the
                                                    // library files directly.
                                                    stLibraryName = ReadLibraryFileNameFromFile(stIndexFilePath);
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            if (AuthFile.Exists(stIndexFilePath))
                                            {
                                                AuthFile.Delete(stIndexFilePath);
                                            }
                                        }

                                        // A null name means the index download failed or no line
                                        // had a known extension; that info then counts as a
                                        // download error.
                                        if (stLibraryName != null)
                                        {
                                            // found the library name, we resolved the download url for the binary library and
                                            // the library type
                                            Uri downloadUrl = new Uri(info.DownloadUrl.AbsoluteUri.TrimEnd('\\', '/') + "/");
                                            if (newestVersion != null)
                                            {
                                                downloadUrl = new Uri(downloadUrl, newestVersion.ToString() + "/");
                                            }
                                            downloadUrl = new Uri(downloadUrl, stLibraryName);

                                            string stFileExt = Path.GetExtension(stLibraryName);

                                            // The type follows the extension of the resolved name.
                                            // ReadLibraryFileNameFromFile only returns names with
                                            // one of the three known extensions, so one of the
                                            // branches below always applies.
                                            LibraryType libraryType = LibraryType.RemoteSource;
                                            if (stFileExt == "." + SOURCE_LIBRARY_FILE_EXT)
                                            {
                                                libraryType = LibraryType.Source;
                                            }
                                            else if (stFileExt == "." + COMPILED_LIBRARY_FILE_EXT)
                                            {
                                                libraryType = LibraryType.Binary;
                                            }
                                            else if (stFileExt == "." + COMPILED_LIBRARY_GE33_FILE_EXT)
                                            {
                                                libraryType = LibraryType.BinaryGE33;
                                            }

                                            // Only the base name is kept; the temp file's
                                            // extension is set again from the type below.
                                            stLibraryName = Path.GetFileNameWithoutExtension(stLibraryName);

                                            info2Download = new LibraryDownloadInfo(downloadUrl, libraryType);
                                        }
                                        else // no library name
                                        {
                                            _bDownloadError = true;
                                        }
                                    }
                                    else // not a remote source info
                                    {
                                        // A direct info already points at the file itself, and the
                                        // item title names the temp file.
                                        stLibraryName = items[i].Title;
                                        info2Download = info;
                                    }

                                    if (info2Download != null)
                                    {
                                        // Temp path is the temp folder plus the name, with its
                                        // extension set from the type. For example, "Lib" with
                                        // BinaryGE33 becomes Lib.compiled-library-ge33.
                                        // ChangeExtension replaces any text after the last dot of
                                        // the name, so a title "My.Lib" becomes
                                        // "My.compiled-library".
                                        stFilePath = Path.Combine(Path.GetTempPath(), stLibraryName);
                                        if (info2Download.LibraryType == LibraryType.Source)
                                        {
                                            stFilePath = Path.ChangeExtension(stFilePath, SOURCE_LIBRARY_FILE_EXT);
                                        }
                                        else if (info2Download.LibraryType == LibraryType.Binary)
                                        {
                                            stFilePath = Path.ChangeExtension(stFilePath, COMPILED_LIBRARY_FILE_EXT);
                                        }
                                        else if (info2Download.LibraryType == LibraryType.BinaryGE33)
                                        {
                                            stFilePath = Path.ChangeExtension(stFilePath, COMPILED_LIBRARY_GE33_FILE_EXT);
                                        }
                                        else
                                        {
                                            stFilePath = Path.ChangeExtension(stFilePath, COMPILED_LIBRARY_FILE_EXT);
                                        }

                                        // Deletes any file left at that path before the download
                                        // starts.
                                        if (AuthFile.Exists(stFilePath))
                                        {
                                            AuthFile.Delete(stFilePath);
                                        }

                                        // try to find the library
                                        if (DownloadFile(client, info2Download.DownloadUrl, stFilePath, ref items[i], i.ToString(), cb, true))
                                        {
                                            items[i].DownloadState = LibraryDownloadState.Installing;

                                            // found the library, install it
                                            if (InstallLibrary(stFilePath))
                                            {
                                                items[i].DownloadState = LibraryDownloadState.InstallationFinished;
                                                break;
                                            }
                                            else
                                            {
                                                items[i].DownloadState = LibraryDownloadState.InstallationError;
                                            }
                                        }
                                        else
                                        {
                                            _bDownloadError = true;
                                        }
                                    }

                                    if (items[i].DownloadState == LibraryDownloadState.InstallationFinished)
                                    {
                                        break;
                                    }
                                }
                            }

                            // An abort during the infos replaces whatever state the item reached
                            // with Canceled.
                            if (cb.Aborting)
                            {
                                items[i].DownloadState = LibraryDownloadState.Canceled;
                                continue;
                            }

                            // On failure, the rest of the item's 100 units is pushed so its task
                            // completes. For example, if 40 was already reported, 60 is sent.
                            if (_bDownloadError)
                            {
                                items[i].DownloadState = LibraryDownloadState.DownloadError;

                                _currentDownloadProgressPercentage = 100;
                                int nCurrentDownloadProgressPercentage = _currentDownloadProgressPercentage;
                                cb.TaskProgress(i.ToString(), nCurrentDownloadProgressPercentage - _nLastDownloadProgressPercentageReported);
                                _nLastDownloadProgressPercentageReported = nCurrentDownloadProgressPercentage;
                            }
                        }
                        catch
                        {
                            // An exception while handling one item fails only that item, completes
                            // its progress and lets the loop go on to the next item.
                            items[i].DownloadState = LibraryDownloadState.DownloadError;

                            _currentDownloadProgressPercentage = 100;
                            int nCurrentDownloadProgressPercentage = _currentDownloadProgressPercentage;
                            cb.TaskProgress(i.ToString(), nCurrentDownloadProgressPercentage - _nLastDownloadProgressPercentageReported);
                            _nLastDownloadProgressPercentageReported = nCurrentDownloadProgressPercentage;
                        }
                        finally
                        {
                            if ((stFilePath != null) && AuthFile.Exists(stFilePath))
                            {
                                AuthFile.Delete(stFilePath);
                            }
                        }
                    }
                }
            }
            catch
            {
                // An exception outside the per-item handling, such as in WebClient setup, marks
                // every item as DownloadError, including items already installed.
                for (int i = 0; i < items.Length; i++)
                {
                    items[i].DownloadState = LibraryDownloadState.DownloadError;
                }
            }
            finally
            {
                // Runs on every exit after the in-progress check: detaches the certificate
                // callback, closes the progress display and allows a new run.
                ServicePointManager.ServerCertificateValidationCallback -= OnValidateRemoteCertificate;

                cb.Finish();
                _bDownloadInProgress = false;
            }
        }

        /// <summary>
        /// Downloads one URL to stPath and blocks the caller, polling every 100 ms. It stops when
        /// the completion handler marks the item DownloadFinished, an error flag is set, or the
        /// user aborts, and it returns true only for DownloadFinished. The item is also passed as
        /// the asynchronous user state, so the handler updates the same object the loop watches.
        /// </summary>
        private bool DownloadFile(WebClient client, Uri downloadUrl, string stPath, ref LibraryDownloadItem item, string stItem, IProgressCallback cb, bool bReportDownloadProgress)
        {
            try
            {
                // The scheme is compared in lower case, so "HTTPS" passes. Any other scheme
                // throws, the catch turns that into the error flag, and the method returns false
                // without touching the network.
                if (downloadUrl.Scheme.ToLower() != "https")
                {
                    throw new Exception("Unsupported request: " + downloadUrl.ToString());
                }

                // Clearing the shared state first keeps a stale error or percentage from the
                // previous file from ending the loop at once or skewing the increments.
                _bDownloadError = false;
                _currentDownloadProgressPercentage = 0;
                _nLastDownloadProgressPercentageReported = 0;
                item.DownloadState = LibraryDownloadState.Downloading;

                // initiate the download of the file
                client.DownloadFileAsync(downloadUrl, stPath, item);

                // wait until the download has finished, or aborted
                while ((item.DownloadState == LibraryDownloadState.Downloading) && (_bDownloadError == false))
                {
                    // Only library downloads feed the progress bar; index downloads pass false.
                    if (bReportDownloadProgress)
                    {
                        int nCurrentDownloadProgressPercentage = _currentDownloadProgressPercentage;
                        cb.TaskProgress(stItem, nCurrentDownloadProgressPercentage - _nLastDownloadProgressPercentageReported);
                        _nLastDownloadProgressPercentageReported = nCurrentDownloadProgressPercentage;
                    }

                    // Setting the item to Canceled ends the loop at its next check, and
                    // CancelAsync stops the transfer.
                    if (cb.Aborting)
                    {
                        item.DownloadState = LibraryDownloadState.Canceled;
                        client.CancelAsync();
                    }

                    // On a UI thread, WebClient events are posted to the message queue, so without
                    // DoEvents the completion handler could not run and the loop would never end.
                    // The sleep keeps polling to about ten rounds per second.
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
            }
            catch
            {
                _bDownloadError = true;
            }

            // After the loop, a final increment is sent so the last percentage, for example the
            // 100 set on completion, reaches the callback.
            if (bReportDownloadProgress)
            {
                int nCurrentDownloadProgressPercentage = _currentDownloadProgressPercentage;
                cb.TaskProgress(stItem, nCurrentDownloadProgressPercentage - _nLastDownloadProgressPercentageReported);
                _nLastDownloadProgressPercentageReported = nCurrentDownloadProgressPercentage;
            }

            if (item.DownloadState == LibraryDownloadState.DownloadFinished)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Treats the index as one version per line and returns the highest. Blank lines and lines
        /// that Version.TryParse rejects are skipped, and read errors are swallowed, so the result
        /// is null when nothing valid is found. Versions compare numerically, so "1.10" beats
        /// "1.2", while "3" or "latest" are ignored.
        /// </summary>
        private Version ReadNewestVersionFromFile(string stPath)
        {
            Version newestVersion = null;

            if (stPath != null && AuthFile.Exists(stPath))
            {
                try
                {
                    var lines = AuthFile.ReadAllLines(stPath, System.Text.Encoding.UTF8);

                    if (lines != null)
                    {
                        var versionLines = new LList<string>();
                        versionLines.AddRange(lines);
                        // remove empty lines
                        versionLines.RemoveAll(x => string.IsNullOrWhiteSpace(x));

                        foreach (string l in versionLines) 
                        {
                            Version versionToTest = null;
                            if (Version.TryParse(l, out versionToTest))
                            {
                                if (newestVersion == null)
                                {
                                    newestVersion = versionToTest;
                                }
                                else if (newestVersion < versionToTest)
                                {
                                    newestVersion = versionToTest;
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            return newestVersion;
        }

        /// <summary>
        /// Treats the index as one file name per line and picks a name by extension. Where several
        /// lines share an extension, the last one wins. Across extensions, compiled-library-ge33 is
        /// preferred over compiled-library, which is preferred over library. For example, lines
        /// "Lib.library" and "Lib.compiled-library" give "Lib.compiled-library". The result is null
        /// when no line matches or the file cannot be read.
        /// </summary>
        private string ReadLibraryFileNameFromFile(string stPath)
        {
            string stSourceLibraryFileName = null;
            string stBinaryLibraryFileName = null;
            string stBinaryLibraryFileNameGE33 = null;

            if (stPath != null && AuthFile.Exists(stPath))
            {
                try
                {
                    var lines = AuthFile.ReadAllLines(stPath, System.Text.Encoding.UTF8);

                    if (lines != null)
                    {
                        var fileNames2Test = new LList<string>();
                        fileNames2Test.AddRange(lines);
                        // remove empty lines
                        fileNames2Test.RemoveAll(x => string.IsNullOrWhiteSpace(x));

                        foreach (string l in fileNames2Test)
                        {
                            // The extension is compared with ordinal, case-sensitive equality, so
                            // "Lib.LIBRARY" matches none of the three.
                            string stFileExt = Path.GetExtension(l);
                            if (stFileExt == "." + SOURCE_LIBRARY_FILE_EXT)
                            {
                                stSourceLibraryFileName = l;
                            }
                            else if (stFileExt == "." + COMPILED_LIBRARY_FILE_EXT)
                            {
                                stBinaryLibraryFileName = l;
                            }
                            else if (stFileExt == "." + COMPILED_LIBRARY_GE33_FILE_EXT)
                            {
                                stBinaryLibraryFileNameGE33 = l;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            if (stBinaryLibraryFileNameGE33 != null)
            {
                return stBinaryLibraryFileNameGE33;
            }
            else if (stBinaryLibraryFileName != null)
            {
                return stBinaryLibraryFileName;
            }
            else if (stSourceLibraryFileName != null)
            {
                return stSourceLibraryFileName;
            }

            return null;
        }

        /// <summary>
        /// Accepts a server certificate only when there are no SSL policy errors. On any error it
        /// rejects the connection and sets the error flag, so DownloadFile stops waiting at once
        /// instead of relying on the completion event.
        /// </summary>
        private bool OnValidateRemoteCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            if (error == SslPolicyErrors.None)
            {
                return true;
            }

            _bDownloadError = true; 
            return false;
        }

        /// <summary>
        /// Raised by the WebClient while a transfer runs. It only stores the percentage;
        /// DownloadFile's loop forwards the increment.
        /// </summary>
        private void OnWebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            _currentDownloadProgressPercentage = e.ProgressPercentage;
        }

        /// <summary>
        /// Raised when a transfer ends. An error sets the shared flag; otherwise the item becomes
        /// DownloadFinished and progress jumps to 100, which ends DownloadFile's loop.
        /// </summary>
        private void OnWebClientDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The user state is the item that DownloadFile passed to DownloadFileAsync.
            LibraryDownloadItem libDownloadItem = e.UserState as LibraryDownloadItem;

            if (e.Error != null)
            {
                _bDownloadError = true;
            }
            else
            {
                libDownloadItem.DownloadState = LibraryDownloadState.DownloadFinished;

                _currentDownloadProgressPercentage = 100;
            }
        }

        /// <summary>
        /// Installs the downloaded file into the workspace repository. A non-null result means
        /// success; a null result or any exception gives false, which the caller records as
        /// InstallationError.
        /// </summary>
        private bool InstallLibrary(string stFilePath)
        {
            try
            {
                IManagedLibraryRepository workspaceRepo = APEnvironment.ManagedLibraryMgr.GetRepository(ERepositoryType.Workspace);
                if (APEnvironment.ManagedLibraryMgr.InstallLibrary(workspaceRepo, stFilePath, true) != null)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
