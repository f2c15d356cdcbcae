/*
 * Builds the source list, the name and location inputs and a button column in code. Every change
 * goes through the shared RepositorySourceList, after which FillSources rebuilds the list box from
 * it and keeps the affected source selected. UpdateControlStates recomputes the enabled buttons
 * after every selection change, text change and refill, so each handler can rely on the state its
 * button requires.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Edits the list of device repository sources: add a folder under a name, remove a source
	/// that is not internal, move a source up or down (the order of lookups).
	/// </summary>
	internal class EditRepositoryLocationsDialog : Form
	{
		private readonly ListBox _sourcesList = new ListBox();
		private readonly TextBox _nameTextBox = new TextBox();
		private readonly TextBox _locationTextBox = new TextBox();
		private readonly Button _addButton = new Button();
		private readonly Button _removeButton = new Button();
		private readonly Button _moveUpButton = new Button();
		private readonly Button _moveDownButton = new Button();

		public EditRepositoryLocationsDialog()
		{
			Text = "Device Repository Locations";
			Width = 560;
			Height = 360;
			StartPosition = FormStartPosition.CenterParent;
			_sourcesList.Dock = DockStyle.Fill;
			_sourcesList.SelectedIndexChanged += delegate { UpdateControlStates(); };

			TableLayoutPanel input = new TableLayoutPanel { Dock = DockStyle.Bottom, ColumnCount = 2, AutoSize = true };
			input.Controls.Add(new Label { Text = "Name", AutoSize = true });
			input.Controls.Add(_nameTextBox);
			input.Controls.Add(new Label { Text = "Location", AutoSize = true });
			input.Controls.Add(_locationTextBox);
			// Both text boxes get the same width.
			_nameTextBox.Width = _locationTextBox.Width = 400;
			_nameTextBox.TextChanged += delegate { UpdateControlStates(); };
			_locationTextBox.TextChanged += delegate { UpdateControlStates(); };

			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, AutoSize = true };
			AddButton(buttons, _addButton, "Add", delegate { OnAdd(); });
			AddButton(buttons, _removeButton, "Remove", delegate { OnRemove(); });
			AddButton(buttons, _moveUpButton, "Move Up", delegate { OnMove(-1); });
			AddButton(buttons, _moveDownButton, "Move Down", delegate { OnMove(1); });
			Button close = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
			buttons.Controls.Add(close);
			CancelButton = close;

			// The Fill list is added first, so the docked button column and input panel added
			// after it are laid out first and the list takes the remaining space.
			Controls.Add(_sourcesList);
			Controls.Add(buttons);
			Controls.Add(input);
			// Starts with nothing selected, so only Add can become enabled, once both texts are
			// filled.
			FillSources(null);
		}

		private static void AddButton(Control parent, Button button, string stText, EventHandler click)
		{
			button.Text = stText;
			button.Click += click;
			parent.Controls.Add(button);
		}

		private static RepositorySourceList Sources
		{
			get
			{
				// Reading Sources initializes the repository, which fills the source list.
				APEnvironment.DeviceRepository.Sources.GetType();
				return APEnvironment.DeviceRepository.SourceList;
			}
		}

		private IRepositorySource SelectedSource
		{
			get { return _sourcesList.SelectedItem as IRepositorySource; }
		}

		private void FillSources(IRepositorySource selected)
		{
			// The list box shows the source objects themselves, in the order of the shared list.
			_sourcesList.Items.Clear();
			foreach (IRepositorySource source in Sources)
				_sourcesList.Items.Add(source);
			// With null, nothing stays selected after the refill.
			_sourcesList.SelectedItem = selected;
			UpdateControlStates();
		}

		private void UpdateControlStates()
		{
			IRepositorySource source = SelectedSource;
			int nIndex = _sourcesList.SelectedIndex;
			// Add needs both a name and a location; text that is only whitespace counts as empty.
			_addButton.Enabled = _nameTextBox.Text.Trim().Length > 0 && _locationTextBox.Text.Trim().Length > 0;
			// Internal sources cannot be removed.
			_removeButton.Enabled = source != null && !source.Internal;
			// Move Up is off for the first row and Move Down for the last; with three sources and
			// index 1 selected, both are on. With nothing selected the index is -1 and source is
			// null, so both are off.
			_moveUpButton.Enabled = source != null && nIndex > 0;
			_moveDownButton.Enabled = source != null && nIndex < _sourcesList.Items.Count - 1;
		}

		private void OnAdd()
		{
			// The source is created under the trimmed name, then given its location made absolute
			// against the current directory and stored as a file URI string.
			IRepositorySource source = Sources.AddRepositorySource(_nameTextBox.Text.Trim());
			source.LocationUrl = new Uri(System.IO.Path.GetFullPath(_locationTextBox.Text.Trim())).ToString();
			// Clearing the texts raises TextChanged, which disables Add again.
			_nameTextBox.Text = _locationTextBox.Text = string.Empty;
			FillSources(source);
		}

		private void OnRemove()
		{
			// Remove is enabled only with a non-internal selection, so SelectedSource is not null
			// here.
			Sources.RemoveRepositorySource(SelectedSource);
			FillSources(null);
		}

		private void OnMove(int nDelta)
		{
			IRepositorySource source = SelectedSource;
			// The target index is the current index plus -1 or +1, and the button states keep it
			// within 0..Count-1; e.g. index 0 never reaches here through Move Up.
			Sources.MoveRepositorySource(source, _sourcesList.SelectedIndex + nDelta);
			// Keeps the moved source selected at its new position.
			FillSources(source);
		}
	}
}
