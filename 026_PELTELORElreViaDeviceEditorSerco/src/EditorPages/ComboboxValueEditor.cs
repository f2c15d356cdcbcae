/*
 * A movable pop-up editor that lets the user pick one of the cell's possible values from a list
 * and, when the chosen entry allows it, enter a number within that entry's minimum and maximum.
 * Load fills the list from the cell data and preselects the entry at its Selection index. Later
 * selections turn the numeric box on or off. The Data getter writes the result back into the cell
 * data unless Cancel was pressed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.EditorPages
{
	/// <summary>
	/// Editor to choose a cell value from a list or enter a numeric value.
	/// </summary>
	public class ComboboxValueEditor : System.Windows.Forms.UserControl
	{
		private FixedChoiceAndValueCellTreeTableViewCellData _data;
		/// <summary>
		/// Set while Load fills the list, so the selection handler ignores the code's own
		/// preselection and keeps the stored value instead of replacing it with the entry's
		/// default.
		/// </summary>
		bool _bLoad = false;
		bool _bCancel = false;
		private bool moveIsActive = false;
		private Point startMousePosition;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button _btOk;
		private System.Windows.Forms.Button _btCancel;
		private System.Windows.Forms.ComboBox _cbxValue;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown _numValue;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label2;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ComboboxValueEditor(FixedChoiceAndValueCellTreeTableViewCellData celldata)
		{
			_data = celldata;
			this.InitializeComponent();
		}

		void panelTitleBar_MouseDown(object sender, MouseEventArgs e)
		{
			moveIsActive = true;
			startMousePosition = e.Location;
		}

		void panelTitleBar_MouseUp(object sender, MouseEventArgs e)
		{
			moveIsActive = false;
		}

		void panelTitleBar_MouseMove(object sender, MouseEventArgs e)
		{
			if (!moveIsActive)
				return;
			// Mouse coordinates are relative to the panel, which moves with the control, so the
			// offset from the grab point is added to Bounds; a grab at (10,5) then a move to
			// (14,5) shifts the control 4 pixels right.
			Point translateVector = startMousePosition;
			translateVector.X = e.X - startMousePosition.X;
			translateVector.Y = e.Y - startMousePosition.Y;

			Point newLocation = new Point();
			newLocation.X = Bounds.X + translateVector.X;
			newLocation.Y = Bounds.Y + translateVector.Y;

			Bounds = new Rectangle(newLocation, Bounds.Size);
		}


		/// <summary>
		/// Changed data.
		/// </summary>
		public FixedChoiceAndValueCellTreeTableViewCellData Data
		{
			get
			{
				// After Cancel the cell data is returned unchanged; otherwise the same object
				// given to the constructor is changed and returned.
				if(!_bCancel)
				{
					// An enabled numeric box takes precedence, and its decimal value is cast to
					// long.
					if(_numValue.Enabled)
					{
						_data.Value = (long)_numValue.Value;
					}
					else if(_cbxValue.SelectedIndex >= 0 && _cbxValue.SelectedIndex < _data.Items.Count)
					{
						// The list index matches Items because Load added the entries in the same
						// order.
						PossibleValue pV = _data.Items[_cbxValue.SelectedIndex] as PossibleValue;
						_data.Value = pV.lEnumValue;
					}
				}
				return _data;
			}
		}

		private void _btOk_Click(object sender, EventArgs e)
		{
			this.Parent.Focus();
		}

		private void _btCancel_Click(object sender, EventArgs e)
		{
			_bCancel = true;
			this.Tag = null;
			this.Parent.Focus();
		}

		private void ComboboxValueEditor_Load(object sender, EventArgs e)
		{
			try
			{
				_bLoad = true;

				PossibleValue pSel = null;
				_cbxValue.Items.Clear();
				int nPos;
				foreach(PossibleValue pV in _data.Items)
				{
					nPos = _cbxValue.Items.Add(pV.stEnumString);
					if(_data.Selection == nPos)
					{
						_cbxValue.SelectedIndex = nPos;
						pSel = pV;
					}
				}

				if(pSel != null && pSel.bValueEditable)
				{
					_numValue.Minimum = pSel.lMinimum;
					_numValue.Maximum = pSel.lMaximum;
					// A stored value outside the entry's range is not applied, so the box keeps
					// the value it holds inside the new Minimum and Maximum.
					if(((_data.Value >= pSel.lMinimum) && (_data.Value <= pSel.lMaximum)))
						_numValue.Value = (decimal)_data.Value;
					_numValue.Enabled = true;
				}
				else
				{
					_numValue.Text = string.Empty;
					_numValue.Enabled = false;
				}
			}
			finally
			{
				_bLoad = false;
			}
		}

		private void _cbxValue_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(_bLoad)
				return;

			PossibleValue pSel = null;
			foreach(PossibleValue pV in _data.Items)
			{
				// Entries are matched by display text, so the first entry with the same text is
				// used.
				if(pV.stEnumString == _cbxValue.SelectedItem.ToString())
				{
					pSel = pV;
					break;
				}
			}
			if(pSel != null)
			{
				if(pSel.bValueEditable)
				{
					_numValue.Enabled = true;
					_numValue.Minimum = pSel.lMinimum;
					_numValue.Maximum = pSel.lMaximum;
					// A new selection resets the box to the entry's own value and drops any number
					// typed before.
					_numValue.Value = pSel.lEnumValue;
				}
				else
				{
					_numValue.Text = string.Empty;
					_numValue.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComboboxValueEditor));
			this._btOk = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this._cbxValue = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this._numValue = new System.Windows.Forms.NumericUpDown();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._numValue)).BeginInit();
			this.SuspendLayout();
			// 
			// _btOk
			// 
			resources.ApplyResources(this._btOk, "_btOk");
			this._btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btOk.Name = "_btOk";
			this._btOk.UseVisualStyleBackColor = true;
			this._btOk.Click += new System.EventHandler(this._btOk_Click);
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			this._btCancel.UseVisualStyleBackColor = true;
			this._btCancel.Click += new System.EventHandler(this._btCancel_Click);
			// 
			// _cbxValue
			// 
			resources.ApplyResources(this._cbxValue, "_cbxValue");
			this._cbxValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbxValue.FormattingEnabled = true;
			this._cbxValue.Name = "_cbxValue";
			this._cbxValue.SelectedIndexChanged += new System.EventHandler(this._cbxValue_SelectedIndexChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _numValue
			// 
			resources.ApplyResources(this._numValue, "_numValue");
			this._numValue.Name = "_numValue";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panel1.Cursor = System.Windows.Forms.Cursors.SizeAll;
			this.panel1.Name = "panel1";
			this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelTitleBar_MouseDown);
			this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelTitleBar_MouseMove);
			this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelTitleBar_MouseUp);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// ComboboxValueEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.label2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this._numValue);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._cbxValue);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOk);
			this.MinimumSize = new System.Drawing.Size(200, 140);
			this.Name = "ComboboxValueEditor";
			this.Load += new System.EventHandler(this.ComboboxValueEditor_Load);
			((System.ComponentModel.ISupportInitialize)(this._numValue)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
