/*
 * Lets the user pick unavailable libraries and download them with progress and cancel, and keeps
 * track of source libraries loaded for compiled libraries. ReloadedSourceLibraries holds a two-way
 * map between compiled and source project handles, asks the user for a source library file when no
 * mapping exists, and closes every mapped source project when the primary project switches.
 * LibraryDownloadDialog shows the items through LibraryDownloadTreeModel, whose
 * LibraryDownloadNode rows carry a check state. On Download it passes the checked items that are
 * not yet installed to LibraryDownloadManager, together with a LibraryDownloadProgressCallback.
 * That callback forwards progress to the dialog, pumps window messages so the Cancel button stays
 * clickable, and reports the dialog's cancel state as Aborting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.LibManEditor
{
    #region --- Implementation of interface IReloadedSourceLibraries ---

    /// <summary>
    /// Pairs each compiled library project handle with a read-only source project opened for it.
    /// The two dictionaries are kept as inverses of each other, and the source projects they name
    /// are closed when a pair is replaced or the whole map is cleared.
    /// </summary>
    [TypeGuid("{FEEE7212-A8C4-48D1-994D-4BEB7C4E4768}")]
    [SystemInterface("PELTELOR.ElreVia.LibManObject.IReloadedSourceLibraries")]
    internal class ReloadedSourceLibraries 
        : IReloadedSourceLibraries, ISystemInstanceRequiresInitialization
    {
        #region --- Implementation of interface ISystemInstanceRequiresInitialization ---

        public ReloadedSourceLibraries()
            : base()
        {
        }

        public void OnAllSystemInstancesAvailable()
        {
            // Each later primary-project switch runs Clear, so source projects loaded for one
            // primary project do not stay open once the user moves to another.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
        }
        #endregion

        #region --- Implementation of interace IReloadedSourceLibraries ---

		/// <summary>
		/// Treats two projects as compatible when their display names match, ignoring case. Any
		/// exception from the name lookup, such as an unknown handle, yields false rather than
		/// propagating.
		/// </summary>
		public bool CheckLibraryCompatibility(int projectHandle1, int projectHandle2)
		{
			try
			{
				string sName1 = Common.GetDisplayName(projectHandle1);
				string sName2 = Common.GetDisplayName(projectHandle2);
                return String.Equals(sName1, sName2, StringComparison.OrdinalIgnoreCase);
			}
			catch
			{
				return false;
			}
		} 

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Mappings are tied to the libraries of the previous primary project, so they are all
            // dropped.
            Clear();
        }

        /// <summary>
        /// Closes every mapped source project and then empties both maps. A project that fails to
        /// close is skipped, but its mapping is still removed by the Clear calls below.
        /// </summary>
        internal void Clear()
        {
            // Iterates the source-side keys because those are the projects this class opened and
            // owns.
            foreach (int nSourceProjectHandle in _sourceToCompiled.Keys)
            {
                try
                {
                    IProject lib = APEnvironment.Engine.Projects.GetProjectByHandle(nSourceProjectHandle);
                    if (lib != null)
                    {
                        lib.Close();
                    }
                }
                catch
                {
                    //e.g. project is locked
                }
            }

            _compiledToSource.Clear();
            _sourceToCompiled.Clear();
        }

        /// <summary>
        /// Stores a compiled-to-source pair in both directions. If the compiled handle already has
        /// a source, that older source project is closed and both of its entries are removed first,
        /// so neither map keeps a stale pair.
        /// </summary>
        public void PutSourceLibrary(int nCompiledProjectHandle, int nSourceProjectHandle)
        {
            if (_compiledToSource.ContainsKey(nCompiledProjectHandle))
            {
                try
                {
                    IProject projectToClose = APEnvironment.Engine.Projects.GetProjectByHandle(_compiledToSource[nCompiledProjectHandle]);
                    if (projectToClose != null)
                    {
                        projectToClose.Close();
                    }
        
                    // The old source handle is read from _compiledToSource before that entry is
                    // removed, because it is the key needed in the reverse map.
                    _sourceToCompiled.Remove(_compiledToSource[nCompiledProjectHandle]);
                    _compiledToSource.Remove(nCompiledProjectHandle);
                }
                catch
                {
                    //e.g. project is locked
                }
            }

            // The new pair is written even if closing the previous source threw, overwriting the
            // forward entry.
            _compiledToSource[nCompiledProjectHandle] = nSourceProjectHandle;
            _sourceToCompiled[nSourceProjectHandle] = nCompiledProjectHandle; 
        }

        public bool HasSourceLibrary(int nCompiledProjectHandle)
        {
            return _compiledToSource.ContainsKey(nCompiledProjectHandle);
        }

        /// <summary>
        /// Falls back to the given handle when no source is mapped, so callers can always use the
        /// result as a project handle. For example, 7 mapped to 12 returns 12, and an unmapped 9
        /// returns 9.
        /// </summary>
        public int GetSourceLibraryProjectHandle(int nCompiledProjectHandle)
        {
            if (_compiledToSource.ContainsKey(nCompiledProjectHandle))
            {
                return _compiledToSource[nCompiledProjectHandle];
            }
            else
            {
                return nCompiledProjectHandle;
            }
        }
        /// <summary>
        /// Mirrors GetSourceLibraryProjectHandle in the other direction. A handle that is not a
        /// known source, including a compiled handle, is returned unchanged.
        /// </summary>
        public int GetCompiledLibraryProjectHandle(int nSourceOrCompiledProjectHandle)
        {
            if (_sourceToCompiled.ContainsKey(nSourceOrCompiledProjectHandle))
            {
                return _sourceToCompiled[nSourceOrCompiledProjectHandle];
            }
            else
            {
                return nSourceOrCompiledProjectHandle;
            }
        }

        /// <summary>
        /// Returns the source project handle for a compiled library, or -1. The result is -1 when
        /// the user declines the prompt, cancels the file dialog, picks a library whose display
        /// name differs, or the open fails.
        /// </summary>
        public int GetSourceLibraryProjectHandleOrAskForLoad(int compiledProjectHandle)
        {
            int nResult = -1;

            IProject compiledProject = APEnvironment.Engine.Projects.GetProjectByHandle(compiledProjectHandle);
            System.Diagnostics.Debug.Assert(compiledProject != null);

            // An existing mapping is reused without prompting, so the user is asked at most once
            // per compiled library until the map is cleared.
            if (HasSourceLibrary(compiledProject.Handle))
            {
                nResult = GetSourceLibraryProjectHandle(compiledProject.Handle);
            }
            else if (APEnvironment.MessageService.Prompt(
                    String.Format(Strings.PromptLoadSourceForCompiledLibrary, compiledProject.Id),
                    PromptChoice.YESNO, PromptResult.YES, "PromptLoadSourceForCompiledLibrary", compiledProject.Id) ==
                PromptResult.YES)
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.DefaultExt = "library";
                dialog.Filter = Strings.LoadSourceLibrary_Filter;
                dialog.Title = Strings.LoadSourceLibrary_Title;

                Guid pluginGuid = new Guid("{F393F341-518B-4b85-8025-52D3A46B5FAD}");
                // Restores the file dialog's stored state under a fixed plugin key, so repeated
                // loads share that state.
                PELTELOR.ElreVia.Controls.Common.FileDialogHelper.RestoreState(dialog, pluginGuid);

                if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    try
                    {
                        // The source is opened read-only; it is only used alongside the compiled
                        // library.
                        IProject sourceProject = APEnvironment.Engine.Projects.OpenProject(dialog.FileName, ProjectAttributes.ReadOnly);
                        System.Diagnostics.Debug.Assert(sourceProject != null);

                        // Renames the opened project after the compiled library's Id with a
                        // prefix, before the compatibility check compares display names.
                        sourceProject.Id = "Reloaded:" + compiledProject.Id;

                        if (CheckLibraryCompatibility(sourceProject.Handle, compiledProject.Handle))
                        {
                            PutSourceLibrary(compiledProject.Handle, sourceProject.Handle);
                            nResult = GetSourceLibraryProjectHandle(compiledProject.Handle);
                        }
                        else
                        {
                            // On a name mismatch the user is told, and the just-opened project is
                            // closed so it is not left open without a mapping.
                            APEnvironment.MessageService.Error(String.Format(Strings.SourceLibraryMismatch, compiledProject.Id), "SourceLibraryMismatch", compiledProject.Id);

                            try
                            {
                                sourceProject.Close();
                            }
                            catch
                            {
                            }

                            sourceProject = null;
                            nResult = -1;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Open or rename failures are reported to the user; nResult stays -1.
                        APEnvironment.MessageService.Error(ex.Message, "OpenOnlineEditorViewError");
                    }
                }
            }

            return nResult;
        }

        /// <summary>
        /// Forward map from compiled project handle to source project handle.
        /// </summary>
        Dictionary<int, int> _compiledToSource = new Dictionary<int, int>();
        /// <summary>
        /// Reverse map from source project handle to compiled project handle. It is kept in step
        /// with _compiledToSource by PutSourceLibrary and Clear.
        /// </summary>
        Dictionary<int, int> _sourceToCompiled = new Dictionary<int, int>();

        #endregion


    }
    #endregion

    #region --- Implementation of class LibraryDownloadDialog ---

    /// <summary>
    /// Modal list of libraries that could not be resolved. Each row can be checked for download,
    /// and the dialog drives and displays the download progress.
    /// </summary>
    public class LibraryDownloadDialog : Form
    {
        public LibraryDownloadDialog(LibraryDownloadItem[] unavailableLibraries)
            : base()
        {
            InitializeComponent();

            _unavailableLibraries = unavailableLibraries;
            _model = new LibraryDownloadTreeModel();
            _libraryView.Model = _model;

            bool bDownloadInfoExists = false;
            // Every library gets a row, but the Download button is enabled only if at least one of
            // them has a DownloadInfo entry with a non-null URL.
            foreach (LibraryDownloadItem lib in unavailableLibraries)
            {
                _model.AddNode(lib);

                if (lib.DownloadInfo != null && lib.DownloadInfo.Length > 0)
                {
                    foreach(ILibraryDownloadInfo dlInfo in lib.DownloadInfo)
                    {
                        if (((LibraryDownloadInfo)dlInfo).DownloadUrl != null)
                        {
                            bDownloadInfoExists = true;
                        }
                    }
                }
            }

            _downloadButton.Enabled = bDownloadInfoExists;
            // The progress bar and Cancel button appear only while a download runs.
            _cancelButton.Visible = false;
            _progressBar.Visible = false;
        }

        public LibraryDownloadItem[] UnavailableLibraries
        {
            get { return _unavailableLibraries; }
        }

        /// <summary>
        /// Widens the columns, then either stretches the URL column to fill spare width or widens
        /// the dialog to fit the columns. Any layout exception is swallowed so the dialog still
        /// opens.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                _libraryView.Columns[0].Width += 10;
				_libraryView.Columns[1].Width *= 2;
				_libraryView.Columns[2].Width += 10;

				int nSumColumns = 0;
				for (int i = 0; i < _libraryView.Columns.Count; i++)
				{
					nSumColumns += _libraryView.Columns[i].Width;
				}

                //more space available in the list view than the columns need?
				if (nSumColumns < _libraryView.Width - scrollbarWidth)
                {
					// Column 1 takes all remaining width. For example, a 600-wide view with
					// columns 110 and 110 gives 600 - 5 - 110 - 110 = 375.
					_libraryView.Columns[1].Width = _libraryView.Width - scrollbarWidth - _libraryView.Columns[0].Width - _libraryView.Columns[2].Width;
                }
                else
                {
                    /* Increase dialog width to content (plus margin) */
                    nSumColumns += 45;
                    // For example, columns summing to 900 plus the 45 margin give 945. If the
                    // dialog is narrower than that and 945 is below 1500, the dialog becomes 945
                    // wide; any other total sets the width to MAX_DIALOG_WIDTH.
                    if (nSumColumns > this.Width && nSumColumns < MAX_DIALOG_WIDTH)
                    {
                        this.Width = nSumColumns;
                    }
                    else
                    {
                        this.Width = MAX_DIALOG_WIDTH;
                    }
                
                }

                CenterToParent();
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Disposing the model unhooks its handlers from each item's DownloadStateChanged, so the
        /// items stop calling back into it once the window is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            if (_model != null)
            {
                _model.Dispose();
            }
        }

        /// <summary>
        /// Called through the progress callback at the start of each library's task. It resets the
        /// item count and advances the task index, which starts at -1, so the first call yields
        /// task 0.
        /// </summary>
        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
        {
            _stCurrentTask = stTask;
            _nCurrentItemsTask = 0;
            _nTotalItemsTask = nItemsTotal;
            ++_nCurrentTasks;
        }

        public void TaskProgress(string stItem, int nItemsCompletedIncrement)
        {
            _nCurrentItemsTask += nItemsCompletedIncrement;
            // Each task owns a band of 100 bar units, so the task index times 100 plus the items
            // done, scaled to the task's item total, places the bar; with 3 libraries the maximum
            // is 300 and the second task at 40 of 100 items shows 140. The result is kept within
            // the task's band and the bar's range.
            int nTaskPercent = _nTotalItemsTask > 0 ? (int)(((long)_nCurrentItemsTask * 100) / _nTotalItemsTask) : _nCurrentItemsTask;
            nTaskPercent = Math.Max(0, Math.Min(100, nTaskPercent));
            _progressBar.Value = Math.Max(_progressBar.Minimum, Math.Min(_progressBar.Maximum, (_nCurrentTasks * 100) + nTaskPercent));
            Application.DoEvents();
        }

        /// <summary>
        /// A left click inside the first ICON_WIDTH pixels of a row's first-column content toggles
        /// its check box. Clicks elsewhere in the row only select, as usual.
        /// </summary>
        private void OnLibrariesViewMouseDown(object sender, MouseEventArgs e)
        {
            TreeTableViewNode node = _libraryView.GetNodeAt(e.X, e.Y);

            if ((node != null) && (e.Button == MouseButtons.Left))
            {
                Rectangle contentBoundsRectagle = node.GetBounds(0, CellBoundsPortion.Content);
                Rectangle contentIconBoundsRectagle = new Rectangle(contentBoundsRectagle.X, contentBoundsRectagle.Y, ICON_WIDTH, contentBoundsRectagle.Height);
                
                if (contentIconBoundsRectagle.Contains(e.X, e.Y))
                {
                    try
                    {
                        _libraryView.BeginUpdate();
                        ITreeTableNode cNode = _libraryView.GetModelNode(node);
                        // The new state is the inverse of the clicked row's state and is applied
                        // to the whole selection. For example, clicking an unchecked box on one of
                        // three selected rows checks all three.
                        bool bChecked = !_model.IsChecked(cNode);

                        _model.SetCheck(cNode, bChecked);

                        if (node.Selected)
                        {
                            foreach (TreeTableViewNode selectedNode in _libraryView.SelectedNodes)
                            {
                                ITreeTableNode modelSelectedNode = _libraryView.GetModelNode(selectedNode);
                                _model.SetCheck(modelSelectedNode, bChecked);
                            }
                        }

                        // Download stays enabled only while some checked row still needs
                        // installing; rows already at InstallationFinished do not count.
                        LibraryDownloadItem[] arrLibrariesToDownloads = _model.GetCheckedItems().Select(x => x.Library).ToArray().
                            Where(libraryToDownload => libraryToDownload.DownloadState != LibraryDownloadState.InstallationFinished).ToArray();
                        _downloadButton.Enabled = arrLibrariesToDownloads.Length > 0;
                        _progressBar.Visible = false;
                        _cancelButton.Visible = false;
                    }
                    finally
                    {
                        _libraryView.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// True whenever no download is in progress, including before the first one starts. The
        /// progress callback reads this as its abort flag.
        /// </summary>
        public bool Canceled
        {
            get 
            { 
                return DialogState.CANCEL == _state; }
        }

        /// <summary>
        /// Runs the download for the checked, not yet installed libraries while the UI is locked
        /// except for Cancel. Progress and cancel clicks are handled because the callback pumps
        /// window messages while Download runs.
        /// </summary>
        private void OnStartDownloadButtonClick(object sender, EventArgs e)
        {
            _progressBar.Visible = true;
            _cancelButton.Visible = true;
            _downloadButton.Enabled = false;
            _closeButton.Enabled = false;
            _state = DialogState.DOWNLOAD;
            LibraryDownloadItem[] checkedLibraries = _model.GetCheckedItems().Select(x => x.Library).ToArray();
            LibraryDownloadItem[] librariesToDownload = checkedLibraries.ToArray().
                Where(libraryToDownload => libraryToDownload.DownloadState != LibraryDownloadState.InstallationFinished).ToArray();

            try
            {
                // A callback is reused while it has not finished, and replaced once Finish has
                // been called on it.
                if (_progressCallback == null || _progressCallback.Finished)
                {
                    _progressCallback = new LibraryDownloadProgressCallback(this);
                }

                _nTotalTasks = librariesToDownload.Length;
                // Starting at -1 lets the first NextTask bring the index to 0, so task k fills the
                // band from k*100 to k*100+100. The bar maximum is 100 per library.
                _nCurrentTasks = -1;
                _progressBar.Minimum = 0;
                _progressBar.Maximum = _nTotalTasks * 100;
                LibraryDownloadManager.Instance().Download(librariesToDownload, _progressCallback);
            }
            finally
            {
                // Whether Download returns or throws, the bar is reset to its default 0..100 range
                // and hidden. The buttons are also re-enabled for another attempt.
                _progressBar.Minimum = 0;
                _progressBar.Maximum = 100;
                _progressBar.Value = 0;
                _progressBar.Visible = false;
                _cancelButton.Visible = false;
                _closeButton.Enabled = true;

                // Recomputed after the run, so Download is enabled only if some checked library
                // still did not reach InstallationFinished.
                librariesToDownload = checkedLibraries.ToArray().
                    Where(libraryToDownload => libraryToDownload.DownloadState != LibraryDownloadState.InstallationFinished).ToArray();
                _downloadButton.Enabled = librariesToDownload.Length > 0;
                // Returning to CANCEL means a callback that outlives this run reports Aborting as
                // true.
                _state = DialogState.CANCEL;
            }
        }

        /// <summary>
        /// Only flips the dialog state and buttons. The running download learns of it the next time
        /// the callback's Aborting property is read.
        /// </summary>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            _downloadButton.Enabled = true;
            _closeButton.Enabled = true;
            _progressBar.Visible = false;
            _cancelButton.Visible = false;
            _state = DialogState.CANCEL;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryDownloadDialog));
            this._closeButton = new System.Windows.Forms.Button();
            this._downloadButton = new System.Windows.Forms.Button();
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this._libraryView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeButton.Name = "_closeButton";
            // 
            // _downloadButton
            // 
            resources.ApplyResources(this._downloadButton, "_downloadButton");
            this._downloadButton.Name = "_downloadButton";
            this._downloadButton.Click += new System.EventHandler(this.OnStartDownloadButtonClick);
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Name = "_progressBar";
            // 
            // _libraryView
            // 
            resources.ApplyResources(this._libraryView, "_libraryView");
            this._libraryView.BackColor = System.Drawing.SystemColors.Window;
            this._libraryView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._libraryView.DoNotShrinkColumnsAutomatically = true;
            this._libraryView.ForceFocusOnClick = false;
            this._libraryView.GridLines = false;
            this._libraryView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._libraryView.HideSelection = false;
            this._libraryView.ImmediateEdit = false;
            this._libraryView.Indent = 20;
            this._libraryView.KeepColumnWidthsAdjusted = true;
            this._libraryView.Model = null;
            this._libraryView.MultiSelect = true;
            this._libraryView.Name = "_libraryView";
            this._libraryView.NoSearchStrings = false;
            this._libraryView.OpenEditOnDblClk = false;
            this._libraryView.ReadOnly = false;
            this._libraryView.Scrollable = true;
            this._libraryView.ShowLines = true;
            this._libraryView.ShowPlusMinus = true;
            this._libraryView.ShowRootLines = false;
            this._libraryView.ToggleOnDblClk = false;
            this._libraryView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnLibrariesViewMouseDown);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // LibraryDownloadDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._progressBar);
            this.Controls.Add(this._libraryView);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._downloadButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LibraryDownloadDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// DOWNLOAD marks a run in progress; CANCEL is both the idle state and the requested-stop
        /// state.
        /// </summary>
        private enum DialogState
        {
            DOWNLOAD = 0,
            CANCEL = 1,
        }

        /// <summary>
        /// Slack in pixels left beside the columns when they are stretched to fill the list.
        /// </summary>
        private const int scrollbarWidth = 5;
        /// <summary>
        /// Upper bound in pixels for the dialog width set in OnLoad.
        /// </summary>
        private const int MAX_DIALOG_WIDTH = 1500;
        /// <summary>
        /// Width in pixels of the check-box hit area at the left of the first column.
        /// </summary>
        private const int ICON_WIDTH = 20;

        private LibraryDownloadItem[] _unavailableLibraries;
        private LibraryDownloadTreeModel _model;
        private LibraryDownloadProgressCallback _progressCallback;
        private string _stCurrentTask;
        private int _nCurrentItemsTask;
        private int _nTotalItemsTask;
        private int _nCurrentTasks;
        private int _nTotalTasks;
        /// <summary>
        /// Starts as CANCEL, so Canceled is true until a download starts.
        /// </summary>
        private DialogState _state = DialogState.CANCEL;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _closeButton;
        private System.Windows.Forms.Button _downloadButton;
        private System.Windows.Forms.ProgressBar _progressBar;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _libraryView;
        private System.Windows.Forms.Button _cancelButton;
    }

    /// <summary>
    /// Adapts the download manager's progress interface to the dialog. It forwards task and item
    /// progress, pumps window messages, and maps the dialog's cancel state to Aborting.
    /// </summary>
    internal class LibraryDownloadProgressCallback : IProgressCallback
    {
        public LibraryDownloadProgressCallback(LibraryDownloadDialog dialog)
        {
            _dialog = dialog;
        }

        #region --- Implementation of interface IProgressCallback ---

        public bool Abortable
        {
            get
            {
                return _bAbortable;
            }
            set
            {
                _bAbortable = value;
            }
        }

        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
        {
            _dialog.NextTask(stTask,nItemsTotal,stItemsUnit);
            // Forced pump at each task boundary, so the status of the new library is drawn at
            // once.
            PumpMessages(true);
        }
        
        /// <summary>
        /// Counts one completed item per call.
        /// </summary>
        public void TaskProgress(string stItem)
        {
            TaskProgress(stItem, 1);
        }

        public void TaskProgress(string stItem, int nItemsCompletedIncrement)
        {
            _dialog.TaskProgress(stItem, nItemsCompletedIncrement);
            // Unforced pump: messages are processed only if the throttle interval has passed since
            // the last pump.
            PumpMessages(false);
        }
        
        /// <summary>
        /// After Finish the dialog creates a fresh callback for its next download instead of
        /// reusing this one.
        /// </summary>
        public void Finish()
        {
            PumpMessages(true);
            _bFinished = true;
        }

        /// <summary>
        /// Pumps pending messages first, so a Cancel click already queued is handled before the
        /// state is read.
        /// </summary>
        public bool Aborting
        {
            get
            {
                PumpMessages(false);
                return _dialog.Canceled;
            }
        }

        public bool Finished
        {
            get { return _bFinished; }
        }
        #endregion

        /// <summary>
        /// Calls Application.DoEvents at most once per interval unless forced, limiting how often
        /// progress reports re-enter the message loop.
        /// </summary>
        private void PumpMessages(bool bForce)
        {
            if (bForce || ((DateTime.Now.Ticks - _nLastPumpMessagesTick) > 2000000))		// 2000000 = 200 msec
            {
                Application.DoEvents();
                _nLastPumpMessagesTick = DateTime.Now.Ticks;
            }
        }

        private LibraryDownloadDialog _dialog;
        private bool _bFinished;
        private long _nLastPumpMessagesTick;
        private bool _bAbortable = true;
    }


    /// <summary>
    /// Flat table model with one root row per library and three columns: library with check icon,
    /// status, and download URLs. It refreshes a row whenever that library's download state
    /// changes.
    /// </summary>
    internal class LibraryDownloadTreeModel : AbstractTreeTableModel, IDisposable
    {
        public LibraryDownloadTreeModel()
            : base()
        {
            UnderlyingModel.AddColumn(Strings.Library, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Status, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.DownloadUrls, HorizontalAlignment.Left, UrlsMultiLineTextTreeTableViewRenderer.UrlsMultilineString, MultiLineTextBoxTreeTableViewEditor.TextBox, false);
        }

        #region --- Implementation of IDisposable ---

        public void Dispose()
        {
            // Walks the same root rows AddNode created and detaches the handler it attached to
            // each item.
            for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
            {
                LibraryDownloadNode node = UnderlyingModel.Sentinel.GetChild(i) as LibraryDownloadNode;
                if (node != null)
                {
                    node.Library.DownloadStateChanged -= new EventHandler(OnDownloadStateChanged);
                }
            }
        }

        #endregion

        #region --- Public member functions ---
        internal void AddNode(LibraryDownloadItem item)
        {
            LibraryDownloadNode lNode = new LibraryDownloadNode(this, item);
            UnderlyingModel.AddRootNode(lNode);
            lNode.Library.DownloadStateChanged += new EventHandler(OnDownloadStateChanged);
        }
        #endregion Public member functions
 
        #region --- Private member functions ---
        /// <summary>
        /// Finds the row whose item raised the event, by reference, and raises a change for that
        /// row only. Only the first match is refreshed.
        /// </summary>
        private void OnDownloadStateChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
            {
                LibraryDownloadNode node = UnderlyingModel.Sentinel.GetChild(i) as LibraryDownloadNode;
                if (node.Library == sender)
                {
                    RaiseChanged(new TreeTableModelEventArgs(Sentinel, i, node));
                    return;
                }
            }
        }

        /// <summary>
        /// Null and non-library nodes are ignored. Otherwise the change event makes the view redraw
        /// the check icon.
        /// </summary>
        internal void SetCheck(ITreeTableNode node, bool bCheck)
        {
            if (node == null)
            {
                return;
            }

            if (node is LibraryDownloadNode)
            {
                LibraryDownloadNode lNode = (LibraryDownloadNode)node;
                lNode.Checked = bCheck;

                RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(lNode), lNode));
            }
        }

        internal bool IsChecked(ITreeTableNode node)
        {
            return ((node != null) && (node is LibraryDownloadNode) &&
                    (((LibraryDownloadNode)node).Checked));
        }

        /// <summary>
        /// Collects the checked rows in display order. Every root row is cast to
        /// LibraryDownloadNode.
        /// </summary>
        internal LList<LibraryDownloadNode> GetCheckedItems()
        {
            LList<LibraryDownloadNode> arr = new LList<LibraryDownloadNode>();
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                LibraryDownloadNode lNode = (LibraryDownloadNode)Sentinel.GetChild(i);
                if (lNode.Checked)
                {
                    arr.Add(lNode);
                }
            }

            return arr;
        }

        internal LList<LibraryDownloadNode> GetAllItems()
        {
            LList<LibraryDownloadNode> arr = new LList<LibraryDownloadNode>();
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                LibraryDownloadNode lNode = (LibraryDownloadNode)Sentinel.GetChild(i);
                arr.Add(lNode);
            }

            return arr;
        }

        #endregion Private member functions            
    }

    /// <summary>
    /// Leaf row for one library. It has no children, is read-only, and every row starts out
    /// checked.
    /// </summary>
    public class LibraryDownloadNode : ITreeTableNode
    {
        public LibraryDownloadNode(ITreeTableModel model, LibraryDownloadItem library)
        {
            _model = model;
            _library = library;
            // New rows start checked, so every library is selected for download until the user
            // unchecks it.
            _bChecked = true;
        }

        public LibraryDownloadItem Library
        {
            get { return _library; }
        }

        public bool Checked
        {
            get { return _bChecked; }
            set { _bChecked = value; }
        }

        private ITreeTableModel _model;
        private LibraryDownloadItem _library;
        private bool _bChecked;

        /// <summary>
        /// Check icons are built once per process and shared by all rows.
        /// </summary>
        private static readonly Image IMAGE_CHECKED = Bitmap.FromHicon(Strings.Checked.Handle);
        private static readonly Image IMAGE_UNCHECKED = Bitmap.FromHicon(Strings.Unchecked.Handle);

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                // Column 0 pairs the check icon with the library's text, and this icon is the area
                // the dialog treats as the check box.
                return new IconLabelTreeTableViewCellData(_bChecked ? IMAGE_CHECKED : IMAGE_UNCHECKED, _library.ToString());
            }

            if (nColumnIndex == 1)
            {
                // Maps the download state to its display text; a state not listed here shows an
                // empty cell.
                switch (_library.DownloadState)
                {
                    case LibraryDownloadState.Pending:
                        return Strings.LibraryDownloadStatePending;
                    case LibraryDownloadState.Downloading:
                        return Strings.LibraryDownloadStateDownloading;
                    case LibraryDownloadState.DownloadFinished:
                        return Strings.LibraryDownloadStateDownloadFinished;
                    case LibraryDownloadState.DownloadError:
                        return Strings.LibraryDownloadStateDownloadError;
                    case LibraryDownloadState.Installing:
                        return Strings.LibraryDownloadStateInstalling;
                    case LibraryDownloadState.InstallationFinished:
                        return Strings.LibraryDownloadStateInstallationFinished;
                    case LibraryDownloadState.InstallationError:
                        return Strings.LibraryDownloadStateInstallationError;
                    case LibraryDownloadState.Canceled:
                        return Strings.LibraryDownloadStateCanceled;
                    default:
                        break;
                }

                return String.Empty;
            }

            if (nColumnIndex == 2)
            {
                String urls = String.Empty;
                // Joins the URLs with CRLF. A separator follows every entry but the last, even
                // when an entry's URL is null, so lines stay aligned with DownloadInfo. For
                // example, entries a, null, c give "a\r\n\r\nc".
                for(int i = 0; _library.DownloadInfo != null && i < _library.DownloadInfo.Length; i++)
                {
                    if (_library.DownloadInfo[i].DownloadUrl != null)
                    {
                        urls += _library.DownloadInfo[i].DownloadUrl;
                    }
                    if (i < _library.DownloadInfo.Length-1)
                    {
                        urls += "\r\n";
                    }
                }
                return urls;
            }

            // Only columns 0 to 2 exist; any other index throws.
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Rows are display-only. Check state changes go through the Checked property, not
            // SetValue.
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }
        #endregion
    }

    #endregion
}
