using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.ComponentModel;
using System.ComponentModel.Design;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Application;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Reference implementation of a editor, which is a single line text box with input assistant functionality.
	/// </summary>
	public class InputAssistantTextBoxTreeTableViewEditor : ITreeTableViewEditor, IInputAssistantTarget
	{
		/// <summary>
		/// Set once in the constructor; the input assistant and the IntelliSense lookup resolve
		/// names against this object.
		/// </summary>
		private Guid _gdObject;	// The guid of the POU in context
		/// <summary>
		/// Handle of the project passed to the input assistant and to the IntelliSense lookup.
		/// </summary>
		private int _nProjectHandle;
		
		/// <summary>
		/// Constructor for ITreeTableViewEditor implementattion.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project in context</param>
		/// <param name="objectGuid">Guid of the object in context</param>
		public InputAssistantTextBoxTreeTableViewEditor (int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_gdObject = objectGuid;
		}


		#region ITreeTableViewEditor Members

		/// <summary>
		/// Called to create the control that will become the actual cell editor.
		/// ie. the Editor control
		/// </summary>
		/// <returns>New Editor control</returns>
		public System.Windows.Forms.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			TreeTableView view = node.View;
			
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			
			// Get current value of property.
			object oCellValue = node.CellValues[nColumnIndex];

			// Create a panel, which is resize automatically if the cell is resized.
			// The text editor is located on the panel.

			Panel panel = new Panel();
			// The panel covers the inner cell area plus the level indent, so the editor lines up
			// with the whole cell.
			panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Inner | CellBoundsPortion.LevelIndent);
			panel.GotFocus += new EventHandler(OnPanelGotFocus);

			// Create button and panel and add them to the control.

			Button button = new Button();
			button.FlatStyle = FlatStyle.Standard;
			button.Text = "...";
			// The button is 24 pixels wide, as tall as the cell, and sits at the right edge. For a
			// 200 pixel cell it starts at x = 176.
			button.Size = new Size(24, panel.Bounds.Height);
			button.Location = new Point(panel.Bounds.Width - button.Size.Width, 0);
			button.Font = view.Font;
			button.Click += new EventHandler(OnButtonClick);
		
			// Create SingleLineIECTextEditor, set size, color and value.

			ISingleLineIECTextEditor textEd = APEnvironment.CreateSingleLineIECTextEditor();
			textEd.InputAssistantCategories = CommonInputAssistantCategories.ExpressionCategories;
			textEd.BackColor = view.BackColor;
			// The text editor fills the space left of the button. For a 200 pixel cell it is 176
			// pixels wide.
			textEd.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width, panel.Bounds.Height);
			textEd.Font = view.Font;
			textEd.ForeColor = view.ForeColor;
			// '\0' means the edit was not started by typing, so the current cell value is shown,
			// or empty text for a null value. Otherwise the typed character replaces the value.
			textEd.Text = cImmediate != '\x0000' ? cImmediate.ToString() : (oCellValue != null ? oCellValue.ToString() : string.Empty);

			textEd.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(this.EditorIntelliSenseItemsCallback));

			// Without a typed character, all text is selected so the next keystroke replaces it.
			if (cImmediate == '\x0000')
			{
				textEd.SelectAll();
			}
			else // select the end of the text
			{
				// After a typed character, the caret goes after it so further typing appends.
				textEd.Select(1, 0);
			}
			
			// Both tags point to the text editor. AcceptEdit, OnPanelGotFocus and OnButtonClick
			// read it back from the sender or control.
			panel.Tag = textEd;
			button.Tag = textEd;
			
			// Add editor and button to panel.
			panel.Controls.Add(textEd.Control);
			panel.Controls.Add(button);

			// Return panel control to activate the editor.
			return panel;
		}

		/// <summary>
		/// Called to obtain the edited value, when the editor is being deactivated.
		/// </summary>
		/// <param name="control">The editor control previously created by BeginEdit. May not be null.</param>
		/// <returns>New edited value</returns>
		public object AcceptEdit(TreeTableViewNode node, System.Windows.Forms.Control control)
		{
			// The control is the panel from BeginEdit. Any control whose Tag is not a text editor
			// yields null.
			ISingleLineIECTextEditor textEd = control.Tag as ISingleLineIECTextEditor;
			if (textEd != null)
			{
				return textEd.Text;
			}
			return null;
		}

		/// <summary>
		/// Called, to determine whether a cell editor should become activated if he user click once on a cell.
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <returns>true if a cell editor should be activated, when the user click once</returns>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			// Editing never starts on a single click.
			return false;
		}

		private void OnPanelGotFocus(object sender, EventArgs e)
		{
			// PanelGotFocus() is called if the user click somewhere on the panel that is not covered by the text editor or the button.
			// In this case the text editor gets focus.

			ISingleLineIECTextEditor iECTextEditor = ((Control)sender).Tag as ISingleLineIECTextEditor;
			if (iECTextEditor != null)
			{
				iECTextEditor.Control.Focus();
			}
		}

		private void OnButtonClick(object sender, EventArgs e)
		{
			ISingleLineIECTextEditor iECTextEditor = ((Control)sender).Tag as ISingleLineIECTextEditor;
			if (iECTextEditor == null)
			{
				return;
			}

			IInputAssistantService service = APEnvironment.CreateInputAssistantService();
			Debug.Assert(service != null);

			// The result replaces the whole text. A null result leaves the text unchanged, and
			// focus returns to the editor either way.
			string stText = service.Invoke(CommonInputAssistantCategories.ExpressionCategories, null, null, null, null, null, _nProjectHandle, _gdObject, (Control)sender);
			if (stText != null)
			{
				iECTextEditor.Text = stText;
			}
			iECTextEditor.Control.Focus();
		}

		/// <summary>
		/// Callback for IntelliSense items
		/// </summary>
		/// <param name="stAccessPath">
		/// The most specific identifier path that is of importance, ie the appropriate method will search for candidates that start with this string, followed by a '.',
		/// separately written after the effective implementation.
		/// If the value is an empty string, the method will be invoked with the purpose of assembling the final result from all contributing methods.</param>
		/// <param name="icons">Array containing the icons of the IntelliSense items in the variable selection dialog</param>
		/// <param name="texts">Array containing the text of the IntelliSense items in the variable selection dialog</param>
		/// <param name="descriptions">Array containing the descriptions of the IntelliSense items in the variable selection dialog</param>
		/// <param name="bIncludeKeywordsIfAppropriate">Set to true if object is a statement. Otherwise set to false.</param>
		private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			// Uses the project handle and object guid from the constructor, so lookups are scoped
			// to that object.
			InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject);
		}

		#endregion
		/// <summary>
		/// None of the argument formatters is supplied; each returns null.
		/// </summary>
		public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter { get { return null; } }

		public IInputAssistantCategory[] GetInputAssistantCategories()
		{
			return CommonInputAssistantCategories.ExpressionCategories;
		}

		/// <summary>
		/// The completion notification is ignored; text is applied only through OnButtonClick.
		/// </summary>
		public void InputAssistantCompleted(string stText)
		{
		}

		public IInputAssistantArgumentsFormatter ActionArgumentsFormatter { get { return null; } }

		public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter { get { return null; } }

		public bool IsEnabled { get { return true; } }

		public IInputAssistantArgumentsFormatter MethodArgumentsFormatter { get { return null; } }

		public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter { get { return null; } }

	}// End of InputAssistantTextBoxTreeTableViewEditor class
}
