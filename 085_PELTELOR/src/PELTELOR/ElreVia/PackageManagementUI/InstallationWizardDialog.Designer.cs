namespace PELTELOR.ElreVia.PackageManagementUI
{
  partial class InstallationWizardDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallationWizardDialog));
      this._componentDescriptionLabel = new System.Windows.Forms.Label();
      this._customizedSetupDescriptionLabel = new System.Windows.Forms.Label();
      this._licenseAgreementPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
      this._lbChecksum = new System.Windows.Forms.Label();
      this._licenseAgreementWebBrowser = new System.Windows.Forms.WebBrowser();
      this._acceptLicenseAgreementCheckBox = new System.Windows.Forms.CheckBox();
      this._setupTypePage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
      this._customizedSetupRadioButton = new System.Windows.Forms.RadioButton();
      this._typicalSetupRadioButton = new System.Windows.Forms.RadioButton();
      this._completeSetupRadioButton = new System.Windows.Forms.RadioButton();
      this._componentSelectionPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
      this._componentTreeView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this._targetProfileSelectionPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
      this._targetProfileList = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this._directoriesPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
      this._directoryDescriptionLabel = new System.Windows.Forms.Label();
      this._directoryList = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this._progressPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
      this._itemProgressBar = new System.Windows.Forms.ProgressBar();
      this._currentItemLabel = new System.Windows.Forms.Label();
      this._currentComponentLabel = new System.Windows.Forms.Label();
      this._componentProgressBar = new System.Windows.Forms.ProgressBar();
      this._setupCancelledPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
      this._setupCompletedPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
      this._readMeRichTextBox = new System.Windows.Forms.RichTextBox();
      this._restartLabel = new System.Windows.Forms.Label();
      this._startInstallationTimer = new System.Windows.Forms.Timer(this.components);
      this._setupSummaryPage = new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage();
      this._summaryTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this.label3 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
      System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
      System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
      System.Windows.Forms.Label installationFinishedLabel = new System.Windows.Forms.Label();
      System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
      groupBox1.SuspendLayout();
      this._licenseAgreementPage.SuspendLayout();
      this._setupTypePage.SuspendLayout();
      this._componentSelectionPage.SuspendLayout();
      this._targetProfileSelectionPage.SuspendLayout();
      this._directoriesPage.SuspendLayout();
      this._progressPage.SuspendLayout();
      this._setupCancelledPage.SuspendLayout();
      this._setupCompletedPage.SuspendLayout();
      this._setupSummaryPage.SuspendLayout();
      this.SuspendLayout();
      // 
      // wizardControl
      // 
      this.wizardControl.Picture = global::PELTELOR.ElreVia.PackageManagementUI.Properties.Resources.Bmp_Maintain;
      this.wizardControl.SelectedIndex = 0;
      resources.ApplyResources(this.wizardControl, "wizardControl");
      this.wizardControl.WizardPages.AddRange(new PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage[] {
            this._licenseAgreementPage,
            this._setupTypePage,
            this._componentSelectionPage,
            this._targetProfileSelectionPage,
            this._directoriesPage,
            this._progressPage,
            this._setupSummaryPage,
            this._setupCancelledPage,
            this._setupCompletedPage});
      // 
      // label1
      // 
      resources.ApplyResources(label1, "label1");
      label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(label2, "label2");
      label2.Name = "label2";
      // 
      // label7
      // 
      resources.ApplyResources(label7, "label7");
      label7.Name = "label7";
      // 
      // _installationFinishedLabel
      // 
      resources.ApplyResources(installationFinishedLabel, "_installationFinishedLabel");
      installationFinishedLabel.Name = "_installationFinishedLabel";
      // 
      // groupBox1
      // 
      groupBox1.Controls.Add(this._componentDescriptionLabel);
      resources.ApplyResources(groupBox1, "groupBox1");
      groupBox1.Name = "groupBox1";
      groupBox1.TabStop = false;
      // 
      // _componentDescriptionLabel
      // 
      resources.ApplyResources(this._componentDescriptionLabel, "_componentDescriptionLabel");
      this._componentDescriptionLabel.Name = "_componentDescriptionLabel";
      // 
      // _customizedSetupDescriptionLabel
      // 
      resources.ApplyResources(this._customizedSetupDescriptionLabel, "_customizedSetupDescriptionLabel");
      this._customizedSetupDescriptionLabel.Name = "_customizedSetupDescriptionLabel";
      // 
      // _licenseAgreementPage
      // 
      resources.ApplyResources(this._licenseAgreementPage, "_licenseAgreementPage");
      this._licenseAgreementPage.Controls.Add(this._lbChecksum);
      this._licenseAgreementPage.Controls.Add(this._licenseAgreementWebBrowser);
      this._licenseAgreementPage.Controls.Add(this._acceptLicenseAgreementCheckBox);
      this._licenseAgreementPage.Controls.Add(this.label5);
      this._licenseAgreementPage.FullPage = false;
      this._licenseAgreementPage.Name = "_licenseAgreementPage";
      // 
      // _lbChecksum
      // 
      resources.ApplyResources(this._lbChecksum, "_lbChecksum");
      this._lbChecksum.Name = "_lbChecksum";
      // 
      // _licenseAgreementWebBrowser
      // 
      this._licenseAgreementWebBrowser.AllowWebBrowserDrop = false;
      this._licenseAgreementWebBrowser.IsWebBrowserContextMenuEnabled = false;
      resources.ApplyResources(this._licenseAgreementWebBrowser, "_licenseAgreementWebBrowser");
      this._licenseAgreementWebBrowser.Name = "_licenseAgreementWebBrowser";
      this._licenseAgreementWebBrowser.ScriptErrorsSuppressed = true;
      this._licenseAgreementWebBrowser.Url = new System.Uri("", System.UriKind.Relative);
      this._licenseAgreementWebBrowser.WebBrowserShortcutsEnabled = false;
      // 
      // _acceptLicenseAgreementCheckBox
      // 
      resources.ApplyResources(this._acceptLicenseAgreementCheckBox, "_acceptLicenseAgreementCheckBox");
      this._acceptLicenseAgreementCheckBox.Name = "_acceptLicenseAgreementCheckBox";
      this._acceptLicenseAgreementCheckBox.UseVisualStyleBackColor = true;
      this._acceptLicenseAgreementCheckBox.CheckedChanged += new System.EventHandler(this._acceptLicenseAgreementCheckBox_CheckedChanged);
      // 
      // _setupTypePage
      // 
      resources.ApplyResources(this._setupTypePage, "_setupTypePage");
      this._setupTypePage.Controls.Add(this._customizedSetupDescriptionLabel);
      this._setupTypePage.Controls.Add(this._customizedSetupRadioButton);
      this._setupTypePage.Controls.Add(label2);
      this._setupTypePage.Controls.Add(this._typicalSetupRadioButton);
      this._setupTypePage.Controls.Add(label1);
      this._setupTypePage.Controls.Add(this._completeSetupRadioButton);
      this._setupTypePage.FullPage = false;
      this._setupTypePage.Name = "_setupTypePage";
      this._setupTypePage.Selected = false;
      // 
      // _customizedSetupRadioButton
      // 
      resources.ApplyResources(this._customizedSetupRadioButton, "_customizedSetupRadioButton");
      this._customizedSetupRadioButton.Name = "_customizedSetupRadioButton";
      this._customizedSetupRadioButton.UseVisualStyleBackColor = true;
      this._customizedSetupRadioButton.CheckedChanged += new System.EventHandler(this._customizedSetupRadioButton_CheckedChanged);
      // 
      // _typicalSetupRadioButton
      // 
      resources.ApplyResources(this._typicalSetupRadioButton, "_typicalSetupRadioButton");
      this._typicalSetupRadioButton.Name = "_typicalSetupRadioButton";
      this._typicalSetupRadioButton.UseVisualStyleBackColor = true;
      this._typicalSetupRadioButton.CheckedChanged += new System.EventHandler(this._typicalSetupRadioButton_CheckedChanged);
      // 
      // _completeSetupRadioButton
      // 
      resources.ApplyResources(this._completeSetupRadioButton, "_completeSetupRadioButton");
      this._completeSetupRadioButton.Checked = true;
      this._completeSetupRadioButton.Name = "_completeSetupRadioButton";
      this._completeSetupRadioButton.TabStop = true;
      this._completeSetupRadioButton.UseVisualStyleBackColor = true;
      this._completeSetupRadioButton.CheckedChanged += new System.EventHandler(this._completeSetupRadioButton_CheckedChanged);
      // 
      // _componentSelectionPage
      // 
      resources.ApplyResources(this._componentSelectionPage, "_componentSelectionPage");
      this._componentSelectionPage.Controls.Add(groupBox1);
      this._componentSelectionPage.Controls.Add(this._componentTreeView);
      this._componentSelectionPage.FullPage = false;
      this._componentSelectionPage.Name = "_componentSelectionPage";
      this._componentSelectionPage.Selected = false;
      // 
      // _componentTreeView
      // 
      this._componentTreeView.AllowColumnReorder = false;
      this._componentTreeView.AutoRestoreSelection = false;
      this._componentTreeView.BackColor = System.Drawing.SystemColors.Window;
      this._componentTreeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._componentTreeView.DoNotShrinkColumnsAutomatically = false;
      this._componentTreeView.ForceFocusOnClick = false;
      this._componentTreeView.GridLines = false;
      this._componentTreeView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._componentTreeView.HideSelection = false;
      this._componentTreeView.ImmediateEdit = false;
      this._componentTreeView.Indent = 20;
      this._componentTreeView.KeepColumnWidthsAdjusted = true;
      resources.ApplyResources(this._componentTreeView, "_componentTreeView");
      this._componentTreeView.Model = null;
      this._componentTreeView.MultiSelect = false;
      this._componentTreeView.Name = "_componentTreeView";
      this._componentTreeView.NoSearchStrings = false;
      this._componentTreeView.OpenEditOnDblClk = false;
      this._componentTreeView.ReadOnly = false;
      this._componentTreeView.Scrollable = true;
      this._componentTreeView.ShowLines = true;
      this._componentTreeView.ShowPlusMinus = true;
      this._componentTreeView.ShowRootLines = true;
      this._componentTreeView.ToggleOnDblClk = false;
      this._componentTreeView.SelectionChanged += new System.EventHandler(this._componentTreeView_SelectionChanged);
      this._componentTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this._componentTreeView_MouseDown);
      // 
      // _targetProfileSelectionPage
      // 
      resources.ApplyResources(this._targetProfileSelectionPage, "_targetProfileSelectionPage");
      this._targetProfileSelectionPage.Controls.Add(this._targetProfileList);
      this._targetProfileSelectionPage.FullPage = false;
      this._targetProfileSelectionPage.Name = "_targetProfileSelectionPage";
      this._targetProfileSelectionPage.Selected = false;
      // 
      // _targetProfileList
      // 
      this._targetProfileList.AllowColumnReorder = false;
      this._targetProfileList.AutoRestoreSelection = false;
      this._targetProfileList.BackColor = System.Drawing.SystemColors.Window;
      this._targetProfileList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._targetProfileList.DoNotShrinkColumnsAutomatically = false;
      this._targetProfileList.ForceFocusOnClick = false;
      this._targetProfileList.GridLines = false;
      this._targetProfileList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._targetProfileList.HideSelection = false;
      this._targetProfileList.ImmediateEdit = false;
      this._targetProfileList.Indent = 20;
      this._targetProfileList.KeepColumnWidthsAdjusted = true;
      resources.ApplyResources(this._targetProfileList, "_targetProfileList");
      this._targetProfileList.Model = null;
      this._targetProfileList.MultiSelect = false;
      this._targetProfileList.Name = "_targetProfileList";
      this._targetProfileList.NoSearchStrings = false;
      this._targetProfileList.OpenEditOnDblClk = false;
      this._targetProfileList.ReadOnly = false;
      this._targetProfileList.Scrollable = true;
      this._targetProfileList.ShowLines = false;
      this._targetProfileList.ShowPlusMinus = false;
      this._targetProfileList.ShowRootLines = false;
      this._targetProfileList.ToggleOnDblClk = false;
      this._targetProfileList.MouseDown += new System.Windows.Forms.MouseEventHandler(this._targetProfileList_MouseDown);
      // 
      // _directoriesPage
      // 
      resources.ApplyResources(this._directoriesPage, "_directoriesPage");
      this._directoriesPage.Controls.Add(this._directoryDescriptionLabel);
      this._directoriesPage.Controls.Add(this._directoryList);
      this._directoriesPage.FullPage = false;
      this._directoriesPage.Name = "_directoriesPage";
      this._directoriesPage.Selected = false;
      // 
      // _directoryDescriptionLabel
      // 
      this._directoryDescriptionLabel.BackColor = System.Drawing.SystemColors.Info;
      this._directoryDescriptionLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      resources.ApplyResources(this._directoryDescriptionLabel, "_directoryDescriptionLabel");
      this._directoryDescriptionLabel.Name = "_directoryDescriptionLabel";
      // 
      // _directoryList
      // 
      this._directoryList.AllowColumnReorder = false;
      this._directoryList.AutoRestoreSelection = false;
      this._directoryList.BackColor = System.Drawing.SystemColors.Window;
      this._directoryList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._directoryList.DoNotShrinkColumnsAutomatically = false;
      this._directoryList.ForceFocusOnClick = false;
      this._directoryList.GridLines = true;
      this._directoryList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._directoryList.HideSelection = false;
      this._directoryList.ImmediateEdit = false;
      this._directoryList.Indent = 20;
      this._directoryList.KeepColumnWidthsAdjusted = true;
      resources.ApplyResources(this._directoryList, "_directoryList");
      this._directoryList.Model = null;
      this._directoryList.MultiSelect = false;
      this._directoryList.Name = "_directoryList";
      this._directoryList.NoSearchStrings = false;
      this._directoryList.OpenEditOnDblClk = true;
      this._directoryList.ReadOnly = false;
      this._directoryList.Scrollable = true;
      this._directoryList.ShowLines = false;
      this._directoryList.ShowPlusMinus = false;
      this._directoryList.ShowRootLines = false;
      this._directoryList.ToggleOnDblClk = false;
      this._directoryList.SelectionChanged += new System.EventHandler(this._directoryList_SelectionChanged);
      // 
      // _progressPage
      // 
      resources.ApplyResources(this._progressPage, "_progressPage");
      this._progressPage.Controls.Add(this._itemProgressBar);
      this._progressPage.Controls.Add(this._currentItemLabel);
      this._progressPage.Controls.Add(this._currentComponentLabel);
      this._progressPage.Controls.Add(this._componentProgressBar);
      this._progressPage.FullPage = false;
      this._progressPage.Name = "_progressPage";
      this._progressPage.Selected = false;
      // 
      // _itemProgressBar
      // 
      resources.ApplyResources(this._itemProgressBar, "_itemProgressBar");
      this._itemProgressBar.Name = "_itemProgressBar";
      // 
      // _currentItemLabel
      // 
      resources.ApplyResources(this._currentItemLabel, "_currentItemLabel");
      this._currentItemLabel.Name = "_currentItemLabel";
      // 
      // _currentComponentLabel
      // 
      resources.ApplyResources(this._currentComponentLabel, "_currentComponentLabel");
      this._currentComponentLabel.Name = "_currentComponentLabel";
      // 
      // _componentProgressBar
      // 
      resources.ApplyResources(this._componentProgressBar, "_componentProgressBar");
      this._componentProgressBar.Name = "_componentProgressBar";
      // 
      // _setupCancelledPage
      // 
      resources.ApplyResources(this._setupCancelledPage, "_setupCancelledPage");
      this._setupCancelledPage.Controls.Add(label7);
      this._setupCancelledPage.FullPage = false;
      this._setupCancelledPage.Name = "_setupCancelledPage";
      this._setupCancelledPage.Selected = false;
      // 
      // _setupCompletedPage
      // 
      resources.ApplyResources(this._setupCompletedPage, "_setupCompletedPage");
      this._setupCompletedPage.Controls.Add(this._readMeRichTextBox);
      this._setupCompletedPage.Controls.Add(this._restartLabel);
      this._setupCompletedPage.Controls.Add(installationFinishedLabel);
      this._setupCompletedPage.FullPage = false;
      this._setupCompletedPage.Name = "_setupCompletedPage";
      this._setupCompletedPage.Selected = false;
      // 
      // _readMeRichTextBox
      // 
      this._readMeRichTextBox.BackColor = System.Drawing.SystemColors.Window;
      resources.ApplyResources(this._readMeRichTextBox, "_readMeRichTextBox");
      this._readMeRichTextBox.Name = "_readMeRichTextBox";
      this._readMeRichTextBox.ReadOnly = true;
      // 
      // _restartLabel
      // 
      resources.ApplyResources(this._restartLabel, "_restartLabel");
      this._restartLabel.Name = "_restartLabel";
      // 
      // _startInstallationTimer
      // 
      this._startInstallationTimer.Interval = 500;
      this._startInstallationTimer.Tick += new System.EventHandler(this._startInstallationTimer_Tick);
      // 
      // _setupSummaryPage
      // 
      resources.ApplyResources(this._setupSummaryPage, "_setupSummaryPage");
      this._setupSummaryPage.Controls.Add(this._summaryTreeTableView);
      this._setupSummaryPage.Controls.Add(this.label3);
      this._setupSummaryPage.FullPage = false;
      this._setupSummaryPage.Name = "_setupSummaryPage";
      this._setupSummaryPage.Selected = false;
      // 
      // _summaryTreeTableView
      // 
      this._summaryTreeTableView.AllowColumnReorder = false;
      this._summaryTreeTableView.AutoRestoreSelection = false;
      this._summaryTreeTableView.BackColor = System.Drawing.SystemColors.Window;
      this._summaryTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._summaryTreeTableView.DoNotShrinkColumnsAutomatically = false;
      this._summaryTreeTableView.ForceFocusOnClick = false;
      this._summaryTreeTableView.GridLines = false;
      this._summaryTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._summaryTreeTableView.ImmediateEdit = false;
      this._summaryTreeTableView.Indent = 20;
      this._summaryTreeTableView.KeepColumnWidthsAdjusted = true;
      resources.ApplyResources(this._summaryTreeTableView, "_summaryTreeTableView");
      this._summaryTreeTableView.Model = null;
      this._summaryTreeTableView.MultiSelect = true;
      this._summaryTreeTableView.Name = "_summaryTreeTableView";
      this._summaryTreeTableView.NoSearchStrings = false;
      this._summaryTreeTableView.OpenEditOnDblClk = false;
      this._summaryTreeTableView.ReadOnly = false;
      this._summaryTreeTableView.Scrollable = true;
      this._summaryTreeTableView.ShowLines = true;
      this._summaryTreeTableView.ShowPlusMinus = true;
      this._summaryTreeTableView.ShowRootLines = true;
      this._summaryTreeTableView.ToggleOnDblClk = false;
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // InstallationWizardDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "InstallationWizardDialog";
      this.ShowInTaskbar = false;
      groupBox1.ResumeLayout(false);
      this._licenseAgreementPage.ResumeLayout(false);
      this._licenseAgreementPage.PerformLayout();
      this._setupTypePage.ResumeLayout(false);
      this._setupTypePage.PerformLayout();
      this._componentSelectionPage.ResumeLayout(false);
      this._targetProfileSelectionPage.ResumeLayout(false);
      this._directoriesPage.ResumeLayout(false);
      this._progressPage.ResumeLayout(false);
      this._setupCancelledPage.ResumeLayout(false);
      this._setupCompletedPage.ResumeLayout(false);
      this._setupSummaryPage.ResumeLayout(false);
      this._setupSummaryPage.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _licenseAgreementPage;
    private System.Windows.Forms.CheckBox _acceptLicenseAgreementCheckBox;
    private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _setupTypePage;
    private System.Windows.Forms.RadioButton _completeSetupRadioButton;
    private System.Windows.Forms.RadioButton _customizedSetupRadioButton;
    private System.Windows.Forms.RadioButton _typicalSetupRadioButton;
    private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _componentSelectionPage;
    private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _targetProfileSelectionPage;
    private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _directoriesPage;
    private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _progressPage;
    private System.Windows.Forms.ProgressBar _itemProgressBar;
    private System.Windows.Forms.Label _currentItemLabel;
    private System.Windows.Forms.Label _currentComponentLabel;
    private System.Windows.Forms.ProgressBar _componentProgressBar;
    private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _setupCancelledPage;
    private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _setupCompletedPage;
    private System.Windows.Forms.Label _restartLabel;
    private System.Windows.Forms.RichTextBox _readMeRichTextBox;
    private System.Windows.Forms.WebBrowser _licenseAgreementWebBrowser;
    private System.Windows.Forms.Timer _startInstallationTimer;
    private PELTELOR.ElreVia.Controls.Controls.TreeTableView _componentTreeView;
    private System.Windows.Forms.Label _componentDescriptionLabel;
    private PELTELOR.ElreVia.Controls.Controls.TreeTableView _targetProfileList;
    private System.Windows.Forms.Label _directoryDescriptionLabel;
    private PELTELOR.ElreVia.Controls.Controls.TreeTableView _directoryList;
    private System.Windows.Forms.Label _customizedSetupDescriptionLabel;
    private PELTELOR.ElreVia.ControlsContrib.Controls.WizardPage _setupSummaryPage;
    private System.Windows.Forms.Label label3;
    private PELTELOR.ElreVia.Controls.Controls.TreeTableView _summaryTreeTableView;
    private System.Windows.Forms.Label _lbChecksum;
    private System.Windows.Forms.Label label5;
  }
}
