/*
 * Shows a box's parameters in a grid in which only the Value column can be edited, and records
 * each edit by parameter id. SetParameters stores the parameters and refills the grid; Refresh
 * rebuilds the rows and shows an edited value in place of the parameter's own. Closing the form
 * raises ViewClosing, and ChangedParameters then holds the edits for whoever handles it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The editor's own view of the parameters of a box: a table of name, type, value (editable),
	/// unit and description. The values changed in it go back through the presenter when it closes.
	/// </summary>
	internal class EditParametersDialog : Form, ICFCParameterView
	{
		private readonly DataGridView _grid = new DataGridView();
		private readonly Dictionary<long, string> _changedParameters = new Dictionary<long, string>();
		private readonly List<ICFCParameter2> _parameters = new List<ICFCParameter2>();
		private CFCParameterPresenter _presenter;
		/// <summary>
		/// True while Refresh fills the grid, so that any CellValueChanged raised while filling is
		/// not taken as a user edit.
		/// </summary>
		private bool _bFilling;

		public EditParametersDialog()
		{
			Text = Strings.EditParametersCommand_Name;
			Width = 600;
			Height = 300;
			_grid.Dock = DockStyle.Fill;
			_grid.AllowUserToAddRows = false;
			_grid.AllowUserToDeleteRows = false;
			_grid.Columns.Add("Name", "Name");
			_grid.Columns.Add("Type", "Type");
			_grid.Columns.Add("Value", "Value");
			_grid.Columns.Add("Unit", Strings.ParameterUnitDescription);
			_grid.Columns.Add("Description", Strings.ParameterCategoryDescription);
			foreach (DataGridViewColumn column in _grid.Columns)
				column.ReadOnly = column.Name != "Value";
			_grid.CellValueChanged += OnCellValueChanged;
			Controls.Add(_grid);
			FormClosing += (s, e) => { if (ViewClosing != null) ViewClosing(this, EventArgs.Empty); };
		}

		public event EventHandler<EventArgs> ViewClosing;

		/// <summary>
		/// The values edited, by parameter id.
		/// </summary>
		public IDictionary<long, string> ChangedParameters
		{
			get { return _changedParameters; }
		}

		public void Initialize(ICFCParameterPresenter presenter)
		{
			// A presenter of any other type leaves _presenter null.
			_presenter = presenter as CFCParameterPresenter;
		}

		public void Execute()
		{
			// Show is modeless, so Execute returns at once; edits arrive later through the grid
			// events.
			Show();
		}

		public void SetParameters(LDictionary<ICFCParameter2, ICFCWatchBox> parameterToWatchBox)
		{
			_parameters.Clear();
			_parameters.AddRange(parameterToWatchBox.Keys);
			Refresh();
		}

		public override void Refresh()
		{
			_bFilling = true;
			try
			{
				_grid.Rows.Clear();
				foreach (ICFCParameter2 parameter in _parameters)
				{
					string stValue;
					// Edits survive a refill: a parameter with id 7 edited to "5" still shows "5"
					// after SetParameters is called again, since _changedParameters is never
					// cleared.
					if (!_changedParameters.TryGetValue(parameter.Id, out stValue))
						stValue = parameter.Value;
					int nRow = _grid.Rows.Add(parameter.Identifier, parameter.Type != null ? parameter.Type.ToString() : string.Empty, stValue, parameter.Unit, parameter.Description);
					_grid.Rows[nRow].Tag = parameter;
				}
			}
			finally
			{
				_bFilling = false;
			}
			base.Refresh();
		}

		private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Events for the header row report a negative row index and are ignored.
			if (_bFilling || e.RowIndex < 0)
				return;
			ICFCParameter2 parameter = _grid.Rows[e.RowIndex].Tag as ICFCParameter2;
			if (parameter != null)
				_changedParameters[parameter.Id] = Convert.ToString(_grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
		}
	}
}
