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
	/// Inputassistant editor for ActiveX selection in property view
	/// </summary>
	public class InputAssistantActiveXTreeTableViewEditor : IPropertyViewEditor3, IInputAssistantTarget
	{
		#region "members"
		/// <summary>
		/// Guid of the object that the ActiveX selector is edited in
		/// </summary>
		private Guid _gdObject;

		private int _nProjectHandle;
		#endregion

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="objectGuid"></param>
		public InputAssistantActiveXTreeTableViewEditor(int nProjectHandle, Guid objectGuid)
		{
			this._nProjectHandle = nProjectHandle;
			this._gdObject = objectGuid;
		}

		#region IPropertyViewEditor3 Members

		/// <summary>
		/// create the editing control for ActiveX selection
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
			if (cImmediate == 0)
				textEditor.SelectAll();
			else
				textEditor.Select(1, 0);

			// The original node value rides on the panel tag; when a selection is made it is
			// replaced by the chosen text.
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
		/// <returns>text that was edited</returns>
		public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
		{
			// A null or non-string node value makes the edit yield null even if text was typed;
			// otherwise the typed text is returned, not the tag.
			string oValue = control.Tag as string;
			ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;

			if (oValue != null && editor != null)
				return editor.Text;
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
			string oValue = panel.Tag as string;
			// A node value that is not a string stops the assistant from opening at all.
			if (editor == null || oValue == null)
				return null;

			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return null;

			IInputAssistantService service = APEnvironment.CreateInputAssistantService();
			IInputAssistantCategory[] arCategories = new IInputAssistantCategory[] { APEnvironment.CreateAvailableActiveXInputAssistantCategory() };
			string stEntry = service.Invoke(arCategories, null, null, null, null, null, _nProjectHandle, _gdObject, owner);
			if (stEntry != null)
			{
				// The whole chosen entry goes into both the text and the panel tag, unlike the
				// trace editor there is no splitting.
				editor.Text = stEntry;
				panel.Tag = stEntry;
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
