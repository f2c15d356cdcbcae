using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.ControlsContrib.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using IComponent = PELTELOR.ElreVia.PackageManagement.IComponent;

namespace PELTELOR.ElreVia.PackageManagementUI
{
  [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "/ No F1 help available")]
  public partial class InstallationWizardDialog : WizardDialog
  {
    #region State enumeration
    /// <summary>
    /// The state only moves forward: BeforeInstall to DuringInstall, then to AfterInstallSuccess or
    /// AfterInstallFail. Each state has its own page sequence.
    /// </summary>
    private enum State
    {
      BeforeInstall,
      DuringInstall,
      AfterInstallSuccess,
      AfterInstallFail
    }
    #endregion

    #region Private fields
    private IPackageInstallationContext _context;
    private string _packageFile;
    private State _state;
    /// <summary>
    /// Set once by a confirmed Cancel and never reset. Every later progress callback asks the
    /// engine to cancel.
    /// </summary>
    private bool _bPendingCancel;
    private bool _bNeedRestart;
    /// <summary>
    /// Both values are null at the ends of the sequence, and that disables Back or Next.
    /// </summary>
    private WizardPage _previousPage;
    private WizardPage _nextPage;
    #endregion

    #region Construction
    public InstallationWizardDialog()
    {
      InitializeComponent();
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Initializes the dialog data
    /// </summary>
    /// <param name="context">IPackageInstallationContext</param>
    /// <param name="packageFile">The name of the XML file that represents the Package</param>
    internal void Initialize(IPackageInstallationContext context, string packageFile)
    {
      _context = context;
      _packageFile = packageFile;
    }
    #endregion

    #region Overriden methods
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      wizardControl.Title = string.Format("{0} [{1}]",
          _context.Package.Name.LocalizedString,
		      _context.Package.Version);

      // Only draw an icon if this has been specified.
      if (_context.Package.Icon != null)
      {
        wizardControl.Picture = (Image) Bitmap.FromHicon(_context.Package.Icon.Handle);
      }

      // Selects the first visible page before the radio buttons change the context selection.
      UpdatePageSequence(true);

      // The designer starts with Complete checked, so checking Typical here fires its
      // CheckedChanged. That calls SelectTypical and recomputes the sequence.
      _typicalSetupRadioButton.Checked = true;
      _completeSetupRadioButton.Checked = false;
      _customizedSetupRadioButton.Checked = false;

      // Trigger initial event for first page.
      OnWizardPageEnter(wizardControl.WizardPages[wizardControl.SelectedIndex], wizardControl);

      Activate();
    }

    protected override void OnWizardPageEnter(WizardPage wp, WizardControl wc)
    {
      base.OnWizardPageEnter(wp, wc);
      
      if (_context == null)
      {
        // The wizard engine is calling us back, but the Initialize() method
        // has not been invoked yet. Skip it.
        return;
      }

      if (wp == _licenseAgreementPage)
      {
        _licenseAgreementWebBrowser.Navigate(_context.Package.LicenseAgreement.LocalizedPath.ExtractedLocalPath);
        // Contexts that do not implement IPackageInstallationContext6 show the unknown-hash text
        // instead of a checksum.
        _lbChecksum.Text = _context is IPackageInstallationContext6 ? (_context as IPackageInstallationContext6).PackageHash : Resources.HashUnknown;
      }
      else if (wp == _setupTypePage)
      {
        bool bHasSelectableComponents = ExistsAnySelectableComponent();
        _customizedSetupRadioButton.Visible = bHasSelectableComponents;
        _customizedSetupDescriptionLabel.Visible = bHasSelectableComponents;
      }
      else if (wp == _componentSelectionPage)
      {
        // When the user presses Back and then Next we still have the same model
        // we had previously, so don't recreate it.
        if (_componentTreeView.Model == null)
        {
          ComponentSelectionModel model = new ComponentSelectionModel(_context);
          model.SelectionChanged += OnComponentSelectionChanged;
          _componentTreeView.Model = model;
        }
      }
      else if (wp == _targetProfileSelectionPage)
      {
        // When the user presses Back and then Next we still have the same model
        // we had previously, so don't recreate it.
        if (_targetProfileList.Model == null)
        {
          TargetProfileListModel model = new TargetProfileListModel(_context);

          // Update the wizard to select by default the property profile in case the device is communication capable.
          foreach (string profile in _context.CalculatePossibleTargetProfiles())
          {
            // The preselection happens before SelectionChanged is attached, so it does not trigger
            // a sequence update.
            model.SelectTargetProfile(profile, true);
          }

          model.SelectionChanged += OnTargetProfileSelectionChanged;
          _targetProfileList.Model = model;
        }
      }
      else if (wp == _directoriesPage)
      {
        // When the user presses Back and then Next we still have the same model
        // we had previously, so don't recreate it.
        if (_directoryList.Model == null)
        {
          DirectoryListModel model = new DirectoryListModel(_context);
          model.DirectoryChanged += OnDirectoryChanged;
          _directoryList.Model = model;
        }

        // Initial selection is necessary to be able to Tab
        if (_directoryList.Nodes.Count > 0)
        {
          _directoryList.Nodes[0].Selected = true;
          _directoryList.Nodes[0].Focus(0);
        }
      }
      else if (wp == _progressPage)
      {
        // The state must change before the sequence is recomputed. The sequence then holds only
        // the progress page, so Back and Next are disabled.
        _state = State.DuringInstall;
        UpdatePageSequence(false);
        _currentComponentLabel.Text = string.Empty;
        _currentItemLabel.Text = string.Empty;

        // We need to switch to the new page before running the installation engine
        // so that the user observes progress changes. Unfortunately, the installation
        // is overridden by the WizardControl. To workaround this, we use a timer
        // to wait until the page switching logic is complete.
        _startInstallationTimer.Enabled = true;
      }
      else if (wp == _setupCompletedPage)
      {
        _restartLabel.Visible = _bNeedRestart;
        
        // If the ReadMe file is defined in the Package,
        // Then show the ReadMeRichTextBox and load the file in the box.
        if(_context.Package is IPackage2)
        {
          IPackage2 package2 = _context.Package as IPackage2;
          if (package2.ReadMe != null)
          {
            string file = package2.ReadMe.LocalizedPath.ExtractedLocalPath;
            // The extension is compared exactly, so only ".rtf" and ".txt" load a file. Any other
            // extension leaves the box's visibility as it was.
            string ext = Path.GetExtension(file);
            if(ext == ".rtf")
            {
              _readMeRichTextBox.LoadFile( file
                                         , RichTextBoxStreamType.RichText);
              _readMeRichTextBox.Visible = true;
            }
            else if(ext == ".txt")
            {
              _readMeRichTextBox.LoadFile( file
                                         , RichTextBoxStreamType.PlainText);
              _readMeRichTextBox.Visible = true; 
            }
            // if the _restartLabel is not showed, then the height of the ReadMeRichTextBox can be expanded
            // and adjust its position to fit the place of the _restartLabel.
            if (_restartLabel.Visible == false) 
            {
              // The box grows upward into the restart label's space. For example, with the box at
              // Y=120 and height 200 and the label at Y=80, it becomes height 240 at Y=80. A
              // second pass adds nothing because the two Y values are then equal.
              _readMeRichTextBox.Height = _readMeRichTextBox.Height + _readMeRichTextBox.Location.Y - _restartLabel.Location.Y;
              _readMeRichTextBox.Location = _restartLabel.Location;
            }
          }
          else
          {
            _readMeRichTextBox.Visible = false;
          }
        }
        else
        {
          _readMeRichTextBox.Visible = false;
        }
      }

      else if (wp == _setupSummaryPage)
      {
        // Show the setup log of the package installation
        if(_context is IPackageInstallationContext5)
        {
          string strLogFileName = ((IPackageInstallationContext5)_context).UserLogFileName;
          if (AuthFile.Exists(strLogFileName) == true)
          {
            string[] strLines = AuthFile.ReadAllLines(strLogFileName, Encoding.UTF8);
            if (strLines != null && strLines.Length > 0)
            {
              LList<Tuple<string,string>> lstLogEntries = new LList<Tuple<string,string>>();
              foreach (string strLine in strLines)
              {
                // Each log line must hold exactly one '|' and so give two fields. For example,
                // "Info|Copied x" gives ("Info", "Copied x"), while "a|b|c" or a line without '|'
                // is dropped.
                string[] components = strLine.Split('|');
                if (components != null && components.Length == 2)
                {
                  lstLogEntries.Add(new Tuple<string,string>(components[0], components[1]));
                }
              }

              _summaryTreeTableView.Model = new LogModel(lstLogEntries);
              _summaryTreeTableView.Visible = true;
              label3.Visible = true;
            }
            else
            {
              label3.Visible = false;
              _summaryTreeTableView.Visible = false;
            }
          }
          else
          {
            label3.Visible = false;
            _summaryTreeTableView.Visible = false;
          }
        }
      }
    }

    protected override void OnFinishClick(object sender, EventArgs e)
    {
      base.OnFinishClick(sender, e);

      // Cleanup any left temp log files
      try
      {
        // Both temporary logs are deleted after the base Finish handling. Any exception from the
        // casts or deletions is swallowed so it cannot block Finish.
        if (!string.IsNullOrEmpty(((IPackageEngine6)APEnvironment.PackageEngine).LogFileName))
        {
          Common.DeleteFileAsync(((IPackageEngine6)APEnvironment.PackageEngine).LogFileName);
        }
        if (!string.IsNullOrEmpty(((IPackageInstallationContext5)_context).UserLogFileName))
        {
          Common.DeleteFileAsync(((IPackageInstallationContext5)_context).UserLogFileName);
        }
      }
      catch{}
    }

    protected override void OnNextClick(object sender, CancelEventArgs e)
    {
      WizardPage wizardPage = GetSelectedPage();
      // Environment prerequisites are checked when leaving the setup type page for typical or
      // complete setup, or when leaving the component page. On failure the page does not change.
      if ((wizardPage == _setupTypePage && _customizedSetupRadioButton.Checked == false) || 
          wizardPage == _componentSelectionPage)
      {
        try
        {
          Cursor = Cursors.WaitCursor;
          int nComponentId;
          Exception exception;
          if (!_context.AssertEnvironmentPrerequisites(out nComponentId, out exception))
          {
            IComponent component = _context.Package.FindComponent(nComponentId);
            string strMessage = string.Format(Resources.AssertPrerequisitesFailed, component.Name.LocalizedString, exception.Message);
            // Long messages are capped at 1024 characters, and the More text is appended.
            if (strMessage.Length > 1024) strMessage = strMessage.Substring(0, 1024) + Resources.More; 
            APEnvironment.Engine.MessageService.Error(strMessage);
            e.Cancel = true;
            return;
          }
        }
        finally
        {
          Cursor = Cursors.Default;
        }
      }

      // Recomputing before the move makes _nextPage reflect choices made on the current page.
      // Recomputing after the move sets the neighbours and buttons for the new page.
      UpdatePageSequence(false);

      // By default, move to the next page.
      SelectPage(_nextPage);

      UpdatePageSequence(false);

      // Cancelling stops the base wizard from advancing again on its own.
      e.Cancel = true;
    }

    protected override void OnBackClick(object sender, CancelEventArgs e)
    {
      UpdatePageSequence(false);

      // By default, move to the previous page.
      SelectPage(_previousPage);

      UpdatePageSequence(false);

      e.Cancel = true;
    }

    protected override void OnCancelClick(object sender, EventArgs e)
    {
      WizardPage wizardPage = GetSelectedPage();
      if (wizardPage == _progressPage)
      {
        PromptResult result = APEnvironment.Engine.MessageService.Prompt(
          Resources.PromptCancelSetup, PromptChoice.YesNo, PromptResult.No);

        if (result == PromptResult.Yes)
        {
          // The progress handlers pick up the pending cancel request.
          _bPendingCancel = true;
          return;
        }
      }

      base.OnCancelClick(sender, e);
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Updates the page sequence, hiding and showing contents as needed
    /// </summary>
    /// <param name="bInitialCall">true if we are in the initial call</param>
    private void UpdatePageSequence(bool bInitialCall)
    {
      WizardPage[] availableWizardPages = CalculateVisibleWizardPages();

      Debug.Assert(availableWizardPages != null && availableWizardPages.Length > 0);

      WizardPage wizardPage;
      if (bInitialCall)
      {
        // An initial call always starts at the first visible page, whatever was selected before.
        SelectPage(availableWizardPages[0]);
        wizardPage = availableWizardPages[0];
      }
      else
      {
        // Calling the WizardControl.SelectedPage.get at this point returns null...
        wizardPage = GetSelectedPage();
      }
      Debug.Assert(wizardPage != null);

      int nIndex = Array.IndexOf(availableWizardPages, wizardPage);
      Debug.Assert(nIndex >= 0);

      // Determine new previous page.
      _previousPage = null;
      if (nIndex > 0)
      {
        _previousPage = availableWizardPages[nIndex - 1];
      }

      // Determine new next wizard page.
      _nextPage = null;
      if (nIndex < availableWizardPages.Length - 1)
      {
        _nextPage = availableWizardPages[nIndex + 1];
      }

      // Enable/disable buttons based on where we are.
      wizardControl.EnableBackButton = (_previousPage != null) ? WizardControl.Status.Enable : WizardControl.Status.Disable;
      // Cancel is available before and during install, and Finish only after. Close, Help and
      // Update are always disabled.
      wizardControl.EnableCancelButton = (_state == State.BeforeInstall || _state == State.DuringInstall) ? WizardControl.Status.Enable : WizardControl.Status.Disable;
      wizardControl.EnableCloseButton = WizardControl.Status.Disable;
      wizardControl.EnableFinishButton = (_state == State.AfterInstallFail || _state == State.AfterInstallSuccess) ? WizardControl.Status.Enable : WizardControl.Status.Disable;
      wizardControl.EnableHelpButton = WizardControl.Status.Disable;
      wizardControl.EnableNextButton = (_nextPage != null) ? WizardControl.Status.Enable : WizardControl.Status.Disable;
      wizardControl.EnableUpdateButton = WizardControl.Status.Disable;
    }

    /// <summary>
    /// Selects the specific wizard page
    /// </summary>
    /// <param name="wizardPage">Wizard page to be selected</param>
    private void SelectPage(WizardPage wizardPage)
    {
      wizardControl.SelectedIndex = wizardControl.WizardPages.IndexOf(wizardPage);
    }

    /// <summary>
    /// Gets the selected page
    /// </summary>
    /// <returns>The selected page</returns>
    private WizardPage GetSelectedPage()
    {
      // The page is read by index because WizardControl.SelectedPage returns null at points where
      // this is called.
      return wizardControl.WizardPages[wizardControl.SelectedIndex];
    }

    private bool ExistsAnySelectableComponent()
    {
      foreach (IComponent component in _context.Package.Components)
      {
        if (component.Selectable) return true;
      }
      return false;
    }
    #endregion

    /// <summary>
    /// The sequence stops at the first unmet requirement, so Next stays disabled until it is met.
    /// For example, an unaccepted licence yields only the licence page, and no selected components
    /// ends the list at the setup type or component page. The progress page is added only when
    /// every earlier step is complete.
    /// </summary>
    private WizardPage[] CalculateVisibleWizardPages()
    {
      switch (_state)
      {
        case State.BeforeInstall:
          List<WizardPage> availableWizardPages = new List<WizardPage>();
          if (_context.Package.LicenseAgreement != null)
          {
            availableWizardPages.Add(_licenseAgreementPage);
            if (_acceptLicenseAgreementCheckBox.Checked == false)
            {
              return availableWizardPages.ToArray();
            }
          }
          availableWizardPages.Add(_setupTypePage);
          if(_customizedSetupRadioButton.Checked == true && ExistsAnySelectableComponent())
          {
            availableWizardPages.Add(_componentSelectionPage);
          }
          if (_context.GetSelectedComponents().Length == 0)
          {
            return availableWizardPages.ToArray();
          }
          if (_context.RequiresTargetProfile())
          {
            var context3 = _context as IPackageInstallationContext3;
            // With the list hidden, the profiles are selected on the context during every
            // recalculation and the profile page is skipped.
            if ((context3 != null) && context3.HideProfileSelectionList)
            {
              // Choose the profile autormatically
              foreach (string profile in _context.CalculatePossibleTargetProfiles())
              {
                _context.SelectTargetProfile(profile, true);
              }
            }
            else
            {
              availableWizardPages.Add(_targetProfileSelectionPage);
              string[] selectedTargetProfiles = _context.GetSelectedTargetProfiles();
              if (selectedTargetProfiles == null || selectedTargetProfiles.Length == 0)
              {
                return availableWizardPages.ToArray();
              }
            }
          }
          int[] requiredTargetDirectoryIds = _context.GetRequiredTargetDirectoryIdsToConfigure();
          if (requiredTargetDirectoryIds != null && requiredTargetDirectoryIds.Length > 0)
          {
            availableWizardPages.Add(_directoriesPage);
            foreach (int id in requiredTargetDirectoryIds)
            {
              // A single unset required directory keeps the progress page out of the sequence.
              if (_context.GetTargetDirectory(id) == null)
              {
                return availableWizardPages.ToArray();
              }
            }
          }
          availableWizardPages.Add(_progressPage);
          return availableWizardPages.ToArray();
        case State.DuringInstall:
          return new WizardPage[] {_progressPage};
        case State.AfterInstallSuccess:
          // The finished label is a designer local that has no field, so it is looked up by its
          // Name. The search is non-recursive, and a null result leaves the text unchanged.
          Control[] controls = _setupCompletedPage.Controls.Find("_installationFinishedLabel", false);
          Label label = (controls != null && controls.Length == 1 && controls[0] is Label) ? controls[0] as Label : null;
          if(_context is IPackageInstallationContext5 && AuthFile.Exists(((IPackageInstallationContext5)_context).UserLogFileName))
          {
            if(label != null)
            {
              label.Text = Resources.SuccessfullyInstalledWithSummary;
            }
            // The summary page is offered only when the user log file exists at this moment.
            return new WizardPage[] {_setupCompletedPage, _setupSummaryPage};
          }
          else
          {
            if(label != null)
            {
              label.Text = Resources.SuccessfullyInstalledWithoutSummary;
            }
            return new WizardPage[] {_setupCompletedPage};            
          }
        case State.AfterInstallFail:
          return new WizardPage[] {_setupCancelledPage};
      }
      // This is reached only for a value outside the enum. Callers then get null, and
      // UpdatePageSequence's assertion fails.
      Debug.Fail("Unknown state.");
      return null;
    }

    private void _acceptLicenseAgreementCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      // Dependent pages may be shown/hidden as a result of altering cell value
      // so we need to update page sequence before we move to another page.
      UpdatePageSequence(false);
    }

    private void _completeSetupRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      _context.SelectComplete();
      // Dependent pages may be shown/hidden as a result of altering cell value
      // so we need to update page sequence before we move to another page.
      UpdatePageSequence(false);
    }

    private void _typicalSetupRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      _context.SelectTypical();
      // Dependent pages may be shown/hidden as a result of altering cell value
      // so we need to update page sequence before we move to another page.
      UpdatePageSequence(false);
    }

    private void _customizedSetupRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      _context.SelectTypical();
      // Dependent pages may be shown/hidden as a result of altering cell value
      // so we need to update page sequence before we move to another page.
      UpdatePageSequence(false);
    }

    private void _startInstallationTimer_Tick(object sender, EventArgs e)
    {
      // Disabled first so the tick fires only once, even though the work below pumps messages
      // through DoEvents.
      _startInstallationTimer.Enabled = false;
      try
      {
        _context.ComponentProgress += OnComponentProgress;
        _context.ItemProgress += OnItemProgress;
        _context.LogItemException += OnLogItemException;
        // This flag is raised only while the engine runs. The finally block always resets it and
        // detaches the progress handlers, even when Install throws.
        ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = true;
        if (APEnvironment.PackageEngine.SupportsUAC() && _packageFile != null)
        {
          _state = APEnvironment.PackageEngine.UACAwareInstall(_context, _packageFile) ? State.AfterInstallSuccess : State.AfterInstallFail;
        }
        else
        {
          _state = APEnvironment.PackageEngine.Install(_context) ? State.AfterInstallSuccess : State.AfterInstallFail;
        }
        // OR-ed so that a restart request, once set, is kept.
        _bNeedRestart = _bNeedRestart || _context.NeedRestart;
      }
      catch (Exception ex)
      {
        APEnvironment.Engine.MessageService.Error(ex.Message);
        _state = State.AfterInstallFail;
      }
      finally
      {
        ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = false;
        _context.ComponentProgress -= OnComponentProgress;
        _context.ItemProgress -= OnItemProgress;
        _context.LogItemException -= OnLogItemException;
      }

      // Post-install actions run only after a successful install in Install mode. A failure state
      // goes straight to the rollback below.
      if (_state == State.AfterInstallSuccess && _context is IPackageInstallationContext4 && ((IPackageInstallationContext4)_context).Mode == InstallationMode.Install)
      { // Execute POST-Install actions (views, deployment, depending on the related options)
        try
        {
          ((IPackageInstallationContext4)_context).PostInstallActionProgress += OnPostInstallActionProgress;
          APEnvironment.PackageEngine.ExecutePostInstallActions(_context);
        }
        finally
        {
          ((IPackageInstallationContext4)_context).PostInstallActionProgress -= OnPostInstallActionProgress;
        }
      }
      // Rollback runs the same UAC-aware or plain path choice as the install, but it is not
      // guarded by a try/catch of its own.
      if (_state == State.AfterInstallFail)
      {
        try
        {
          Cursor = Cursors.WaitCursor;
          if (APEnvironment.PackageEngine.SupportsUAC())
          {
            APEnvironment.PackageEngine.UACAwareUninstall(_context);
          }
          else
          {
            APEnvironment.PackageEngine.Uninstall(_context);
          }
        }
        finally
        {
          Cursor = Cursors.Default;
        }
      }
      // The state is now AfterInstallSuccess or AfterInstallFail, so the initial-call path jumps
      // to the first page of the result sequence. It also disables Cancel and enables Finish.
      UpdatePageSequence(true);
    }

    #region Private event handlers

    /// <summary>
    /// Reports current component name and index and total for progress purposes.
    /// </summary>
    /// <param name="sender">IPackageInstallationContext</param>
    /// <param name="e"></param>
    private void OnComponentProgress(object sender, ComponentProgressEventArgs e)
    {
      _currentComponentLabel.Text = e.CurrentComponent;
      // Maximum is set before Value because a ProgressBar rejects a Value outside
      // Minimum..Maximum.
      _componentProgressBar.Minimum = 0;
      _componentProgressBar.Maximum = e.TotalComponents;
      _componentProgressBar.Value = e.FinishedComponents;
      // The install runs inside the timer tick on the UI thread. DoEvents lets the bars repaint
      // and lets a Cancel click reach OnCancelClick, whose flag is then handed back to the engine
      // through e.Cancel.
      Application.DoEvents();
      if (_bPendingCancel)
      {
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Reports current item (installed or uninstalled) and component names (relavant for 
    /// install/uninstall phase respectively), as well as the item index and item total for progress purposes.
    /// </summary>
    /// <param name="sender">IPackageInstallationContext</param>
    /// <param name="e"></param>
    private void OnItemProgress(object sender, ItemProgressEventArgs e)
    {
      _currentComponentLabel.Text = e.CurrentComponent;
      _currentItemLabel.Text = e.CurrentItem;
      _itemProgressBar.Minimum = 0;
      _itemProgressBar.Maximum = e.TotalItems;
      _itemProgressBar.Value = e.FinishedItems;
      Application.DoEvents();
      if (_bPendingCancel)
      {
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Reports the current post-install action, as well as the component and action
    /// indexes and totals for progress purposes.
    /// </summary>
    /// <param name="sender">IPackageInstallationContext</param>
    /// <param name="e"></param>
    private void OnPostInstallActionProgress(object sender, PostInstallActionProgressEventArgs e)
    {
      _currentComponentLabel.Text = Resources.Finalizing;
      _componentProgressBar.Minimum = 0;
      _componentProgressBar.Maximum = e.TotalComponents;
      _componentProgressBar.Value = e.FinishedComponents;
      _currentItemLabel.Text = e.CurrentAction;
      _itemProgressBar.Minimum = 0;
      _itemProgressBar.Maximum = e.TotalActions;
      _itemProgressBar.Value = e.FinishedActions;
      Application.DoEvents();
      if (_bPendingCancel)
      {
        e.Cancel = true;
      }
    }

    private void OnLogItemException(object sender, LogItemExceptionEventArgs e)
    {
      string message = string.Format(Resources.ErrorInstallingItem, e.Item.GetKindText(), e.Item.GetDataText(), e.Exception.Message);
      PromptResult result = APEnvironment.Engine.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.No);
      // Answering No, which is also the default, cancels the install. Yes skips the failing item
      // and continues.
      if (result == PromptResult.No)
      {
        e.Cancel = true;
      }
    }

    private void OnComponentSelectionChanged(object sender, EventArgs e)
    {
      // Dependent pages may be shown/hidden as a result of altering cell value
      // so we need to update page sequence before we move to another page.
      UpdatePageSequence(false);
    }

    private void OnTargetProfileSelectionChanged(object sender, EventArgs e)
    {
      // Dependent pages may be shown/hidden as a result of altering cell value
      // so we need to update page sequence before we move to another page.
      UpdatePageSequence(false);
    }

    private void OnDirectoryChanged(object sender, EventArgs e)
    {
      // Dependent pages may be shown/hidden as a result of altering cell value
      // so we need to update page sequence before we move to another page.
      UpdatePageSequence(false);
    }

    private void _componentTreeView_SelectionChanged(object sender, EventArgs e)
    {
      if (_componentTreeView.SelectedNodes.Count == 1)
      {
        TreeTableViewNode node = _componentTreeView.SelectedNodes[0];
        ComponentNode modelNode = _componentTreeView.GetModelNode(node) as ComponentNode;
        IComponent component = modelNode != null ? modelNode.Component : null;
        ILocalizedString description = component != null ? component.Description : null;
        string strDescription = description != null ? description.LocalizedString : string.Empty;
        _componentDescriptionLabel.Text = strDescription;
      }
      else
      {
        _componentDescriptionLabel.Text = string.Empty;
      }
    }

    /// <summary>
    /// If we clicked on the selection icon, change the state of the node.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _componentTreeView_MouseDown(object sender, MouseEventArgs e)
    {
      TreeTableViewNode node = _componentTreeView.GetNodeAt(e.X, e.Y);
      ComponentNode modelNode = _componentTreeView.GetModelNode(node) as ComponentNode;
      if (modelNode != null)
      {
        Rectangle rect = node.GetBounds(0, CellBoundsPortion.CellOnly);
        // Only a 20-pixel strip at the left edge of the first cell toggles the selection. Clicks
        // elsewhere in the row only select it.
        Rectangle icon = new Rectangle(rect.X, rect.Y, 20, rect.Height);
        if (icon.Contains(e.X, e.Y))
        {
          bool value = !ComponentSelectionModel.IsComponentSelected(modelNode.Component);
          ComponentSelectionModel.SelectComponent(modelNode.Component, value);
        }
      }
    }

    private void _targetProfileList_MouseDown(object sender, MouseEventArgs e)
    {
      TreeTableViewNode node = _targetProfileList.GetNodeAt(e.X, e.Y);
      TargetProfileNode modelNode = _targetProfileList.GetModelNode(node) as TargetProfileNode;
      if (modelNode != null)
      {
        Rectangle rect = node.GetBounds(0, CellBoundsPortion.CellOnly);
        Rectangle icon = new Rectangle(rect.X, rect.Y, 20, rect.Height);
        if (icon.Contains(e.X, e.Y))
        {
          // The toggle goes through the model, whose SelectionChanged event recomputes the page
          // sequence.
          bool value = !TargetProfileListModel.IsTargetProfileSelected(modelNode.Profile);
          TargetProfileListModel.SelectTargetProfile(modelNode.Profile, value);
        }
      }
    }

    private void _directoryList_SelectionChanged(object sender, EventArgs e)
    {
      TreeTableViewNode viewNode = (_directoryList.SelectedNodes.Count > 0) ? _directoryList.SelectedNodes[0] : null;
      DirectoryNode modelNode = _directoryList.GetModelNode(viewNode) as DirectoryNode;
      // -1 is used when no node is selected. A missing definition gives an empty description.
      int nTargetDirectoryId = modelNode != null ? modelNode.TargetDirectoryId : -1;
      ITargetDirectoryDefinition targetDirectoryDefinition = _context.Package.FindTargetDirectoryDefinition(nTargetDirectoryId);
      string strDescription = targetDirectoryDefinition != null ? targetDirectoryDefinition.Description.LocalizedString : null;
      strDescription = strDescription != null ? strDescription : string.Empty;
      _directoryDescriptionLabel.Text = strDescription;
    }

    /// <summary>
    /// Utility property to retrieve as the right type the model of the _componentTreeView.
    /// </summary>
    private ComponentSelectionModel ComponentSelectionModel
    {
      get { return ((_componentTreeView.Model) as ComponentSelectionModel); }
    }

    /// <summary>
    /// Utility property to retrieve as the right type the model of the _TargetProfileList.
    /// </summary>
    private TargetProfileListModel TargetProfileListModel
    {
      get { return ((_targetProfileList.Model) as TargetProfileListModel); }
    }
    #endregion
  }
}
