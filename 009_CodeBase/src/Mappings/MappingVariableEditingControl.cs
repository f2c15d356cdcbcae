namespace CodeBase.Mappings
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Windows.Forms;
	using CodeBase.Extensions;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.IECTextEditor;
	using PELTELOR.ElreVia.LibManObject;

	/// <summary>
	/// Provides support for editing the value of the cell to which the editor is currently applied.
	/// </summary>
	public class MappingVariableEditingControl : Panel, IDataGridViewEditingControl
	{
		/// <summary>
		/// Editor interface
		/// </summary>
		private ISingleLineIECTextEditor3 _editor;

		/// <summary>
		/// Gets or sets the zero-based row index of the cell being edited.
		/// </summary>
		public int EditingControlRowIndex
		{
			// Set by the grid before editing starts.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the formatted value of the cell being edited.
		/// </summary>
		public object EditingControlFormattedValue
		{
			get
			{
				return this.Value;
			}

			set
			{
				// Any non-string value, including null, is stored as an empty string.
				if (value is string valueAsString)
				{
					this.Value = valueAsString;
					return;
				}

				this.Value = string.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the value of the editing control.
		/// </summary>
		public string Value
		{
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating whether the cell's editing control must be repositioned when its value changes.
		/// </summary>
		public bool RepositionEditingControlOnValueChange
		{
			get
			{
				// Always true, so the grid repositions the panel after each value change.
				return true;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="DataGridView"/> that contains the cell being edited.
		/// </summary>
		public DataGridView EditingControlDataGridView
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the value of the editing control has changed.
		/// </summary>
		public bool EditingControlValueChanged
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the <see cref="Cursor"/> to use when the mouse pointer is over the <see cref="EditingPanel"/>.
		/// </summary>
		[SuppressMessage(
			"Microsoft.StyleCop.CSharp.ReadabilityRules",
			"SA1100:DoNotPrefixCallsWithBaseUnlessLocalImplementationExists",
			Justification = "The call to the base.Cursor property must call the base class in order to ensure the correct behavior.")]
		public Cursor EditingPanelCursor
		{
			get
			{
				return base.Cursor;
			}
		}

		/// <summary>
		/// Returns the formatted value of the cell being edited.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <returns>Return formatted value.</returns>
		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return this.EditingControlFormattedValue;
		}

		/// <summary>
		/// Applies the value style of the cell to the editing control hosted by the editing panel.
		/// </summary>
		/// <param name="dataGridViewCellStyle">Cell style.</param>
		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
		}

		/// <summary>
		/// Determines whether the specified key is a regular input key that should be handled by the editing control.
		/// </summary>
		/// <param name="keyData">A <see cref="Keys"/> that represents the key that was pressed.</param>
		/// <param name="dataGridViewWantsInputKey">true when the <see cref="DataGridView"/> wants to process the <see cref="Keys"/> in keyData; otherwise falses.</param>
		/// <returns>false when the key is a regular input key that should be handled by the editing control; otherwise true.</returns>
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			// Modifier bits are masked off so Shift+Tab or Ctrl+Enter hit the same cases as the
			// bare keys.
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Tab:
				case Keys.Enter:
					{
						// Tab and Enter go back to the grid to commit or move between cells.
						return false;
					}

				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.End:
				case Keys.Home:
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
					{
						// Navigation keys stay in the editor so the caret can move inside the
						// text.
						return true;
					}

				default:
					{
						return !dataGridViewWantsInputKey;
					}
			}
		}

		/// <summary>
		/// Prepares the editing panel for editing.
		/// </summary>
		/// <param name="selectAll"><see cref="string"/> indicating whether to select all the text in the editing control.</param>
		public void PrepareEditingControlForEdit(bool selectAll)
		{
			// Check if it need to invoke.
			if (this.InvokeRequired)
			{
				// Panel setup must run on the UI thread; the call re-enters itself there and
				// returns.
				this.Invoke(new MethodInvoker(() =>
				{
					this.PrepareEditingControlForEdit(selectAll);
				}));
				return;
			}

			// Create structures.
			var variablesCategory = ComponentManager.Singleton.CreateInstance<IInputAssistantCategory>(Guids.ObjectGuids.WatchVariablesIntellisenseCategoryGuid);
			_editor = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor3>(Guids.ObjectGuids.SingleLineIECTextEditorGuid);

			if (variablesCategory != null && _editor != null)
			{
				// Create PlaceHolder
				this.Dock = DockStyle.Fill;
				this.Margin = new Padding(0);
				// The origin is reset to (0,0) while the current size is kept, so the child layout
				// below is relative to the panel.
				this.Bounds = new Rectangle(new Point(0, 0), new Size(this.Bounds.Width, this.Bounds.Height));
				this.Parent.Margin = new Padding(0);
				this.Tag = _editor;

				// Create button.
				Button buttonFramework = new Button();
				buttonFramework.FlatStyle = FlatStyle.System;
				buttonFramework.Text = "...";
				// The picker button is 24 pixels wide, full height, pinned to the right edge.
				buttonFramework.Size = new Size(24, this.Bounds.Height);
				buttonFramework.Anchor = AnchorStyles.Right;
				buttonFramework.Location = new Point(this.Bounds.Width - buttonFramework.Size.Width, 0);
				buttonFramework.Font = this.Font;
				buttonFramework.Click += this.OnButtonClick;
				buttonFramework.Tag = _editor;

				// Editor customize.
				_editor.InputAssistantCategories = new[] { variablesCategory };
				// The editor fills the width left of the button and is offset 3 pixels down.
				_editor.Bounds = new Rectangle(
						0,
						3,
						this.Bounds.Width - buttonFramework.Bounds.Width,
						this.Bounds.Height);

				_editor.Font = buttonFramework.Font;
				_editor.SetIntelliSenseItemsCallback(MappingVariableControlCommon.EditorIntellisenseItemsCallback);
				_editor.Text = this.Value == null ? string.Empty : this.Value;
				_editor.TextChanged += this.OnTextChanged;
				_editor.Control.Dock = DockStyle.Fill;
				// Places the caret at the end of the existing text with nothing selected.
				_editor.Select(_editor.Text.Length, 0);

				// Configure controls.
				this.Controls.Clear();
				this.Controls.Add(buttonFramework);
				this.Controls.Add(_editor.Control);
				// Index 1 is the editor control because the button was added first; reordering the
				// adds changes what gets focus.
				this.Controls[1].Focus();

				// Marks the cell dirty as soon as editing starts, even before any text changes.
				this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
			}
		}

		/// <summary>
		/// Sends keyboard input to the edit.
		/// </summary>
		/// <param name="e">Key event.</param>
		[SuppressMessage(
			"Microsoft.Globalization",
			"CA1308: Normalize strings to uppercase",
			Justification = "The method is necessary to make the correct casing of the typed character.")]
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// When the value is empty, a letter key is re-sent through SendKeys so it reaches the
			// hosted editor as typed text; Shift alone gives upper case.
			if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z && string.IsNullOrEmpty(this.Value))
			{
				if (e.Shift && !e.Alt && !e.Control)
				{
					SendKeys.Send(e.KeyCode.ToString().ToUpperInvariant());
					return;
				}

				SendKeys.Send(e.KeyCode.ToString().ToLowerInvariant());
				return;
			}

			base.OnKeyDown(e);
		}

		/// <summary>
		/// Called when the editor changes.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnTextChanged(object sender, EventArgs e)
		{
			if (_editor != null)
			{
				this.Value = _editor.Text;
				// Each keystroke is written straight into the grid cell, not only when editing
				// ends.
				this.EditingControlDataGridView.CurrentCell.Value = this.Value;
			}
		}

		/// <summary>
		/// Provide the input assistant.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnButtonClick(object sender, EventArgs e)
		{
			if (_editor != null)
			{
				// A null result means the assistant was cancelled or failed, so the text is left
				// as it was.
				var input = MappingVariableControlCommon.TriggerInputAssistant(this);
				if (input != null)
				{
					_editor.Text = input;
					this.Value = _editor.Text;
				}
			}
		}
	}
}
