/*
 * A wizard dialog that uninstalls one or more package installation contexts across three pages:
 * confirm, progress and completed. Initialize must be given a non-empty array before the form
 * loads, or OnLoad throws. Entering the progress page starts a 500 ms timer. Its tick stops the
 * timer and uninstalls each context in turn, sending progress events to two labels and two
 * progress bars, then jumps to the last page. The restart flag gathered in that loop decides
 * whether the completed page shows its restart label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.ControlsContrib.Forms;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = @"No F1 help available")]
	public class UninstallationWizardDialog : WizardDialog
	{
		/// <summary>
		/// Set by Initialize; element 0 supplies the title and picture shown at load.
		/// </summary>
		private IPackageInstallationContext[] _contexts;
		/// <summary>
		/// Combined with OR across all contexts, so one context needing a restart is enough;
		/// nothing resets it.
		/// </summary>
		private bool _bNeedRestart;
		
		public UninstallationWizardDialog()
		{
			InitializeComponent();
		}
		
		internal void Initialize(IPackageInstallationContext[] contexts)
		{
			_contexts = contexts;
		}

	    protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			if (_contexts == null || _contexts.Length == 0)
			{
				throw new InvalidOperationException("contexts have not been initialized.");
			}
			
	        // With one context the title reads like "Name [1.0]"; with several, only the first
	        // package's name is shown.
	        if (_contexts.Length == 1)
	        {
	            wizardControl.Title = string.Format("{0} [{1}]", _contexts[0].Package.Name.LocalizedString, _contexts[0].Package.Version);
	        }
	        else
	        {
			    wizardControl.Title = _contexts[0].Package.Name.LocalizedString;
	        }

			// The maintenance bitmap set in InitializeComponent stays unless the first package has
			// an icon.
			if (_contexts[0].Package.Icon != null)
			{
				wizardControl.Picture = Bitmap.FromHicon(_contexts[0].Package.Icon.Handle);
			}
			
			wizardControl.EnableBackButton = WizardControl.Status.Disabled;
			wizardControl.EnableCloseButton = WizardControl.Status.Disabled;
			wizardControl.EnableHelpButton = WizardControl.Status.Disabled;
			wizardControl.EnableUpdateButton = WizardControl.Status.Disabled;
			
			Activate();
		}

		protected override void OnFinishClick(object sender, EventArgs e)
		{
			base.OnFinishClick(sender, e);
			try
			{
				// The engine is cast to IPackageEngine6 to reach the log file name; a failing cast
				// or delete is caught below, so it never leaves the Finish handler.
				if (!string.IsNullOrEmpty(((IPackageEngine6)APEnvironment.PackageEngine).LogFileName))
				{
					Common.DeleteFileAsync(((IPackageEngine6)APEnvironment.PackageEngine).LogFileName);
				}
			}
			catch
			{
				//Nothing to do on error
			}
		}
		
        protected override void OnWizardPageEnter(WizardPage wp, WizardControl wc)
        {
            base.OnWizardPageEnter(wp, wc);

            if (wp == this._confirmPage)
            {
                wizardControl.EnableCancelButton = WizardControl.Status.Enabled;
                wizardControl.EnableFinishButton = WizardControl.Status.Disabled;
                wizardControl.EnableNextButton = WizardControl.Status.Enabled;
            }
            else if (wp == this._progressPage)
            {
                wizardControl.EnableCancelButton = WizardControl.Status.Disabled;
                wizardControl.EnableFinishButton = WizardControl.Status.Disabled;
                wizardControl.EnableNextButton = WizardControl.Status.Disabled;
                _currentComponentLabel.Text = string.Empty;
                _currentItemLabel.Text = string.Empty;

                // The uninstall runs from the timer tick, not here, so entering the page returns
                // first and the progress page can be shown.
                _startInstallationTimer.Enabled = true;
            }
            else if (wp == this._completedPage)
            {
                wizardControl.EnableCancelButton = WizardControl.Status.Disabled;
                wizardControl.EnableFinishButton = WizardControl.Status.Enabled;
                wizardControl.EnableNextButton = WizardControl.Status.Disabled;
                this._restartLabel.Visible = this._bNeedRestart;
            }
        }
		
		private void _startInstallationTimer_Tick(object sender, EventArgs e)
		{
			// Turned off first so the tick runs the uninstall once, even though DoEvents in the
			// progress handlers pumps messages during the loop.
			_startInstallationTimer.Enabled = false;
			try
			{
				foreach (IPackageInstallationContext context in _contexts)
				{
					// The title is updated for each context to name the package being removed.
					wizardControl.Title = string.Format("{0} [{1}]", context.Package.Name.LocalizedString, context.Package.Version);
					try
					{
						context.ComponentProgress += new EventHandler<ComponentProgressEventArgs>(OnComponentProgress);
						context.ItemProgress += new EventHandler<ItemProgressEventArgs>(OnItemProgress);
						// The UAC-aware path is used when the engine reports support for it;
						// otherwise the plain Uninstall is called.
						if (((IPackageEngine5)APEnvironment.PackageEngine).SupportsUAC())
						{
							((IPackageEngine5)APEnvironment.PackageEngine).UACAwareUninstall(context);
						}
						else
						{
							APEnvironment.PackageEngine.Uninstall(context);
						}
						_bNeedRestart = _bNeedRestart || context.NeedRestart;
					}
					finally
					{
						// Detached in finally so the handlers are removed even when the uninstall
						// throws; a new delegate for the same method and target removes the
						// earlier one.
						context.ComponentProgress -= new EventHandler<ComponentProgressEventArgs>(OnComponentProgress);
						context.ItemProgress -= new EventHandler<ItemProgressEventArgs>(OnItemProgress);
					}
				}
			}
			catch (Exception ex)
			{
				// An exception stops the remaining contexts; its message is shown, and the wizard
				// still moves on to the completed page.
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			// The last page is the completed page, whose entry handler sets the buttons and the
			// restart label.
			wizardControl.SelectedIndex = wizardControl.WizardPages.Count - 1;
		}

		private void OnComponentProgress(object sender, ComponentProgressEventArgs e)
		{
			_currentComponentLabel.Text = e.CurrentComponent;
			_componentProgressBar.Minimum = 0;
			_componentProgressBar.Maximum = e.TotalComponents;
			// Value is set after Maximum, so 3 of 5 components fills the bar to 60%; DoEvents lets
			// the form repaint while the uninstall blocks the UI thread.
			_componentProgressBar.Value = e.FinishedComponents;
			Application.DoEvents();
		}

		private void OnItemProgress(object sender, ItemProgressEventArgs e)
		{
			// Item events also carry the component name, which keeps the component label current
			// between component events.
			_currentComponentLabel.Text = e.CurrentComponent;
			_currentItemLabel.Text = e.CurrentItem;
			_itemProgressBar.Minimum = 0;
			_itemProgressBar.Maximum = e.TotalItems;
			_itemProgressBar.Value = e.FinishedItems;
			Application.DoEvents();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// The order of WizardPages sets navigation, and the tick handler depends on the completed
		/// page being added last.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(UninstallationWizardDialog));
			this._confirmPage = new WizardPage();
			this._progressPage = new WizardPage();
			this._itemProgressBar = new ProgressBar();
			this._currentItemLabel = new Label();
			this._currentComponentLabel = new Label();
			this._componentProgressBar = new ProgressBar();
			this._completedPage = new WizardPage();
			this._restartLabel = new Label();
			this._startInstallationTimer = new Timer(this.components);
			Label label1 = new Label();
			Label label8 = new Label();
			this._confirmPage.SuspendLayout();
			this._progressPage.SuspendLayout();
			this._completedPage.SuspendLayout();
			base.SuspendLayout();

			this.wizardControl.Picture = global::PELTELOR.ElreVia.PackageManagementUI.Properties.Resources.Bmp_Maintain;
            this.wizardControl.SelectedIndex = 0;
            resources.ApplyResources(this.wizardControl, "wizardControl");
            this.wizardControl.WizardPages.AddRange(new WizardPage[] { this._confirmPage, this._progressPage, this._completedPage });

			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			resources.ApplyResources(label8, "label8");
			label8.Name = "label8";

            resources.ApplyResources(this._confirmPage, "_confirmPage");
            this._confirmPage.Controls.Add(label1);
            this._confirmPage.FullPage = false;
            this._confirmPage.Name = "_confirmPage";

			resources.ApplyResources(this._progressPage, "_progressPage");
            this._progressPage.Controls.Add(this._itemProgressBar);
            this._progressPage.Controls.Add(this._currentItemLabel);
            this._progressPage.Controls.Add(this._currentComponentLabel);
            this._progressPage.Controls.Add(this._componentProgressBar);
            this._progressPage.FullPage = false;
            this._progressPage.Name = "_progressPage";
            this._progressPage.Selected = false;

			resources.ApplyResources(this._itemProgressBar, "_itemProgressBar");
			this._itemProgressBar.Name = "_itemProgressBar";
			resources.ApplyResources(this._currentItemLabel, "_currentItemLabel");
			this._currentItemLabel.Name = "_currentItemLabel";
			resources.ApplyResources(this._currentComponentLabel, "_currentComponentLabel");
			this._currentComponentLabel.Name = "_currentComponentLabel";
			resources.ApplyResources(this._componentProgressBar, "_componentProgressBar");
			this._componentProgressBar.Name = "_componentProgressBar";

			resources.ApplyResources(this._completedPage, "_completedPage");
            this._completedPage.Controls.Add(this._restartLabel);
            this._completedPage.Controls.Add(label8);
            this._completedPage.FullPage = false;
            this._completedPage.Name = "_completedPage";
            this._completedPage.Selected = false;

			resources.ApplyResources(this._restartLabel, "_restartLabel");
			this._restartLabel.Name = "_restartLabel";
			this._startInstallationTimer.Interval = 500;
			this._startInstallationTimer.Tick += new EventHandler(this._startInstallationTimer_Tick);
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "UninstallationWizardDialog";
			base.ShowInTaskbar = false;
			base.TitleMode = WizardDialog.TitleModes.WizardControl;
			this._confirmPage.ResumeLayout(false);
			this._progressPage.ResumeLayout(false);
			this._completedPage.ResumeLayout(false);
			base.ResumeLayout(false);
		}
		
		private IContainer components;

		private WizardPage _confirmPage;
		private WizardPage _progressPage;
		private ProgressBar _itemProgressBar;
		private Label _currentItemLabel;
		private Label _currentComponentLabel;
		private ProgressBar _componentProgressBar;
		private WizardPage _completedPage;
		private Label _restartLabel;
		private Timer _startInstallationTimer;
	}
}
