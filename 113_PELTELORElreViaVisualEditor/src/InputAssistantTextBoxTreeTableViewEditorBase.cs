/*
 * Provides a tree table cell editor: a panel holding a single-line IEC text editor with
 * intellisense, plus a "..." button that opens the input assistant. Subclasses supply the project
 * handle and object guid used to resolve symbols. BeginEdit reads them when building the editor,
 * and the button handler reads them again when it invokes the assistant. The panel and the button
 * both carry the editor in their Tag. That is how the focus handler, the click handler and
 * AcceptEdit find it.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using Components = PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Like a <see cref="TextBoxTreeTableViewEditor"/>, but with a button to show the input assistant. For resolving
	/// symbols, the ObjectId must be given.
	/// </summary>
	public abstract class InputAssistantTextBoxTreeTableViewEditorBase : ITreeTableViewEditor
	{		
		/// <summary>
		/// Object whose context resolves symbols in both the editor and the assistant. It is read
		/// on every BeginEdit and every button click, never cached here.
		/// </summary>
		protected abstract Guid ObjectGuid {get;}
		protected abstract int ProjectHandle {get;}
		

		#region Event handlers
		
		/// <summary>
		/// Focus that the tree table gives to the returned panel is passed on to the inner editor,
		/// so keystrokes reach the text field.
		/// </summary>
		private void OnPanelGotFocus (object sender, EventArgs e)
		{
			ISingleLineIECTextEditor editor = ((Control)sender).Tag as ISingleLineIECTextEditor;
			
			if (editor != null) {
				// Feed focus to the editor that sits inside the panel we return
				editor.Control.Focus ();
			}
		}
		
		/// <summary>
		/// A non-null assistant result replaces the whole editor text; a null result leaves the
		/// text unchanged. Focus returns to the editor in both cases.
		/// </summary>
		private void OnButtonClick (object sender, EventArgs e)
		{
			ISingleLineIECTextEditor editor = ((Control)sender).Tag as ISingleLineIECTextEditor;
			
			if (editor == null) {
				return;
			}
			
			// If we have no project, we cannot do anything
			if (SystemInstances.Engine.Projects.PrimaryProject == null)
				return;
			
			// Categories are requested again with the current handle and guid, so they match the
			// cell being edited at click time.
			ICommonInputAssistantCategories commonCategories = (ICommonInputAssistantCategories)
				Components.ComponentManager.Singleton.CreateInstance (InputAssistantGuids.CommonInputAssistantCategories);
				
			IInputAssistantService onlineandsiminassi    = (IInputAssistantService) Components.ComponentManager.Singleton.CreateInstance (InputAssistantGuids.Service);
			IInputAssistantCategory[] os  				 = commonCategories.GetExpressionCategoriesWithContext (
																ProjectHandle, ObjectGuid);
			
			Debug.Assert (null != onlineandsiminassi);
			
			// Call the assistant
			string inserttext = onlineandsiminassi.Invoke (	
				os, 
				null,
				null,
				null,
				null,
				null,
				ProjectHandle, ObjectGuid, (IWin32Window) sender);
			
			if (inserttext != null)
				editor.Text = inserttext;
						
			editor.Control.Focus();
		}
		
		#endregion //Event handlers
		
		#region ITreeTableViewEditor members
		
		/// <summary>
		/// The editor text becomes the new cell value. The result is null when the control carries
		/// no editor in its Tag.
		/// </summary>
		public virtual object AcceptEdit(TreeTableViewNode node, Control control)
		{
			ISingleLineIECTextEditor ed = control.Tag as ISingleLineIECTextEditor;
			if (ed != null) {
				return ed.Text;
			}
			return null;
		}

		public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{			
			if (null == node) {
				throw new ArgumentNullException ("nodeDescription");
			}
			
			TreeTableView view	= node.View;
			
			if (null == view) {
				throw new ArgumentException ("The node is not associated with a view.");
			}
			// Initial text in case of F2:
			string sText = node.CellValues[nColumnIndex] as string;

			// Create panel
			Panel panel				= new Panel ();
			
			// The panel takes the cell's content area, and the button and editor are placed inside
			// it in panel coordinates.
			panel.Bounds			= node.GetBounds (nColumnIndex, CellBoundsPortion.Content);
			panel.GotFocus			+= new EventHandler (OnPanelGotFocus);

			// Add the assistant button to the panel
			Button btnAssistant				= new Button ();

			btnAssistant.FlatStyle			= FlatStyle.Standard;
			btnAssistant.Text				= "...";
			btnAssistant.Size				= new System.Drawing.Size (24, panel.Bounds.Height);
			// The button is 24 pixels wide, right-aligned and as tall as the panel. For a 200 by
			// 18 cell it sits at x 176, and the editor gets the remaining 176 pixels.
			btnAssistant.Location			= new System.Drawing.Point  (panel.Bounds.Width - btnAssistant.Size.Width,0);
			
			btnAssistant.Font				= view.Font;		
			btnAssistant.Click				+= new EventHandler (OnButtonClick);


			ICommonInputAssistantCategories commonCategories = (ICommonInputAssistantCategories)
				Components.ComponentManager.Singleton.CreateInstance (InputAssistantGuids.CommonInputAssistantCategories);
				
			IInputAssistantCategory[] os = commonCategories.GetExpressionCategoriesWithContext (
				ProjectHandle, ObjectGuid);

			// Create the intellisense control
			ISingleLineIECTextEditor editor = IntellisenseUtils.CreateIntellisenseControl (ProjectHandle, ObjectGuid, os);
			
			editor.Bounds			= new System.Drawing.Rectangle (0, 0, panel.Bounds.Width - btnAssistant.Bounds.Width, panel.Bounds.Height);
			editor.Font				= (System.Drawing.Font)view.Font;
			editor.ForeColor		= view.ForeColor;
			// When cImmediate is '\0' (F2), the editor starts from the cell text, or empty if the
			// value is not a string. When the edit starts with a typed character, the text is just
			// that character.
			editor.Text				= cImmediate == '\0' ? (sText ?? String.Empty) : cImmediate.ToString ();
			
			// On F2 all text is selected so typing overwrites it. After a typed character the
			// caret goes to position 1, so further typing appends.
			if (cImmediate == '\0')
				editor.SelectAll();
			else
				editor.Select(1,0);
			
			// Both Tags must be set before the panel is returned, because the focus handler, the
			// click handler and AcceptEdit find the editor through them.
			panel.Tag				= editor;
			btnAssistant.Tag		= editor;
			
			panel.Controls.Add (editor.Control);
			panel.Controls.Add (btnAssistant);
			

			return panel;
		}

		/// <summary>
		/// Editing never starts on a single click.
		/// </summary>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		#endregion //ITreeTableViewEditor members	
	}	
}
