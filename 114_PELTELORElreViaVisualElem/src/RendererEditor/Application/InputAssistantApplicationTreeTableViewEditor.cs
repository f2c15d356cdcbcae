namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
	#region Using Directives
	
	using System;
	using System.Windows.Forms;
	
	using PELTELOR.ElreVia.IECTextEditor;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.PropertyView;
	using PELTELOR.ElreVia.ObjectManagerUtilities;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.InputAssistant;
	using System.Drawing;
	using PELTELOR.ElreVia.Core.Objects;
	
	#endregion /Using Directives
	
	/// <summary>
	/// The editor for properties which may contain global variables.
	/// </summary>
	/// <remarks>
	/// created 23.10.2008 <br/>
	/// last change 26.04.2010 <br/>
	/// </remarks>
	internal class InputAssistantApplicationTreeTableViewEditor
		: IPropertyViewEditor3, IInputAssistantTarget
	{
		#region Fields
		private Guid _gdObject;
		private int _nProjectHandle;
		#endregion /Fields
		internal InputAssistantApplicationTreeTableViewEditor(int nProjectHandle, Guid objectGuid)
		{
		        _nProjectHandle = nProjectHandle;
		        _gdObject = objectGuid;
		}
		
		#region IPropertyViewEditor3 Members
		
		//----------------------------------------------------------------
		/// <summary>
		/// Called when a property grid control began editing a property.
		/// The editor Control is returned to the property grid
		/// which positions and parents it in the grid.
		/// </summary>
		/// <param name="nodeDescription">A description of the actual node.</param>
		/// <param name="nColumnIndex">The grid column with was selected for editing.</param>
		/// <param name="cImmediate">The character typed immediately after the start of
		/// editing. If the value is zero, no character has been typed. If this
		/// is nonzero, these characters will be forewarded to the editor.</param>
		/// <param name="bEditComplete">True if editing the property is completed now;
		/// false, if the return value is a control which will perform the property
		/// changing itself e.g. using another modal dialog window.</param>
		/// <returns>A windows-forms control that is used to edit the specified property.</returns>
		/// <exception cref="ArgumentNullException">if nodeDescription is a null reference.
		/// </exception>
		public Control BeginEdit(IPropertyViewNodeDescription nodeDescription,
			int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
		        if (nodeDescription == null)
		           {
		            throw new ArgumentNullException("nodeDescription");
		           }
		
		           // The node value is expected to be a NameGuidObject; AcceptEdit and
		           // PerformButtonClick read it back from the panel's Tag and do nothing if it is
		           // another type.
		           object nodeValue = nodeDescription.Value;
		
		           // create editor control
		           Panel editorPanel = new Panel();
		           editorPanel.Bounds = nodeDescription.Bounds;
		           // The grid focuses the panel, so focus is forwarded to the text editor inside
		           // it.
		           editorPanel.GotFocus += OnPanelGotFocus;
		
		           // Create the button if the property item needs one:
		           Button editorBtn = new Button();
		           editorBtn.FlatStyle = FlatStyle.Standard;
		           editorBtn.Text = "...";
		           editorBtn.Size = new Size(24, editorPanel.Bounds.Height);
		           // The button sits flush right, 24 pixels wide and as tall as the cell; the text
		           // editor takes the remaining width.
		           editorBtn.Location = new Point(editorPanel.Bounds.Width - editorBtn.Size.Width, 0);
		           editorBtn.Font = nodeDescription.Font;
		           editorBtn.Click += OnButtonClick;
		
		
		           // create single-line text editor:
		           ISingleLineIECTextEditor stxtEditor = APEnvironment.CreateSingleLineIECTextEditor();
		           stxtEditor.InputAssistantCategories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
		           stxtEditor.BackColor = nodeDescription.BackColor;
		           stxtEditor.Bounds = new Rectangle(0,0,
		              editorPanel.Bounds.Width - editorBtn.Bounds.Width, editorPanel.Bounds.Height);
		           stxtEditor.Font = nodeDescription.Font;
		           stxtEditor.ForeColor = nodeDescription.ForeColor;
		           stxtEditor.Text = string.Empty;
		
		           // With no typed character the current value is shown and fully selected; with a
		           // typed character that character replaces the text and the caret goes after it.
		           if (cImmediate == (char)0)
		           {
		              if (nodeValue != null) stxtEditor.Text = nodeValue.ToString();
		           }
		           else {
		              stxtEditor.Text = cImmediate.ToString();
		           }
		           
		           stxtEditor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);
		
		           if (cImmediate == (char)0)
		           {
		              stxtEditor.SelectAll();
		           }
		           else {
		              stxtEditor.Select(1, 0);
		           }
		
		           // Tag chain: the button's Tag points to the panel and the panel's Tag holds the
		           // node value, which lets the click handler reach both the editor and the value.
		           editorPanel.Tag = nodeValue;
		           editorBtn.Tag = editorPanel;
		           // The text editor must be added first: every handler finds it as Controls[0].
		           editorPanel.Controls.Add(stxtEditor.Control);
		           editorPanel.Controls.Add(editorBtn);
		           return editorPanel;
		}
		
		//----------------------------------------------------------------
		/// <summary>
		/// Called when the editing process of a property for a grid cell has been completed successfully;
		/// the settings made in the editor have to be returned.
		/// </summary>
		/// <param name="nodeDescription">A description of the actual node.</param>
		/// <param name="control">The control used for editing.</param>
		/// <returns>If editing was successful, the new property value to be saved in the grid; otherwise null.</returns>
		public object AcceptEdit(IPropertyViewNodeDescription nodeDescription,
			Control control)
		{
		 // The existing NameGuidObject is changed in place and returned, not copied.
		 NameGuidObject nameGuidObject = control.Tag as NameGuidObject;
		           ISingleLineIECTextEditor ste = control.Controls[0] as ISingleLineIECTextEditor;
		
		           if (nameGuidObject != null && ste != null)
		           {
		              // Empty text clears the reference to an empty name and Guid.Empty.
		              if (string.IsNullOrEmpty(ste.Text))
		              {
		                 nameGuidObject.Guid = Guid.Empty;
		                 nameGuidObject.Name = string.Empty;
		                 return nameGuidObject;
		              }
		
		              string stString = ste.Text;
		              List<Type> types = new List<Type>();
		              types.Add(typeof(IDeviceObject));
		              types.Add(typeof(IApplicationObject));
		              // Device objects are included in the types passed alongside applications; if
		              // no object matches, the guid is cleared but the typed name is kept.
		              IMetaObjectStub mosApplication = APEnvironment.ObjectMgrUtilities.FindObject(_nProjectHandle, typeof(IApplicationObject), stString, types);
		              if (mosApplication != null)
		              {
		                 nameGuidObject.Guid = mosApplication.ObjectGuid;
		                 IMetaObjectStub mosRequester = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdObject);
		                 // The name is cleared here when the requesting object lies below the
		                 // found application, but it is overwritten with the typed text just
		                 // after, so the stored name is always the typed text.
		                 if (((IObjectManagerUtilities2)APEnvironment.ObjectMgrUtilities).HasParent(mosRequester, mosApplication))
		                 {
		                    nameGuidObject.Name = string.Empty;
		                 }
		              }
		              else {
		                 nameGuidObject.Guid = Guid.Empty;
		              }
		              nameGuidObject.Name = stString;
		
		              return nameGuidObject;
		           }
		
		           // Null is returned when the panel's Tag is not a NameGuidObject or the first
		           // child is not the text editor.
		           return null;
		}
		
		//----------------------------------------------------------------
		/// <summary>
		/// Called when the user clicked a property item with the mouse which is already selected.
		/// An editor can choose to put itself into edit-mode now, so that only one mouse-click is used
		/// to start editing the property.
		/// </summary>
		/// <param name="nodeDescription">A description of the actual node.</param>
		/// <param name="nColumnIndex">The grid column with was clicked.</param>
		/// <returns>True, if the item should be put into edit-mode immediately, so that the user
		/// only needs to perform one mouse click to start editing;
		/// false, if editing should start normally, i.e. two mouse clicks needed.</returns>
		public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription,
			int nColumnIndex)
		{
		          return false;
		}
		
		//----------------------------------------------------------------
		/// <summary>
		/// This method is called by the cell edit control or the property grid to set the position
		/// of the last edit or the current edit.
		/// </summary>
		/// <param name="lPositionOffset">Combined position:
		///   High-word: CellEditPositionOffset.nCaretPosition:
		///   Last (or initial) carret position in cell edit control (default: 0xffff (-1 = end))
		///   Low-word: CellEditPositionOffset.nSelectionLength:
		///   Last (or initial) selection length in cell edit control (default: 0) </param>
		/// <param name="control">The control used for editing (created by BeginEdit).</param>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
		 // read out both INTs contained in the incoming Long:
		           int nPosition = 0;
		           int nSelLength = 0;
		
		           ISingleLineIECTextEditor singleLineEditor = control.Controls[0] as ISingleLineIECTextEditor;
		           // The combined value carries caret position and selection length; see
		           // GetPositionOffset for the inverse.
		           ControlPositionHelper.SplitPosition(lPositionOffset, out nPosition, out nSelLength);
		
		           if (singleLineEditor != null)
		           {
		              singleLineEditor.Select(nPosition, nSelLength);
		           }
		
		}
		
		//----------------------------------------------------------------
		/// <summary>
		/// This method is called by the cell edit control or the property grid to get specific
		/// positioning information for a precize restoration of editing position after an error.
		/// </summary>
		/// <param name="control">The control used for editing (created by BeginEdit).</param>
		/// <returns>The offset position data (see <see cref="SetPositionOffset"/> as single Long number.</returns>
		public long GetPositionOffset(Control control)
		{
		           ISingleLineIECTextEditor singleLineEditor = control.Controls[0] as ISingleLineIECTextEditor;

		           // check whether we have any editor at all:
		           int nPosition = 0;
		           int nSelLength = 0;
		           if (singleLineEditor != null)
		           {
		              nPosition = singleLineEditor.SelectionStart;
		              nSelLength = singleLineEditor.SelectionLength;
		           }
		
		           // Returns the caret and selection packed into one long so the grid can restore
		           // them after a failed accept.
		           return ControlPositionHelper.CombinePosition(nPosition, nSelLength);
		}
		#endregion /IPropertyViewEditor Members
		
		#region Private Members
		
		//----------------------------------------------------------------
		
		/// <summary>
		/// Called by the cell editrol when the panel within the control got the focus.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">unused</param>
		/// <remarks>
		/// created 23.10.2008 <br/>
		/// last change 23.10.2008 <br/>
		/// </remarks>
		private void OnPanelGotFocus(object sender, EventArgs e)
		{
		        ISingleLineIECTextEditor editor = ((Control)sender).Controls[0] as ISingleLineIECTextEditor;
		
		        if (editor != null)
		        {
		           editor.Control.Focus();
		        }
		}
		//----------------------------------------------------------------
		/// <summary>
		/// Called when the user clicks any button within the editor.
		/// </summary>
		/// <param name="sender">The editor window.</param>
		/// <param name="e">Unused</param>
		/// <remarks>
		/// created 23.10.2008 <br/>
		/// last change 23.10.2008 <br/>
		/// </remarks>
		private void OnButtonClick(object sender, EventArgs e)
		{
		            // The button is passed both as dialog owner and as the control whose Tag leads
		            // to the panel.
		            PerformButtonClick(sender as Control, sender as Control);
		}
		//---------------------------------------------------------
		/// <summary>
		/// Provides intellisense items for the editor.
		/// </summary>
		/// <param name="stAccessPath">The base qualified name which intellisense
		/// is requested for. If this is OTF, the callback must return keywords etc.</param>
		/// <param name="icons">Gets intellisense item icons.</param>
		/// <param name="texts">Gets intellisense item texts.</param>
		/// <param name="descriptions">Gets intellisense item descriptions.</param>
		/// <param name="bIncludeKeywordsIfAppropriate">Gets whether keywords are included
		/// if appropriate.</param>
		/// <remarks>
		/// created 26.04.2010 <br/>
		/// last change 26.04.2010 <br/>
		/// </remarks>
		private void EditorIntelliSenseItemsCallback(string stAccessPath,
		   out Icon[] icons, out string[] texts, out string[] descriptions,
		   out bool bIncludeKeywordsIfAppropriate)
		{
		           // The false and null arguments are passed unchanged to the general helper;
		           // suggestions are scoped to this project and object.
		           InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions,
		              out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, null);
		}
		#endregion /Private Members
		
		#region IInputAssistantTarget Members
		
		public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
		{
		           get { return null; }
		}
		
		public IInputAssistantCategory[] GetInputAssistantCategories()
		{
		           // Same categories as those given to the text editor in BeginEdit, so typing and
		           // the assistant offer the same context.
		           return CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
		}
		
		public void InputAssistantCompleted(string stText) { }
		
		public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
		{
		           get { return null; }
		}
		
		public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
		{
		           get { return null; }
		}
		
		public bool IsEnabled
		{
		           get { return true; }
		}
		
		public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
		{
		           get { return null; }
		}
		
		public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
		{
		           get { return null; }
		}
		#endregion
		public Control PerformButtonClick(IWin32Window owner, Control control)
		{
		 if (control != null)
		   {
		       Panel editorpanel = control.Tag as Panel;
		       // The panel is reached through the button's Tag set in BeginEdit; a control without
		       // that Tag is not expected here.
		       ISingleLineIECTextEditor editor = editorpanel.Controls[0] as ISingleLineIECTextEditor;
		       NameGuidObject nameGuidObject = editorpanel.Tag as NameGuidObject;
		       if (editor != null && nameGuidObject != null)
		       {
		          // The assistant is only opened while a primary project exists; otherwise the
		          // click does nothing.
		          if ((APEnvironment.Engine.Projects.PrimaryProject != null))
		          {
		             // invoke the input assistant
		             IInputAssistantService inputAssistant = APEnvironment.CreateInputAssistantService();
		             IInputAssistantCategory[] inputCategoryApplication = new IInputAssistantCategory[] { APEnvironment.CreateApplicationInputAssistantCategory() };
		             // The result is expected as "name|guid", as produced by
		             // ApplicationInputAssistantItem.QualifiedName.
		             string strExpectedApplication = inputAssistant.Invoke(inputCategoryApplication, null, null, null, null, null, _nProjectHandle, _gdObject, owner);
		             if (strExpectedApplication != null)
		             {
		                // Any other number of parts, including names that contain '|', leaves the
		                // value unchanged.
		                string[] dataToReturn = strExpectedApplication.Split('|');
		                if (dataToReturn != null && dataToReturn.Length == 2)
		                {
		                   editor.Text = dataToReturn[0];
		                   nameGuidObject.Name = dataToReturn[0];
		                   try
		                   {
		                      // Braces are added around the guid text; an unparseable guid stores
		                      // Guid.Empty but keeps the name.
		                      nameGuidObject.Guid = new Guid("{" + dataToReturn[1] + "}");
		                   }
		                   catch
		                   {
		                      nameGuidObject.Guid = Guid.Empty;
		                   }
		                }
		             }
		             editor.Control.Focus();
		          }
		       }
		    }
		// Always returns null; the value is written directly into the NameGuidObject and the text
		// editor.
		return null;
		}
		public bool IsTextEditable(Control control)
		{
		          return true;
		}
		
		public string ConvertToString(Control control)
		{
		          // Accepts the panel itself or the button, whose Tag is the panel.
		          ISingleLineIECTextEditor editor = GetEditor(control);
		          if (editor == null)
		          {
		             return string.Empty;
		          }
		          return editor.Text;
		}
		
		public void ConvertFromString(string stText, Control control)
		{
		          ISingleLineIECTextEditor editor = GetEditor(control);
		          if (editor != null)
		          {
		             editor.Text = stText;
		          }
		}
		
		// <summary>
		// Extracts a single line editor from a string-containing host control.
		// </summary>
		// <param name="control">string-containing host control</param>
		// <returns>A single line editor or null.</returns>
		// <remarks>
		// created 13.05.2005 <br/>
		// last change 13.05.2005 <br/>
		// </remarks>
		private ISingleLineIECTextEditor GetEditor(Control control)
		{
		        // <summary>
		        // The wanted editor. May be null.
		        // </summary>
		        // <remarks>
		        // created 13.05.2005 <br/>
		        // last change 13.05.2005 <br/>
		        // </remarks>
		ISingleLineIECTextEditor _editor = null;
		   // Returns null when the control is neither a panel nor has a panel Tag, or the panel has no children.
		   Panel panel = null;
		   if (control != null)
		   {
		      panel = (control as Panel) ?? (control.Tag as Panel);
		   }
		   if (panel != null && panel.Controls.Count > 0)
		   {
		      _editor = panel.Controls[0] as ISingleLineIECTextEditor;
		   }
		   return _editor;
		}
	}
}
