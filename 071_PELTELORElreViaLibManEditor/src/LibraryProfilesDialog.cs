/*
 * Shows the library profile entries held by the managed library manager in a tree, grouped by
 * placeholder name or by compiler version depending on which radio button is checked. It lets the
 * user import profile files and export the selected entries. The tree's model is rebuilt from the
 * manager whenever the grouping changes or an import finishes, rather than being edited in place.
 * The export button follows the selection and is enabled only while at least one entry row, not
 * just a group row, is selected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_library_manager.htm")]
    [AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/editor_window.htm")]
    public partial class LibraryProfilesDialog : Form
    {
        public LibraryProfilesDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the tree after base.OnLoad, using whichever grouping the radio buttons start with,
        /// then sets the export button from the current selection.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateTree();
            UpdateControlStates();
        }

        /// <summary>
        /// Each call builds a brand-new model whose constructor reads all entries, so switching the
        /// grouping or refreshing after an import discards the old nodes and selection. If neither
        /// button is checked, the current model stays.
        /// </summary>
        private void UpdateTree()
        {
            if (_sortByPlaceholderNameRadioButton.Checked)
            {
                _treeTableView.Model = new SortedByPlaceholderTreeTableModel();
            }
            else if (_sortByCompilerVersionRadioButton.Checked)
            {
                _treeTableView.Model = new SortedByCompilerVersionTreeTableModel();
            }
        }

        private void UpdateControlStates()
        {
            _exportButton.Enabled = GetSelectedEntries().Count > 0;
        }

        /// <summary>
        /// Only model nodes implementing IProfileEntryNode contribute, so group rows in a
        /// multi-selection are ignored. If only group rows are selected, the result is empty.
        /// </summary>
        private ICollection<ILibraryProfileEntry> GetSelectedEntries()
        {
            LList<ILibraryProfileEntry> list = new LList<ILibraryProfileEntry>();
            foreach (TreeTableViewNode viewNode in _treeTableView.SelectedNodes)
            {
                ITreeTableNode modelNode = _treeTableView.GetModelNode(viewNode);
                if (modelNode is IProfileEntryNode)
                {
                    list.Add(((IProfileEntryNode)modelNode).Entry);
                }
            }
            return list;
        }

        /// <summary>
        /// Clears the selection first, then re-selects each entry's row. The lookup goes through
        /// the model's entry-to-node map, so it works only on a BaseTreeTableModel and only for
        /// entries that match keys built by the last Refresh. Entries without a view node are
        /// skipped, and BeginUpdate/EndUpdate wrap the loop so the view redraws once.
        /// </summary>
        private void SetSelectedEntries(ILibraryProfileEntry[] entries)
        {
            _treeTableView.DeselectAll();

            if (entries != null && _treeTableView.Model is BaseTreeTableModel)
            {
                _treeTableView.BeginUpdate();
                foreach (ILibraryProfileEntry entry in entries)
                {
                    ITreeTableNode modelNode = ((BaseTreeTableModel)_treeTableView.Model).FindNode(entry);
                    TreeTableViewNode viewNode = _treeTableView.GetViewNode(modelNode);
                    if (viewNode != null)
                    {
                        // Scrolls to and focuses each found row in turn, so the last one in the
                        // array ends up focused.
                        viewNode.EnsureVisible(0);
                        viewNode.Selected = true;
                        viewNode.Focus(0);
                    }
                }
                _treeTableView.EndUpdate();
            }
        }

        /// <summary>
        /// When the choice flips, both radio buttons raise CheckedChanged, so UpdateTree can run
        /// twice. Each run builds the model for whichever button is checked at that moment.
        /// </summary>
        private void _sortByPlaceholderNameRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateTree();
        }

        private void _sortByCompilerVersionRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateTree();
        }

        private void _importButton_Click(object sender, EventArgs e)
        {
            // The export handler uses the same Guid, so both file dialogs restore and store their
            // state under one key. State is stored only after the user confirms with OK.
            Guid expectedDataSetType = new Guid("{736B5F23-44FF-437c-AFC7-D87DDFB1964C}");

            FileDialogHelper.RestoreState(_importFileDialog, expectedDataSetType);
            if (_importFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            FileDialogHelper.StoreState(_importFileDialog, expectedDataSetType);

            try
            {
                using (Stream stream = AuthFile.OpenRead(_importFileDialog.FileName))
                {
                    // Import calls the delegate for each entry that collides with an existing one;
                    // returning true replaces the existing entry. It returns the imported entries,
                    // which are re-selected below.
                    ILibraryProfileEntry[] entries = ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr.Import
                        (
                        stream,
                        delegate(ILibraryProfileEntry existingEntry, ILibraryProfileEntry newEntry)
                        {
                            // Builds the old compiler version text from the ILibraryProfileEntry2
                            // range if available. Otherwise it uses the single version unless that
                            // is null or Common.NULL_VERSION, and falls back to the localized
                            // "none" text.
                            string stOldCompilerVersionRange;
                            ILibraryProfileEntry2 existingEntry2 = existingEntry as ILibraryProfileEntry2;
                            if (existingEntry2 != null)
                            {
                                stOldCompilerVersionRange = existingEntry2.CompilerVersionRange.ToString();
                            }
			                else if (existingEntry.CompilerVersion != null
				                && existingEntry.CompilerVersion != Common.NULL_VERSION)
			                {					
                                stOldCompilerVersionRange = existingEntry.CompilerVersion.ToString();
                            }
			                else
			                {
                                stOldCompilerVersionRange = Strings.None;
                            }

                            string stMessage = string.Format
                            (
                                Strings.OverwriteLibraryProfile,
                                existingEntry.PlaceholderName,
                                stOldCompilerVersionRange,
                                existingEntry.Resolution,
                                newEntry.Resolution
                            );
                            // The existing entry is overwritten only on an explicit Yes; the
                            // prompt defaults to No.
                            return APEnvironment.MessageService.Prompt(stMessage, PromptChoice.YesNo, PromptResult.No, "OverwriteLibraryProfile") == PromptResult.Yes;
                        }
                    );
                    // The tree must be rebuilt before reselecting, because SetSelectedEntries
                    // looks the entries up in the new model's map.
                    UpdateTree();
                    SetSelectedEntries(entries);
                    ((IManagedLibraryManager7)APEnvironment.ManagedLibraryMgr).MoveBlacklistLibrariesIntoQuarantine(null);
                }
            }
            catch (Exception err)
            {
                // Any exception from opening the file, importing, rebuilding or reselecting is
                // reported as an error message and ends the handler.
                APEnvironment.MessageService.Error(err.Message, "ImportError");
            }
        }

        private void _exportButton_Click(object sender, EventArgs e)
        {
            Guid expectedDataSetType = new Guid("{736B5F23-44FF-437c-AFC7-D87DDFB1964C}");

            FileDialogHelper.RestoreState(_exportFileDialog, expectedDataSetType);
            if (_exportFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            FileDialogHelper.StoreState(_exportFileDialog, expectedDataSetType);

            try
            {
                // Writes only the entries selected at click time; the button is disabled whenever
                // that list would be empty.
                using (Stream stream = AuthFile.Create(_exportFileDialog.FileName))
                {
                    ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr.Export(stream, GetSelectedEntries());
                }
            }
            catch (Exception err)
            {
                APEnvironment.Engine.MessageService.Error(err.Message);
            }
        }

        /// <summary>
        /// Keeps the export button in step with every selection change.
        /// </summary>
        private void _treeTableView_SelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }
    }
}
