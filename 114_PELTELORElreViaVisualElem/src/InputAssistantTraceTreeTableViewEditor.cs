namespace PELTELOR.ElreVia.VisualElem
{
	#region "using"
	using System;
	using System.Windows.Forms;
	using System.Drawing;

	using PELTELOR.ElreVia.PropertyView;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.IECTextEditor;
	using PELTELOR.ElreVia.VisualElemRepository;
	using PELTELOR.ElreVia.Controls.Controls;

	#endregion

	/// <summary>
	/// Inputassistant editor for trace selection in extended trendcontrol property view
	/// </summary>
	public class InputAssistantTraceTreeTableViewEditor : IPropertyViewEditor3, IInputAssistantTarget
	{
		#region "members"
		/// <summary>
		/// Guid of the object that the trace selector is edited in
		/// </summary>
		private Guid _gdObject;

		private int _nProjectHandle;
		#endregion

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="objectGuid"></param>
		public InputAssistantTraceTreeTableViewEditor(int nProjectHandle, Guid objectGuid)
		{
			this._nProjectHandle = nProjectHandle;
			this._gdObject = objectGuid;
		}

		#region IPropertyViewEditor3 Members

		/// <summary>
		/// create the editing control for trace selection
		/// </summary>
		/// <returns>Panel with the two controls</returns>
		public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (nodeDescription == null)
				throw new ArgumentNullException("nodeDescription");

			object oNodeValue = nodeDescription.Value;

			//control panel...
			Panel panel = new Panel();
			panel.Bounds = nodeDescription.Bounds;
			panel.GotFocus += OnPanelGotFocus;

			//clickable button...
			Button button = new Button();
			button.FlatStyle = FlatStyle.Standard;
			button.Text = "...";
			button.Size = new Size(24, panel.Bounds.Height);
			// The button is docked to the right edge at a fixed 24 pixels; the text editor gets
			// the remaining width.
			button.Location = new Point(panel.Bounds.Width - button.Size.Width, 0);
			button.Font = nodeDescription.Font;
			button.Click += OnButtonClick;

			//editor control...
			ISingleLineIECTextEditor textEditor = APEnvironment.CreateSingleLineIECTextEditor();
			textEditor.InputAssistantCategories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
			textEditor.BackColor = nodeDescription.BackColor;
			textEditor.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width, panel.Bounds.Height);
			textEditor.Font = nodeDescription.Font;
			textEditor.ForeColor = nodeDescription.ForeColor;
			// A keystroke that opened the editor replaces the shown value; otherwise the current
			// value is shown, or empty for null.
			textEditor.Text = (cImmediate == 0 ? (oNodeValue != null ? oNodeValue.ToString() : string.Empty) : cImmediate.ToString());
			textEditor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);
			// With a whole value shown it is fully selected so typing replaces it; after one typed
			// character the caret sits behind that character.
			if (cImmediate == 0)
				textEditor.SelectAll();
			else
				textEditor.Select(1, 0);

			// The original node value rides on the panel tag; AcceptEdit returns this same object,
			// so only a NameGuidObject value can be accepted and typed text alone never changes
			// the result.
			panel.Tag = oNodeValue;
			button.Tag = panel;

			// The text editor must be added first: every lookup of Controls[0] in this class
			// relies on it being the first child.
			panel.Controls.Add(textEditor.Control);
			panel.Controls.Add(button);

			return panel;
		}

		/// <summary>
		/// accept the edited value
		/// </summary>
		/// <param name="control">Panel with the two controls returned by _BeginEdit_</param>
		/// <returns>TraceEntry that was edited</returns>
		public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
		{
			// The returned object is the one PerformButtonClick updated in place; text typed into
			// the editor is not read here, and a value that is not a NameGuidObject yields null.
			NameGuidObject oValue = control.Tag as NameGuidObject;
			ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;

			if (oValue != null && editor != null)
				return oValue;
			else
				return null;
		}

		/// <summary>
		/// indicate that a one click edit should occur
		/// </summary>
		/// <returns>false</returns>
		public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// indicates that the text editor should be selected
		/// </summary>
		/// <param name="lPositionOffset">Offset = (SelectionLength&lt;&lt;16) + SelectionStart</param>
		/// <param name="control">Panel with the two controls returned by _BeginEdit_</param>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;

			int nSelectionStart = 0;
			int nSelectionLnegth = 0;
			// The offset packs length into the bits from 16 upward and start into the low 16 bits,
			// e.g. start 3, length 5 gives (5<<16)+3 = 327683.
			ControlPositionHelper.SplitPosition(lPositionOffset, out nSelectionStart, out nSelectionLnegth);

			if (editor != null)
				editor.Select(nSelectionStart, nSelectionLnegth);
		}

		/// <summary>
		/// get the position offset
		/// </summary>
		/// <param name="control">Panel with the two controls returned by _BeginEdit_</param>
		/// <returns>Offset = (SelectionLength&lt;&lt;16) + SelectionStart</returns>
		public long GetPositionOffset(Control control)
		{
			ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;

			int nSelectionStart = 0;
			int nSelectionLength = 0;
			if (editor != null)
			{
				nSelectionStart = editor.SelectionStart;
				nSelectionLength = editor.SelectionLength;
			}

			return ControlPositionHelper.CombinePosition(nSelectionStart, nSelectionLength);
		}

		#endregion

		/// <summary>
		/// Focus given to the panel is passed on to the text editor so keyboard input reaches it.
		/// </summary>
		private void OnPanelGotFocus(object sender, EventArgs e)
		{
			ISingleLineIECTextEditor editor = ((Control)sender).Controls[0] as ISingleLineIECTextEditor;

			if (editor != null)
				editor.Control.Focus();
		}

		/// <summary>
		/// when the button is pressed process the event
		/// </summary>
		private void OnButtonClick(object sender, EventArgs e)
		{
			// The clicked button serves both as dialog owner and as the control whose tag leads to
			// the panel.
			PerformButtonClick(sender as Control, sender as Control);
		}

		/// <summary>
		/// create the undertext for the inputassistant
		/// </summary>
		private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, null);
		}

		#region IInputAssistantTarget Members

		public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
		{
			get { return null; }
		}

		/// <summary>
		/// provide the input assistant categories
		/// </summary>
		/// <returns>array of input assistant categories</returns>
		public IInputAssistantCategory[] GetInputAssistantCategories()
		{
			return CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
		}

		/// <summary>
		/// overtake changed value from input assistant
		/// </summary>
		/// <param name="stText">new value</param>
		public void InputAssistantCompleted(string stText)
		{

		}

		public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
		{
			get { return null; }
		}

		public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
		{
			get { return null; }
		}

		/// <summary>
		/// Is always enabled visible
		/// </summary>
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

		#region IPropertyViewEditor2 Members

		/// <summary>
		/// perform inputassistant call
		/// </summary>
		/// <returns></returns>
		public Control PerformButtonClick(IWin32Window owner, Control control)
		{
			if (control == null)
				return null;

			// The button's tag holds the panel set in BeginEdit, so control must be that button;
			// any other control without a panel tag throws here.
			Panel panel = control.Tag as Panel;
			ISingleLineIECTextEditor editor = panel.Controls[0] as ISingleLineIECTextEditor;
			NameGuidObject oValue = panel.Tag as NameGuidObject;
			// Without a NameGuidObject node value there is nothing to write the selection into, so
			// the assistant is never opened.
			if (editor == null || oValue == null)
				return null;

			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return null;

			IInputAssistantService service = APEnvironment.CreateInputAssistantService();
			IInputAssistantCategory[] arCategories = new IInputAssistantCategory[] { APEnvironment.CreateAvailableTracesInProjectInputAssistantCategory() };
			string stEntry = service.Invoke(arCategories, null, null, null, null, null, _nProjectHandle, _gdObject, owner);
			if (stEntry != null)
			{
				// An entry is taken only if it splits into exactly two parts, name then guid;
				// anything else leaves both the text and the value unchanged.
				string[] arValue = stEntry.Split(new char[] { '|' });
				if (arValue != null && arValue.Length == 2)
				{
					editor.Text = arValue[0];
					oValue.Name = arValue[0];
					try
					{
						// The guid part is wrapped in braces before parsing, so it is expected
						// without them; an unparsable guid keeps the name but stores Guid.Empty.
						oValue.Guid = new Guid(string.Format("{{{0}}}", arValue[1]));
					}
					catch
					{
						oValue.Guid = Guid.Empty;
					}
				}
			}
			// Focus goes back to the text editor whether or not the user picked an entry.
			editor.Control.Focus();

			return null; //original control
		}

		/// <summary>
		/// check if the control is editable or only button editable
		/// </summary>
		/// <param name="control">current control</param>
		/// <returns>true if text field editable</returns>
		public bool IsTextEditable(Control control)
		{
			return true;
		}

		/// <summary>
		/// used for column search
		/// </summary>
		/// <param name="control">control</param>
		/// <returns>textvalue of control item</returns>
		public string ConvertToString(Control control)
		{
			Panel panel = control != null ? ((control as Panel) ?? (control.Tag as Panel)) : null;
			ISingleLineIECTextEditor editor = panel != null && panel.Controls.Count > 0 ? panel.Controls[0] as ISingleLineIECTextEditor : null;

			return editor != null ? editor.Text : string.Empty;
		}

		/// <summary>
		/// used for column search
		/// </summary>
		/// <param name="stText">textvalue</param>
		/// <param name="control">control</param>
		public void ConvertFromString(string stText, Control control)
		{
			Panel panel = control != null ? ((control as Panel) ?? (control.Tag as Panel)) : null;
			ISingleLineIECTextEditor editor = panel != null && panel.Controls.Count > 0 ? panel.Controls[0] as ISingleLineIECTextEditor : null;

			if (editor != null)
				editor.Text = stText;
		}
		#endregion
	}
}
