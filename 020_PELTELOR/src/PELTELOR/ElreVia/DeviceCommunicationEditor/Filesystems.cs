/*
 * Two tree-table models back a three-column explorer view (name, size, modified), one for the PC's
 * local file system and one for the device runtime's file system. HostFSOModel reads folders
 * straight from disk and rebuilds its flat list of root nodes each time CurrentFolder is set.
 * RuntimeRFSModel sends asynchronous directory and rename requests through a shared online
 * connection. It keeps the UI message loop running with Application.DoEvents while it waits, for
 * at most MAX_INTERVAL, and callbacks rebuild the node list. Each node is a leaf with no children
 * or parent. Host nodes keep full paths, while runtime nodes keep the entry name together with the
 * device's IDirInfo.
 */
using System.IO;
using System.Resources;
using System;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO.Compression;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Data model for file view (Explorer) in three columns
    /// showing the pc's local file system
    /// </summary>
    public class HostFSOModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Empty means the view lists logical drives instead of a folder's contents; any other
        /// value is the folder shown.
        /// </summary>
        private string _stCurrentFolder;
        
        /// <summary>
        /// Ends by setting CurrentFolder to empty, so a new model starts out listing the logical
        /// drives.
        /// </summary>
        public HostFSOModel() 
        {
            string stName = Strings.FileName;
            string stSize = Strings.Size;
            string stChanged = Strings.Modified;
            this.UnderlyingModel.AddColumn(stName,  HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, true);
            this.UnderlyingModel.AddColumn(stSize,  HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,     TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(stChanged,HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,     TextBoxTreeTableViewEditor.TextBox, false);
            this.CurrentFolder = string.Empty;
        }

        /// <summary>
        /// Each assignment rebuilds the node list at once, even when the value is unchanged; null
        /// is rejected before the field changes.
        /// </summary>
        public string CurrentFolder
        {
            get
            {
                return _stCurrentFolder;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                _stCurrentFolder = value;
                this.Refill();
            }
        }
      
        /// <summary>
        /// Replaces all root nodes: a level-up entry first, then subfolders, then files, each kept
        /// in the order the file system returned them.
        /// </summary>
        private void Refill()
        {
            this.UnderlyingModel.ClearRootNodes();
            if (_stCurrentFolder.Length > 0)
            {
                // fill with files in current folder
                // add level-up button
                string stLevelUpFolder;
                // At a drive root such as "C:\", GetPathRoot returns the folder itself, so the
                // level-up target becomes empty and going up leads back to the drive list; for
                // "C:\a\b" the target is "C:\a".
                if (PathEquals(Path.GetPathRoot(_stCurrentFolder), _stCurrentFolder))
                {
                    // deeper level doesn't exist
                    stLevelUpFolder = string.Empty;
                }
                else
                {
                    stLevelUpFolder = Path.GetDirectoryName(_stCurrentFolder);
                }
                // Added before the directory is read, so the way up stays available even when
                // reading the folder throws, for example on access denied.
                DirectoryLevelUpNode levelupNode = new DirectoryLevelUpNode(stLevelUpFolder);
                this.UnderlyingModel.AddRootNode(levelupNode);
                // add folders
                // add files
                try 
                {
                    // Both lists are read before any node is added, so a failure while reading the
                    // files means none of the folders are shown either.
                    string[] stSubFolders = Directory.GetDirectories(_stCurrentFolder);
                    string[] stSubFiles = Directory.GetFiles(_stCurrentFolder);
                    if (stSubFolders != null)
                    {
                        foreach (string s in stSubFolders)
                        {
                            DirectoryNode node = new DirectoryNode(s, this);
                            this.UnderlyingModel.AddRootNode(node);
                        }
                    }
                    if (stSubFiles != null)
                    {
                        foreach (string s in stSubFiles)
                        {
                            FileNode node = new FileNode(s, this);
                            this.UnderlyingModel.AddRootNode(node);
                        }
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message,"Error_RefillingHostFailed");                    
                }
            }
            else
            {
                // fill with logical drives
                try 
                {
                    // Each drive string, such as "C:\", becomes a DriveNode whose Name is that
                    // string unchanged.
                    string[] stDrives = Environment.GetLogicalDrives();
                    if (stDrives != null)
                    {
                        foreach (string s in stDrives)
                        {
                            DriveNode node = new DriveNode(s);
                            this.UnderlyingModel.AddRootNode(node);
                        }                
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message,"Error_RefillingLogicalDrivesHostFailed");                                        
                }
            }
        }

        /// <summary>
        /// Treats '/' and '\' as the same separator and then compares ordinally, so case matters:
        /// "c:\" and "C:\" are not equal.
        /// </summary>
        private static bool PathEquals(string stPath1, string stPath2)
        {
            Debug.Assert(stPath1 != null);
            Debug.Assert(stPath2 != null);
            stPath1 = stPath1.Replace('/', '\\');
            stPath2 = stPath2.Replace('/', '\\');
            return stPath1==stPath2;
        }
    }

    //=======================================================================

    /// <summary>
    /// Data model for file view (Explorer) in three columns
    /// showing the runtime's file system
    /// </summary>
    public class RuntimeRFSModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Directory and file nodes are collected apart while the device's entries are read, so
        /// that all folders can be added ahead of all files.
        /// </summary>
        private ArrayList _dtnodes;
        private ArrayList _ftnodes;
        private DirectoryLevelUpRTNode _dln;
        /// <summary>
        /// Last listing returned by the device; it is replaced on every successful refill.
        /// </summary>
        private IDirInfo[] _dirInfo;
        private string _stPath;
        /// <summary>
        /// Set by GetDirectoryEntriesSync or RefillSync; the rename methods use it, so one of those
        /// two must have run before any rename.
        /// </summary>
        private IOnlineDevice3 _online;
        
        public const int DIRFLAG_DIR  = 2;
        public const int DIRFLAG_FILE = 0;

        private bool _bWasConnected;
        private TreeTableView _view;
        private bool _bErrorRetry;
        /// <summary>
        /// Compared against DateTime ticks of 100 ns each: 300,000,000 ticks × 100 ns = 30 s, the
        /// longest any wait loop here keeps pumping messages.
        /// </summary>
        internal const long MAX_INTERVAL = 300000000; // 30 seconds
        /// <summary>
        /// Set once a shared connection is taken for a request and cleared in the completion or
        /// error paths, so callers can tell that a device call is still pending.
        /// </summary>
        private bool _bIsInOnlineOperation;

        /// <summary>
        /// The view is kept so that a refill can select and focus the first row once the nodes are
        /// rebuilt.
        /// </summary>
        public RuntimeRFSModel(TreeTableView view) 
        {        
            string stName = Strings.FileName;
            string stSize = Strings.Size;
            string stChanged = Strings.Modified;
            this.UnderlyingModel.AddColumn(stName,  HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, true);
            this.UnderlyingModel.AddColumn(stSize,  HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,     TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(stChanged,HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,     TextBoxTreeTableViewEditor.TextBox, false);
            _dtnodes = new ArrayList();
            _ftnodes = new ArrayList();
            _stPath="";
            _view =view;
        }

        public bool IsInOnlineOperation
        {
            get
            {
                return _bIsInOnlineOperation;
            }
        }

        /// <summary>
        /// Leaves one RefreshNodeRT as the only row; this is the state shown after a failed read.
        /// </summary>
        public void Reset()
        {
            _dtnodes.Clear();
            _ftnodes.Clear();
            this.UnderlyingModel.ClearRootNodes();
            this.UnderlyingModel.AddRootNode(new RefreshNodeRT());
        }

        public string CurrentPath 
        {
            get
            {
                return _stPath;
            }
        }

        /// <summary> Logging in from the combobox </summary>
        public void DropDownDestination( string destination)
        {
            // Stores the value as given, without the '\'-to-'/' conversion that Destination
            // applies.
            _stPath = destination;
        }

        /// <summary> Logging back and forth</summary>
        public void Destination( string destination)
        {
            // ".." moves up one level, "" goes to the root, and any other value is appended to the
            // current path.
            if (destination == null)
                throw new ArgumentNullException();
            if (destination == "..")
            {
                LevelUpDestination();
            }
            else if (destination == "")
            {
                _stPath = "";
            }
            else
            {
                // For "a" plus "b", Path.Combine inserts '\' to give "a\b", which the next line
                // turns into "a/b"; "a/" plus "b" already gives "a/b".
                _stPath = Path.Combine(_stPath, destination);
            }
            // Runtime paths are always kept with '/' separators, whichever branch ran.
            _stPath = _stPath.Replace('\\','/');
        }

        /// <summary> Logging one level up</summary>
        public void LevelUpDestination()
        {
            // Drops one trailing '/' and cuts after the previous '/': "a/b/c/" becomes "a/b/c",
            // the last '/' is at index 3, so the result is "a/b/", trailing slash kept. "a" has no
            // '/' and becomes "" (the root).
            string newDest = _stPath.Replace('\\','/');
            if (newDest.EndsWith("/"))
            {
                newDest = newDest.Substring(0,newDest.Length-1);
            }
            int index = newDest.LastIndexOf('/');
            if (index < 0)
            {
                newDest = "";
            }
            else
                newDest = newDest.Substring(0,index+1);
            _stPath = newDest;
        }

        // we need this signature for wait cursor handling
        internal IDirInfo[] GetDirectoryEntriesSync(IProgressCallback cb, IOnlineDevice3 online, string stPath, out bool bAbortedByUser)
        {
            // Returns the raw entries rather than rebuilding nodes. The result is null if the user
            // aborts, if the wait times out, or if an exception was handled here; an empty array
            // means the read failed inside the callback.
            bAbortedByUser = false;
            try
            {
                _online = online;
                if (stPath.Length >= 0) 
                {
                    // Each request gets its own state object. It serves as the key for
                    // SharedConnect and SharedDisconnect and carries the result back from the
                    // callback.
                    DirServiceStateInformation state = new DirServiceStateInformation(_online.CreateDirFunctionService());
                    if (cb != null && !online.IsConnected)
                        cb.NextTask(Strings.TryToConnect,-1,string.Empty);
                    // On success the callback releases this shared connection; the catch below
                    // releases it only when starting the request throws.
                    online.SharedConnect(state);
                    _bIsInOnlineOperation = true;
                    try
                    {
                        if (cb != null)
                            cb.NextTask(Strings.ReadingFileInfo,-1,string.Empty);
                        // The callback fills state.Infos. The loop below treats a null Infos as
                        // "still pending", so the callback must set it on every path.
                        IAsyncResult ar = state.DirService.BeginGetDirectoryInfos(new AsyncCallback(GetDirectoryEntriesCallbackSync), state, stPath, _bWasConnected);
                        if (ar.CompletedSynchronously)
                        {
                            GetDirectoryEntriesCallbackSync(ar);
                        } 
                        else 
                        {
                            // DoEvents keeps the UI responsive and lets the progress callback
                            // report an abort. The loop stops when Infos is set, when the user
                            // aborts, or after 30 s.
                            long dt = DateTime.Now.Ticks;
                            while (state.Infos == null) 
                            {
                                if (cb != null && cb.Aborting)
                                {
                                    break;
                                }
                                Application.DoEvents();
                                if (DateTime.Now.Ticks - dt > MAX_INTERVAL) 
                                {
                                    break;
                                }
                            }
                        }
                        // After an abort or a timeout Infos is still null, so null is returned.
                        return state.Infos;
                    } 
                    catch 
                    {
                        _online.SharedDisconnect(state);
                        throw;
                    }
                    finally
                    {
                        _bIsInOnlineOperation = false;
                    }
                }
            }
            catch (Exception ex)
            {         
                // A user cancel is reported only through bAbortedByUser; every other exception is
                // shown as an error message.
                if( ex is CancelledByUserException)
                {
                    bAbortedByUser = true;
                }
                else
                {
                    APEnvironment.MessageService.Error(ex.Message,"Error_ReadingDirsRtFailed");
                }
                // Whatever the failure, the view drops back to the single refresh row.
                this.Reset();
            }
            return null;
        }

        /// <summary>
        /// Completion handler for GetDirectoryEntriesSync. It only stores the entries and releases
        /// the connection; it builds no nodes.
        /// </summary>
        public void GetDirectoryEntriesCallbackSync(IAsyncResult asyncResult) 
        {
            DirServiceStateInformation diState = asyncResult.AsyncState as DirServiceStateInformation;
            // Infos is set only once the end call has finished; a failing call gives an empty
            // array, so the caller's wait loop still ends rather than leaving it until the timeout.
            IDirInfo[] infos = new IDirInfo[0];
            try 
            {
                infos = diState.DirService.EndGetDirectoryInfo(asyncResult);
            } 
            catch(Exception ex) 
            {
                APEnvironment.MessageService.Error(ex.Message,"Error_GettingDirsCallbackFailed");                                        
            }
            finally
            {
                diState.Infos = infos;
                // Paired with the SharedConnect in GetDirectoryEntriesSync for the same state
                // object.
                _online.SharedDisconnect(diState);
            }
        }

        /// <summary>
        /// Sets the current path first, so the node list and later renames refer to this path even
        /// if the device read fails.
        /// </summary>
        public void RefillSync(IOnlineDevice3 online, string strPath)
        {
            _online = online;
            _stPath = strPath;
            if (_stPath.Length >= 0) 
            {
                DirServiceStateInformation state = new DirServiceStateInformation(_online.CreateDirFunctionService());
                try
                {
                    _online.SharedConnect(state);
                    try
                    {
                        // Unlike GetDirectoryEntriesSync, completion goes to
                        // GetDirectoryEntriesCB, which rebuilds the view's nodes itself.
                        IAsyncResult ar = state.DirService.BeginGetDirectoryInfos(new AsyncCallback(GetDirectoryEntriesCB), state, strPath, _bWasConnected);
                        if (ar.CompletedSynchronously)
                        {
                            GetDirectoryEntriesCB(ar);
                        } 
                        else 
                        {
                            // Same 30 s wait with no abort check. GetDirectoryEntriesCB sets Infos
                            // to an empty array in its finally block, and that is what ends this
                            // loop.
                            long dt = DateTime.Now.Ticks;
                            while (state.Infos == null) 
                            {
                                Application.DoEvents();
                                if (DateTime.Now.Ticks - dt > MAX_INTERVAL) 
                                {
                                    break;
                                }
                            }
                        }
                    } 
                    catch 
                    {
                        _online.SharedDisconnect(state);
                        throw;
                    }
                }
                catch(Exception ex)
                {
                    // Reached only when connecting or starting the request throws; failures inside
                    // the callback are handled there.
                    APEnvironment.MessageService.Error(ex.Message,"Error_RefillingRtSyncFailed");                                        
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from the device's entries. The ".." entry is added to the model at
        /// once, while folders and files are collected first and appended afterwards, which puts
        /// level-up ahead of every folder, and every folder ahead of every file.
        /// </summary>
        public void GetDirectoryEntriesCB(IAsyncResult asyncResult)
        {
            // special Nodes always appear first
            this.UnderlyingModel.ClearRootNodes();
            _dtnodes.Clear();
            _ftnodes.Clear();
            DirServiceStateInformation diState = asyncResult.AsyncState as DirServiceStateInformation;
            try
            {
                _dirInfo = diState.DirService.EndGetDirectoryInfo(asyncResult);
                if (_dirInfo != null)
                {
                    DirectoryNodeRT newNode;

                    // Entries whose Flag is neither DIRFLAG_FILE (0) nor DIRFLAG_DIR (2), and that
                    // are not "..", match no branch and are dropped.
                    for ( int dirInd = 0; dirInd < _dirInfo.Length; dirInd++ )
                    {
                        // never display current dir "."
                        if ( _dirInfo[dirInd].Name != ".")
                        {
                            if ( _dirInfo[dirInd].Flag == DIRFLAG_FILE )
                            {
                                FileNodeRT fnode = new FileNodeRT(_dirInfo[dirInd].Name,this);
                                fnode.EntryInfo = _dirInfo[dirInd];
                                _ftnodes.Add(fnode);
                            }
                            else if ( _dirInfo[dirInd].Name == ".." && _stPath != "" )
                            {
                                // No level-up row is shown at the root (empty path), even if the
                                // device lists "..".
                                _dln = new DirectoryLevelUpRTNode(_dirInfo[dirInd].Name);
                                _dln.EntryInfo = _dirInfo[dirInd];
                                this.UnderlyingModel.AddRootNode(_dln);
                            }
                            else if ( _dirInfo[dirInd].Flag == DIRFLAG_DIR && _dirInfo[dirInd].Name != "..")
                            {
                                // Entries without IDirInfo2 keep adi at 0, which fails the
                                // HasDirInfoFlags test and gives a plain DirectoryNodeRT. Only
                                // when HasDirInfoFlags is set does IsImplicitDirectory choose
                                // between the implicit and the placeholder node.
                                AdditionalDirInfo adi = 0;
                                if (_dirInfo[dirInd] is IDirInfo2)
                                {
                                    adi = ((IDirInfo2)_dirInfo[dirInd]).AdditionalDirInfoFlags;
                                }
                                if ((adi & AdditionalDirInfo.HasDirInfoFlags) > 0)
                                {
                                    if ((adi & AdditionalDirInfo.IsImplicitDirectory) > 0)
                                    {
                                        newNode = new DirectoryImplicitNodeRT(_dirInfo[dirInd].Name,this);
                                    }
                                    else
                                    {
                                        newNode = new DirectoryPlaceHolderNodeRT(_dirInfo[dirInd].Name,this);
                                    }
                                }
                                else
                                {
                                    newNode = new DirectoryNodeRT(_dirInfo[dirInd].Name,this);
                                }
                                newNode.EntryInfo = _dirInfo[dirInd];
                                _dtnodes.Add(newNode);
                            }
                        }
                    }
                }
                for (int dirs = 0; dirs < _dtnodes.Count; dirs++)
                {
                    this.UnderlyingModel.AddRootNode((DirectoryNodeRT)_dtnodes[dirs]);
                }
                for (int files = 0; files < _ftnodes.Count; files++)
                {
                    this.UnderlyingModel.AddRootNode((FileNodeRT)_ftnodes[files]);
                }
                // Selects and focuses the first row, which is the level-up row whenever one was
                // added.
                if ( _view.Nodes.Count > 0 )
                {
                    _view.Nodes[0].Selected = true;
                    _view.Nodes[0].Focus(0);
                }
                _bErrorRetry = false;
            } 
            catch(Exception ex) 
            {
                // The first failure retries once by listing the root; RefillSync sets the path to
                // "". A failure during that retry shows the error and clears the flag, so the next
                // refill starts with a retry again.
                if (!_bErrorRetry)
                {
                    _bErrorRetry = true;
                    this.RefillSync(_online,"");
                }
                else
                {
                    _bErrorRetry = false;
                    APEnvironment.MessageService.Error(ex.Message, "Error_GettingDirsCallbackFailed");                                        
                }
            }
            finally
            {
                try
                {
                    _online.SharedDisconnect(diState);
                }
                catch {};
                _bIsInOnlineOperation = false;
                // Setting a non-null Infos releases the wait loop in RefillSync, on success and on
                // failure alike.
                diState.Infos = new IDirInfo[0];
            }
        }

        /// <summary>
        /// Renames a runtime directory. The service must implement IDirectoryFunctionService2,
        /// otherwise NotSupportedException is thrown. That exception, like any other thrown here,
        /// is caught below; the handler releases the connection and clears the online flag without
        /// showing a message.
        /// </summary>
        public void RaiseValueChangedDirSync(string stNameOld, string stNameNew)
        {
            DirServiceStateInformation state = new DirServiceStateInformation(_online.CreateDirFunctionService());
            try
            {
                _online.SharedConnect(state);
                _bIsInOnlineOperation = true;
                IDirectoryFunctionService2 dirService2 = state.DirService as IDirectoryFunctionService2;
                if (dirService2 == null)
                {
                    throw new NotSupportedException(Strings.ErrRenameNotSupport);
                }
                // The new name is passed before the old one. state.Infos stays null until
                // CBRenameDir sets it, and that is what ends the wait loop below.
                IAsyncResult ar = dirService2.BeginRenameDir(new AsyncCallback(CBRenameDir), state, stNameNew, stNameOld);
                if (ar.CompletedSynchronously)
                {
                    CBRenameDir(ar);
                } 
                else 
                {
                    // Ends when CBRenameDir sets state.Infos to an empty array, or after 30 s.
                    long dt = DateTime.Now.Ticks;
                    while (state.Infos == null) 
                    {
                        Application.DoEvents();
                        if (DateTime.Now.Ticks - dt > MAX_INTERVAL) 
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                try
                {
                    _online.SharedDisconnect(state);
                }
                catch {};
                _bIsInOnlineOperation = false;
            }
           
            return;
        }
                
        /// <summary>
        /// Reports rename errors, reloads the current path, and then releases the connection and
        /// the waiting caller.
        /// </summary>
        public void CBRenameDir(IAsyncResult asRes) 
        {
            DirServiceStateInformation state =  asRes.AsyncState as DirServiceStateInformation;
            IDirectoryFunctionService2 dirService2 = state.DirService as IDirectoryFunctionService2;
            try 
            {
                dirService2.EndRenameDir(asRes);
            }
            catch(Exception ex)
            {
                // No message is shown when the view has no active control or the device reports a
                // user cancel.
                if (_view != null && _view.ActiveControl != null && !(ex is OperationCanceledByUserNotificationFromPlc))
                {
                    APEnvironment.MessageService.Error(ex.Message,"Error_RenamingDirsCallbackFailed");                                        
                }
            }
            finally
            {
                // RefillSync takes its own shared connection with a new state object, before this
                // request's connection is released just below.
                if (_online.IsConnected)
                    RefillSync(_online, _stPath);
                
                try
                {
                    _online.SharedDisconnect(state);
                }
                catch{}
                _bIsInOnlineOperation = false;
                state.Infos = new IDirInfo[0];
            }
            return;
        }
        
        /// <summary>
        /// The service object itself is the shared-connect key and the async state here, so there
        /// is no Infos field; the wait below polls IAsyncResult.IsCompleted instead.
        /// </summary>
        public void RaiseValueChangedFileSync(string stNameOld, string stNameNew)
        {
            IDirectoryFunctionService2 dirService2 = null;
            try
            {
                dirService2 = _online.CreateDirFunctionService() as IDirectoryFunctionService2;
                if (dirService2 == null)
                {
                    throw new NotSupportedException(Strings.ErrRenameNotSupport);
                }
                _online.SharedConnect(dirService2);
                _bIsInOnlineOperation = true;
                // Argument order is new name, then old name, as for BeginRenameDir.
                IAsyncResult ar = dirService2.BeginRenameFile(new AsyncCallback(CBRenameFile), dirService2, stNameNew, stNameOld);
                if (ar.CompletedSynchronously)
                {
                    CBRenameFile(ar);
                }
                else
                {
                    long dt = DateTime.Now.Ticks;
                    while (!ar.IsCompleted)
                    {
                        Application.DoEvents();
                        if (DateTime.Now.Ticks - dt > MAX_INTERVAL)
                        {
                            break; 
                        }
                    } 
                }
            }
            catch
            {
                try
                {
                    _online.SharedDisconnect(dirService2);
                }
                catch {};
                _bIsInOnlineOperation = false;
            }
        }
        
        /// <summary>
        /// Same flow as CBRenameDir, except that no Infos needs setting, because
        /// RaiseValueChangedFileSync waits on IsCompleted.
        /// </summary>
        public void CBRenameFile(IAsyncResult asRes) 
        {
            IDirectoryFunctionService2 dirService2 = asRes.AsyncState as IDirectoryFunctionService2;
            try 
            {
                dirService2.EndRenameFile(asRes);
            }
            catch(Exception ex)
            {
                if (_view != null && _view.ActiveControl != null && !(ex is OperationCanceledByUserNotificationFromPlc))
                {
                    APEnvironment.MessageService.Error(ex.Message,"Error_RenamingFileCallback");                                        
                }
            }
            finally 
            { 
                // Reloads the current folder while still connected, so the renamed file shows its
                // new name.
                if (_online.IsConnected)
                    RefillSync(_online, _stPath);
                
                try
                {
                    _online.SharedDisconnect(dirService2);
                }
                catch{}
                _bIsInOnlineOperation = false;
            }
            return;
        }
        
        private static bool PathEquals(string stPath1, string stPath2)
        {
            Debug.Assert(stPath1 != null);
            Debug.Assert(stPath2 != null);
            stPath1 = stPath1.Replace('/', '\\');
            stPath2 = stPath2.Replace('/', '\\');
            return stPath1==stPath2;
        }
    }
    
    #region classes for RFS data

    /// <summary>
    /// Level-up row of the runtime view: it always shows "..", has no size or date, and is never
    /// editable.
    /// </summary>
    internal class DirectoryLevelUpRTNode : AbstractRTFSNode
    {
        /// <summary>
        /// Loaded once for the type and shared by every instance.
        /// </summary>
        static readonly Image IMAGE_LEVELUP = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(DirectoryLevelUpNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.LevelUpSmall.ico").Handle);

        public DirectoryLevelUpRTNode(string destination)
            : base(destination)
        {
        }

        public override object GetValue(int nColumnIndex) 
        {
            switch (nColumnIndex) 
            {
                case COLIDX_NAME:
                    return new IconLabelTreeTableViewCellData(IMAGE_LEVELUP, "..");      // user text, no localization
                case COLIDX_SIZE:
                    return string.Empty;
                case COLIDX_CHANGEDATE:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }

		public override bool IsEditable(int nColumnIndex)
		{
			return false;
		}


		public override void SetValue (int nColumnIndex, object value) 
        {
            // Unreachable through the view, since IsEditable is false for every column.
            throw new ArgumentException();
        }
    }

	#endregion class DirectoryLevelUpRTNode

	#region class AbstractFSONode

	/// <summary>
	/// Base for host-side rows. Nodes are flat leaves: no children, no parent, and GetChild or
	/// SwapChildren throw for any index.
	/// </summary>
	internal abstract class AbstractFSONode : ITreeTableNode 
	{
		// column indices for this editor
		public const int COLIDX_NAME       = 0;
		public const int COLIDX_SIZE       = 1;
		public const int COLIDX_CHANGEDATE = 2;

		/// <summary>
		/// Holds the full path for folders and files and the drive string for drives; DirectoryNode
		/// and FileNode change it on rename.
		/// </summary>
		protected string _stName;
		private Image _image;
		private bool _bLoadImageFailed;

		public AbstractFSONode(string stName) 
		{
			if (stName == null)
				throw new ArgumentNullException("stPath");
			_stName = stName;
		}

		public string Name 
		{
			get
			{
				return _stName;
			}
		}

		public int ChildCount 
		{
			get 
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex) 
		{
            throw new ArgumentOutOfRangeException("nIndex");
        }

		public int GetIndex(ITreeTableNode node) 
        {
            return -1;
        }

		public bool HasChildren 
		{
			get 
			{
				return false;
			}
		}

		public abstract object GetValue(int nColumnIndex);

		public abstract bool IsEditable(int nColumnIndex);

		public ITreeTableNode Parent 
		{
			get 
			{
				return null;
			}
		}

		public abstract void SetValue (int nColumnIndex, object value);

		public void SwapChildren(int nIndex1, int nIndex2) 
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }

		/// <summary>
		/// Looks up the icon once and caches the bitmap. A failed lookup is remembered, so later
		/// calls return null at once without asking again.
		/// </summary>
		protected Image GetImage()
		{
			if (_image == null && ! _bLoadImageFailed)
			{
                
                Icon icon = UpDownloadPage.GetIconForFile(_stName);
				if (icon == null)
				{
					_bLoadImageFailed = true;
					return null;
				}
				_image = Bitmap.FromHicon(icon.Handle);
			}

			return _image;
		}
	}

	#endregion abstract class AbstractFSONode
	#region class DriveNode

	/// <summary>
	/// Drive row, shown with its drive string as the name; it cannot be edited.
	/// </summary>
	internal class DriveNode : AbstractFSONode
	{
		public DriveNode(string stPath) : base(stPath)
		{
		}

		public override object GetValue(int nColumnIndex) 
		{
			switch (nColumnIndex) 
			{
				case COLIDX_NAME:
					return new IconLabelTreeTableViewCellData(GetImage(), Name);
				case COLIDX_SIZE:
					return string.Empty;
				case COLIDX_CHANGEDATE:
					return string.Empty;
				default:
					return string.Empty;
			}
		}

		public override bool IsEditable(int nColumnIndex) 
		{
			return false;
		}

		public override void SetValue (int nColumnIndex, object value) 
        {
			throw new InvalidOperationException(Strings.NodeIsReadOnly);
        }

		
	}

	#endregion class DriveNode
	#region class DirectoryLevelUpNode

	/// <summary>
	/// Its Name is the folder to go up to, empty at a drive root, while the row always displays
	/// "..".
	/// </summary>
	internal class DirectoryLevelUpNode : AbstractFSONode
	{
		private static readonly Image IMAGE_LEVELUP = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(DirectoryLevelUpNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.LevelUpSmall.ico").Handle);

		public DirectoryLevelUpNode(string stPath) : base(stPath)
		{
		}

		public override object GetValue(int nColumnIndex) 
		{
			switch (nColumnIndex) 
			{
				case COLIDX_NAME:
					return new IconLabelTreeTableViewCellData(IMAGE_LEVELUP, "..");      // user text, no localization
				case COLIDX_SIZE:
					return string.Empty;
				case COLIDX_CHANGEDATE:
					return string.Empty;
				default:
					return string.Empty;
			}
		}

		public override bool IsEditable(int nColumnIndex) 
		{
			return false;
		}

		public override void SetValue (int nColumnIndex, object value) 
        {
			throw new InvalidOperationException(Strings.NodeIsReadOnly);
        }
	}

	#endregion class DirectoryLevelUpNode
	#region class DirectoryNode

	/// <summary>
	/// Folder row on the host side. Its Name is the full path and only the last segment is
	/// displayed.
	/// </summary>
	internal class DirectoryNode : AbstractFSONode
	{
		HostFSOModel _model;

		public DirectoryNode(string stPath, HostFSOModel model) : base(stPath)
		{
			_model = model;
		}

		public override object GetValue(int nColumnIndex) 
		{
			switch (nColumnIndex) 
			{
				case COLIDX_NAME:
					return new IconLabelTreeTableViewCellData(GetImage(), Path.GetFileName(Name));
				case COLIDX_SIZE:
					return string.Empty;			// no size for folder
				case COLIDX_CHANGEDATE:
					return string.Empty;			// no change date for folder
				default:
					return string.Empty;
			}
		}

		public override bool IsEditable(int nColumnIndex) 
		{
			return (nColumnIndex==COLIDX_NAME);     // only folder names are editable (in-place)
		}

		/// <summary>
		/// Renames on disk first, then updates the node and raises a change event. If the move
		/// fails, the error is shown and the node keeps its old path.
		/// </summary>
		public override void SetValue (int nColumnIndex, object value) 
		{
			if (nColumnIndex == COLIDX_NAME) 
			{
				try 
				{
					string stNewName = (string) ((IconLabelTreeTableViewCellData) value).Label;
					// The new label is resolved against the current parent: for Name "C:\a\old"
					// and the label "new", the target is "C:\a\new".
					string stNewFullPath = Path.Combine(Path.GetDirectoryName(Name), stNewName);
					Directory.Move(_stName, stNewFullPath);		// rename folder
					_stName = stNewFullPath;					// rename node
					_model.RaiseChanged(this.CreateEventArgs());
				} 
				catch (Exception ex) 
				{
					APEnvironment.MessageService.Error(ex.Message,"Error_SettingDirectoryValueFailed");
				}
			} 
			else 
			{
				throw new InvalidOperationException(Strings.ColumnIsReadOnly);
			}
		}

		/// <summary>
		/// The event args carry only this node, with no parent and an index of -1.
		/// </summary>
		private TreeTableModelEventArgs CreateEventArgs()
		{
			return new TreeTableModelEventArgs(null, -1, this);
		}        
	}

	#endregion class DirectoryNode
	#region class FileNode

	/// <summary>
	/// File row on the host side. Size and date come from a FileInfo built when the node is
	/// created.
	/// </summary>
	internal class FileNode : AbstractFSONode
	{
		FileInfo _fileInfo;
		Exception _exception;		// usually creation of FileNode fails due to AccessDeniedException -> represent error in Name and modes column (what else could we do)
		HostFSOModel _model;

		/// <summary>
		/// If creating the FileInfo throws, the exception is kept and _model stays unset.
		/// </summary>
		public FileNode(string stPath, HostFSOModel model) : base(stPath)
		{
			try 
			{
				_fileInfo = new FileInfo(stPath);
				_model = model;
			}
			catch(Exception ex)
			{
                _exception = ex;
            }
		}

		public override object GetValue(int nColumnIndex) 
		{
			switch (nColumnIndex) 
			{
				case COLIDX_NAME:
					return new IconLabelTreeTableViewCellData(GetImage(), Path.GetFileName(Name));
				// A node whose FileInfo failed shows the stored exception message in angle
				// brackets, in both the size and the date column.
				case COLIDX_SIZE:
					if (_fileInfo != null)
						return GetFileSizeText(_fileInfo.Length);
					if (_exception != null)
						return string.Format("<{0}>", _exception.Message);
					Debug.Fail("");
					return string.Empty;
				case COLIDX_CHANGEDATE:
					if (_fileInfo != null)
						return string.Format("{0} {1}", _fileInfo.LastWriteTime.ToShortDateString(), _fileInfo.LastWriteTime.ToShortTimeString());
					if (_exception != null)
						return string.Format("<{0}>", _exception.Message);
					Debug.Fail("");
					return string.Empty;
				default:
					return string.Empty;
			}
		}

		public override bool IsEditable(int nColumnIndex) 
		{
			return (nColumnIndex==COLIDX_NAME);     // only file names are editable (in-place)
		}

		public override void SetValue (int nColumnIndex, object value) 
		{
			if (nColumnIndex == COLIDX_NAME) 
			{
				try 
				{
					string stNewName = (string) ((IconLabelTreeTableViewCellData) value).Label;
					// Same derivation as for folders: the new name goes into the current file's
					// directory, so a rename never moves the file to another folder.
					string stNewFullPath = Path.Combine(Path.GetDirectoryName(Name), stNewName);
					AuthFile.Move(_stName, stNewFullPath);		// rename file
					_stName = stNewFullPath;					// rename node
					_model.RaiseChanged(this.CreateEventArgs());
				} 
				catch (Exception ex) 
				{
					APEnvironment.MessageService.Error(ex.Message,"Error_SettingFileNodeFailed");
				}
			} 
			else 
			{
				throw new InvalidOperationException(Strings.ColumnIsReadOnly);
			}
		}

		private TreeTableModelEventArgs CreateEventArgs()
		{
			return new TreeTableModelEventArgs(null, -1, this);
		}        

		/// <summary>
		/// Picks the unit by thresholds: under 1024 bytes, under 0x100000 (1 MiB) and under
		/// 0x40000000 (1 GiB). The scaled float is {0} and, apart from the byte pattern, the raw
		/// count is {1}.
		/// </summary>
		private string GetFileSizeText(long nFileSize) 
		{
			if (nFileSize < 1024) 				// B
				return string.Format(Strings.B_Pattern,  nFileSize);
			// For example, 1536 bytes gives 1536 / 1024f = 1.5 for the KB pattern, with 1536 as
			// the second argument.
			if (nFileSize < 0x100000)			// 1M
				return string.Format(Strings.KB_Pattern, nFileSize/1024f, nFileSize);
			if (nFileSize < 0x40000000)		// 1G
				return string.Format(Strings.MB_Pattern, nFileSize/(1024 * 1024f), nFileSize);
			return string.Format(Strings.GB_Pattern, nFileSize/(1024 * 1024 * 1024f), nFileSize);
		}
	}

    #endregion class FileNode
    #region class AbstractRTFSNode

    /// <summary>
    /// Base for runtime rows. Destination is the entry name as the device reported it, and
    /// EntryInfo is attached after construction.
    /// </summary>
    internal abstract class AbstractRTFSNode : ITreeTableNode
    {
        protected string _stDestination;
        protected IDirInfo _entryInfo;
        private Image _image;
        private bool _bLoadImageFailed;

        // column indices for this editor
        public const int COLIDX_NAME       = 0;
        public const int COLIDX_SIZE       = 1;
        public const int COLIDX_CHANGEDATE = 2;
              
        public AbstractRTFSNode(string destination)
        {
            _stDestination = destination;
        }

        public string Destination
        {
            get
            {
                return _stDestination;
            }
        }
        
        /// <summary>
        /// Set by RuntimeRFSModel right after it creates each node, so it is null only between
        /// construction and that assignment.
        /// </summary>
        public IDirInfo EntryInfo
        {
            get
            {
                return _entryInfo;
            }
            set
            {
                _entryInfo = value;
            }
        }

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex) 
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

		public int GetIndex(ITreeTableNode node) 
		{
			return -1;
		}

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Only the name column is editable by default; subclasses may override this.
        /// </summary>
        public virtual bool IsEditable(int nColumnIndex)
        {
            bool isEditable = false;
            if (nColumnIndex == COLIDX_NAME)
            {
                isEditable = true;
            }
            return isEditable;
        }

        public ITreeTableNode Parent 
        {
            get 
            {
                return null;
            }
        }

        public abstract object GetValue(int nColumnIndex);

		public abstract void SetValue (int nColumnIndex, object value);

        public void SwapChildren(int nIndex1, int nIndex2) 
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        /// <summary>
        /// Same lazy caching as the host nodes, but it asks for a 16-pixel icon based on the entry
        /// name.
        /// </summary>
        protected Image GetImage()
        {
            if (_image == null && ! _bLoadImageFailed)
            {
                
                Icon icon = UpDownloadPage.GetIconForFile(_stDestination,16);
                if (icon == null)
                {
                    _bLoadImageFailed = true;
                    return null;
                }
                _image = Bitmap.FromHicon(icon.Handle);
            }

            return _image;
        }
    }

    #endregion class AbstractRTFSNode
}
