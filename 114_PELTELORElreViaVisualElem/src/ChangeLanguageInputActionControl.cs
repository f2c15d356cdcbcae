/*
 * Provides the editing control for the change-language action: a text box holding the language and
 * a button that opens an input assistant listing languages from the project and from libraries.
 * The action's Load and Save move the text in and out through the Language property.
 * InitializeBounds fits the control into a given cell, and the two position methods translate
 * between a packed position value and the text box selection for find-and-replace.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	public class ChangeLanguageInputActionControl : System.Windows.Forms.UserControl, IInputActionControl
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tbVar;
		private System.Windows.Forms.Button _btnInputAssistant;
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeLanguageInputActionControl));
			this.label1 = new System.Windows.Forms.Label();
			this._tbVar = new System.Windows.Forms.TextBox();
			this._btnInputAssistant = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _tbVar
			// 
			resources.ApplyResources(this._tbVar, "_tbVar");
			this._tbVar.Name = "_tbVar";
			// 
			// _btnInputAssistant
			// 
			resources.ApplyResources(this._btnInputAssistant, "_btnInputAssistant");
			this._btnInputAssistant.Name = "_btnInputAssistant";
			this._btnInputAssistant.Click += new System.EventHandler(this._btnInputAssistant_Click);
			// 
			// ChangeLanguageInputActionControl
			// 
			this.Controls.Add(this._btnInputAssistant);
			this.Controls.Add(this._tbVar);
			this.Controls.Add(this.label1);
			this.Name = "ChangeLanguageInputActionControl";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		public ChangeLanguageInputActionControl()
		{
			InitializeComponent();
		}		

		/// <summary>
		/// Offers both language categories for the primary project; a null result leaves the
		/// current text unchanged.
		/// </summary>
		private void _btnInputAssistant_Click(object sender, System.EventArgs e)
		{
			InputAssistant.IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
			InputAssistant.IInputAssistantCategory[] categories = 
				new InputAssistant.IInputAssistantCategory[] {
				                                              	APEnvironment.CreateAvailableLanguagesInProjectInputAssistantCategory(),
				                                              	APEnvironment.CreateAvailableLanguagesInLibrariesInputAssistantCategory()
				                                              };			
			
			string result = inputAssistantService.Invoke(
				categories, null, null, null, null, null, ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle, Guid.Empty, this);
			if (result != null)
			{
				_tbVar.Text = result;				
			}
		}
		#region IInputActionControl implementation
		public string Language
		{
			get
			{
				return _tbVar.Text;
			}
			set 
			{
				_tbVar.Text = value;
			}
		}
		public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
		{
			// The label is dropped, and the text box fills the width left of a 24-pixel button.
			// For example, bounds of 200×20 give a 24×20 button at x 176 and a 176×20 text box at
			// 0,0.
			this.Controls.Remove(label1);
			this.Bounds = nodeBounds;

			_btnInputAssistant.Size = new Size(24, nodeBounds.Height);
			_btnInputAssistant.Location = new Point(nodeBounds.Width - _btnInputAssistant.Size.Width, 0);

			_tbVar.Bounds = new Rectangle(0, 0, nodeBounds.Width - _btnInputAssistant.Bounds.Width, nodeBounds.Height);

		}
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			int nIndex;
			int nLength;
			// The packed offset is split into start index and length, which become the text box
			// selection after it is focused; GetPositionOffset packs the current selection the
			// same way.
			PELTELOR.ElreVia.Controls.Controls.ControlPositionHelper.SplitPosition(lPositionOffset, out nIndex, out nLength);

			this.Focus();
			this._tbVar.Focus();
			_tbVar.Select(nIndex, nLength);
		}
		
		public long GetPositionOffset(Control control)
		{
			int nStart = _tbVar.SelectionStart;
			int nLength = _tbVar.SelectionLength;
			return PELTELOR.ElreVia.Controls.Controls.ControlPositionHelper.CombinePosition(nStart, nLength);
		}

		#endregion
		
	}
}
