/*
 * Implements a modal dialog where the user picks a visual element type from an icon combo box and
 * edits extra parameters in a tree table. The constructor creates an AlarmTableWizardController,
 * gives it the four variable names and lets it fill the controls through the
 * IAlarmTableWizardModelListener methods. User actions go back to the controller only through the
 * combo box handler and the OK handler. The _bFromController flag is raised during
 * controller-driven updates so they are not echoed back as user input. On OK the controller
 * returns five strings, which callers read through the internal properties after the dialog
 * closes.
 */
#define CODE_ANALYSIS

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
	/// <summary>
	/// Summary description for AlarmTableWizardView.
	/// </summary>
	[SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help available")]
	public sealed class AlarmTableWizardView : Form, IAlarmTableWizardModelListener
	{
		private System.ComponentModel.IContainer components;
		private PELTELOR.ElreVia.Controls.Controls.IconComboBox _cmbElement;
		private System.Windows.Forms.Label _lblElement;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Button _btnOk;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _tblAdditionalParameter;
		
		/// <summary>
		/// Created in the constructor. The combo box handler and the OK handler reach the
		/// controller only through this field.
		/// </summary>
		IAlarmTableWizardViewListener _alarmTableWizardViewListener;
		
		/// <summary>
		/// True only while a listener method runs. The finally blocks reset it even if an update
		/// throws, so later user selections are still forwarded.
		/// </summary>
		private bool _bFromController;
		
		/// <summary>
		/// These five result fields stay null until OK is clicked, because only the controller's Ok
		/// call in _btnOk_Click assigns them.
		/// </summary>
		private string _stVisuElementTypeName;
		private string _stAckSelectedVariable;
		private string _stAckAllVisibleVariable;
		private string _stHistoryVariable;
		private string _stFreezeScrolingPosVariable;
		
		internal string VisuElementTypeName
		{
			get { return _stVisuElementTypeName; }
		}

		internal string AcknowledgeSelectedVariable
		{
			get { return _stAckSelectedVariable; }
		}

		internal string AcknowledgeAllVisibleVariable
		{
			get { return _stAckAllVisibleVariable; }
		}

		internal string HistoryVariable
		{
			get { return _stHistoryVariable; }
		}

		internal string FreezeScrolingPosVariable
		{
			get { return _stFreezeScrolingPosVariable; }
		}

		#region Construction / Destruction
		
		public AlarmTableWizardView(string stAckSelectedVariable, string stAckAllVisibleVariable, string stHistoryVariable, string stFreezeScrolingPosVariable)
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			// This must come after InitializeComponent, because Initialize is what shows the
			// model, and the listener methods it leads to use the combo box and the table.
			_alarmTableWizardViewListener = new AlarmTableWizardController(this);
			_alarmTableWizardViewListener.Initialize(stAckSelectedVariable, stAckAllVisibleVariable, stHistoryVariable, stFreezeScrolingPosVariable); //show model
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Forms Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmTableWizardView));
			this._cmbElement = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
			this._lblElement = new System.Windows.Forms.Label();
			this._tblAdditionalParameter = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._btnCancel = new System.Windows.Forms.Button();
			this._btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// _cmbElement
			//
			resources.ApplyResources(this._cmbElement, "_cmbElement");
			this._cmbElement.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this._cmbElement.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbElement.FormattingEnabled = true;
			this._cmbElement.Name = "_cmbElement";
			this._cmbElement.SelectedIndexChanged += new System.EventHandler(this._cmbElement_SelectedIndexChanged);
			//
			// _lblElement
			//
			resources.ApplyResources(this._lblElement, "_lblElement");
			this._lblElement.Name = "_lblElement";
			//
			// _tblAdditionalParameter
			//
			resources.ApplyResources(this._tblAdditionalParameter, "_tblAdditionalParameter");
			this._tblAdditionalParameter.BackColor = System.Drawing.SystemColors.Window;
			this._tblAdditionalParameter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._tblAdditionalParameter.DoNotShrinkColumnsAutomatically = false;
			this._tblAdditionalParameter.GridLines = false;
			this._tblAdditionalParameter.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._tblAdditionalParameter.HideSelection = false;
			this._tblAdditionalParameter.ImmediateEdit = false;
			this._tblAdditionalParameter.Indent = 20;
			this._tblAdditionalParameter.KeepColumnWidthsAdjusted = true;
			this._tblAdditionalParameter.Model = null;
			this._tblAdditionalParameter.MultiSelect = true;
			this._tblAdditionalParameter.Name = "_tblAdditionalParameter";
			this._tblAdditionalParameter.OpenEditOnDblClk = true;
			this._tblAdditionalParameter.ReadOnly = false;
			this._tblAdditionalParameter.Scrollable = true;
			this._tblAdditionalParameter.ShowLines = false;
			this._tblAdditionalParameter.ShowPlusMinus = false;
			this._tblAdditionalParameter.ShowRootLines = false;
			//
			// _btnCancel
			//
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Name = "_btnCancel";
			//
			// _btnOk
			//
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOk.Name = "_btnOk";
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			//
			// AlarmTableWizardView
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._lblElement);
			this.Controls.Add(this._cmbElement);
			this.Controls.Add(this._tblAdditionalParameter);
			this.Name = "AlarmTableWizardView";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Implementation of IAlarmTableWizardModelListener
		
		public void SetVisualElements(VisualElementDescription[] visualElements)
		{   
			_bFromController = true;
			try
			{
	            // Clearing the items of a combo box that has a selection can raise
	            // SelectedIndexChanged. With the flag set, the handler ignores it.
	            _cmbElement.Items.Clear();
	            
	            // A null array leaves the combo box empty instead of failing.
	            if (visualElements != null) 
	            {
	                for (int i = 0; i < visualElements.Length; i++)
	                {    //add visual elements of the category listbox to the combobox
	                    // The description is stored as the item's Tag. SelectVisualElement matches
	                    // on it, and the change handler sends it back to the controller.
	                    IconComboBoxItem item = new IconComboBoxItem(visualElements[i].DisplayName, visualElements[i].Icon, visualElements[i]);
	                    _cmbElement.Items.Add(item);
	                }
	            }
			}
			finally
			{
				_bFromController = false;
			}
		}
		
		public void SelectVisualElement(VisualElementDescription visualElement)
		{
			_bFromController = true;
			try
			{
                // This is a linear search that stops with i on the first item whose Tag equals the
                // argument. For items A, B, C and argument B: index 0 does not match, so i becomes
                // 1; index 1 matches, and the loop ends with i = 1. Items that are not
                // IconComboBoxItem are skipped.
                bool bSelected = false;
                int i = 0;
                while (!bSelected && i < _cmbElement.Items.Count)
                {
                    IconComboBoxItem item = _cmbElement.Items[i] as IconComboBoxItem;
                    if (item != null)
                    {
                        bSelected = item.Tag.Equals(visualElement);
                    }
                    
                    if (!bSelected)
                    {
                        i++;
                    }
                }
                
                // With no match, the current selection stays as it was.
                if (bSelected)
                {
                    _cmbElement.SelectedIndex = i;
                }
			}
			finally
			{
				_bFromController = false;
			}
		}
		
		public void SetTableModel(AlarmTableWizardTreeTableModel tableModel)
		{
			_bFromController = true;
			try
			{
				_tblAdditionalParameter.Model = tableModel;
			}
			finally
			{
				_bFromController = false;
			}
		}
		
		public void SetOkEnabled(bool bEnabled)
		{
			_btnOk.Enabled = bEnabled;
		}
		#endregion

		#region event handling
		
		private void _cmbElement_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            // Only selections the user makes are forwarded; selections set by the controller are
            // filtered out by the flag.
            if (!_bFromController)
            {
                IconComboBoxItem item = _cmbElement.SelectedItem as IconComboBoxItem;
                if (item != null)
                {
					// If the Tag is not a VisualElementDescription, the controller receives null.
					_alarmTableWizardViewListener.VisualElementChanged(item.Tag as VisualElementDescription);
                }
            }
		}
		
		private void _btnOk_Click(object sender, System.EventArgs e)
		{
            // The out parameters write straight into the result fields. The button's DialogResult
            // of OK tells the caller of ShowDialog to read them.
            _alarmTableWizardViewListener.Ok(out _stVisuElementTypeName, out _stAckSelectedVariable, out _stAckAllVisibleVariable, out _stHistoryVariable, out _stFreezeScrolingPosVariable);
			Close();
		}
		#endregion
	}
}
