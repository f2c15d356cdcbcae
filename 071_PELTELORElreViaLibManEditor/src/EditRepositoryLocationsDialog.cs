/*
 * Lists the library manager's repositories in a tree table view backed by a RepositoryModel that
 * OnLoad creates, and lets the user add, modify, remove and reorder them. Add and Modify open
 * EditRepositoryLocationDialog. When the target folder is new, they check it with the library
 * manager's consistency check before changing the model. Remove asks whether to keep or delete the
 * folder. Every button handler reports exceptions through the message service instead of passing
 * them on. Each handler ends by refreshing button states from the focused repository through
 * UpdateControlStates.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// This dialog is used to manage the repositories in the library manager configuration.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_library_repository.htm")]
    [AssociatedOnlineHelpTopic("core.LibManObject.Installation.chm::/library_repository.htm")]
    public class EditRepositoryLocationsDialog : Form
    {
        private System.Windows.Forms.Label _repositoriesLabel;
        private System.Windows.Forms.Button _addButton;
        private System.Windows.Forms.Button _modifyButton;
        private System.Windows.Forms.Button _removeButton;
        /// <summary>
        /// Its Model is null until OnLoad assigns a RepositoryModel, and the Model property casts
        /// it back.
        /// </summary>
        private TreeTableView _repositoriesView;
        private System.Windows.Forms.Label _divider;
        private System.Windows.Forms.Button _closeButton;
        private System.Windows.Forms.Button _moveUpButton;
        private System.Windows.Forms.Button _moveDownButton;
        /// <summary>Standard Form component container.</summary>
        private System.ComponentModel.Container components = null;


        /// <summary>
        /// Creates a new instance of this dialog.
        /// </summary>
        public EditRepositoryLocationsDialog()
        {
            InitializeComponent();
        }


        /// <summary>Releases the resources used by this dialog.</summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        /// <summary>Handler for the <see cref="OnLoad"/> event.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _repositoriesView.Model = new RepositoryModel();

            // Subtracting the scroll bar width lets both columns fit without horizontal scrolling.
            // For example, a width of 300 with a 17-pixel scroll bar gives 283, so the columns get
            // 566/3 = 188 and 283/3 = 94 pixels, and integer division loses one pixel.
            int nCompensatedWidth = _repositoriesView.Width - SystemInformation.VerticalScrollBarWidth;
            _repositoriesView.Columns[0].Width = (2 * nCompensatedWidth) / 3;
            _repositoriesView.Columns[1].Width = (1 * nCompensatedWidth) / 3;

            UpdateControlStates(true);
        }


        /// <summary>
        /// Updates the enabled states of all controls.
        /// </summary>
        /// <param name="bFocusRepositoriesView">
        /// Indicates whether the repositories view should be focused or not. </param>
        private void UpdateControlStates(bool bFocusRepositoriesView)
        {
            IManagedLibraryRepository repos = SelectedRepository;

            // Adding is always possible, even with nothing selected.
            _addButton.Enabled = (true);
            // Modify and Remove need a selected repository that reports itself as editable. The
            // Modify and Remove handlers rely on this to find a non-null SelectedRepository.
            _modifyButton.Enabled = (repos != null) && repos.Editable;
            _removeButton.Enabled = (repos != null) && repos.Editable;
            // The model decides reordering, and it may receive null when nothing is focused.
            _moveUpButton.Enabled = Model.CanMoveUp(repos);
            _moveDownButton.Enabled = Model.CanMoveDown(repos);

            if(bFocusRepositoriesView)
            {
                _repositoriesView.Focus();
            }
        }


        /// <summary>
        /// The list view model which contains the repositories.
        /// </summary>
        private RepositoryModel Model
        {
            get
            {
                return (RepositoryModel) _repositoriesView.Model;
            }
        }


        /// <summary>
        /// The currently selected repository.
        /// </summary>
        private IManagedLibraryRepository SelectedRepository
        {
            get
            {
                // The selection is taken from the focused node. It is null when no node has focus
                // or the node is not a RepositoryNode.
                TreeTableViewNode focusedNode = _repositoriesView.FocusedNode;
                RepositoryNode repositoryNode = _repositoriesView.GetModelNode(focusedNode) as RepositoryNode;
                if(repositoryNode == null)
                {
                    return null;
                }
                return repositoryNode.Repository;
            }
            set
            {
                // If the view has no node for the repository, the selection is left unchanged.
                RepositoryNode node = Model.GetRepositoryNode(value);
                TreeTableViewNode viewNode = _repositoriesView.GetViewNode(node);
                if(viewNode != null)
                {
                    // The node is both selected and focused, so the getter, which reads the
                    // focused node, returns this repository afterwards.
                    viewNode.Selected = true;
                    viewNode.Focus(0);
                }
            }
        }


        /// <summary>
        /// Asserts that the specified location is in a consistent state.
        /// </summary>
        /// <param name="stRootFolder">
        /// The location to check. </param>
        /// <returns>
        /// True if the location is consistent and a repository can be installed into it.
        /// </returns>
        private bool AssertConsistency(string stRootFolder)
        {
            IManagedLibraryManager libraryManager = APEnvironment.ManagedLibraryMgr;
            string[] errorMessages;
            bool bConsistent = libraryManager.CheckConsistency(stRootFolder, out errorMessages);
            // An error box appears only when the check fails and supplies messages. A failure
            // without messages returns false silently.
            if(!bConsistent && errorMessages != null)
            {
                // Caps the listed messages. With 14 messages, the first 10 are listed, followed by
                // "<...>". With exactly 10, there is no ellipsis.
                const int maxErrorMessages = 10;

                LStringBuilder builder = new LStringBuilder();
                // The resource text is a format string that receives the root folder as its only
                // argument.
                builder.AppendFormat(
                    APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidRepositoryTarget"),
                    new object[] {stRootFolder});
                builder.Append(Environment.NewLine);
                builder.Append(Environment.NewLine);
                for(int i = 0; i < Math.Min(errorMessages.Length, maxErrorMessages); i++)
                {
                    builder.Append("• ");
                    builder.Append(errorMessages[i]);
                    builder.Append(Environment.NewLine);
                }
                if(errorMessages.Length > maxErrorMessages)
                {
                    builder.Append("<...>");
                    builder.Append(Environment.NewLine);
                }

                APEnvironment.MessageService.Error(builder.ToString(), "AssertConsistency", new object[0]);
            }
            return bConsistent;
        }



        #region Windows Form Designer generated code
        /// <summary>Initializes this dialog.</summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRepositoryLocationsDialog));
            this._repositoriesLabel = new System.Windows.Forms.Label();
            this._addButton = new System.Windows.Forms.Button();
            this._modifyButton = new System.Windows.Forms.Button();
            this._removeButton = new System.Windows.Forms.Button();
            this._repositoriesView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._divider = new System.Windows.Forms.Label();
            this._closeButton = new System.Windows.Forms.Button();
            this._moveUpButton = new System.Windows.Forms.Button();
            this._moveDownButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _repositoriesLabel
            // 
            this._repositoriesLabel.AccessibleDescription = null;
            this._repositoriesLabel.AccessibleName = null;
            resources.ApplyResources(this._repositoriesLabel, "_repositoriesLabel");
            this._repositoriesLabel.Font = null;
            this._repositoriesLabel.Name = "_repositoriesLabel";
            // 
            // _addButton
            // 
            this._addButton.AccessibleDescription = null;
            this._addButton.AccessibleName = null;
            resources.ApplyResources(this._addButton, "_addButton");
            this._addButton.BackgroundImage = null;
            this._addButton.Font = null;
            this._addButton.Name = "_addButton";
            this._addButton.Click += new System.EventHandler(this.OnAddButtonClick);
            // 
            // _modifyButton
            // 
            this._modifyButton.AccessibleDescription = null;
            this._modifyButton.AccessibleName = null;
            resources.ApplyResources(this._modifyButton, "_modifyButton");
            this._modifyButton.BackgroundImage = null;
            this._modifyButton.Font = null;
            this._modifyButton.Name = "_modifyButton";
            this._modifyButton.Click += new System.EventHandler(this.OnModifyButtonClick);
            // 
            // _removeButton
            // 
            this._removeButton.AccessibleDescription = null;
            this._removeButton.AccessibleName = null;
            resources.ApplyResources(this._removeButton, "_removeButton");
            this._removeButton.BackgroundImage = null;
            this._removeButton.Font = null;
            this._removeButton.Name = "_removeButton";
            this._removeButton.Click += new System.EventHandler(this.OnRemoveButtonClick);
            // 
            // _repositoriesView
            // 
            this._repositoriesView.AccessibleDescription = null;
            this._repositoriesView.AccessibleName = null;
            resources.ApplyResources(this._repositoriesView, "_repositoriesView");
            this._repositoriesView.BackColor = System.Drawing.SystemColors.Window;
            this._repositoriesView.BackgroundImage = null;
            this._repositoriesView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._repositoriesView.DoNotShrinkColumnsAutomatically = false;
            this._repositoriesView.Font = null;
            this._repositoriesView.GridLines = false;
            this._repositoriesView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._repositoriesView.HideSelection = false;
            this._repositoriesView.ImmediateEdit = false;
            this._repositoriesView.Indent = 20;
            this._repositoriesView.KeepColumnWidthsAdjusted = false;
            this._repositoriesView.Model = null;
            this._repositoriesView.MultiSelect = false;
            this._repositoriesView.Name = "_repositoriesView";
            this._repositoriesView.OpenEditOnDblClk = false;
            this._repositoriesView.Scrollable = true;
            this._repositoriesView.ShowLines = false;
            this._repositoriesView.ShowPlusMinus = false;
            this._repositoriesView.ShowRootLines = false;
            this._repositoriesView.SelectionChanged += new System.EventHandler(this.OnRepositoriesViewSelectionChanged);
            // 
            // _divider
            // 
            this._divider.AccessibleDescription = null;
            this._divider.AccessibleName = null;
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Font = null;
            this._divider.Name = "_divider";
            // 
            // _closeButton
            // 
            this._closeButton.AccessibleDescription = null;
            this._closeButton.AccessibleName = null;
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.BackgroundImage = null;
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeButton.Font = null;
            this._closeButton.Name = "_closeButton";
            // 
            // _moveUpButton
            // 
            this._moveUpButton.AccessibleDescription = null;
            this._moveUpButton.AccessibleName = null;
            resources.ApplyResources(this._moveUpButton, "_moveUpButton");
            this._moveUpButton.BackgroundImage = null;
            this._moveUpButton.Font = null;
            this._moveUpButton.Name = "_moveUpButton";
            this._moveUpButton.Click += new System.EventHandler(this.OnMoveUpButtonClick);
            // 
            // _moveDownButton
            // 
            this._moveDownButton.AccessibleDescription = null;
            this._moveDownButton.AccessibleName = null;
            resources.ApplyResources(this._moveDownButton, "_moveDownButton");
            this._moveDownButton.BackgroundImage = null;
            this._moveDownButton.Font = null;
            this._moveDownButton.Name = "_moveDownButton";
            this._moveDownButton.Click += new System.EventHandler(this.OnMoveDownButtonClick);
            // 
            // EditRepositoryLocationsDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this._moveDownButton);
            this.Controls.Add(this._moveUpButton);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._divider);
            this.Controls.Add(this._repositoriesView);
            this.Controls.Add(this._removeButton);
            this.Controls.Add(this._modifyButton);
            this.Controls.Add(this._addButton);
            this.Controls.Add(this._repositoriesLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditRepositoryLocationsDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion



        private void OnLocationTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateControlStates(false);
        }


        private void OnNameTextBoxTextChanged(object sender, EventArgs e)
        {
            UpdateControlStates(false);
        }


        /// <summary>
        /// A selection change refreshes the buttons without moving focus.
        /// </summary>
        private void OnRepositoriesViewSelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates(false);
        }


        private void OnAddButtonClick(object sender, EventArgs e)
        {
            try
            {
                EditRepositoryLocationDialog dialog = new EditRepositoryLocationDialog();
                // Passing null opens the dialog in add mode with empty fields.
                dialog.Initialize(null);

                if(dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The folder is checked only after the dialog closes. On failure nothing is
                    // added and the dialog is not reopened.
                    if(AssertConsistency(dialog.ReposLocation))
                    {
                        // SelectedRepository is read before the new node is selected, so it is the
                        // repository that was selected when Add was clicked.
                        RepositoryNode node = Model.Add(dialog.ReposLocation, dialog.ReposName, SelectedRepository);
                        TreeTableViewNode viewNode = _repositoriesView.GetViewNode(node);
                        // If the view shows no node for the new entry, the selection stays as it
                        // was.
                        if(viewNode != null)
                        {
                            viewNode.Selected = true;
                            viewNode.Focus(0);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "AddRepositoryError", new object[] {ex});
            }

            // Runs after success, cancellation and errors alike, and returns focus to the list.
            UpdateControlStates(true);
        }


        private void OnRemoveButtonClick(object sender, EventArgs e)
        {
            try
            {
                // prompt delete repository only, or also to delete folder
                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RemoveRepositoryPrompt");
                // The default answer is No. Yes leads to a second confirmation before the folder
                // is deleted, No removes only the entry, and Cancel matches no case and changes
                // nothing.
                PromptResult result = APEnvironment.MessageService.Prompt(message, PromptChoice.YesNoCancel, PromptResult.No, "RemoveRepositoryPrompt", new object[0]);

                switch(result)
                {
                    case PromptResult.Yes:
                        // prompt to really delete the folder
                        string message2 = string.Format(Strings.RemoveRepositoryPrompt2, SelectedRepository.RootFolder);

                        // This confirmation also defaults to No. Declining it leaves the
                        // repository in place instead of falling back to a removal that keeps the
                        // folder.
                        if(APEnvironment.MessageService.Prompt(message2, PromptChoice.YesNo, PromptResult.No, "RemoveRepositoryPrompt2", new object[0]) == PromptResult.Yes)
                        {
                            // True is passed only on this path, which is reached after the user
                            // confirms deleting the folder.
                            Model.Remove(SelectedRepository, true);
                        }
                        break;
                    case PromptResult.No:
                        // False removes the entry and leaves the folder untouched.
                        Model.Remove(SelectedRepository, false);
                        break;
                }
            }
            catch(Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "RemoveRepositoryError", new object[] {ex});
            }
            UpdateControlStates(true);
        }


        private void OnModifyButtonClick(object sender, EventArgs e)
        {
            try
            {
                EditRepositoryLocationDialog dialog = new EditRepositoryLocationDialog();
                dialog.Initialize(SelectedRepository);

                if(dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // It stays false when the folder is unchanged, so a change of name alone
                    // copies nothing.
                    bool bCopySettings = false;

                    // Both folders are normalized and lowercased before comparison, so "C:\Libs"
                    // changed to "c:\libs" skips both the check and the copy prompt.
                    string stOldRootFolder = Common.NormalizePath(SelectedRepository.RootFolder).ToLowerInvariant();
                    string stNewRootFolder = Common.NormalizePath(dialog.ReposLocation).ToLowerInvariant();
                    // The consistency check and copy prompt apply only when the folder really
                    // changes; a failed check leaves without modifying.
                    if(stOldRootFolder != stNewRootFolder)
                    {
                        if(!AssertConsistency(stNewRootFolder))
                        {
                            UpdateControlStates(true);
                            return;
                        }
                        string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ModifyRepositoryPrompt");
                        // The default answer is Yes. Yes copies the settings and No does not. Any
                        // other answer leaves without modifying.
                        switch(APEnvironment.MessageService.Prompt(message, PromptChoice.YesNoCancel, PromptResult.Yes, "ModifyRepositoryPrompt", new object[0]))
                        {
                            case PromptResult.Yes:
                                bCopySettings = true;
                                break;
                            case PromptResult.No:
                                bCopySettings = false;
                                break;
                            default:
                                return;
                        }
                    }

                    // The dialog's location is passed with its case intact, not the lowercased
                    // form used for comparison.
                    Model.Modify(SelectedRepository, dialog.ReposLocation, dialog.ReposName, bCopySettings);
                }
            }
            catch(Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ModifyRepositoryError", new object[] {ex});
            }

            UpdateControlStates(true);
        }


        private void OnMoveUpButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The finally block restores the default cursor even if the move throws.
                this.Cursor = Cursors.WaitCursor;

                IManagedLibraryRepository repos = SelectedRepository;
                Model.MoveUp(repos);
                // Reassigning the repository keeps the moved entry selected and focused at its new
                // position.
                SelectedRepository = repos;
            }
            catch(Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "MoveRepositoryError", new object[] {ex});
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
            // The button states are refreshed because the moved entry may have reached the top or
            // bottom.
            UpdateControlStates(true);
        }


        private void OnMoveDownButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The finally block restores the default cursor even if the move throws.
                this.Cursor = Cursors.WaitCursor;

                IManagedLibraryRepository repos = SelectedRepository;
                Model.MoveDown(repos);
                // Reassigning the repository keeps the moved entry selected and focused at its new
                // position.
                SelectedRepository = repos;
            }
            catch(Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "MoveRepositoryError", new object[] {ex});
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
            UpdateControlStates(true);
        }
    }
}
