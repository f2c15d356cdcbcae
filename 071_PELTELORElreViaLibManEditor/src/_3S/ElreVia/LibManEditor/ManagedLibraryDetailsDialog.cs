/*
 * Shows read-only details of one managed library in a repository, with its contents listed by a
 * LibraryContentsControl. Initialize must run before the form loads, because OnLoad reads the
 * library and repository fields it sets. The contents control pulls its item through
 * LibManItemProvider, which creates and loads a SynthesizedLibManItem on first request and may
 * finish pending library loading in the language model. OnHandleDestroyed releases that item
 * again, and the More button opens ManagedLibraryMoreDetailsDialog for the same library and
 * repository.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	[AssociatedOnlineHelpTopic("core.LibManObject.Installation.chm::/library_repository.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_library_repository.htm")]
	public class ManagedLibraryDetailsDialog : Form
	{
		#region -- Private fields --------------------------------------------

		private IManagedLibrary _managedLibrary;
		private IManagedLibraryRepository _repository;
		/// <summary>
		/// Created on first request by LibManItemProvider and released and set to null in
		/// OnHandleDestroyed, so a later request would load a fresh one.
		/// </summary>
		private SynthesizedLibManItem _libManItem;
		/// <summary>
		/// Stored by Initialize and handed to the contents control in OnLoad to pick the entry
		/// shown as selected.
		/// </summary>
		private Guid _objectGuidToSelect;
		private System.Windows.Forms.GroupBox _generalGroupBox;
		private System.Windows.Forms.Label _titleLabel;
		private System.Windows.Forms.Label _versionLabel;
		private System.Windows.Forms.Label _companyLabel;
		private System.Windows.Forms.TextBox _versionTextBox;
		private System.Windows.Forms.TextBox _companyTextBox;
		private System.Windows.Forms.Button _closeButton;
		private System.Windows.Forms.TextBox _titleTextBox;
		private System.Windows.Forms.GroupBox _contentsGroupBox;
		private LibraryContentsControl _contentsControl;
		private System.Windows.Forms.Button _moreButton;
		private System.Windows.Forms.TextBox _licenseRequiredTextBox;
		private System.Windows.Forms.Label _licenseRequiredLabel;
		private System.Windows.Forms.Label _descriptionLabel;
		private System.Windows.Forms.TextBox _descriptionTextBox;
		private System.Windows.Forms.TextBox _repositoryTextBox;
		private System.Windows.Forms.Label _repositoryLabel;
		private System.ComponentModel.Container components;

		#endregion

		#region -- Construction ----------------------------------------------

		public ManagedLibraryDetailsDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region -- Public methods --------------------------------------------

		/// <summary>
		/// Rejects a null library or repository with ArgumentNullException before any field is set.
		/// Nothing is loaded here: the contents control only receives the provider delegate, and
		/// the guid is kept for OnLoad.
		/// </summary>
		public void Initialize(IManagedLibrary managedLibrary, IManagedLibraryRepository repository,
			Guid objectGuidToSelect)
		{
			if (managedLibrary == null)
				throw new ArgumentNullException("managedLibrary");
			if (repository == null)
				throw new ArgumentNullException("repository");
			
			_managedLibrary = managedLibrary;
			_repository = repository;

			// Registers LibManItemProvider as the callback the control uses to get the item it
			// displays.
			_contentsControl.Initialize(false,
				new LibraryContentsControl.LibManItemProviderDelegate(this.LibManItemProvider), null);
			_objectGuidToSelect = objectGuidToSelect;
		}

		#endregion

		#region -- Private methods -------------------------------------------

		/// <summary>
		/// Returns the same item on every call until it is released, so the temporary library is
		/// loaded at most once per item.
		/// </summary>
		private ILibManItem LibManItemProvider()
		{
			if (this._libManItem == null)
			{
				this._libManItem = new SynthesizedLibManItem(_managedLibrary, _repository);
				this._libManItem.Load();

				// A direct cast, so a manager that does not implement ILanguageModelManager21
				// makes this throw InvalidCastException.
				ILanguageModelManager21 lmm = (ILanguageModelManager21)APEnvironment.LanguageModelMgr;
				// If libraries are still waiting in the load queue after the item was loaded, the
				// primary project's load is finished first and the queued precompile contexts are
				// processed afterwards, in that order.
				if (lmm.PendingLibrariesInLoadQueue > 0)
				{
					APEnvironment.ObjectMgr.FinishLoadProject(APEnvironment.Engine.Projects.PrimaryProject.Handle);
					lmm.ProcessQueuedLibraryPreCompileContexts(true);
				}
			}
			return _libManItem;
		}

		#endregion

		#region -- Form overrides --------------------------------------------

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			_titleTextBox.Text = _managedLibrary.Title;
			_versionTextBox.Text = _managedLibrary.Version.ToString();
            string stCompany = _managedLibrary.Company;
            // The public key token is appended only when the library implements IManagedLibrary4
            // and reports itself verified. Otherwise the company is shown as stored.
            if (_managedLibrary is IManagedLibrary4 && ((IManagedLibrary4)_managedLibrary).IsVerified())
                stCompany += " (" + Strings.PublicKeyToken + ": " + ((IManagedLibrary4)_managedLibrary).PublicKeyToken() + ")";
			_companyTextBox.Text = stCompany;
			// A missing project info, or a Description value that is not a string, leaves the box
			// empty rather than null.
			IProjectInfoObject info = _managedLibrary.ProjectInfo;
			if (info != null)
				_descriptionTextBox.Text = info.GetValue("Description") as string ?? string.Empty;
			else
				_descriptionTextBox.Text = string.Empty;
			_repositoryTextBox.Text = _repository.Name + " (" + _repository.RootFolder + ")";
            // Only IManagedLibrary5 can report a required license. Any other library, or a null
            // license info, shows Strings.No.
            ILibraryLicenseInfo requiredLicense = _managedLibrary is IManagedLibrary5 ?
                ((IManagedLibrary5)_managedLibrary).RequiredLicenseInfo : null;
            if (requiredLicense != null)
                _licenseRequiredTextBox.Text = string.Format(Strings.YesLicenseRequired2, requiredLicense.DetailsText);
            else
                _licenseRequiredTextBox.Text = Strings.No;
			// Runs after the text fields are filled, using the guid stored by Initialize.
			_contentsControl.RefillNavigator(_objectGuidToSelect);
		}

        /// <summary>
        /// The temporary library is released when the window handle goes away rather than in
        /// Dispose, and only if it was ever loaded.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
 
	        if (_libManItem != null)
	        {
		        _libManItem.Release();
				_libManItem = null;
	        }
        }
        
		#endregion

		#region -- Private methods -------------------------------------------

		/// <summary>
		/// Designer layout. Every value box is a borderless read-only TextBox. The close button
		/// returns OK and is both AcceptButton and CancelButton, so Enter and Esc both close the
		/// dialog.
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(ManagedLibraryDetailsDialog));
			this._generalGroupBox = new System.Windows.Forms.GroupBox();
            this._licenseRequiredLabel = new System.Windows.Forms.Label();
			this._descriptionLabel = new System.Windows.Forms.Label();
			this._descriptionTextBox = new System.Windows.Forms.TextBox();
			this._moreButton = new System.Windows.Forms.Button();
            this._licenseRequiredTextBox = new System.Windows.Forms.TextBox();
			this._companyTextBox = new System.Windows.Forms.TextBox();
			this._versionTextBox = new System.Windows.Forms.TextBox();
			this._titleTextBox = new System.Windows.Forms.TextBox();
			this._companyLabel = new System.Windows.Forms.Label();
			this._versionLabel = new System.Windows.Forms.Label();
			this._titleLabel = new System.Windows.Forms.Label();
			this._closeButton = new System.Windows.Forms.Button();
			this._contentsGroupBox = new System.Windows.Forms.GroupBox();
			this._contentsControl = new PELTELOR.ElreVia.LibManEditor.LibraryContentsControl();
			this._repositoryLabel = new System.Windows.Forms.Label();
			this._repositoryTextBox = new System.Windows.Forms.TextBox();
			this._generalGroupBox.SuspendLayout();
			this._contentsGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _generalGroupBox
			// 
			resources.ApplyResources(this._generalGroupBox, "_generalGroupBox");
			this._generalGroupBox.Controls.Add(this._repositoryTextBox);
			this._generalGroupBox.Controls.Add(this._repositoryLabel);
			this._generalGroupBox.Controls.Add(this._licenseRequiredLabel);
			this._generalGroupBox.Controls.Add(this._descriptionLabel);
			this._generalGroupBox.Controls.Add(this._descriptionTextBox);
			this._generalGroupBox.Controls.Add(this._moreButton);
			this._generalGroupBox.Controls.Add(this._licenseRequiredTextBox);
			this._generalGroupBox.Controls.Add(this._companyTextBox);
			this._generalGroupBox.Controls.Add(this._versionTextBox);
			this._generalGroupBox.Controls.Add(this._titleTextBox);
			this._generalGroupBox.Controls.Add(this._companyLabel);
			this._generalGroupBox.Controls.Add(this._versionLabel);
			this._generalGroupBox.Controls.Add(this._titleLabel);
			this._generalGroupBox.Name = "_generalGroupBox";
			this._generalGroupBox.TabStop = false;
			// 
            // _licenseRequiredLabel
            // 
            resources.ApplyResources(this._licenseRequiredLabel, "_licenseRequiredLabel");
            this._licenseRequiredLabel.Name = "_licenseRequiredLabel";
            // 
			// _descriptionLabel
			// 
			resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
			this._descriptionLabel.Name = "_descriptionLabel";
			// 
			// _descriptionTextBox
			// 
			resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
			this._descriptionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._descriptionTextBox.Name = "_descriptionTextBox";
			this._descriptionTextBox.ReadOnly = true;
			// 
			// _moreButton
			// 
			resources.ApplyResources(this._moreButton, "_moreButton");
			this._moreButton.Name = "_moreButton";
			this._moreButton.UseVisualStyleBackColor = true;
			this._moreButton.Click += new System.EventHandler(this._moreButton_Click);
			// 
            // _licenseRequiredTextBox
            // 
            resources.ApplyResources(this._licenseRequiredTextBox, "_licenseRequiredTextBox");
            this._licenseRequiredTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._licenseRequiredTextBox.Name = "_licenseRequiredTextBox";
            this._licenseRequiredTextBox.ReadOnly = true;
            // 
			// _companyTextBox
			// 
			resources.ApplyResources(this._companyTextBox, "_companyTextBox");
			this._companyTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._companyTextBox.Name = "_companyTextBox";
			this._companyTextBox.ReadOnly = true;
			// 
			// _versionTextBox
			// 
			resources.ApplyResources(this._versionTextBox, "_versionTextBox");
			this._versionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._versionTextBox.Name = "_versionTextBox";
			this._versionTextBox.ReadOnly = true;
			// 
			// _titleTextBox
			// 
			resources.ApplyResources(this._titleTextBox, "_titleTextBox");
			this._titleTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._titleTextBox.Name = "_titleTextBox";
			this._titleTextBox.ReadOnly = true;
			// 
			// _companyLabel
			// 
			resources.ApplyResources(this._companyLabel, "_companyLabel");
			this._companyLabel.Name = "_companyLabel";
			// 
			// _versionLabel
			// 
			resources.ApplyResources(this._versionLabel, "_versionLabel");
			this._versionLabel.Name = "_versionLabel";
			// 
			// _titleLabel
			// 
			resources.ApplyResources(this._titleLabel, "_titleLabel");
			this._titleLabel.Name = "_titleLabel";
			// 
			// _closeButton
			// 
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._closeButton.Name = "_closeButton";
			// 
			// _contentsGroupBox
			// 
			resources.ApplyResources(this._contentsGroupBox, "_contentsGroupBox");
			this._contentsGroupBox.Controls.Add(this._contentsControl);
			this._contentsGroupBox.Name = "_contentsGroupBox";
			this._contentsGroupBox.TabStop = false;
			// 
			// _contentsControl
			// 
			resources.ApplyResources(this._contentsControl, "_contentsControl");
			this._contentsControl.Name = "_contentsControl";
			// 
			// _repositoryLabel
			// 
			resources.ApplyResources(this._repositoryLabel, "_repositoryLabel");
			this._repositoryLabel.Name = "_repositoryLabel";
			// 
			// _repositoryTextBox
			// 
			resources.ApplyResources(this._repositoryTextBox, "_repositoryTextBox");
			this._repositoryTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._repositoryTextBox.Name = "_repositoryTextBox";
			this._repositoryTextBox.ReadOnly = true;
			// 
			// ManagedLibraryDetailsDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AcceptButton = this._closeButton;
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._contentsGroupBox);
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._generalGroupBox);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ManagedLibraryDetailsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._generalGroupBox.ResumeLayout(false);
			this._generalGroupBox.PerformLayout();
			this._contentsGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region -- Event handlers --------------------------------------------

		/// <summary>
		/// Opens the extra dialog modally, owned by this form, with the same repository and
		/// library.
		/// </summary>
		private void _moreButton_Click(object sender, EventArgs e)
		{
			ManagedLibraryMoreDetailsDialog dlg = new ManagedLibraryMoreDetailsDialog();
			dlg.Initialize(_repository, _managedLibrary);
			dlg.ShowDialog(this);
		}

		#endregion
	}
}
