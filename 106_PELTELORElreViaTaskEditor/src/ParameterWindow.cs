/*
 * Abstract table editor for a task's parameters. Each row pairs an optional configured definition,
 * taken from the IParamList given to SetParameterConfig, with an optional stored instance taken
 * from the editor's object. RebuildTable merges both sources into rows. SetRow renders one row and
 * hangs a shared ParameterTag on its cells. OnParameterList_AfterCellEdit writes each edit back to
 * the list of the editor's modifiable object, and subclasses only choose which instance list of
 * the task is shown by overriding GetInstances. The editor must be set, through the constructor or
 * SetEditor, before any rebuild, edit or add, because every instance lookup goes through it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.ControlsContrib.Menus;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.TaskEditor
{
	public abstract class ParameterWindow : UserControl
	{
		/// <summary>
		/// Configured parameter definitions; while null, rows come only from stored instances.
		/// </summary>
		private PELTELOR.ElreVia.TaskConfig.IParamList _parameterConfig;
		private TaskEditor _editor;

		/// <summary>
		/// These indices must match the order in which InitializeComponent adds the four column
		/// headers: name, type, value, description.
		/// </summary>
		private const int INDEX_NAME_COLUMN				= 0;
		private const int INDEX_TYPE_COLUMN				= 1;
		private const int INDEX_VALUE_COLUMN			= 2;
		private const int INDEX_DESCRIPTION_COLUMN		= 3;
		private const int NUM_COLUMNS					= 4;

		/// <summary>
		/// One instance is shared by all four cells of a row; Name is the key later passed to
		/// FindParameter, and Configuration is null for rows that have no definition.
		/// </summary>
		private class ParameterTag
		{
			private PELTELOR.ElreVia.TaskConfig.IParameterBase _paramConfig = null;
			private string _paramName = "";

			public ParameterTag(PELTELOR.ElreVia.TaskConfig.IParameterBase config)
			{
				Configuration = config;
			}

			public string Name
			{
				get
				{
					return _paramName;
				}
				set
				{
					_paramName = value;
				}
			}

			public PELTELOR.ElreVia.TaskConfig.IParameterBase Configuration
			{
				get
				{
					return _paramConfig;
				}
				set
				{
					_paramConfig = value;
				}
			}
		}
        
		public ParameterWindow(TaskEditor editor)
		{
			InitializeComponent();
			_editor = editor;
		}

        /// <summary>
        /// Paramterwindow needs the editor to get a writable Object for changing a paramter or to 
        /// show a readable objekt
        /// </summary>
        /// <param name="editor"></param>
		public void SetEditor(TaskEditor editor)
		{
			_editor = editor;
		}
        
		public void SetObject(int nProjectHandle, System.Guid objectGuid)
		{
			// Rows are rebuilt from the objects the editor currently returns.
			RebuildTable();
		}

		/// <summary>
		/// The flag is handed to EndEdit inverted: committing passes false and discarding passes
		/// true, the same value RebuildTable passes before it clears the table.
		/// </summary>
		public void Save(bool bCommit)
		{
			if (bCommit)
				_parameterList.EndEdit(false);
			else
				_parameterList.EndEdit(true);
		}

		/// <summary>
		/// Chooses which of the task's parameter lists this window shows; it is reached only
		/// through GetInstancesInternal, with a non-null task.
		/// </summary>
		protected abstract PELTELOR.ElreVia.TaskConfig.IParamInstanceList GetInstances(PELTELOR.ElreVia.TaskConfig.ITaskObject task);

		public System.Windows.Forms.Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Positions are not supported: Select and GetSelection always report failure, and
		/// ComparePositions treats every pair as equal.
		/// </summary>
		public bool Select(long lPosition)
		{
			return false;
		}

		public bool GetSelection(out long lPosition)
		{
			lPosition = -1;
			return false;
		}

		public int ComparePositions(long nPosition1, long nPosition2)
		{
			return 0;
		}
		
		public void SetParameterConfig(PELTELOR.ElreVia.TaskConfig.IParamList paramConfig)
		{
			_parameterConfig = paramConfig;
			RebuildTable();
		}
		
		public void RebuildTable()
		{
			// Ends any open cell edit, with the same flag Save uses to discard, before the cells
			// are cleared.
			_parameterList.EndEdit(true);
			_parameterList.BeginUpdate();
			try
			{
				_parameterList.Cells.Clear();

				IParamInstanceList instancesToRead = GetInstancesToRead();
				if (instancesToRead != null)
				{
					// The Remove calls below act on the object ShallowCopy returns; after the
					// first loop it holds only instances that no configured name matched.
					instancesToRead = instancesToRead.ShallowCopy();
				}

				if (_parameterConfig != null)
				{              
					// Example: definitions A and B with stored instances B and X give three rows
					// in this order: A with an empty value, B with its stored value, and X as
					// instance only, with editable name and description.
					foreach (PELTELOR.ElreVia.TaskConfig.IParameterBase config in _parameterConfig)
					{
						PELTELOR.ElreVia.TaskConfig.IParamInstance instance = null;
						if (instancesToRead != null)
						{
							instance = (PELTELOR.ElreVia.TaskConfig.IParamInstance)instancesToRead.FindParameter(config.Name);
							if (instance != null)
							{
								instancesToRead.Remove(instance);
							}
						}
						// instance stays null when nothing is stored under the definition's name,
						// and SetRow then shows an empty value.
						AddRow(instance, config);
					}
				}

				if (instancesToRead != null)
				{
					// Leftover instances get rows without a definition, so their type shows N/A
					// and their name is editable.
					foreach (PELTELOR.ElreVia.TaskConfig.IParamInstance instanceConfig in instancesToRead)
					{
						AddRow(instanceConfig, null);
					}				
				}
			}
			finally
			{
				_parameterList.EndUpdate();
			}
		}
		
		protected int AddRow(PELTELOR.ElreVia.TaskConfig.IParamInstance instance, PELTELOR.ElreVia.TaskConfig.IParameterBase config)
		{
			int nRow = _parameterList.Cells.AddRow();
			SetRow(nRow, instance, config);
			return nRow;
		}

		protected void SetRow(int nRow, PELTELOR.ElreVia.TaskConfig.IParamInstance instance, PELTELOR.ElreVia.TaskConfig.IParameterBase config)
		{
			// At least one source is required: the row name comes from config when present,
			// otherwise from instance.
			Debug.Assert(instance != null || config != null);

			TableCellMatrix matrix = _parameterList.Cells;
			// Cells are created only when missing, so re-rendering an existing row after an edit
			// reuses its cells.
			for (int i = 0; i < NUM_COLUMNS; i++)
			{
				if (matrix[nRow, i] == null)
					matrix[nRow, i] = new TableCell();
			}
			TableCell nameCell = matrix[nRow, INDEX_NAME_COLUMN];
			TableCell descCell = matrix[nRow, INDEX_DESCRIPTION_COLUMN];
			TableCell typeCell = matrix[nRow, INDEX_TYPE_COLUMN];
			TableCell valueCell = matrix[nRow, INDEX_VALUE_COLUMN];
			
			string stType;
			string[] astChoices;
			GetParamType(config, out stType, out astChoices);
			// A fresh tag replaces the old one on every render and carries the name current at
			// render time.
			ParameterTag tag = new ParameterTag(config);
			tag.Name = (config == null)? instance.Name : config.Name;
			nameCell.Tag = tag;
			descCell.Tag = tag;
			typeCell.Tag = tag;
			valueCell.Tag = tag;

			// Definition rows lock name and description and grey them out; only their value can be
			// edited.
			if (config != null)
			{
				nameCell.Value = config.Name;
				nameCell.NoEdit = true;
				nameCell.ForeColor = SystemColors.GrayText;
				descCell.Value = config.Description;
				descCell.NoEdit = true;
				descCell.ForeColor = SystemColors.GrayText;
			}
			else
			{
				nameCell.Value = instance.Name;
				descCell.Value = instance.Description;
			}

			valueCell.Value = (instance != null)? instance.Value : string.Empty;
			// The value editor is built from the choices GetParamType returned, for example TRUE
			// and FALSE for a BOOL definition.
			valueCell.Editor = new EditableChoiceTableCellEditor(astChoices, false);
			typeCell.Value = stType;
			typeCell.ForeColor = SystemColors.GrayText;
		}

		protected void GetParamType(PELTELOR.ElreVia.TaskConfig.IParameterBase config, out string type, out string[] choices)
		{
			// Instance-only rows and unknown definition types both report N/A with no choices.
			if (config == null)
			{
				type = "N/A";
				choices = new string[] { };
				return;
			}
			
			if (config is PELTELOR.ElreVia.TaskConfig.BoolParamConfig)
			{
				type = "BOOL";
				choices = new string[] {"TRUE", "FALSE"};
			}
			else if (config is PELTELOR.ElreVia.TaskConfig.TextParamConfig)
			{
				type = "STRING";
				choices = new string[] {};
			}
			else if (config is PELTELOR.ElreVia.TaskConfig.ChoiceParamConfig)
			{
				type = "CHOICE";
				choices = ((PELTELOR.ElreVia.TaskConfig.ChoiceParamConfig)config).ChoiceValues;
			}
			else
			{
				type = "N/A";
				choices = new string[] {};
			}
		}
		
		protected PELTELOR.ElreVia.TaskConfig.IParamInstanceList GetInstancesToRead()
		{
			// Reads go through the editor's readable object and writes through
			// GetInstancesToModify; both return null when the editor has no object or its Object
			// is null.
			return GetInstancesInternal(_editor.GetObjectToRead());
		}
		
		protected PELTELOR.ElreVia.TaskConfig.IParamInstanceList GetInstancesToModify()
		{
			return GetInstancesInternal(_editor.GetObjectToModify());
		}
		
		protected PELTELOR.ElreVia.TaskConfig.IParamInstanceList GetInstancesInternal(PELTELOR.ElreVia.Core.Objects.IMetaObject meta)
		{
			if (meta == null)
				return null;

			// A direct cast, so an object that is not an ITaskObject throws InvalidCastException.
			PELTELOR.ElreVia.TaskConfig.ITaskObject task = (PELTELOR.ElreVia.TaskConfig.ITaskObject)meta.Object;
		
			if (task == null)
				return null;
				
			return GetInstances(task);
		}

		/// <summary>
		/// A name counts as taken if it appears among the stored instances or among the configured
		/// definitions.
		/// </summary>
		private bool ParameterExists(string stName, PELTELOR.ElreVia.TaskConfig.IParamInstanceList instances)
		{
			if (instances.FindParameter(stName) != null)
			{
				return true;
			}
			if (_parameterConfig != null && _parameterConfig.FindParameter(stName) != null)
			{
				return true;
			}
			return false;
		}
		
		private void OnParameterList_AfterCellEdit(object sender, CellEditEventArgs e)
		{
			// Every cell carries the tag set by SetRow, so this cast yields the row's parameter
			// name and definition.
			ParameterTag tag = (ParameterTag)e.Cell.Tag;
			int nRow = e.Cell.Row;
			int nCol = e.Cell.Column;
			Debug.Assert(tag != null);

			PELTELOR.ElreVia.TaskConfig.IParamInstanceList instances = GetInstancesToModify();
			if (instances == null)
			{
				// With no modifiable object the edit is cancelled.
				e.CancelEdit = true;
				return;
			}

			// A definition row with nothing stored yet has no instance; one is created on the
			// first edit and seeded with the definition's name, description and XML id.
			PELTELOR.ElreVia.TaskConfig.IParamInstance instance = (PELTELOR.ElreVia.TaskConfig.IParamInstance)instances.FindParameter(tag.Name);
			if (instance == null)
			{
				instance = instances.AddNewParameter();
				instance.Name = tag.Name;
				if (tag.Configuration != null)
				{
					instance.Description = tag.Configuration.Description;
					instance.XMLId = tag.Configuration.XMLId;
				}
			}

			if (e.Value != null)
			{
				switch (nCol)
				{
					case INDEX_NAME_COLUMN:
						string stNewValue = (string)e.Value;
						// Keeping the same name is always allowed; a new name must not collide
						// with any stored instance or definition.
						if (instance.Name == stNewValue || !ParameterExists(stNewValue, instances))
						{
							instance.Name = stNewValue;
						}
						else
						{
							string str = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MsgDuplicateParameterName");
							APEnvironment.Engine.MessageService.Error(str);
							e.CancelEdit = true;
							// After the error message the same cell is reopened for editing so
							// another name can be entered.
							_parameterList.BeginEdit(nRow, nCol);
							return;
						}
						break;
					case INDEX_DESCRIPTION_COLUMN:
						instance.Description = (string)e.Value;
						break;
					case INDEX_VALUE_COLUMN:
						instance.Value = (string)e.Value;
						break;
				}
				// Re-renders the row from the updated instance, which also gives the row a new tag
				// with the current name.
				SetRow(nRow, instance, tag.Configuration);
			}

			// A definition row whose value is now empty loses its stored instance; the row stays,
			// showing the definition with an empty value.
			if (tag.Configuration != null && instance.Value.Length == 0)
			{
				instances.Remove(instance);
			}

			// A row with empty name, description and value is removed from both the list and the
			// table, which is how a newly added row left unfilled disappears.
			if (instance.Name.Length == 0 && instance.Description.Length == 0 && instance.Value.Length == 0)
			{
				instances.Remove(instance);
				_parameterList.Cells.RemoveRow(nRow);
			}
		}
		
		/// <summary>
		/// Redraws the cell's row from the readable object, replacing what the cells show; a
		/// parameter not found there is drawn with an empty value.
		/// </summary>
		protected void Restore(TableCell cell)
		{
			PELTELOR.ElreVia.TaskConfig.IParamInstanceList instances = GetInstancesToRead();
			if (instances != null)
			{
				ParameterTag tag = (ParameterTag)cell.Tag;
				PELTELOR.ElreVia.TaskConfig.IParamInstance instance = 
					(PELTELOR.ElreVia.TaskConfig.IParamInstance)instances.FindParameter(tag.Name);
				SetRow(cell.Row, instance, tag.Configuration);
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}

        protected void AddParameter()
		{
			// The new instance starts empty and its row has no definition, so its name cell is
			// editable and editing starts there at once.
			PELTELOR.ElreVia.TaskConfig.IParamInstanceList instances = GetInstancesToModify();
			if (instances != null)
			{
				PELTELOR.ElreVia.TaskConfig.IParamInstance instance = instances.AddNewParameter();
				int nRow = AddRow(instance, null);
				_parameterList.EnsureVisible(nRow, INDEX_NAME_COLUMN);
                _parameterList.BeginEdit(nRow, INDEX_NAME_COLUMN);
			}
		}

		#region Vom Designer generiert
		private System.ComponentModel.IContainer components;

		private Controls.Controls.TableView _parameterList;
        private Controls.Controls.TableColumnHeader _nameColumn;
        private Controls.Controls.TableColumnHeader _typeColumn;
        private Controls.Controls.TableColumnHeader _valueColumn;
        private Controls.Controls.TableColumnHeader _descriptionColumn;
		
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterWindow));
            this._parameterList = new Controls.Controls.TableView();
            this._nameColumn = new Controls.Controls.TableColumnHeader(this.components);
            this._typeColumn = new Controls.Controls.TableColumnHeader(this.components);
            this._valueColumn = new Controls.Controls.TableColumnHeader(this.components);
            this._descriptionColumn = new Controls.Controls.TableColumnHeader(this.components);
            this.SuspendLayout();
            // 
            // _parameterList
            // 
            this._parameterList.AccessibleDescription = null;
            this._parameterList.AccessibleName = null;
            resources.ApplyResources(this._parameterList, "_parameterList");
            this._parameterList.BackColor = System.Drawing.SystemColors.Window;
            this._parameterList.BackgroundImage = null;
            this._parameterList.Columns.Add(this._nameColumn);
            this._parameterList.Columns.Add(this._typeColumn);
            this._parameterList.Columns.Add(this._valueColumn);
            this._parameterList.Columns.Add(this._descriptionColumn);
            this._parameterList.Font = null;			
            this._parameterList.Name = "_parameterList";
            this._parameterList.SelectedRows = new int[0];
            this._parameterList.AfterCellEdit += new Controls.Controls.TableView.AfterCellEditHandler(this.OnParameterList_AfterCellEdit);
            this._parameterList.ContextMenuTrigger += new Controls.Controls.TableView.ContextMenuHandler(this.OnParameterList_ContextMenuTrigger);
            // 
            // _nameColumn
            // 
            this._nameColumn.Editor = null;
            this._nameColumn.Renderer = null;
            this._nameColumn.Sorter = null;
            this._nameColumn.Text = "Name";
            this._nameColumn.Value = null;
            // 
            // _typeColumn
            // 
            this._typeColumn.Editor = null;
            this._typeColumn.NoEdit = true;
            this._typeColumn.Renderer = null;
            this._typeColumn.Sorter = null;
            this._typeColumn.Text = "Typ";
            this._typeColumn.Value = null;
            this._typeColumn.Width = 66;
            // 
            // _valueColumn
            // 
            this._valueColumn.Editor = null;
            this._valueColumn.Renderer = null;
            this._valueColumn.Sorter = null;
            this._valueColumn.Text = "Wert";
            this._valueColumn.Value = null;
            // 
            // _descriptionColumn
            // 
            this._descriptionColumn.Editor = null;
            this._descriptionColumn.Renderer = null;
            this._descriptionColumn.Sorter = null;
            this._descriptionColumn.Text = "Beschreibung";
            this._descriptionColumn.Value = null;
            this._descriptionColumn.Width = 113;
            // 
            // ParameterWindow
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this._parameterList);
            this.Font = null;
            this.Name = "ParameterWindow";
            this.ResumeLayout(false);

		}
		#endregion
		#region TableView context menu
		
		private void OnParameterList_ContextMenuTrigger(object sender, TableViewExContextMenuEventArgs e)
		{
			PopupMenu menu = new PopupMenu();
			menu.MenuCommands.Add(new MenuCommand("Add parameter"));
			// ClientPosition is relative to the table, while TrackPopup is given screen
			// coordinates.
			Point clientPos = _parameterList.PointToScreen(e.ClientPosition);
			MenuCommand command = menu.TrackPopup(clientPos);
			// The menu holds a single command, so any chosen command means adding a parameter.
			if (command != null)
			{
				AddParameter();
			}
		}
		
		public void Initialize(Boolean firstCall)
		{

			this._parameterList.Name = "Parameter List";
		}


        #endregion

    }
}
