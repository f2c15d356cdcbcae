/*
 * A WinForms user control that lets the user view and edit the id/value pairs of an ITable, one
 * language at a time, with the language picked from a combo box. FillDataGridView reads the
 * table's strings for the selected culture into a BindingList of TableEntry rows. That list is
 * bound to the grid through a BindingSource, and edits stay in it until SaveChanges writes them
 * back. SaveChanges runs when the language drop-down opens, before a language is added, on a click
 * in the grid's empty area, and on the host view's StringTableShown event. Only the neutral
 * culture allows ids to be edited and rows to be added. For a FileTable, renaming an id also moves
 * its folder under the localized files path, and values are file paths picked through a file
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{   
    internal class TableControl : UserControl
    {
        /// <summary>
        /// Table being edited; InitTable and Dispose use it without a null check, while the
        /// constructor checks before subscribing to ItemChanged.
        /// </summary>
        private ITable _table;
        private IView _view;
        /// <summary>
        /// Chooses whether InitColumns builds the Value column as text cells or as browse buttons,
        /// and whether new rows get "..." as their value.
        /// </summary>
        private DataGridViewValueColumnTypes _columtype;       
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox _cboLanguage;
        private System.Windows.Forms.Button _btnAddLanguage;
        private System.Windows.Forms.Button _btnDeleteLanguage;
        private System.Windows.Forms.ContextMenuStrip _cmTranslations;
        private System.Windows.Forms.ToolStripMenuItem addValueToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteValueToolStripMenuItem;
        private System.Windows.Forms.DataGridView _lvTranslations;
        /// <summary>
        /// Working copy of the rows for the selected language; nothing reaches the table until
        /// SaveChanges walks this list.
        /// </summary>
        private BindingList<TableEntry> _bList = new BindingList<TableEntry>();
        /// <summary>
        /// Sits between _bList and the grid; FillDataGridView can swap in a new list by changing
        /// only this DataSource.
        /// </summary>
        private BindingSource _bs = new BindingSource();

        /// <summary>
        /// One grid row; OldId keeps the id held before the last assignment so that rename handlers
        /// can find the old entry and its folder.
        /// </summary>
        private class TableEntry
        {
            public event EventHandler IdChanged;
            public event EventHandler ValueChanged;

            private string _stId;
            private string _stOldId;
            private string _stValue;
         
            /// <summary>
            /// BindingList&lt;T&gt; allows AddNew by default only when T has a public parameterless
            /// constructor, so this constructor keeps adding rows enabled even though
            /// OnBindingListAddingNew supplies the object.
            /// </summary>
            public TableEntry () { }

            public TableEntry (string key, string value)
            {
                _stId = key;
                _stValue = value;
            }    
         
            public string Id
            {
                get { return _stId; }
                set
                {
                    // OldId is overwritten on every assignment, even when the new id is the same,
                    // so it only ever reflects the latest change.
                    _stOldId = _stId;
                    _stId = value;
                    if (IdChanged != null)
                        IdChanged (this, EventArgs.Empty);
                }
            }

            public string Value
            {
                get { return _stValue; }
                set
                {
                    _stValue = value;
                    if (ValueChanged != null)
                        ValueChanged (this, EventArgs.Empty);
                }
            }

            [System.ComponentModel.Browsable (false)] 
            public string OldId
            {
                get { return _stOldId; }
            }
        }

        /// <summary>
        /// Represents a usercontrol that enables you to display and edit localized values of localization tables. 
        /// </summary>
        /// <param name="table">The table to display</param>
        /// <param name="view">The view, the usercontrol is placed at.</param>  
        /// <param name="columntype">Displays the Value column as text or a button.</param>  
        internal TableControl (ITable table, IView view, DataGridViewValueColumnTypes columntype)
        {                
            // The table's ItemChanged event reloads the grid for the current language whenever the
            // table changes from outside this control.
            _table = table;
            if (_table != null)
            {
                _table.ItemChanged += OnItemChanged;
            }
            _view = view;
            _columtype = columntype;
            
            // Must run before the next lines, since the controls and the context menu they touch
            // are created here.
            InitializeComponent ();
            _bs.DataSource = _bList;
            _cmTranslations.Font = new System.Drawing.Font ("Tahoma", 8.25F);
            
            // Filling the combo box in InitTable selects the neutral culture, and that selection
            // change is what first fills the grid.
            InitTable ();
        }

        private void OnItemChanged (object sender, EventArgs eventArgs)
        {
            // SaveChanges unsubscribes this handler while it writes, so its own writes do not
            // reload the grid halfway through the loop.
            FillDataGridView (_cboLanguage.SelectedItem);
        }

        #region Client UserControl Part

        /// <summary>
        /// Wires the grid and list handlers that InitializeComponent does not, then loads the
        /// languages the table defines.
        /// </summary>
        private void InitTable ()
        {
            Application.EnableVisualStyles ();
            _lvTranslations.DataError += _lvTranslations_DataError;
            _lvTranslations.SizeChanged += OnTranslationsSizeChanged;
            _lvTranslations.ColumnWidthChanged += OnLvTranslationsColumnWidthChanged;
            _bList.AddingNew += OnBindingListAddingNew;

            // Passing false keeps any cultures already in the combo box and appends new ones.
            SetLanguageDataSource (_table.GetDefinedLanguages (), false);
            // Only a PackageDesignerView host gets the save-on-StringTableShown behaviour; other
            // views never trigger that save.
            if (_view is PackageDesignerView)
                ((PackageDesignerView) _view).StringTableShown += OnStringTableShown;
        }

        /// <summary>
        /// Stores the width of the first column in the options if the column has been rezised.
        /// </summary>
        private void OnLvTranslationsColumnWidthChanged (object sender, DataGridViewColumnEventArgs e)
        {
            // Only the first (Id) column's width is stored, kept in a separate option for file
            // tables and for string tables.
            int i = _lvTranslations.Columns.IndexOf (e.Column);
            if (_table is FileTable)
            {
                // The comparison avoids writing the option again when the width has not changed.
                if (i == 0 && e.Column.Width != OptionsHelper.FileTableColumnWidth)
                    OptionsHelper.FileTableColumnWidth = e.Column.Width;
            }
            else if (_table is StringTable)
            {
                if (i == 0 && e.Column.Width != OptionsHelper.StringTableColumnWidth)
                    OptionsHelper.StringTableColumnWidth = e.Column.Width;
            }
        }

        /// <summary>
        /// Pushes pending grid edits into the table when the host view reports that the string
        /// table is shown.
        /// </summary>
        private void OnStringTableShown (object sender, EventArgs e)
        {
            SaveChanges ();
        }

        /// <summary>
        /// Each call adds one more subscription, so it should alternate with
        /// DetachFromColumnWithEvents to keep a single handler per event.
        /// </summary>
        public void AttachToColumnWidthEvents ()
        {
            this._lvTranslations.ColumnWidthChanged += OnLvTranslationsColumnWidthChanged;
            this._lvTranslations.SizeChanged += OnTranslationsSizeChanged;
        }

        public void DetachFromColumnWithEvents ()
        {
            this._lvTranslations.ColumnWidthChanged -= OnLvTranslationsColumnWidthChanged;
            this._lvTranslations.SizeChanged -= OnTranslationsSizeChanged;
        }

        private bool IsPlaceholderReadOnly
        {
            // True for every culture except the one whose DisplayName is "neutral" (ignoring
            // case); in that case ids are locked, rows cannot be added, and deleting only clears a
            // value.
            get { return !((CultureInfo) _cboLanguage.SelectedValue).DisplayName.Equals ("neutral", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// Stored Id column width for the table kind; 0 means nothing applies, and InitColumns then
        /// uses half the grid width.
        /// </summary>
        private int ColumnWidth
        {
            get
            {
                if (_table is StringTable)
                    return OptionsHelper.StringTableColumnWidth;
                if (_table is FileTable)
                    return OptionsHelper.FileTableColumnWidth;
                
                // Reached when the table is neither a StringTable nor a FileTable.
                return 0;
            }
        }

        /// <summary>
        /// Gets the ITable implementor instance that is encapsulated by the usercontrol.
        /// </summary>
        internal ITable Table { get { return _table; } }

        /// <summary>
        /// Keeps the first column at half the width of the DataGridView. 
        /// </summary>
        private void OnTranslationsSizeChanged (object sender, EventArgs e)
        {
            // The handler is detached while the width is set here, so a resize does not overwrite
            // the user's stored column width.
            _lvTranslations.ColumnWidthChanged -= OnLvTranslationsColumnWidthChanged;
            _lvTranslations.Columns[0].Width = _lvTranslations.Width / 2;
            _lvTranslations.ColumnWidthChanged += OnLvTranslationsColumnWidthChanged;
        }

        /// <summary>
        /// Attach to this event to programatically create DataObjects. 
        /// Example would be like this:
        /// this.dataGridView1.DataSource = this.TableEntryBindingList; or like this: this.TableEntryBindingList.Add (new TableEntry());.
        /// Attention: Add a new row if ou have to and remove the last row leads to problems with the view and might cause exceptions.
        /// </summary>
        private void OnBindingListAddingNew (object sender, AddingNewEventArgs e)
        {
            // When the grid shows exactly as many rows as the source holds items, the last item is
            // removed before the new one is supplied; this keeps the source and the grid's new row
            // in step.
            if (_lvTranslations.Rows.Count == _bs.Count) _bs.RemoveAt (_bs.Count - 1);
            // Placing the object in NewObject makes AddNew use the placeholder entry rather than
            // the parameterless constructor.
            e.NewObject = CreateNewTableEntry ();
        }

        /// <summary>
        /// Handling DataError with an empty body stops the DataGridView from showing its default
        /// error dialog for bad cell values.
        /// </summary>
        private void _lvTranslations_DataError (object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        private void OnLanguageSelectedValueChanged (object sender, EventArgs e)
        {
            // Also fires when SetLanguageDataSource sets DataSource to null; the null culture then
            // makes FillDataGridView do nothing.
            FillDataGridView (_cboLanguage.SelectedItem);
        }

        /// <summary>
        /// Fills the datagridview based on a string table and culture. 
        /// </summary>
        private void FillDataGridView (object selectedLanguage)
        {
            // A null selection ends the method without touching the grid.
            CultureInfo culture = (CultureInfo)selectedLanguage;
            if (culture != null)
            {
                // Maps id to text for this culture.
                Dictionary<string, string> dictionaryLocalized = _table.GetStringByCulture (culture);
                if (IsPlaceholderReadOnly)
                {
                    // For a non-neutral culture, every table id missing from the map is added with
                    // an empty value, so all ids show a row. Example: ids A and B with German
                    // holding only A:"x" give rows A:"x" and B:"".
                    _table.GetIdList ().ToList ().Where (p => !dictionaryLocalized.Any (x => x.Key == p)).ToList().ForEach(u => dictionaryLocalized.Add (u, string.Empty));
                }

                // The neutral culture cannot be deleted, so the button is enabled only for other
                // cultures.
                _btnDeleteLanguage.Enabled = IsPlaceholderReadOnly;
                try
                {
                    // If clearing fails, a new list is made and bound to _bs in place of the old
                    // list.
                    _bList.Clear ();
                }
                catch (Exception)
                {
                    _bList.AddingNew -= OnBindingListAddingNew;
                    _bList = new BindingList<TableEntry> ();
                    _bList.AddingNew += OnBindingListAddingNew;
                    _bs.DataSource = _bList;
                }

                // Rows are added sorted by id; only IdChanged is subscribed here, while
                // ValueChanged is attached only briefly in OnLvTranslationsCellContentClick.
                foreach (var pair in dictionaryLocalized.OrderBy (p => p.Key))
                {
                    TableEntry row = new TableEntry (pair.Key, pair.Value);
                    // Ids can only be edited in the neutral view, so this handler covers renames
                    // there.
                    row.IdChanged += OnTableEntryIdChanged;
                    _bList.Add (row);
                }

                // Rebinding makes the grid auto-generate columns, which InitColumns then replaces
                // with its own.
                _lvTranslations.DataSource = _bs;
                InitColumns ();
                // New rows are possible only in the neutral view, since other cultures can only
                // fill values for ids that already exist.
                _lvTranslations.AllowUserToAddRows = !IsPlaceholderReadOnly;
                _lvTranslations.ClearSelection ();
            }
        }

        /// <summary>
        /// Initializes the columns of the DataGridView.
        /// </summary>
        private void InitColumns ()
        {
            // Removes the columns left from auto-generation or an earlier fill before the Id and
            // Value columns are added.
            if(_lvTranslations.Columns.Count>0)
                _lvTranslations.Columns.Clear ();

            DataGridViewTextBoxColumn columnText = new DataGridViewTextBoxColumn ();
            columnText.Name = "Id";
            // Ids are editable only while the neutral culture is shown.
            columnText.ReadOnly = IsPlaceholderReadOnly;
            columnText.HeaderText = Resources.StringTableIdColumnText;
            columnText.DataPropertyName = "Id";
            // A stored width wins; otherwise the Id column starts at half the grid width, matching
            // OnTranslationsSizeChanged.
            if (ColumnWidth != 0) 
                columnText.Width = ColumnWidth;
            else
                columnText.Width = _lvTranslations.Width / 2;
            // The Id column is added first, so the Value column is index 1, the index
            // OnLvTranslationsCellContentClick tests.
            _lvTranslations.Columns.Add (columnText);

            switch (_columtype)
            {
                case DataGridViewValueColumnTypes.Button:
                    DataGridViewCellStyle cellStyle = new DataGridViewCellStyle ();
                    cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    DataGridViewButtonColumn columnButton = new DataGridViewButtonColumn ();
                    columnButton.DefaultCellStyle = cellStyle;
                    // With column text turned off, each button shows its bound Value (the file
                    // path), and "..." is the value used for a new row.
                    columnButton.UseColumnTextForButtonValue = false;
                    columnButton.Text = "...";
                    columnButton.Name = "Value";
                    columnButton.DataPropertyName = "Value";
                    // Fill lets the Value column take the width left over after the Id column.
                    columnButton.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    columnButton.HeaderText = Resources.ValueColumnText;
                    _lvTranslations.Columns.Add (columnButton);
                    break;
                default: 
                    DataGridViewTextBoxColumn columnTextValue = new DataGridViewTextBoxColumn ();
                    columnTextValue.Name = "Value";
                    columnTextValue.DataPropertyName = "Value";
                    columnTextValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    columnTextValue.HeaderText = Resources.ValueColumnText;
                    _lvTranslations.Columns.Add (columnTextValue);
                    break;
            }    
        }

        /// <summary>
        /// Checks if there are any duplicate identifiers. Method is called before user's status change.
        /// If there are any duplicate ids, the user does not execute the action.
        /// </summary>
        private bool CheckDuplicates ()
        {
            // Every row id in the list is checked, including unsaved placeholder ids.
            List<TableEntry> list = _bList.ToList ();
            string error;
            bool hasDuplicates = Manager.CheckDuplicateStringId (list.Select (p => p.Id).ToList (), out error);
            // The message is shown only when duplicates exist and the manager returned error text.
            if (hasDuplicates && !string.IsNullOrEmpty (error))
                APEnvironment.Engine.MessageService.Error (error);
            return hasDuplicates;
        }

        private void OnContextMenuTranslationsOpening (object sender, CancelEventArgs e)
        {
            // The add item is disabled when a non-neutral culture is shown; deleting is allowed
            // only while at least one row is selected.
            if (IsPlaceholderReadOnly) addValueToolStripMenuItem.Enabled = false;
            deleteValueToolStripMenuItem.Enabled = _lvTranslations.SelectedRows.Count > 0;
        }

        private void OnAddValueToolStripMenuItemClick (object sender, EventArgs e)
        {
            // AddNew raises AddingNew on the list, so the new row comes from CreateNewTableEntry.
            _bs.AddNew ();           
        }

        private TableEntry CreateNewTableEntry ()
        {
            if (_columtype == DataGridViewValueColumnTypes.Button)
            {
                // Rows created in button mode start with "..." as their value, which the file-path
                // handlers read as "no file chosen yet".
                TableEntry newEntry = new TableEntry (Resources.StringTableNewPlaceholder, "...");
                newEntry.IdChanged += OnTableEntryIdChanged;
                return newEntry;
            }
           
            // The placeholder id is skipped by SaveChanges, so a new row is not written to the
            // table until its id is changed.
            TableEntry entry = new TableEntry (Resources.StringTableNewPlaceholder, Resources.StringTableNewValue);
            entry.IdChanged += OnTableEntryIdChanged;
            return entry;
        }

        /// <summary>
        /// If the value of an string id value is a path, it is be copied to the localized-directory.
        /// The dataGridView is automatically updated afterwards. The value contains the new path after this method, so it is saved automatically.
        /// </summary>
        private void OnTableEntryValueChanged (object sender, EventArgs e)
        {
            // Runs only while attached during a file-dialog pick; it copies the chosen file into
            // the id's localized folder for the selected culture.
            if (sender is TableEntry)
            {
                if (!string.IsNullOrEmpty (((TableEntry)sender).Value))
                {
                    // An empty result means no folder was made for the id, and the value is then
                    // left as picked.
                    string id = DirectoryOperation.CreateLocalizedFilesDirectory (((TableEntry)sender).Id);
                    if (!string.IsNullOrEmpty (id))
                    {
                        if (((TableEntry)sender).Value.ToString () != "...")
                        {
                            // Returns the path of the copy, or the same value if nothing changed,
                            // in which case the entry is not updated.
                            id = DirectoryOperation.CopyLocalizedFile ((CultureInfo)_cboLanguage.SelectedItem, id, ((TableEntry)sender).Value);
                            if (((TableEntry)sender).Value != id)
                            {
                                // A rooted path is stored relative to the package base directory;
                                // a path that is already relative is stored as returned.
                                if(Path.IsPathRooted(id))
                                ((TableEntry)sender).Value = DirectoryOperation.GetRelativePath (Manager.Package.BaseDirectory, id);
                                else
                                    ((TableEntry)sender).Value = id;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the display of the value columns if it is a buttoncolumn.
        /// It removes the path from the cellValue to prevent extremely expanded rows.
        /// </summary>
        private void UpDisplayValue ()
        {
            // Rewrites button cells that hold rooted paths as package-relative paths, so the rows
            // show short values.
            for (int index = 0; index < _lvTranslations.Rows.Count; index++)
            {
                bool fireTableEntryEvent = false;
                if (_lvTranslations.Rows[index].Cells[Resources.ValueColumnText] is DataGridViewButtonCell)
                {
                    var currentRow = _lvTranslations.Rows[index];
                    // ValueChanged is detached while the cell is rewritten, so the copy logic in
                    // OnTableEntryValueChanged does not run for a display change.
                    if (((TableEntry)currentRow.DataBoundItem) != null)
                    {
                        ((TableEntry)currentRow.DataBoundItem).ValueChanged -= OnTableEntryValueChanged;
                        fireTableEntryEvent = true;
                    }

                    DataGridViewButtonCell btSource = (DataGridViewButtonCell)_lvTranslations.Rows[index].Cells["Value"];
                    btSource.UseColumnTextForButtonValue = false;
                    // Only non-empty rooted paths are converted; relative paths and "..." stay as
                    // they are.
                    if (btSource.Value != null && !string.IsNullOrEmpty (btSource.Value.ToString ()) &&
                        Path.IsPathRooted(btSource.Value.ToString()))
                        btSource.Value = DirectoryOperation.GetRelativePath (Manager.Package.BaseDirectory, btSource.Value.ToString ());
                    // It is reattached only when it was detached above, so rows with no bound item
                    // get no handler.
                    if (fireTableEntryEvent)
                    {
                        ((TableEntry) currentRow.DataBoundItem).ValueChanged += OnTableEntryValueChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the directory of this table entry to the new localized folder and renames the directory for rename actions.
        /// </summary>
        private void OnTableEntryIdChanged (object sender, EventArgs e)
        {
            #region moving/renaming directory. If a string is renamed move the directory first.
            // An exact type match, so subclasses of FileTable do not move folders.
            if (this._table.GetType () == typeof (FileTable))
            {
                // A value of "..." means no file was chosen, so there is no folder to move.
                if (sender is TableEntry && ((TableEntry)sender).Value != "...")
                {
                    // Both folder paths are built from the localized files root plus the id.
                    string stNewIdDirectory = Path.Combine (DirectoryOperation.LocalizedFilesPath, ((TableEntry)sender).Id);
                    string stOldIdDirectory = Path.Combine (DirectoryOperation.LocalizedFilesPath, ((TableEntry)sender).OldId);
                    // The move is skipped when a folder with the new id already exists, so an
                    // existing folder is never overwritten, or when another row already uses the
                    // new id; the values then keep their old paths.
                    string stDuplicateError;
                    // Moves only when no folder with the new id exists and the ids have no
                    // duplicates, so an existing folder is never overwritten.
                    if (!Directory.Exists (stNewIdDirectory) && !Manager.CheckDuplicateStringId (_bList.Select (p => p.Id).ToList (), out stDuplicateError))
                    {
                        DirectoryOperation.MoveDirectory (stOldIdDirectory, stNewIdDirectory);
                        // Replaces the id where it appears as a whole path segment between
                        // slashes. Example: old "Logo", new "Icon" turns "L/Logo/de/a.png" into
                        // "L/Icon/de/a.png"; backslash paths are not matched.
                        string newValue = ((TableEntry)sender).Value.Replace ("/" + ((TableEntry)sender).OldId + "/", "/" + ((TableEntry)sender).Id + "/");
                        ((TableEntry)sender).Value = newValue;
                        // Written under the old id, because RenameId below still finds the entry
                        // by the old id and carries the updated strings to the new id.
                        this._table.SetNeutralString (((TableEntry)sender).OldId, newValue);
                        // Updates every non-neutral culture listed in the combo box the same way,
                        // so their paths point at the moved folder.
                        foreach (object o in _cboLanguage.Items)
                        {
                            CultureInfo cultureInfo = o as CultureInfo;
                            if (cultureInfo != null && !(cultureInfo is NeutralCulture))
                            {
                                string localizedString = this._table.GetLocalizedString (((TableEntry)sender).OldId, cultureInfo);
                                localizedString = localizedString.Replace (
                                    "/" + ((TableEntry)sender).OldId + "/",
                                    "/" + ((TableEntry)sender).Id + "/");
                                this._table.SetLocalizedString (((TableEntry)sender).OldId, cultureInfo, localizedString);
                            }
                        }
                        // Redraws the grid so the changed value is shown.
                        _lvTranslations.Refresh ();
                    }
                }
            }
            #endregion

            string error;
            List<TableEntry> ids = _bList.ToList ();
            // Runs for every id change and every table type, not only for folder moves.
            bool hasDuplicate = Manager.CheckDuplicateStringId (ids.Select (p => p.Id).ToList (), out error);
            if (hasDuplicate)
            {
                // On a duplicate, the handler is detached while the old id is restored, so the
                // restore does not re-enter this method; the table itself is left unchanged.
                APEnvironment.Engine.MessageService.Error (string.Format (Resources.TableDuplicatePlaceholdersError, this._table.GetType ().Name));
                ((TableEntry)sender).IdChanged -= OnTableEntryIdChanged;
                ((TableEntry)sender).Id = ((TableEntry)sender).OldId;
                ((TableEntry)sender).IdChanged += OnTableEntryIdChanged;
                return;
            }

            // Arguments go new id first, then old id.
            RenameId (((TableEntry)sender).Id, ((TableEntry)sender).OldId);
            
        }

        /// <summary>
        /// Moves the neutral and the localized strings of an existing id to the new id.
        /// </summary>
        private void RenameId (string stNewId, string stOldId)
        {
            // Ids not yet in the table, such as a new placeholder row, are not renamed here;
            // SaveChanges adds them later under their current id.
            if (this._table.GetIdList ().Contains (stOldId))
            {
                // The neutral and localized strings are read before DeleteEntry, because the
                // delete removes them under the old id.
                Dictionary<CultureInfo, string> localizations = this._table.GetLocalizations (stOldId);
                string neutralString = this._table.GetNeutralString (stOldId);
                this._table.DeleteEntry (stOldId);
                this._table.SetNeutralString (stNewId, neutralString);
                foreach (KeyValuePair<CultureInfo, string> localization in localizations)
                {
                    this._table.SetLocalizedString (stNewId, localization.Key, localization.Value);
                }
            }
        }

        private void OnDeleteValueToolStripMenuItemClick (object sender, EventArgs e)
        {
            // Acts on every selected row.
            DeleteStringTableEntry (_lvTranslations.SelectedRows);
        }

        /// <summary>
        /// In the neutral view, rows are removed and the id is deleted from the table; in other
        /// views, only the value is cleared, and the next SaveChanges deletes that culture's string
        /// because it is empty.
        /// </summary>
        private void DeleteStringTableEntry (DataGridViewSelectedRowCollection items)
        {
            foreach (var item in items)
            {
                TableEntry te = ((DataGridViewRow)item).DataBoundItem as TableEntry;
                if (te != null)
                {
                    // Clearing the value keeps the row, since every id still shows in a
                    // non-neutral culture.
                    if (IsPlaceholderReadOnly)
                    {
                        ((TableEntry) (_bs[_bs.IndexOf(te)])).Value = string.Empty;
                        _lvTranslations.Invalidate();
                    }
                    else
                    {
                        _bs.Remove(te);
                        // In this branch the culture is neutral, so null is passed and
                        // DeleteString removes the neutral entry.
                        this._table.DeleteString(te.Id, ((CultureInfo)_cboLanguage.SelectedValue).DisplayName.Equals("neutral", StringComparison.OrdinalIgnoreCase) ?
                            null : (CultureInfo)_cboLanguage.SelectedValue);
                    }
                    // The handlers are detached so the removed or cleared entry no longer drives
                    // renames or file copies.
                    te.IdChanged -= OnTableEntryIdChanged;
                    te.ValueChanged -= OnTableEntryValueChanged;
                }
            }
        }

        /// <summary>
        /// Save changes before the languageselection changes. This is done in the dropdown-event.
        /// </summary>
        private void OnCboLanguageDropDown (object sender, EventArgs e)
        {
            // With duplicate ids nothing is saved; toggling IntegralHeight twice forces the combo
            // box to redraw while it shows the error.
            if (CheckDuplicates ())
            {
                //refresh so that combobox shows duplicate error
                _cboLanguage.IntegralHeight = !_cboLanguage.IntegralHeight;
                _cboLanguage.IntegralHeight = !_cboLanguage.IntegralHeight;
            }
            else
            {
                // Saves the current language before the user can pick another one.
                if (!SaveChanges ())
                    return;
            }

           
            CultureInfo[] currentCulturesOnEngine = this._table.GetDefinedLanguages ();
            // Reloads the list, sorted by name, only when the number of languages in the table
            // differs from the number in the combo box, such as after another view added one.
            if (_cboLanguage.Items.Count != (currentCulturesOnEngine == null ? 0 : currentCulturesOnEngine.Length))
                SetLanguageDataSource (_table.GetDefinedLanguages (), true);
        }

        public bool SaveChanges ()
        {
            // Unsubscribed while writing, so each table change does not refill the grid and
            // replace _bList during the loop.
            _table.ItemChanged -= OnItemChanged;
            // Iterates over a copy, since refills and edits can replace or change _bList.
            foreach (var entry in _bList.ToList ())
            {
                // Rows with a null id or the placeholder id are never saved.
                if (entry.Id != null && !entry.Id.Equals (Resources.StringTableNewPlaceholder))
                {
                    if (!string.IsNullOrEmpty (entry.Value))
                    {
                        if (!IsPlaceholderReadOnly)
                        {
                            // In the neutral view the value is written as the neutral string and
                            // once more with a null culture, because the ternary yields null in
                            // this branch.
                            _table.SetNeutralString (entry.Id, entry.Value);
                            _table.SetLocalizedString (entry.Id, IsPlaceholderReadOnly ? (CultureInfo)_cboLanguage.SelectedValue : null, entry.Value);
                        }
                        else
                        {
                            // In a non-neutral view only that culture's localized string is
                            // written.
                            _table.SetLocalizedString (entry.Id, IsPlaceholderReadOnly ? (CultureInfo)_cboLanguage.SelectedValue : null, entry.Value);
                        }
                    }
                    else
                    {
                        // An empty value deletes the string for the selected culture, or the
                        // neutral string when the view is neutral.
                        _table.DeleteString (entry.Id, IsPlaceholderReadOnly ? (CultureInfo)_cboLanguage.SelectedValue : null);
                        // entry has been removed from the stringTable
                    }
                }
            }
            if (_table.GetType () == typeof (FileTable))
                DirectoryOperation.DeleteUnusedLocalizedFilesDirectories(_table.GetIdList());
            _table.ItemChanged += OnItemChanged;

            // Every path through the method returns true.
            return true;
        }

        private void OnBtnDeleteLanguageClick (object sender, EventArgs e)
        {
            DeleteLanguage ();
        }

        private void DeleteLanguage ()
        {
            // The delete button is enabled only for non-neutral cultures, so the neutral entry
            // itself is not removed here.
            CultureInfo currentinfo = (CultureInfo)_cboLanguage.SelectedValue;
            _table.DeleteLanguage (currentinfo);
            // The cast assumes DataSource is an array, which SetLanguageDataSource always assigns.
            List<CultureInfo> list = ((CultureInfo[])_cboLanguage.DataSource).ToList ();
            list.Remove (currentinfo);
            // A refresh from the remaining cultures sorts the list again and selects neutral,
            // which refills the grid.
            SetLanguageDataSource (list.ToArray (), true);
            if (_table.GetType () == typeof (FileTable))
                DeleteCultureFiles (currentinfo);
        }

        private void DeleteCultureFiles (CultureInfo culture)
        {
            // Deletes that culture's files for every id in the table, under the localized files
            // root.
            DirectoryOperation.DeleteCultureFiles (_table.GetIdList (), culture, DirectoryOperation.LocalizedFilesPath);
        }

        /// <summary>
        /// Rebuilds the language combo box and always ends with neutral selected; source must
        /// contain a culture whose DisplayName is "neutral" (ignoring case), or First throws
        /// InvalidOperationException.
        /// </summary>
        private void SetLanguageDataSource (CultureInfo[] source, bool bRefreshFromDatasource)
        {
            List<CultureInfo> infos = null;
            if (_cboLanguage.DataSource is CultureInfo[])
                infos = ((CultureInfo[]) _cboLanguage.DataSource).ToList ();
            // Clearing DataSource raises a selection change with nothing selected, which
            // FillDataGridView ignores.
            _cboLanguage.DataSource = null;

            if ((infos != null) && (!bRefreshFromDatasource))
            {
                // Merge mode keeps the current order and appends cultures not yet present.
                // Example: current [neutral, de] and source [neutral, de, fr] give [neutral, de,
                // fr], unsorted.
                infos.AddRange (source.Except (infos.ToList ()));
                _cboLanguage.DataSource = infos.ToArray ();
            }
            else
            {
                // A refresh, or a combo box that is still empty, uses source sorted by display
                // name.
                _cboLanguage.DataSource = source.ToList ().OrderBy (p => p.DisplayName).ToArray ();
            }
            _cboLanguage.DisplayMember = "DisplayName";
            
            // Selecting neutral raises SelectedValueChanged, which reloads the grid for the
            // neutral culture.
            _cboLanguage.SelectedItem = source.First (p => p.DisplayName.Equals ("neutral",StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Lets you select one new or existing culture. If the new langugage is added the combobox is filled new, so that the new language has the focus.
        /// </summary>
        private void OnBtnAddLanguageClick (object sender, EventArgs e)
        {
            // Commits a cell still in edit mode to its bound entry, so SaveChanges sees the typed
            // value.
            _lvTranslations.EndEdit ();
            if (!SaveChanges ())
                return;
            // The current cultures are passed to the dialog, and the chosen culture is appended to
            // this list.
            List<CultureInfo> languages = ((CultureInfo[]) _cboLanguage.DataSource).ToList ();
            using (CultureSelectionDialog dlg = new CultureSelectionDialog (languages))
            {
                if (dlg.ShowDialog (APEnvironment.FrameForm) == DialogResult.OK)
                {
                    languages.Add (dlg.SelectedCulture);
                    // Merge mode appends the new culture, but it also selects neutral, so the next
                    // line must run after it.
                    SetLanguageDataSource (languages.ToArray (), false);                    
                    // Selecting the new culture refills the grid with that culture's rows.
                    _cboLanguage.SelectedItem = dlg.SelectedCulture;      
                }
            }            
        }

        /// <summary>
        /// Saves changes if the mouse is pressed in the empty area of the datagridview. 
        /// </summary>
        private void OnLvTranslationsMouseDown (object sender, MouseEventArgs e)
        {
            // A hit type of None means the click landed outside every cell and header.
            if (_lvTranslations.HitTest (e.X, e.Y).Type == DataGridViewHitTestType.None)
            {   
                if (!SaveChanges ())
                    return;
                // Clearing the current cell ends any open edit.
                _lvTranslations.ClearSelection ();
                _lvTranslations.CurrentCell = null;
            }
        }

        private void OnBtnAddLanguageMouseHover (object sender, EventArgs e)
        {
            SetToolTip ((Button)sender, Resources.ButtonAddLanguageToolTipText);            
        }

        private void OnBtnDeleteLanguageMouseHover (object sender, EventArgs e)
        {
            SetToolTip ((Button)sender, Resources.ButtonDeleteLanguageToolTipText);
        }

        private static void SetToolTip (Control control, string text)
        {
            // A new ToolTip object is created on each hover to show the text.
            ToolTip ttTest = new ToolTip ();
            ttTest.SetToolTip (control, text);
        }

        /// <summary>
        /// Opens a filedialog in case the datagridview is configured for showing path and browse files.
        /// </summary>
        private void OnLvTranslationsCellContentClick (object sender, DataGridViewCellEventArgs e)
        {
            // Column 1 is the Value button column built by InitColumns.
            if (e.ColumnIndex == 1 && _columtype == DataGridViewValueColumnTypes.Button)
            {
                var currentRow = _lvTranslations.Rows[e.RowIndex];
                // The grid's row for new entries has no bound item yet, so the user is asked to
                // define the id first.
                if (((TableEntry) currentRow.DataBoundItem) == null)
                {
                    APEnvironment.Engine.MessageService.Information (Resources.PleaseDefineThePlaceholderFirstText);
                    return;
                }
                using(OpenFileDialog dlg = new OpenFileDialog())
                {
                    // The entry is touched only when a file was actually picked.
                    if (dlg.ShowDialog (APEnvironment.FrameForm) == DialogResult.OK && !string.IsNullOrEmpty(dlg.FileName))
                    {
                        ((TableEntry)currentRow.DataBoundItem).ValueChanged += this.OnTableEntryValueChanged;
                        ((DataGridViewButtonCell)_lvTranslations.Rows[e.RowIndex].Cells[e.ColumnIndex]).UseColumnTextForButtonValue = false;
                        // The bound cell passes the path to TableEntry.Value; ValueChanged is
                        // attached only around this assignment, so the copy runs for file-dialog
                        // picks and not for typed or loaded values.
                        _lvTranslations.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = (object)dlg.FileName;
                        ((TableEntry)currentRow.DataBoundItem).ValueChanged -= this.OnTableEntryValueChanged;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Removes every handler this control added to the grid, list, table and view before the
        /// base dispose, so those objects no longer call into a disposed control.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            _lvTranslations.DataError -= _lvTranslations_DataError;
            _lvTranslations.SizeChanged -= OnTranslationsSizeChanged;
            _lvTranslations.ColumnWidthChanged -= OnLvTranslationsColumnWidthChanged;
            _bList.AddingNew -= OnBindingListAddingNew;
            _table.ItemChanged -= OnItemChanged;
            PackageDesignerView designerView = _view as PackageDesignerView;
            if (designerView != null)
                designerView.StringTableShown -= OnStringTableShown;
            // The designer container owns the context menu and is disposed only on an explicit
            // dispose.
            if (disposing && (components != null))
            {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        private void InitializeComponent ()
        {
            // Designer-style layout; runs once from the constructor before any data is bound.
            this.components = new System.ComponentModel.Container ();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (TableControl));
            this._cboLanguage = new System.Windows.Forms.ComboBox ();
            this._btnAddLanguage = new System.Windows.Forms.Button ();
            this._btnDeleteLanguage = new System.Windows.Forms.Button ();
            this._cmTranslations = new System.Windows.Forms.ContextMenuStrip (this.components);
            this.addValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
            this.deleteValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem ();
            this._lvTranslations = new System.Windows.Forms.DataGridView ();
            this._cmTranslations.SuspendLayout ();
            ((System.ComponentModel.ISupportInitialize) (this._lvTranslations)).BeginInit ();
            this.SuspendLayout ();
            // 
            // _cboLanguage
            // 
            this._cboLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // Position, size and text for each control come from the control's resource file.
            resources.ApplyResources (this._cboLanguage, "_cboLanguage");
            this._cboLanguage.Name = "_cboLanguage";
            // The drop-down opening is the save point before the language changes.
            this._cboLanguage.DropDown += new System.EventHandler (this.OnCboLanguageDropDown);
            // Every change of selected language refills the grid.
            this._cboLanguage.SelectedValueChanged += new System.EventHandler (this.OnLanguageSelectedValueChanged);
            // 
            // _btnAddLanguage
            // 
            this._btnAddLanguage.Image = Resources.GrantPermissionSmall;
            resources.ApplyResources (this._btnAddLanguage, "_btnAddLanguage");
            this._btnAddLanguage.Name = "_btnAddLanguage";
            this._btnAddLanguage.UseVisualStyleBackColor = true;
            this._btnAddLanguage.Click += new System.EventHandler (this.OnBtnAddLanguageClick);
            this._btnAddLanguage.MouseHover += new System.EventHandler (this.OnBtnAddLanguageMouseHover);
            // 
            // _btnDeleteLanguage
            // 
            this._btnDeleteLanguage.Image = Resources.Delete;
            resources.ApplyResources (this._btnDeleteLanguage, "_btnDeleteLanguage");
            this._btnDeleteLanguage.Name = "_btnDeleteLanguage";
            this._btnDeleteLanguage.UseVisualStyleBackColor = true;
            this._btnDeleteLanguage.Click += new System.EventHandler (this.OnBtnDeleteLanguageClick);
            this._btnDeleteLanguage.MouseHover += new System.EventHandler (this.OnBtnDeleteLanguageMouseHover);
            // 
            // _cmTranslations
            // 
            this._cmTranslations.Items.AddRange (new System.Windows.Forms.ToolStripItem[] {
                this.addValueToolStripMenuItem,
                this.deleteValueToolStripMenuItem});
            this._cmTranslations.Name = "contextMenuStrip1";
            resources.ApplyResources (this._cmTranslations, "_cmTranslations");
            this._cmTranslations.Opening += new System.ComponentModel.CancelEventHandler (this.OnContextMenuTranslationsOpening);
            // 
            // addValueToolStripMenuItem
            // 
            this.addValueToolStripMenuItem.Image = Resources.GrantPermissionSmall;
            this.addValueToolStripMenuItem.Name = "addValueToolStripMenuItem";
            resources.ApplyResources (this.addValueToolStripMenuItem, "addValueToolStripMenuItem");
            // Set after ApplyResources, so this text replaces any text from the resource file.
            this.addValueToolStripMenuItem.Text = Resources.ContextMenuAddText;
            this.addValueToolStripMenuItem.Click += new System.EventHandler (this.OnAddValueToolStripMenuItemClick);
            // 
            // deleteValueToolStripMenuItem
            // 
            this.deleteValueToolStripMenuItem.Image = Resources.Delete;
            this.deleteValueToolStripMenuItem.Name = "deleteValueToolStripMenuItem";
            resources.ApplyResources (this.deleteValueToolStripMenuItem, "deleteValueToolStripMenuItem");
            this.deleteValueToolStripMenuItem.Text = Resources.ContextMenuDeleteText;
            this.deleteValueToolStripMenuItem.Click += new System.EventHandler (this.OnDeleteValueToolStripMenuItemClick);
            // 
            // _lvTranslations
            // 
            resources.ApplyResources (this._lvTranslations, "_lvTranslations");
            this._lvTranslations.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._lvTranslations.ContextMenuStrip = this._cmTranslations;
            // Cells enter edit mode as soon as they get focus, so edits begin without a double
            // click.
            this._lvTranslations.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this._lvTranslations.Name = "_lvTranslations";
            this._lvTranslations.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler (this.OnLvTranslationsCellContentClick);
            // Clicks in the empty grid area save the edits and clear the selection.
            this._lvTranslations.MouseDown += new System.Windows.Forms.MouseEventHandler (this.OnLvTranslationsMouseDown);
            // 
            // TableControl
            // 
            resources.ApplyResources (this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add (this._lvTranslations);
            this.Controls.Add (this._btnDeleteLanguage);
            this.Controls.Add (this._btnAddLanguage);
            this.Controls.Add (this._cboLanguage);
            this.Name = "TableControl";
            this._cmTranslations.ResumeLayout (false);
            ((System.ComponentModel.ISupportInitialize) (this._lvTranslations)).EndInit ();
            this.ResumeLayout (false);
        }
    }
}
