/*
 * Shows one task of a task configuration and writes the user's edits back into it: priority and
 * task group, the kind of task with its own settings panel, the watchdog, and the ordered list of
 * program calls. SetEditorConfiguration has to run first, because it fills the choice lists from
 * the target's task info and the configuration object and then loads the task through ShowTask and
 * ShowPOUs. Each change handler compares the control with the task from GetTaskToRead, asks the
 * editor for GetTaskToModify, and puts the control back to the stored value when that returns
 * null. Changes to the call list also write the task's meta object back through
 * ObjectMgr.SetObject. The control is also an input assistant target: it offers a programs-only
 * category, takes the chosen name back for the selected row, and maps position codes or call ids
 * to controls in Select and GetSelection.
 */
namespace PELTELOR.ElreVia.TaskEditor {
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing.Text;
    using System.Collections.Generic;

	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.POUEditor;
	using PELTELOR.ElreVia.NavigatorControl;
	using PELTELOR.ElreVia.PInvoke;
	using PELTELOR.ElreVia.Controls.Common;
    using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.ControlsContrib;
	using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.InputAssistant;

	#region TaskConfigWindow

	/// <summary>
	/// The editor owns the task objects; this control only shows their values and passes edits on.
	/// It implements IInputAssistantTarget so that a name picked in the input assistant can come
	/// back through InputAssistantCompleted.
	/// </summary>
	public class TaskConfigWindow : UserControl, IInputAssistantTarget
	{
		#region Fields

		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.TextBox tbPriority;
		private System.Windows.Forms.Label lblPriorityRight;
		private System.Windows.Forms.Label lblPriorityRange;
		private System.Windows.Forms.Label lblPriorityLeft;
		private System.Windows.Forms.Panel panelName;
		private System.Windows.Forms.Panel panelPriority;
		private System.Windows.Forms.Panel panelType;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cbType;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.TextBox tbEvent;
		private System.Windows.Forms.Button _btnEventSelect;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox _cbExternalEvent;
		private System.Windows.Forms.Panel _typeIntervalPanel;
		private System.Windows.Forms.Panel _typeExternalEventPanel;
		private System.Windows.Forms.Panel _typeEventPanel;
		private System.Windows.Forms.Panel panelWatchdog;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Panel panelWatchdogConfig;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox _chkEnableWatchdog;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Panel panel8;
		private System.Windows.Forms.TextBox _tbWatchdogSensitivity;
		private IECTimeInput _iecInterval;
		private IECTimeInput _iecWatchdogTime;
		private System.ComponentModel.IContainer components;
		private TaskEditor _editor;
		/// <summary>
		/// Null until SetEditorConfiguration sets it with an as-cast. CheckPriority, ShowTask and
		/// the priority and event checks all read it.
		/// </summary>
		private ITargetTaskInfo10 _targetTaskInfo;
		/// <summary>
		/// Set together with _targetTaskInfo. SetEditorConfiguration uses it for parent tasks and
		/// task groups, and CheckTaskGroup looks groups up in it.
		/// </summary>
		private ITaskConfigObject7 _tco;
		/// <summary>
		/// Rows of the call list. Each row's position is used directly as an index into the task's
		/// POUs list, so the rows must stay in the same order as that list.
		/// </summary>
		private POUModel _pouModel;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private FreewheelingParameterWindow _freewheelingParams;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Panel _panelPOUs;
		private System.Windows.Forms.Panel panel10;
		private System.Windows.Forms.Panel _typePropPanel;
		private System.Windows.Forms.ErrorProvider infoProvider;
		private System.Windows.Forms.Panel _panelPOUList;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
		private System.Windows.Forms.ToolStripButton _addPOUCallButton;
		private System.Windows.Forms.ToolStripButton _removePOUCallButton;
		private System.Windows.Forms.ToolStripButton _changePOUCallButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton _moveUpPOUCallButton;
		private System.Windows.Forms.ToolStripButton _moveDownPOUCallButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton _openPOUButton;
		private System.Windows.Forms.ComboBox _comboBoxTaskGroup;
		private System.Windows.Forms.Label _labelTaskGroup;
		private System.Windows.Forms.Panel _parentTaskPanel;
		private System.Windows.Forms.ComboBox _cbParentApplicationTask;
		private System.Windows.Forms.Label _labelParentTask;
		private System.Windows.Forms.ErrorProvider _parentTaskInfo;

		/// <summary>
		/// Holds the four type panels added in the constructor. ShowTask hands it the freewheeling
		/// panel for freewheeling tasks and an empty array for kinds it does not handle.
		/// </summary>
		private ControlSwitch _typeControlsSwitch = new ControlSwitch();

		#endregion Fields

		#region PriorityHelpCallback

		/// <summary>
		/// Signature filter for the programs category. A signature with the
		/// hide-from-task-configuration attribute is rejected; every other signature is accepted.
		/// </summary>
		private static bool InputHelpCallback(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrent)
		{
			if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE_FROM_TASK_CONFIGURATION)) {
				return false;
			}
			return true;
		}

		#endregion PriorityHelpCallback

		#region InputAssistant Wizards

		/// <summary>
		/// Limits the assistant used for call entries to programs.
		/// </summary>
		private static readonly Operator[] s_InputAssistantOperators = new Operator[] { Operator.Program };
		/// <summary>
		/// Limits event variables picked in OnBtnEventSelectClick to boolean or unknown type class.
		/// </summary>
		private static readonly TypeClass[] s_tcInputAssistantEventTypeClasses = new TypeClass[] { TypeClass.tcUnknown, TypeClass.tcBool };

		/// <summary>
		/// Builds a new category on every read. It takes its name from the resources, offers
		/// programs only, turns off insertion with arguments, and filters entries through
		/// InputHelpCallback.
		/// </summary>
		private static IInputAssistantCategory[] InputAssistantCategories
		{
			get {
				IPOUsInputAssistantCategory category = APEnvironment.CreatePOUsInputAssistantCategory();
				((IInputAssistantCategory)category).Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProgramInputAssistantCategory");
				category.POUTypes = s_InputAssistantOperators;
				((IInputAssistantCategory2)category).SetFlag(CategoryFlags.InsertWithArguments, false);
				category.CallbackSignature = new AcceptSignatureEventHandler(InputHelpCallback);
				return new IInputAssistantCategory[]
				{
					category
				};
			}
		}
		#endregion InputAssistant Wizards


		/// <summary>
		/// InitializeComponent must come first, because it creates every control field used below.
		/// </summary>
		public TaskConfigWindow(TaskEditor editor)
		{
			InitializeComponent();

			_editor = editor;

			// The freewheeling panel needs the editor before SetEditorConfiguration and ShowTask
			// pass it parameters or a task.
			_freewheelingParams.SetEditor(editor);

			_typeControlsSwitch.HideDisabled = true;
			_typeControlsSwitch.AddControl(_typeIntervalPanel);
			_typeControlsSwitch.AddControl(_typeExternalEventPanel);
			_typeControlsSwitch.AddControl(_typeEventPanel);
			_typeControlsSwitch.AddControl(_freewheelingParams);
            
			_iecInterval.Editor = _editor;
			_iecWatchdogTime.Editor = _editor;

			// Do Events
			_iecInterval.TimeChangedEvent += new IECTimeInput.TimeChangedHandler(OnIECIntervalTimeChanged);

			_treeTableView.SelectionChanged += new EventHandler(OnPOUListSelectionChanged);

			// create Model
			_pouModel = new POUModel();
			// The model is attached here but stays empty until ShowPOUs calls Refill.
			_treeTableView.Model = _pouModel;

			// Only Add works with no row selected. OnPOUListSelectionChanged and ShowPOUs update
			// the other buttons later.
			_addPOUCallButton.Enabled = true;
			_removePOUCallButton.Enabled = false;
			_changePOUCallButton.Enabled = false;
			_openPOUButton.Enabled = false;
			_moveUpPOUCallButton.Enabled = false;
			_moveDownPOUCallButton.Enabled = false;

			_treeTableView.SizeChanged += new EventHandler(OnTreeTableViewSizeChanged);

			_treeTableView.DragOver += new DragEventHandler(OnTreeTableViewDragOver);
			_treeTableView.DragDrop += new DragEventHandler(OnTreeTableViewDragDrop);

			toolStrip1.Renderer = new ProfessionalToolStripRenderer();
		}

		/// <summary>
		/// Removes the three tree handlers that the constructor added.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed (e);

			_treeTableView.SizeChanged -= new EventHandler(OnTreeTableViewSizeChanged);
			_treeTableView.DragOver -= new DragEventHandler(OnTreeTableViewDragOver);
			_treeTableView.DragDrop -= new DragEventHandler(OnTreeTableViewDragDrop);
		}
		
		/// <summary>
		/// This formatter and the other formatter properties of the target interface all return
		/// null.
		/// </summary>
		public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
		{
			get {
				return null;
			}
		}
		
		public IInputAssistantCategory[] GetInputAssistantCategories()
		{
			return InputAssistantCategories;
		}
		
		/// <summary>
		/// A null text means the assistant was closed without a choice. The name goes into the POU
		/// entry at the row index of the only selected row. ShowPOUs then refills the list and
		/// selects that same row again.
		/// </summary>
		public void InputAssistantCompleted(string stText)
		{
			if (stText != null) {
				PouNode[] nodes = GetSelectedPOUNodes();
				if (nodes.Length != 1) {
					return;
				}

				ITaskObject tobj = _editor.GetTaskToModify();
				if (tobj == null) {
					return;
				}
				// The row index is used directly as the index into tobj.POUs.
				int nPOU = GetPOUIndex(nodes[0]);
				tobj.POUs[nPOU].Name = stText;
				ShowPOUs(nPOU);
			}
		}

		public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
		{
			get {
				return null;
			}
		}

		public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
		{
			get {
				return null;
			}
		}

		/// <summary>
		/// True only while the call list has focus and exactly one row is selected.
		/// </summary>
		public bool IsEnabled 
		{
			get {
				if (_treeTableView.ContainsFocus && GetSelectedPOUNodes().Length == 1) {
					return true;
				} 
				else {
					return false;
				}
			}
		}

		public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
		{
			get {
				return null;
			}
		}

		public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
		{
			get {
				return null;
			}
		}

		/// <summary>
		/// Both accessors pass straight to the editor. Callers treat a null from GetTaskToModify as
		/// a refusal and put the controls back to the stored value.
		/// </summary>
		public ITaskObject GetTaskToRead()
		{
			return _editor.GetTaskToRead();
		}

		public ITaskObject GetTaskToModify()
		{
			return _editor.GetTaskToModify();
		}

		/// <summary>
		/// Only the freewheeling parameters are saved here. All other fields are written into the
		/// task as soon as they change.
		/// </summary>
		public void Save(bool bCommit)
		{
			_freewheelingParams.Save(bCommit);
		}

		public Control Control
		{
			get {
				return this;
			}
		}

		#region ISite search

		/// <summary>
		/// lPos is either a PositionInfo code for a field or the Id of a call row. Codes pick and
		/// select the text of the matching control; anything else falls to the default branch,
		/// which searches the rows. Interval focuses the whole time control, while IntervalTime
		/// selects the text in its box.
		/// </summary>
		public bool Select(long lPos) 
		{
			try {
				// The cast through short keeps only the low 16 bits, so the switch tests that
				// shortened value. For example, 0x10005 becomes 5.
				PositionInfo pi = (PositionInfo)(short) lPos;
				switch (pi) {
					case PositionInfo.Event: 
						tbEvent.Select();
						tbEvent.SelectionStart = 0;
						tbEvent.SelectionLength = tbEvent.Text.Length;
						return true;
					case PositionInfo.Prioroty: 
						tbPriority.Select();
						tbPriority.SelectionStart = 0;
						tbPriority.SelectionLength = tbPriority.Text.Length;
						return true;
					case PositionInfo.Type: 
						cbType.Select();
						cbType.SelectionStart = 0;
						cbType.SelectionLength = cbType.Text.Length;
						return true;
					case PositionInfo.Interval: 
						_iecInterval.Select();
						return true;
					case PositionInfo.IntervalTime: 
						_iecInterval.textBox.Select();
						_iecInterval.textBox.SelectionStart = 0;
						_iecInterval.textBox.SelectionLength = _iecInterval.textBox.Text.Length;
						return true;
					case PositionInfo.WatchdogTime: 
						_iecWatchdogTime.textBox.Select();
						_iecWatchdogTime.textBox.SelectionStart = 0;
						_iecWatchdogTime.textBox.SelectionLength = _iecWatchdogTime.textBox.Text.Length;
						return true;
					case PositionInfo.WatchdogUnit: 
						_iecWatchdogTime.comboBox.Select();
						return true;
					case PositionInfo.WatchdogSensitivity: 
						_tbWatchdogSensitivity.Select(); 
						_tbWatchdogSensitivity.SelectionStart = 0; 
						_tbWatchdogSensitivity.SelectionLength = _tbWatchdogSensitivity.Text.Length;
						return true; 
					case PositionInfo.ExtEvent:
						_cbExternalEvent.Select();
						_cbExternalEvent.SelectionStart = 0;
						_cbExternalEvent.SelectionLength = _cbExternalEvent.Text.Length;
						return true;
					// Both task-group positions lead to the same group combo box.
					case PositionInfo.TaskGroupName:
					case PositionInfo.TaskGroupPriority:
						_comboBoxTaskGroup.Select();
						_comboBoxTaskGroup.SelectionStart = 0;
						_comboBoxTaskGroup.SelectionLength = _comboBoxTaskGroup.Text.Length;
						return true;
					default:
						// Compares each row's model Id with the full lPos. On a match it focuses
						// the tree, scrolls to the row and selects it.
						for (int i = 0; i < _treeTableView.Nodes.Count; i++) {
							TreeTableViewNode node = _treeTableView.Nodes[i] as TreeTableViewNode;
							if ((_treeTableView.GetModelNode(node) as PouNode).Id == lPos) {
								this.ActiveControl = _treeTableView;
								_treeTableView.Focus();
								node.EnsureVisible(0);
								node.Selected = true;
								node.Focus(0);
								_treeTableView.Nodes[i].Selected = true;
								_treeTableView.Nodes[i].Focus(0);
								return true;
							}
						}
						return false;
				}
			}
			catch {
				// Any exception, for example a model node that is not a PouNode, is reported as
				// "not found".
				return false;
			}
		}
		
		/// <summary>
		/// Reverse of Select: it reports a position code, or the row Id, plus a text length for the
		/// active control. It returns false, with -1 and 0, for any other control, or when the tree
		/// is active but does not have exactly one row selected.
		/// </summary>
		public bool GetSelection(out long lPosition, out int nLength)
		{
			lPosition = -1;
			nLength = 0;
			if (this.ActiveControl == _treeTableView) {
				PouNode[] nodes = GetSelectedPOUNodes();
				if (nodes.Length != 1) {
					return false;
				}
				lPosition = nodes[0].Id;
				nLength = nodes[0].POUName.Length;
				return true;
			}
			if (this.ActiveControl == tbPriority) {
				lPosition = (long)PositionInfo.Prioroty;
				nLength = tbPriority.Text.Length;
				return true;
			}
			if (this.ActiveControl == cbType) {
				lPosition = (long)PositionInfo.Type;
				nLength = cbType.Text.Length;
				return true;
			}
			if (this.ActiveControl == _iecInterval) {
				lPosition = (long)PositionInfo.IntervalTime;
				// The interval control is reported as IntervalTime, using the length of its time
				// text.
				nLength = _iecInterval.Time.Length;
				return true;
			}
			if (this.ActiveControl == _iecWatchdogTime) {
				lPosition = (long)PositionInfo.WatchdogTime;
				nLength = _iecWatchdogTime.Time.Length;
				return true;
			}
			if (this.ActiveControl == _tbWatchdogSensitivity) {
				lPosition = (long)PositionInfo.WatchdogSensitivity;
				nLength = _tbWatchdogSensitivity.Text.Length;
				return true;
			}
			if (this.ActiveControl == _cbExternalEvent) {
				lPosition = (long)PositionInfo.ExtEvent;
				nLength = _cbExternalEvent.Text.Length;
				return true;
			}
			if (this.ActiveControl == tbEvent) {
				lPosition = (long)PositionInfo.Event;
				nLength = tbEvent.Text.Length;
				return true;
			}
			return false;
		}

		#endregion ISite search

		#region Drag & Drop

		/// <summary>
		/// Splits the width, minus 5 pixels, in a 1:3 ratio. For example, a width of 405 gives
		/// (405-5)/4 = 100 for the first column and 300 for the second. Integer division drops any
		/// remainder.
		/// </summary>
		private void OnTreeTableViewSizeChanged(object sender, EventArgs e)
		{
			int nColWidth = (_treeTableView.Width - 5) / 4;
			_treeTableView.Columns[0].Width = nColWidth;
			_treeTableView.Columns[1].Width = nColWidth * 3;
		}

		/// <summary>
		/// Only the navigator's own data format is considered. The data is rebuilt from its byte
		/// array. Copy is offered as soon as one dragged object passes IsValidPOUForTask.
		/// </summary>
		private void OnTreeTableViewDragOver(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent("NavigatorDragData")) {
				return;
			}
			INavigatorDragData dragData = LoadNavigatorDragData((byte[])e.Data.GetData("NavigatorDragData"));
			if (dragData == null) {
				return;
			}

			//allow drag and drop only within the same project and the same process
			if (dragData.SourceProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle ||
				dragData.SourceProcessHandle != Process.GetCurrentProcess().Id) {
				e.Effect = DragDropEffects.None;
				return;
			}
			
			// foreach dragged object test if dropping it is allowed
			bool bForTask = false;
			IMetaObjectStub mos;
			// Stops at the first valid object, because a single one is enough to allow the drop.
			foreach (Guid guid in dragData.ObjectGuids) {
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(dragData.SourceProjectHandle, guid);
				if (IsValidPOUForTask(mos.ProjectHandle, mos.ObjectGuid)) {
					bForTask = true;
					break;
				}
			}
			if (bForTask) {
				e.Effect = DragDropEffects.Copy;
			}
			else {
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Applies the same project and process test as DragOver, but beeps on a refusal. Each
		/// valid program becomes a new call named after its stub. The list is refilled with the new
		/// last row selected, and the task is written back after each addition.
		/// </summary>
		private void OnTreeTableViewDragDrop(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent("NavigatorDragData")) {
				return;
			}
			INavigatorDragData dragData = LoadNavigatorDragData((byte[])e.Data.GetData("NavigatorDragData"));
			if (dragData == null) {
				return;
			}

			//allow dropping only within the same project and the same process
			if (dragData.SourceProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle || 
				dragData.SourceProcessHandle != Process.GetCurrentProcess().Id) {
				User32.MessageBeep(0);
				e.Effect = DragDropEffects.None;
				return;
			}

			try {
				this.Cursor = Cursors.WaitCursor;

				ITaskObject tobj = null;
				foreach (Guid guid in dragData.ObjectGuids) {
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(dragData.SourceProjectHandle, guid);
					if (IsValidPOUForTask(mos.ProjectHandle, mos.ObjectGuid)) {
						// The task is requested only once a valid object turns up. If it comes
						// back null, the request is repeated for the next valid object, and
						// invalid ones are skipped.
						if (tobj == null) {
							tobj = GetTaskToModify();
						}
						if (tobj == null) {
							continue;
						}
						IPouObject pou = tobj.CreatePOU(mos.Name);
						tobj.POUs.Add(pou);
						ShowPOUs(tobj.POUs.Count - 1);
						APEnvironment.ObjectMgr.SetObject(tobj.MetaObject, true, this);
					}
				}
			} finally {
				// The finally block restores the cursor even when a lookup throws.
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Accepts an object only if it is in the editor's project, is a POU, and the first
		/// operator in its declaration is Program. Its application must then be none, the same as
		/// the task's, or one whose dotted name begins the dotted name of the task's application.
		/// </summary>
		private bool IsValidPOUForTask(int nProjectHandle, Guid objGuid)
		{
			//allow only objects from this project
			if (_editor.ProjectHandle != nProjectHandle) {
				return false;
			}

			IMetaObject dragedObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objGuid);
			if (dragedObject == null || !(dragedObject.Object is IPOUObject)) {
				return false;
			}
			IPOUObject poudragedObject = dragedObject.Object as IPOUObject;
			if (poudragedObject == null)
			{
				return false;
			}

			string delcSnip = ((ILanguageModelSnippetProvider)poudragedObject.Interface).GetDeclarationSnippet();
			if (delcSnip != null) {
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(delcSnip, false, false, false, false);
				Debug.Assert(scanner != null);
				IToken token = null;
				// Operator.First marks "no operator found yet". A declaration without any operator
				// token is therefore rejected by the Program test below.
				Operator opParsedOperator = Operator.First;
				while (scanner.GetNext(out token)!= TokenType.Eof) {
					if (token.Type == TokenType.Operator) {
						opParsedOperator = scanner.GetOperator(token);
						break;
					}
				}
				if (opParsedOperator != Operator.Program) {
					return false;
				}
			}
			else {
				return false;
			}

			//allow only programs (POUs) called in the same application
			Guid appGuid = GetApplicationGuid(_editor.ProjectHandle, _editor.ObjectGuid);
			Guid dragedObjAppGuid = GetApplicationGuid(nProjectHandle, objGuid);
			// Guid.Empty means GetApplicationGuid found no application above the object.
			if (dragedObjAppGuid == Guid.Empty) {
				return true; //child of library?
			}
			if (dragedObjAppGuid == appGuid) {
				return true;
			}

			//allow global PRGs
			string fullappname = APEnvironment.ObjectMgr.GetDottedFullName(_editor.ProjectHandle, appGuid);
			string fulldragedObjAppName = APEnvironment.ObjectMgr.GetDottedFullName(nProjectHandle, dragedObjAppGuid);

			// Plain prefix test. For example, an object under "Dev.App" is accepted for a task
			// whose application is "Dev.App.Sub".
			return fullappname.StartsWith(fulldragedObjAppName);
		}

		/// <summary>
		/// Runs the same declaration scan as IsValidPOUForTask, but without the project and
		/// application tests.
		/// </summary>
		private static bool IsPLCPRG(IObject obj)
		{
			IPOUObject pou = obj as IPOUObject;
			if (pou == null) {
				return false;
			}
			string delcSnip = ((ILanguageModelSnippetProvider)pou.Interface).GetDeclarationSnippet();
			if (delcSnip != null) {
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(delcSnip, false, false, false, false);
				Debug.Assert(scanner != null);
				IToken token = null;
				Operator opParsedOperator = Operator.First;
				while (scanner.GetNext(out token) != TokenType.Eof) {
					if (token.Type == TokenType.Operator) {
						opParsedOperator = scanner.GetOperator(token);
						break;
					}
				}
				return opParsedOperator == Operator.Program;
			}
			return false;
		}

		/// <summary>
		/// Walks up the parent chain and returns the first stub whose type is an application,
		/// starting with the object itself. A stub is tested only while it still has a parent, so
		/// the top stub is never tested. Guid.Empty means none was found.
		/// </summary>
		private static Guid GetApplicationGuid(int nProjectHandle, Guid objGuid) 
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
			while (mos.ParentObjectGuid != Guid.Empty) {
				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType)) {
					return mos.ObjectGuid;
				}
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Deserializes the drag payload with the binary archive reader. The result is null when
		/// the loaded object is not navigator drag data.
		/// </summary>
		private static INavigatorDragData LoadNavigatorDragData(byte[] data)
		{
			using (MemoryStream ms = new MemoryStream(data)) {

				IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
				Debug.Assert(reader != null);
				reader.Initialize(ms);
				return reader.Load() as INavigatorDragData;
			}
		}

		#endregion Drag & Drop

		/// <summary>
		/// Must run before the control is used. It fills every choice list from the target's
		/// abilities and the configuration object, then loads the task and its calls. The type list
		/// holds only the kinds the target supports, so SelectType may later add a disabled entry
		/// for a stored kind that is not listed.
		/// </summary>
		public void SetEditorConfiguration(ITargetTaskInfo2 targetTaskInfo, ITaskConfigObject3 tco3)
		{
			List<string> externalEventList = tco3.ExternalEvents;

			_targetTaskInfo = targetTaskInfo as ITargetTaskInfo10;
			_tco = tco3 as ITaskConfigObject7;

			// Shows the allowed range as min..max, for example "0..31".
			lblPriorityRange.Text = _targetTaskInfo.MinTaskPriority + ".." 
				+ _targetTaskInfo.MaxTaskPriority;

			cbType.Items.Clear();
			if (_targetTaskInfo.SupportInterval) {
				cbType.Items.Add(new CBTypeItem(KindOfTask.Cyclic));
			}
			if (_targetTaskInfo.SupportEvent) {
				cbType.Items.Add(new CBTypeItem(KindOfTask.Event));
			}
			// External is offered when the target supports it, and also when the configuration
			// object lists external events of its own.
			if (_targetTaskInfo.SupportExternal || (externalEventList != null && externalEventList.Count > 0)) {
				cbType.Items.Add(new CBTypeItem(KindOfTask.External));
			}
			if (_targetTaskInfo.SupportFreewheeling) {
				cbType.Items.Add(new CBTypeItem(KindOfTask.Freewheeling));
			}
			if (_targetTaskInfo.SupportStatus) {
				cbType.Items.Add(new CBTypeItem(KindOfTask.WhenStatus));
			}
			// Axis synchronization is offered only when the configuration has parent tasks. The
			// parent list keeps only stubs that exist and whose type is ITaskObject4.
			if (_tco != null && _tco.ParentTasks.Count > 0) {
				cbType.Items.Add(new CBTypeItem(KindOfTask.AxisSynchronization));
				_cbParentApplicationTask.Items.Clear();
				foreach (Guid parentTaskGuid in _tco.ParentTasks) {
					IMetaObjectStub mosParentTask = APEnvironment.ObjectMgr.GetMetaObjectStub(tco3.MetaObject.ProjectHandle, parentTaskGuid);
					if (mosParentTask != null && typeof(ITaskObject4).IsAssignableFrom(mosParentTask.ObjectType)) {
						_cbParentApplicationTask.Items.Add(mosParentTask.Name);
					}
				}
			}
			
			panelWatchdog.Visible = _targetTaskInfo.SupportExtendedWatchdog;
			_iecInterval.SupportMicroseconds = _targetTaskInfo.SupportMicroseconds;
			_iecInterval.Min = _targetTaskInfo.CycleTimeMin;
			_iecInterval.Max = _targetTaskInfo.CycleTimeMax;
			_iecInterval.Modulo = _targetTaskInfo.CycleTimeModulo;
			// Reset first, so the system tick stays 0 unless the target's SystemTick text parses
			// into microseconds.
			_iecInterval.SystemTickUs = 0;
			ITaskChecker3 checker = _editor.GetTaskConfigObjectToRead().Checker as ITaskChecker3;
			string systemTick = _targetTaskInfo.SystemTick;
			if (!string.IsNullOrEmpty(systemTick)) {
				uint systemtickus = 0;
				if (checker.ScanDurationUs(systemTick, out systemtickus)) {
					_iecInterval.SystemTickUs = systemtickus;
				}
			}
			
			// Watchdog limits are set only for target info that implements ITargetTaskInfo7.
			// Otherwise the designer defaults remain.
			ITargetTaskInfo7 tweaks = _targetTaskInfo as ITargetTaskInfo7;
			if (tweaks != null) {
				_iecWatchdogTime.WatchDog = true;
				_iecWatchdogTime.Min = 0;
				_iecWatchdogTime.Max = tweaks.WatchDogTimeMax;
			}

			_iecWatchdogTime.SupportMicroseconds = _targetTaskInfo.SupportMicroseconds;
			_freewheelingParams.SetParameterConfig(_targetTaskInfo.FreewheelingParameters);
                                                
			// Target events are listed first, then events from the configuration object. The
			// drop-down width grows to the widest measured text and never shrinks below the box
			// width; for example, a 120-pixel box and a 180-pixel name give 180.
			_cbExternalEvent.Items.Clear();
			int nMaxEventWidth = _cbExternalEvent.Width;
			foreach (IExternalEventInfo ext in _targetTaskInfo.ExternalEvents) {
				_cbExternalEvent.Items.Add(ext.Name);
				Size textSize = TextRenderer.MeasureText(ext.Name, _cbExternalEvent.Font);
				nMaxEventWidth = Math.Max(nMaxEventWidth, textSize.Width);
			}

			if (externalEventList != null) {
				foreach (string stEvent in externalEventList) {
					_cbExternalEvent.Items.Add(stEvent);
					Size textSize = TextRenderer.MeasureText(stEvent, _cbExternalEvent.Font);
					nMaxEventWidth = Math.Max(nMaxEventWidth, textSize.Width);
				}
			}
			_cbExternalEvent.DropDownWidth = nMaxEventWidth;

			// When task groups are in use, the priority box stops filling its panel so the group
			// label and combo box fit beside it.
			_comboBoxTaskGroup.Items.Clear();
                        _comboBoxTaskGroup.SelectedIndex = -1;
			foreach (ITaskGroup taskGroup in _tco.GetTaskGroups()) {
				_comboBoxTaskGroup.Items.Add(taskGroup.Groupname);
			}
			if (_tco.UseTaskGroups) {
				_labelTaskGroup.Visible = true;
				_comboBoxTaskGroup.Visible = true;
				tbPriority.Dock = DockStyle.None;
			}
			else {
				_labelTaskGroup.Visible = false;
				_comboBoxTaskGroup.Visible = false;
				tbPriority.Dock = DockStyle.Fill;
			}
			
			// The model gets its back reference before ShowPOUs calls Refill. The first row is
			// selected if there is one.
			ShowTask();
			_pouModel.taskConfigWindow = this;
			ShowPOUs(0);
		}

		/// <summary>
		/// Reloads every control from the task being read, and does nothing unless that task is an
		/// ITaskObject5. Setting a control raises its change handler. Those handlers compare with
		/// the read task first, so reloading values that already match writes nothing back.
		/// </summary>
		protected void ShowTask()
		{
            ITaskObject5 task = GetTaskToRead() as ITaskObject5;
			if (task == null) {
				return;
			}

			tbPriority.Text = task.Priority.ToString();
			SelectType(task);
			// All type panels are hidden and detached first, so only the panel for the current
			// kind ends up in _typePropPanel. The two panels disabled for axis synchronization are
			// enabled again here.
			_typeIntervalPanel.Visible = false;
			_typeExternalEventPanel.Visible = false;
			_typeEventPanel.Visible = false;
            _parentTaskPanel.Visible = false;
			_typePropPanel.Controls.Clear();
			_parentTaskInfo.SetError(_cbParentApplicationTask, null);
			panelWatchdog.Enabled = true;
			panelPriority.Enabled = true;

			switch(task.KindOf)
			{
				case KindOfTask.Cyclic:
					_iecInterval.Time = task.Interval;
					_iecInterval.Unit = task.IntervalUnit;
					//enable us-Selection on the Interval
					if (!_iecInterval.SupportMicroseconds && (task.IntervalUnit == "µs")) {
						_iecInterval.SupportMicroseconds = true;
					}
					_typePropPanel.Controls.Add(_typeIntervalPanel);
					_typeIntervalPanel.Dock = DockStyle.Fill;
					_typeIntervalPanel.Visible = true;
					break;

				// Event and WhenStatus share one panel and one text box, so both kinds edit
				// task.Event.
				case KindOfTask.Event:
					tbEvent.Text = task.Event;
					_typePropPanel.Controls.Add(_typeEventPanel);
					_typeEventPanel.Dock = DockStyle.Fill;
					_typeEventPanel.Visible = true;
					break;

				case KindOfTask.WhenStatus:
					tbEvent.Text = task.Event;
					_typePropPanel.Controls.Add(_typeEventPanel);
					_typeEventPanel.Dock = DockStyle.Fill;
					_typeEventPanel.Visible = true;
					break;

				case KindOfTask.External:
					SelectExternalEvent();
					bool bExternalEventCycleTime = false;
					if (_targetTaskInfo != null) {
						bExternalEventCycleTime = _targetTaskInfo.bExternalEventCycleTime;
					}
					// With an external event cycle time, the interval panel and the event panel
					// are docked left side by side. Otherwise the event panel fills the area on
					// its own.
					if (bExternalEventCycleTime) {
						_iecInterval.Time = task.Interval;
						_iecInterval.Unit = task.IntervalUnit;
						//enable us-Selection on the Interval
						if (!_iecInterval.SupportMicroseconds && (task.IntervalUnit == "µs")) {
							_iecInterval.SupportMicroseconds = true;
						}
						_typePropPanel.Controls.Add(_typeIntervalPanel);
						_typeIntervalPanel.Dock = DockStyle.Left;
						_typeIntervalPanel.Visible = true;

						_typePropPanel.Controls.Add(_typeExternalEventPanel);
						_typeExternalEventPanel.Dock = DockStyle.Left;
						_typeExternalEventPanel.Visible = true;
					} 
					else {
						_typePropPanel.Controls.Add(_typeExternalEventPanel);
						_typeExternalEventPanel.Dock = DockStyle.Fill;
						_typeExternalEventPanel.Visible = true;
					}
					break;

				// Freewheeling uses the control switch instead of _typePropPanel.
				case KindOfTask.Freewheeling:
					_freewheelingParams.SetActiveTask(task);
					_typeControlsSwitch.Enable(_freewheelingParams);
					break;
				// A synchronized task's priority and watchdog controls are disabled, and an info
				// icon explains the parent selection.
				case KindOfTask.AxisSynchronization:
					_typePropPanel.Controls.Add(_parentTaskPanel);
					_parentTaskPanel.Dock = DockStyle.Fill;
					_parentTaskPanel.Visible = true;
					panelWatchdog.Enabled = false;
					panelPriority.Enabled = false;
					_cbParentApplicationTask.SelectedItem = task.ParentSynchronTask;
					_parentTaskInfo.SetIconAlignment(_cbParentApplicationTask, ErrorIconAlignment.MiddleLeft);
					_parentTaskInfo.SetError(_cbParentApplicationTask, Strings.Info_ParentSynchronTask);
					break;
				default:
					_typeControlsSwitch.Enable(new Control[0]);
					break;
			}
			// Validates after the panels are built. CheckPriority gets false, so only an error is
			// shown, never the per-priority info text.
			UpdateWatchdogConfiguration();
			AdjustTypePanel();
			CheckEvent();
			CheckPriority(false);
			CheckWatchdogSensitivity();

			// When the configuration does not define the task's group, its name is inserted at the
			// top of the list and the group controls are shown anyway. This keeps the missing
			// group visible next to its error icon.
			if (!CheckTaskGroup()) {
                if (!_comboBoxTaskGroup.Items.Contains(task.TaskGroup)) {
				    _comboBoxTaskGroup.Items.Insert(0, task.TaskGroup);
                }
				_labelTaskGroup.Visible = true;
				_comboBoxTaskGroup.Visible = true;
				tbPriority.Dock = DockStyle.None;
			}
			for (int i = 0; i < _comboBoxTaskGroup.Items.Count; i++) {
				if ((string)_comboBoxTaskGroup.Items[i] == task.TaskGroup) {
					_comboBoxTaskGroup.SelectedIndex = i;
					break;
				}
			}
			// A task without a group gets the first group selected. That raises
			// OnComboBoxTaskGroupSelectedIndexChanged, which stores the group in the task when it
			// differs.
			if (String.IsNullOrEmpty(task.TaskGroup) && _comboBoxTaskGroup.SelectedIndex == -1 && _comboBoxTaskGroup.Items.Count > 0) {
                _comboBoxTaskGroup.SelectedIndex = 0;
            }

			//disable implicit task
			ITaskObject2 task2 = task as ITaskObject2;
			if (task2 != null && task2.Implicit) {
				this.Enabled = false;
			}
		}

		/// <summary>
		/// Refills the list and selects the row at nToSelect, clamped to the valid range. For
		/// example, after the last of 3 calls is removed, 2 becomes 1, and a negative index becomes
		/// 0. EndUpdate also runs on the early return because it sits in finally.
		/// </summary>
		private void ShowPOUs(int nToSelect)
		{
			try {
				_treeTableView.BeginUpdate();
				_pouModel.Refill();
				if (_treeTableView.Nodes.Count > 0) {
					if (nToSelect >= _treeTableView.Nodes.Count) {
						nToSelect = _treeTableView.Nodes.Count - 1;
					}
					if (nToSelect < 0) {
						nToSelect = 0;
					}
					_treeTableView.Nodes[nToSelect].Selected = true;
					return;
				}
				// With no rows there is nothing to select, so the row buttons are disabled here.
				_removePOUCallButton.Enabled = false;
				_changePOUCallButton.Enabled = false;
				_openPOUButton.Enabled = false;
				_moveUpPOUCallButton.Enabled = false;
				_moveDownPOUCallButton.Enabled = false;
			} finally {
				_treeTableView.EndUpdate();
			}
		}

		/// <summary>
		/// Copies the watchdog settings into the controls. The sensitivity box and the config panel
		/// are enabled only while the watchdog is enabled.
		/// </summary>
		protected void UpdateWatchdogConfiguration()
		{
			ITaskObject task = GetTaskToRead();
			if (task == null) {
				return;
			}

			_chkEnableWatchdog.Checked = task.Watchdog.Enabled;
			_iecWatchdogTime.Time = task.Watchdog.Time;
			_iecWatchdogTime.Unit = task.Watchdog.TimeUnit;
			_tbWatchdogSensitivity.Text = task.Watchdog.Sensitivity;
			_tbWatchdogSensitivity.Enabled = task.Watchdog.Enabled;
			panelWatchdogConfig.Enabled = task.Watchdog.Enabled;
			//enable us-Selection on the WatchdogTime
			if (!_iecWatchdogTime.SupportMicroseconds && (task.Watchdog.TimeUnit == "µs")) {
				_iecWatchdogTime.SupportMicroseconds = true;
			}
		}

		/// <summary>
		/// Selects the item whose kind matches the task. A disabled placeholder for some other kind
		/// is removed. If nothing matches, a disabled item for the task's kind is added and
		/// selected. For example, a freewheeling task on a target without freewheeling gets a
		/// disabled Freewheeling entry, which disappears after a switch to Cyclic.
		/// </summary>
		protected void SelectType(ITaskObject task)
		{
			CBTypeItem tItem = null;
			CBTypeItem tItemDisabled = null;
			foreach (CBTypeItem cbTypeItem in cbType.Items) {
				if (cbTypeItem.Type == task.KindOf) {
					tItem = cbTypeItem;
				}
				else if (cbTypeItem.Disabled) {
					tItemDisabled = cbTypeItem;
				}
			}
			if (tItemDisabled != null) {
				cbType.Items.Remove(tItemDisabled);
			}
			if (tItem == null) {
				int nIndex = cbType.Items.Add(new CBTypeItem(task.KindOf, true));
				cbType.SelectedIndex = nIndex;
			}
			else {
				cbType.SelectedItem = tItem;
			}
		}

		/// <summary>
		/// Selects the list entry equal to the task's external event. If the task names an event
		/// that is not listed, that name is still given to SelectedItem. If the task has no event,
		/// the first entry is selected, which raises OnCBExternalEvent_TextChanged and writes that
		/// entry into the task.
		/// </summary>
		protected void SelectExternalEvent()
		{
			bool bEventFound = false;

			ITaskObject task = GetTaskToRead();
			if (task == null) {
				return; //no target file
			}
			
			foreach (string stEvent in _cbExternalEvent.Items) {
				if (stEvent.Equals(task.ExternalEvent)) {
					_cbExternalEvent.SelectedItem = stEvent;
					bEventFound = true;
					break;
				}
			}
            if (!bEventFound) {
				if (!string.IsNullOrEmpty(task.ExternalEvent)) {
                    _cbExternalEvent.SelectedItem = task.ExternalEvent;
                }
                else if (_cbExternalEvent.Items != null && _cbExternalEvent.Items.Count > 0) {
                    _cbExternalEvent.SelectedItem = _cbExternalEvent.Items[0].ToString();
                }
            }
		}

		/// <summary>
		/// Sets the type panel's height to the lowest bottom edge of the visible group box
		/// children, plus the top and bottom dock padding, plus 2. For example, a bottom of 60 with
		/// padding 4 and 4 gives 70.
		/// </summary>
		protected void AdjustTypePanel()
		{
			Size dockSize = new Size(0,0);

			foreach (Control tChild in groupBox1.Controls) {
				// Visible is false while any parent is hidden, so a call made while hidden counts
				// only the padding. OnVisibleChanged repeats the calculation once the control is
				// shown.
				if (tChild.Visible) {
					if (tChild.Bounds.Bottom > dockSize.Height)
						dockSize.Height = tChild.Bounds.Bottom;
				}
			}
			dockSize.Height += panelType.DockPadding.Top 
				+ panelType.DockPadding.Bottom + 2;

			if (panelType.Height != dockSize.Height) {
				panelType.Height = dockSize.Height;
			}
		}
        
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Repeats the height calculation when the control becomes visible, when the children's
		/// Visible values are correct.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			if (this.Visible) {
				AdjustTypePanel();
			}
			base.OnVisibleChanged (e);
		}

        #region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskConfigWindow));
			this.panelName = new System.Windows.Forms.Panel();
			this.panelPriority = new System.Windows.Forms.Panel();
			this._comboBoxTaskGroup = new System.Windows.Forms.ComboBox();
			this._labelTaskGroup = new System.Windows.Forms.Label();
			this.tbPriority = new System.Windows.Forms.TextBox();
			this.panel4 = new System.Windows.Forms.Panel();
			this.lblPriorityRight = new System.Windows.Forms.Label();
			this.lblPriorityRange = new System.Windows.Forms.Label();
			this.lblPriorityLeft = new System.Windows.Forms.Label();
			this.panelType = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._parentTaskPanel = new System.Windows.Forms.Panel();
			this._cbParentApplicationTask = new System.Windows.Forms.ComboBox();
			this._labelParentTask = new System.Windows.Forms.Label();
			this._typeIntervalPanel = new System.Windows.Forms.Panel();
			this._iecInterval = new PELTELOR.ElreVia.TaskEditor.IECTimeInput();
			this.label1 = new System.Windows.Forms.Label();
			this._typeExternalEventPanel = new System.Windows.Forms.Panel();
			this.panel10 = new System.Windows.Forms.Panel();
			this._cbExternalEvent = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this._typeEventPanel = new System.Windows.Forms.Panel();
			this.tbEvent = new System.Windows.Forms.TextBox();
			this.panel7 = new System.Windows.Forms.Panel();
			this._btnEventSelect = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.panel6 = new System.Windows.Forms.Panel();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.panel5 = new System.Windows.Forms.Panel();
			this._typePropPanel = new System.Windows.Forms.Panel();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.panelWatchdog = new System.Windows.Forms.Panel();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.panelWatchdogConfig = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this._tbWatchdogSensitivity = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.panel8 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this._iecWatchdogTime = new PELTELOR.ElreVia.TaskEditor.IECTimeInput();
			this.label4 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this._chkEnableWatchdog = new System.Windows.Forms.CheckBox();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.textBox1 = new System.Windows.Forms.TextBox();
			this._panelPOUs = new System.Windows.Forms.Panel();
			this._panelPOUList = new System.Windows.Forms.Panel();
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this._addPOUCallButton = new System.Windows.Forms.ToolStripButton();
			this._removePOUCallButton = new System.Windows.Forms.ToolStripButton();
			this._changePOUCallButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._moveUpPOUCallButton = new System.Windows.Forms.ToolStripButton();
			this._moveDownPOUCallButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this._openPOUButton = new System.Windows.Forms.ToolStripButton();
			this.infoProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._parentTaskInfo = new System.Windows.Forms.ErrorProvider(this.components);
			this._freewheelingParams = new PELTELOR.ElreVia.TaskEditor.FreewheelingParameterWindow();
			this.panelPriority.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panelType.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this._parentTaskPanel.SuspendLayout();
			this._typeIntervalPanel.SuspendLayout();
			this._typeExternalEventPanel.SuspendLayout();
			this.panel10.SuspendLayout();
			this._typeEventPanel.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panelWatchdog.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.panelWatchdogConfig.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this._panelPOUs.SuspendLayout();
			this._panelPOUList.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.infoProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._parentTaskInfo)).BeginInit();
			this.SuspendLayout();
			// 
			// panelName
			// 
			resources.ApplyResources(this.panelName, "panelName");
			this.panelName.Name = "panelName";
			// 
			// panelPriority
			// 
			this.panelPriority.Controls.Add(this._comboBoxTaskGroup);
			this.panelPriority.Controls.Add(this._labelTaskGroup);
			this.panelPriority.Controls.Add(this.tbPriority);
			this.panelPriority.Controls.Add(this.panel4);
			resources.ApplyResources(this.panelPriority, "panelPriority");
			this.panelPriority.Name = "panelPriority";
			// 
			// _comboBoxTaskGroup
			// 
			this._comboBoxTaskGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBoxTaskGroup.FormattingEnabled = true;
			resources.ApplyResources(this._comboBoxTaskGroup, "_comboBoxTaskGroup");
			this._comboBoxTaskGroup.Name = "_comboBoxTaskGroup";
			this._comboBoxTaskGroup.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxTaskGroupSelectedIndexChanged);
			// 
			// _labelTaskGroup
			// 
			resources.ApplyResources(this._labelTaskGroup, "_labelTaskGroup");
			this._labelTaskGroup.Name = "_labelTaskGroup";
			// 
			// tbPriority
			// 
			this.tbPriority.HideSelection = false;
			this.infoProvider.SetIconPadding(this.tbPriority, ((int)(resources.GetObject("tbPriority.IconPadding"))));
			this.errorProvider.SetIconPadding(this.tbPriority, ((int)(resources.GetObject("tbPriority.IconPadding1"))));
			resources.ApplyResources(this.tbPriority, "tbPriority");
			this.tbPriority.Name = "tbPriority";
			this.tbPriority.TextChanged += new System.EventHandler(this.OnTbPriorityTextChanged);
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.lblPriorityRight);
			this.panel4.Controls.Add(this.lblPriorityRange);
			this.panel4.Controls.Add(this.lblPriorityLeft);
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.Name = "panel4";
			// 
			// lblPriorityRight
			// 
			resources.ApplyResources(this.lblPriorityRight, "lblPriorityRight");
			this.lblPriorityRight.Name = "lblPriorityRight";
			// 
			// lblPriorityRange
			// 
			resources.ApplyResources(this.lblPriorityRange, "lblPriorityRange");
			this.lblPriorityRange.Name = "lblPriorityRange";
			// 
			// lblPriorityLeft
			// 
			resources.ApplyResources(this.lblPriorityLeft, "lblPriorityLeft");
			this.lblPriorityLeft.Name = "lblPriorityLeft";
			// 
			// panelType
			// 
			this.panelType.Controls.Add(this.groupBox1);
			resources.ApplyResources(this.panelType, "panelType");
			this.panelType.Name = "panelType";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._parentTaskPanel);
			this.groupBox1.Controls.Add(this._typeIntervalPanel);
			this.groupBox1.Controls.Add(this._typeExternalEventPanel);
			this.groupBox1.Controls.Add(this._typeEventPanel);
			this.groupBox1.Controls.Add(this.panel6);
			this.groupBox1.Controls.Add(this.panel5);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _parentTaskPanel
			// 
			this._parentTaskPanel.Controls.Add(this._cbParentApplicationTask);
			this._parentTaskPanel.Controls.Add(this._labelParentTask);
			resources.ApplyResources(this._parentTaskPanel, "_parentTaskPanel");
			this._parentTaskPanel.Name = "_parentTaskPanel";
			// 
			// _cbParentApplicationTask
			// 
			resources.ApplyResources(this._cbParentApplicationTask, "_cbParentApplicationTask");
			this._cbParentApplicationTask.FormattingEnabled = true;
			this.infoProvider.SetIconAlignment(this._cbParentApplicationTask, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cbParentApplicationTask.IconAlignment"))));
			this.errorProvider.SetIconAlignment(this._cbParentApplicationTask, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cbParentApplicationTask.IconAlignment1"))));
			this._parentTaskInfo.SetIconAlignment(this._cbParentApplicationTask, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cbParentApplicationTask.IconAlignment2"))));
			this._cbParentApplicationTask.Name = "_cbParentApplicationTask";
			this._cbParentApplicationTask.SelectedIndexChanged += new System.EventHandler(this._cbParentApplicationTask_SelectedIndexChanged);
			// 
			// _labelParentTask
			// 
			resources.ApplyResources(this._labelParentTask, "_labelParentTask");
			this._labelParentTask.Name = "_labelParentTask";
			// 
			// _typeIntervalPanel
			// 
			this._typeIntervalPanel.Controls.Add(this._iecInterval);
			this._typeIntervalPanel.Controls.Add(this.label1);
			resources.ApplyResources(this._typeIntervalPanel, "_typeIntervalPanel");
			this._typeIntervalPanel.ForeColor = System.Drawing.SystemColors.ControlText;
			this._typeIntervalPanel.Name = "_typeIntervalPanel";
			// 
			// _iecInterval
			// 
			resources.ApplyResources(this._iecInterval, "_iecInterval");
			this._iecInterval.Max = ((uint)(4294967295u));
			this._iecInterval.Min = ((uint)(0u));
			this._iecInterval.Modulo = ((uint)(0u));
			this._iecInterval.Name = "_iecInterval";
			this._iecInterval.SupportMicroseconds = false;
			this._iecInterval.SystemTickUs = ((uint)(0u));
			this._iecInterval.Time = "Time";
			this._iecInterval.Unit = "";
			this._iecInterval.WatchDog = false;
			this._iecInterval.TimeChangedEvent += new PELTELOR.ElreVia.TaskEditor.IECTimeInput.TimeChangedHandler(this.OnIECIntervalTimeChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _typeExternalEventPanel
			// 
			this._typeExternalEventPanel.Controls.Add(this.panel10);
			this._typeExternalEventPanel.Controls.Add(this.label3);
			resources.ApplyResources(this._typeExternalEventPanel, "_typeExternalEventPanel");
			this._typeExternalEventPanel.Name = "_typeExternalEventPanel";
			// 
			// panel10
			// 
			this.panel10.Controls.Add(this._cbExternalEvent);
			resources.ApplyResources(this.panel10, "panel10");
			this.panel10.Name = "panel10";
			// 
			// _cbExternalEvent
			// 
			resources.ApplyResources(this._cbExternalEvent, "_cbExternalEvent");
			this._cbExternalEvent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbExternalEvent.Name = "_cbExternalEvent";
			this._cbExternalEvent.SelectedIndexChanged += new System.EventHandler(this.OnCBExternalEvent_TextChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// _typeEventPanel
			// 
			this._typeEventPanel.Controls.Add(this.tbEvent);
			this._typeEventPanel.Controls.Add(this.panel7);
			this._typeEventPanel.Controls.Add(this._btnEventSelect);
			this._typeEventPanel.Controls.Add(this.label2);
			resources.ApplyResources(this._typeEventPanel, "_typeEventPanel");
			this._typeEventPanel.Name = "_typeEventPanel";
			// 
			// tbEvent
			// 
			resources.ApplyResources(this.tbEvent, "tbEvent");
			this.tbEvent.HideSelection = false;
			this.errorProvider.SetIconPadding(this.tbEvent, ((int)(resources.GetObject("tbEvent.IconPadding"))));
			this.tbEvent.Name = "tbEvent";
			this.tbEvent.TextChanged += new System.EventHandler(this.OnTbEventTextChanged);
			// 
			// panel7
			// 
			resources.ApplyResources(this.panel7, "panel7");
			this.panel7.Name = "panel7";
			// 
			// _btnEventSelect
			// 
			resources.ApplyResources(this._btnEventSelect, "_btnEventSelect");
			this._btnEventSelect.Name = "_btnEventSelect";
			this._btnEventSelect.Click += new System.EventHandler(this.OnBtnEventSelectClick);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.groupBox2);
			resources.ApplyResources(this.panel6, "panel6");
			this.panel6.Name = "panel6";
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this._typePropPanel);
			this.panel5.Controls.Add(this.cbType);
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.Name = "panel5";
			// 
			// _typePropPanel
			// 
			resources.ApplyResources(this._typePropPanel, "_typePropPanel");
			this._typePropPanel.Name = "_typePropPanel";
			// 
			// cbType
			// 
			resources.ApplyResources(this.cbType, "cbType");
			this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbType.Name = "cbType";
			this.cbType.SelectedIndexChanged += new System.EventHandler(this.OnCbTypeSelectedIndexChanged);
			// 
			// panelWatchdog
			// 
			this.panelWatchdog.Controls.Add(this.groupBox3);
			resources.ApplyResources(this.panelWatchdog, "panelWatchdog");
			this.panelWatchdog.Name = "panelWatchdog";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.panelWatchdogConfig);
			this.groupBox3.Controls.Add(this.panel1);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// panelWatchdogConfig
			// 
			this.panelWatchdogConfig.Controls.Add(this.panel3);
			this.panelWatchdogConfig.Controls.Add(this.panel2);
			resources.ApplyResources(this.panelWatchdogConfig, "panelWatchdogConfig");
			this.panelWatchdogConfig.Name = "panelWatchdogConfig";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this._tbWatchdogSensitivity);
			this.panel3.Controls.Add(this.label5);
			this.panel3.Controls.Add(this.panel8);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// _tbWatchdogSensitivity
			// 
			resources.ApplyResources(this._tbWatchdogSensitivity, "_tbWatchdogSensitivity");
			this.errorProvider.SetError(this._tbWatchdogSensitivity, resources.GetString("_tbWatchdogSensitivity.Error"));
			this._tbWatchdogSensitivity.HideSelection = false;
			this.errorProvider.SetIconPadding(this._tbWatchdogSensitivity, ((int)(resources.GetObject("_tbWatchdogSensitivity.IconPadding"))));
			this._tbWatchdogSensitivity.Name = "_tbWatchdogSensitivity";
			this._tbWatchdogSensitivity.EnabledChanged += new System.EventHandler(this.OnTbWatchdogSensitivity_EnabledChanged);
			this._tbWatchdogSensitivity.TextChanged += new System.EventHandler(this.OnTbWatchdogSensitivityTextChanged);
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// panel8
			// 
			resources.ApplyResources(this.panel8, "panel8");
			this.panel8.Name = "panel8";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this._iecWatchdogTime);
			this.panel2.Controls.Add(this.label4);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// _iecWatchdogTime
			// 
			resources.ApplyResources(this._iecWatchdogTime, "_iecWatchdogTime");
			this._iecWatchdogTime.Max = ((uint)(4294967295u));
			this._iecWatchdogTime.Min = ((uint)(0u));
			this._iecWatchdogTime.Modulo = ((uint)(0u));
			this._iecWatchdogTime.Name = "_iecWatchdogTime";
			this._iecWatchdogTime.SupportMicroseconds = false;
			this._iecWatchdogTime.SystemTickUs = ((uint)(0u));
			this._iecWatchdogTime.Time = "Time";
			this._iecWatchdogTime.Unit = "";
			this._iecWatchdogTime.WatchDog = false;
			this._iecWatchdogTime.TimeChangedEvent += new PELTELOR.ElreVia.TaskEditor.IECTimeInput.TimeChangedHandler(this.OnWatchdogTime_TimeChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this._chkEnableWatchdog);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// _chkEnableWatchdog
			// 
			resources.ApplyResources(this._chkEnableWatchdog, "_chkEnableWatchdog");
			this._chkEnableWatchdog.Name = "_chkEnableWatchdog";
			this._chkEnableWatchdog.CheckedChanged += new System.EventHandler(this.OnChkEnableWatchdogCheckedChanged);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			// 
			// _panelPOUs
			// 
			this._panelPOUs.Controls.Add(this._panelPOUList);
			resources.ApplyResources(this._panelPOUs, "_panelPOUs");
			this._panelPOUs.Name = "_panelPOUs";
			// 
			// _panelPOUList
			// 
			this._panelPOUList.Controls.Add(this._treeTableView);
			this._panelPOUList.Controls.Add(this.toolStrip1);
			resources.ApplyResources(this._panelPOUList, "_panelPOUList");
			this._panelPOUList.Name = "_panelPOUList";
			// 
			// _treeTableView
			// 
			this._treeTableView.AllowColumnReorder = false;
			this._treeTableView.AutoRestoreSelection = false;
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.DoNotShrinkColumnsAutomatically = true;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = true;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = true;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = false;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = false;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OnlyWhenFocused = false;
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = true;
			this._treeTableView.ShowPlusMinus = false;
			this._treeTableView.ShowRootLines = false;
			this._treeTableView.ToggleOnDblClk = false;
			// 
			// toolStrip1
			// 
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._addPOUCallButton,
            this._removePOUCallButton,
            this._changePOUCallButton,
            this.toolStripSeparator1,
            this._moveUpPOUCallButton,
            this._moveDownPOUCallButton,
            this.toolStripSeparator2,
            this._openPOUButton});
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Name = "toolStrip1";
			// 
			// _addPOUCallButton
			// 
			resources.ApplyResources(this._addPOUCallButton, "_addPOUCallButton");
			this._addPOUCallButton.Name = "_addPOUCallButton";
			this._addPOUCallButton.Click += new System.EventHandler(this.OnAddPOUCallButtonClicked);
			// 
			// _removePOUCallButton
			// 
			resources.ApplyResources(this._removePOUCallButton, "_removePOUCallButton");
			this._removePOUCallButton.Name = "_removePOUCallButton";
			this._removePOUCallButton.Click += new System.EventHandler(this.OnRemovePOUCallButtonClicked);
			// 
			// _changePOUCallButton
			// 
			resources.ApplyResources(this._changePOUCallButton, "_changePOUCallButton");
			this._changePOUCallButton.Name = "_changePOUCallButton";
			this._changePOUCallButton.Click += new System.EventHandler(this.OnChangePOUCallButtonClicked);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _moveUpPOUCallButton
			// 
			resources.ApplyResources(this._moveUpPOUCallButton, "_moveUpPOUCallButton");
			this._moveUpPOUCallButton.Name = "_moveUpPOUCallButton";
			this._moveUpPOUCallButton.Click += new System.EventHandler(this.OnMoveUpPOUCallButtonClicked);
			// 
			// _moveDownPOUCallButton
			// 
			resources.ApplyResources(this._moveDownPOUCallButton, "_moveDownPOUCallButton");
			this._moveDownPOUCallButton.Name = "_moveDownPOUCallButton";
			this._moveDownPOUCallButton.Click += new System.EventHandler(this.OnMoveDownPOUCallButtonClicked);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// _openPOUButton
			// 
			resources.ApplyResources(this._openPOUButton, "_openPOUButton");
			this._openPOUButton.Name = "_openPOUButton";
			this._openPOUButton.Click += new System.EventHandler(this.OnOpenPOUButtonClicked);
			// 
			// infoProvider
			// 
			this.infoProvider.ContainerControl = this;
			resources.ApplyResources(this.infoProvider, "infoProvider");
			// 
			// _parentTaskInfo
			// 
			this._parentTaskInfo.ContainerControl = this;
			resources.ApplyResources(this._parentTaskInfo, "_parentTaskInfo");
			// 
			// _freewheelingParams
			// 
			resources.ApplyResources(this._freewheelingParams, "_freewheelingParams");
			this._freewheelingParams.Name = "_freewheelingParams";
			// 
			// TaskConfigWindow
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._panelPOUs);
			this.Controls.Add(this.panelWatchdog);
			this.Controls.Add(this.panelType);
			this.Controls.Add(this.panelPriority);
			this.Controls.Add(this.panelName);
			this.Name = "TaskConfigWindow";
			this.Load += new System.EventHandler(this.TaskConfigWindow_Load);
			this.panelPriority.ResumeLayout(false);
			this.panelPriority.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.panelType.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this._parentTaskPanel.ResumeLayout(false);
			this._typeIntervalPanel.ResumeLayout(false);
			this._typeExternalEventPanel.ResumeLayout(false);
			this.panel10.ResumeLayout(false);
			this._typeEventPanel.ResumeLayout(false);
			this._typeEventPanel.PerformLayout();
			this.panel6.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panelWatchdog.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.panelWatchdogConfig.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this._panelPOUs.ResumeLayout(false);
			this._panelPOUList.ResumeLayout(false);
			this._panelPOUList.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.infoProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._parentTaskInfo)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

        #region Checks

		private void TaskConfigWindow_Load(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// An implicit task is checked against a fixed range of -31 to 62; every other task is
		/// checked against the target's range. An invalid value shows the error icon and clears the
		/// info icon. A valid value shows info only when bChanged is set, taken from PriorityInfo
		/// under the key "priority-" plus the trimmed text, for example "priority-5".
		/// </summary>
		private void CheckPriority(bool bChanged)
		{
            ITaskObject2 task = GetTaskToRead() as ITaskObject2;

            ITaskConfigObject tco = _editor.GetTaskConfigObjectToRead();

            bool bCheck = true;
            if( task != null && task.Implicit )
            {
                bCheck = tco.Checker.CheckPriority(tbPriority.Text.Trim(), -31, 62);
            }
            else
            {
                bCheck = tco.Checker.CheckPriority(tbPriority.Text.Trim(), _targetTaskInfo.MinTaskPriority, _targetTaskInfo.MaxTaskPriority);
            }

			if (!bCheck) {
				infoProvider.SetError(tbPriority, null);
				errorProvider.SetError(tbPriority, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrPriorityOutOfRange"));
				return;
			}
			errorProvider.SetError(tbPriority, null);

			if (!bChanged) {
				infoProvider.SetError(tbPriority, null);
				return;
			}

            ITargetTaskInfo7 tweaks = _targetTaskInfo as ITargetTaskInfo7;
			if (tweaks != null && tweaks.PriorityInfo != null) {
                String key = "priority-" + tbPriority.Text.Trim();
                if (tweaks.PriorityInfo.ContainsKey(key)) {
                    infoProvider.SetError(tbPriority, tweaks.PriorityInfo[key]);
                }
				else {
					infoProvider.SetError(tbPriority, null);
                }
            } else {
                infoProvider.SetError(tbPriority, null);
            }
		}

		/// <summary>
		/// Compares the raw text but stores it trimmed. Text with spaces therefore never equals the
		/// stored value and is written again on every change. On refusal the stored value is put
		/// back, which raises this handler once more with matching text.
		/// </summary>
		private void OnTbPriorityTextChanged(object sender, EventArgs e)
		{
			ITaskObject tobjToRead = GetTaskToRead();
			if (!tobjToRead.Priority.Equals(tbPriority.Text)) {
				ITaskObject tobjToModify = GetTaskToModify();
				if (tobjToModify != null) {
					tobjToModify.Priority = tbPriority.Text.Trim();
				}
				else {
					tbPriority.Text = tobjToRead.Priority;
				}

				CheckPriority(true);
			}
		}

		/// <summary>
		/// A null selection, for example while the list is being refilled, is ignored. A new group
		/// is stored together with that group's Core when the configuration defines it. ShowTask
		/// then reloads everything, which also undoes the selection when the task can't be changed.
		/// </summary>
		private void OnComboBoxTaskGroupSelectedIndexChanged(object sender, EventArgs e)
		{
			if (_comboBoxTaskGroup.SelectedItem == null) {
				return;
			}
			string stGroup = _comboBoxTaskGroup.SelectedItem as string;
			if (((ITaskObject5)GetTaskToRead()).TaskGroup != stGroup) {
				ITaskObject5 tobjToModify = GetTaskToModify() as ITaskObject5;
				if (tobjToModify == null) {
					ShowTask();
					return;
				}
				tobjToModify.TaskGroup = stGroup;
				ITaskGroup tGroup = ((ITaskConfigObject7)_editor.GetTaskConfigObjectToRead()).GetTaskGroup(stGroup);
				if (tGroup != null) {
					tobjToModify.Core = tGroup.Core;
				}
				ShowTask();
			}
		}

		/// <summary>
		/// The editor's per-kind limit is checked before the task is touched. If the limit is
		/// reached, an error message is shown and ShowTask puts the combo back to the stored kind.
		/// Otherwise the new kind is stored and ShowTask rebuilds the type panel.
		/// </summary>
		private void OnCbTypeSelectedIndexChanged(object sender, EventArgs e)
		{
			CBTypeItem tNewItem = (CBTypeItem)cbType.SelectedItem;
			ITaskObject tobjToRead = GetTaskToRead();
			if (tNewItem != null && tNewItem.Type != tobjToRead.KindOf) {
                string stMaxTypesError = string.Empty;
                if (_editor.MaxTasksOfTypeReached(tNewItem.Type, out stMaxTypesError)) {
                    APEnvironment.Engine.MessageService.Error(stMaxTypesError);
                    ShowTask();
                    return;
                }
                ITaskObject tobjToModify = GetTaskToModify();
				if (tobjToModify == null) {
					ShowTask();
					return;
				}
				tobjToModify.KindOf = tNewItem.Type;
				ShowTask();
			}
		}

		/// <summary>
		/// Does nothing for an event that is already cancelled. Time and unit are written as a pair
		/// when either differs. If the task can't be changed, the event is marked as cancelled
		/// instead.
		/// </summary>
		private void OnIECIntervalTimeChanged(Control sender, IECTimeChangedEventArgs e)
		{
			if (e.Cancel) {
				return;
			}
			ITaskObject tobjToRead = GetTaskToRead();
			if (!tobjToRead.Interval.Equals(_iecInterval.Time) || !tobjToRead.IntervalUnit.Equals(_iecInterval.Unit)) {
				ITaskObject tobjToModify = GetTaskToModify();
				if (tobjToModify == null) {
					e.Cancel = true;
					return;
				}
				tobjToModify.Interval = _iecInterval.Time;
				tobjToModify.IntervalUnit = _iecInterval.Unit;
			}
		}

		/// <summary>
		/// The panel and the sensitivity box follow the checkbox in every case, including after a
		/// revert. Changing the box's Enabled raises OnTbWatchdogSensitivity_EnabledChanged, which
		/// checks the value again.
		/// </summary>
		private void OnChkEnableWatchdogCheckedChanged(object sender, EventArgs e)
		{
			ITaskObject tobjToRead = GetTaskToRead();
			if (tobjToRead.Watchdog.Enabled != _chkEnableWatchdog.Checked) {
				ITaskObject tobjToModify = GetTaskToModify();
				if (tobjToModify != null) {
					tobjToModify.Watchdog.Enabled = _chkEnableWatchdog.Checked;
				}
				else {
					_chkEnableWatchdog.Checked = tobjToRead.Watchdog.Enabled;
				}
			}
			panelWatchdogConfig.Enabled = _chkEnableWatchdog.Checked;
			_tbWatchdogSensitivity.Enabled = _chkEnableWatchdog.Checked;
		}

		private void OnWatchdogTime_TimeChanged(Control sender, IECTimeChangedEventArgs e)
		{
			if (e.Cancel) {
				return;
			}
			ITaskObject tobjToRead = GetTaskToRead();
			if (!tobjToRead.Watchdog.Time.Equals(_iecWatchdogTime.Time) 
				|| !tobjToRead.Watchdog.TimeUnit.Equals(_iecWatchdogTime.Unit)) {
				ITaskObject tobjToModify = GetTaskToModify();
				if (tobjToModify == null) {
					e.Cancel = true;
					return;
				}
				tobjToModify.Watchdog.Time = _iecWatchdogTime.Time;
				tobjToModify.Watchdog.TimeUnit = _iecWatchdogTime.Unit;
			}
		}

		/// <summary>
		/// A disabled box never shows an error. An exception from the checker is treated as a valid
		/// value and also clears the icon.
		/// </summary>
		private void CheckWatchdogSensitivity()
		{
			if (!_tbWatchdogSensitivity.Enabled) {
				errorProvider.SetError(_tbWatchdogSensitivity, null);
				return;
			}

			try {
				if (!_editor.GetTaskConfigObjectToRead().Checker.CheckSensitivity(_tbWatchdogSensitivity.Text.Trim())) {
					errorProvider.SetError(_tbWatchdogSensitivity, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrWatchdogSensitivityInvalid"));
				}
				else {
					errorProvider.SetError(_tbWatchdogSensitivity, null);
				}
			}
			catch {
				errorProvider.SetError(_tbWatchdogSensitivity, null);
			}
		}

		/// <summary>
		/// Returns false and sets the error icon when the configuration object knows no group with
		/// the task's name.
		/// </summary>
		private bool CheckTaskGroup()
		{
            ITaskObject5 task = GetTaskToRead() as ITaskObject5;
            if (_tco.GetTaskGroup(task.TaskGroup) == null) {
				errorProvider.SetError(_comboBoxTaskGroup, Strings.ErrTaskGroupNotDefined);
				return false;
			}
			else {
				errorProvider.SetError(_comboBoxTaskGroup, null);
				return true;
			}
		}

		private void OnTbWatchdogSensitivity_EnabledChanged(object sender, EventArgs e)
		{
			CheckWatchdogSensitivity();
		}

		/// <summary>
		/// The raw text is stored, while the check works on the trimmed text.
		/// </summary>
		private void OnTbWatchdogSensitivityTextChanged(object sender, EventArgs e)
		{
			ITaskObject tobjToRead = GetTaskToRead();
			if (!tobjToRead.Watchdog.Sensitivity.Equals(_tbWatchdogSensitivity.Text)) {
				ITaskObject tobjToModify = GetTaskToModify();
				if (tobjToModify != null) {
					tobjToModify.Watchdog.Sensitivity = _tbWatchdogSensitivity.Text;
				}
				else {
					_tbWatchdogSensitivity.Text = tobjToRead.Watchdog.Sensitivity;
				}
			}
			CheckWatchdogSensitivity();
		}

		/// <summary>
		/// Runs for every kind of task, and shows an error when the checker does not accept the
		/// trimmed event text.
		/// </summary>
		private void CheckEvent()
		{
			if (!_editor.GetTaskConfigObjectToRead().Checker.CheckEvent(tbEvent.Text.Trim())) {
				errorProvider.SetError(tbEvent, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrorEventNotIdentifier"));
			}
			else {
				errorProvider.SetError(tbEvent, null);
			}
		}

		private void OnTbEventTextChanged(object sender, EventArgs e)
		{
			ITaskObject tobjToRead = GetTaskToRead();
			if (!tobjToRead.Event.Equals(tbEvent.Text)) {
				ITaskObject tobjToModify = GetTaskToModify();
				if (tobjToModify != null) {
					tobjToModify.Event = tbEvent.Text;
				}
				else {
					tbEvent.Text = tobjToRead.Event;
				}
			}
			CheckEvent();
		}

		/// <summary>
		/// Wired to SelectedIndexChanged and compares the box's Text with the stored external
		/// event. On refusal the stored text is put back.
		/// </summary>
		private void OnCBExternalEvent_TextChanged(object sender, EventArgs e)
		{
			ITaskObject tobjToRead = GetTaskToRead();
			if (!tobjToRead.ExternalEvent.Equals(_cbExternalEvent.Text)) {
				ITaskObject tobjToModify = GetTaskToModify();
				if (tobjToModify != null) {
					tobjToModify.ExternalEvent = _cbExternalEvent.Text;
				}
				else {
					_cbExternalEvent.Text = tobjToRead.ExternalEvent;
				}
			}
		}

		#endregion Checks

        #region POU-List

        /// <summary>
        /// Asks the input assistant for a program. A null or empty result ends the method without
        /// any change. The new call is appended, the list is refilled with it selected as the last
        /// row, and the task's meta object is written back.
        /// </summary>
        private void OnAddPOUCallButtonClicked(object sender, EventArgs e)
        {
            ITaskObject tobjToRead = _editor.GetTaskToRead();
            if (tobjToRead == null) {
                return;
            }

            IInputAssistantService service = APEnvironment.CreateInputAssistantService();
            Debug.Assert(service != null);
            string stName = service.Invoke(InputAssistantCategories,
                null,
                null,
                null,
                null,
                null,
                tobjToRead.MetaObject.ProjectHandle,
                tobjToRead.MetaObject.ObjectGuid,
                this);

            if (stName == null || stName == string.Empty) {
                return;
            }

            ITaskObject tobjToModify = _editor.GetTaskToModify();
            if (tobjToModify == null) {
                return;
            }

            IPouObject NewPou = tobjToModify.CreatePOU(stName);
            tobjToModify.POUs.Add(NewPou);
            ShowPOUs(tobjToModify.POUs.Count - 1);
            APEnvironment.ObjectMgr.SetObject(tobjToModify.MetaObject, true, this);
        }

        /// <summary>
        /// After the removal, ShowPOUs keeps the selection at the same index, clamped, so the next
        /// call below, or the new last row, becomes selected.
        /// </summary>
        private void OnRemovePOUCallButtonClicked(object sender, EventArgs e)
        {
            PouNode[] nodes = GetSelectedPOUNodes();
            if (nodes.Length != 1) {
                return;
            }
            ITaskObject tobj = _editor.GetTaskToModify();
            if (tobj == null) {
                return;
            }
            int nIndex = GetPOUIndex(nodes[0]);
            IPouObject pou = tobj.POUs[nIndex];

            tobj.POUs.Remove(pou);
            ShowPOUs(nIndex);
            APEnvironment.ObjectMgr.SetObject(tobj.MetaObject, true, this);
        }

        /// <summary>
        /// A non-null name replaces the name of the single selected call. The task is written back
        /// through SetObject even when the assistant returns null.
        /// </summary>
        private void OnChangePOUCallButtonClicked(object sender, EventArgs e)
        {
            ITaskObject tobjToModify = _editor.GetTaskToModify();
            if (tobjToModify == null) {
                return;
            }

            IInputAssistantService service = APEnvironment.CreateInputAssistantService();
            Debug.Assert(service != null);
            string stName = service.Invoke(InputAssistantCategories,
                null,
                null,
                null,
                null,
                null,
                tobjToModify.MetaObject.ProjectHandle,
                tobjToModify.MetaObject.ObjectGuid,
                this);

            if (stName != null) {
                PouNode[] nodes = GetSelectedPOUNodes();
                if (nodes.Length != 1) {
                    return;
                }

                int nIndex = GetPOUIndex(nodes[0]);
                tobjToModify.POUs[nIndex].Name = stName;
                ShowPOUs(nIndex);
            }
            APEnvironment.ObjectMgr.SetObject(tobjToModify.MetaObject, true, this);
        }

        /// <summary>
        /// Remove and then re-insert one place lower. The button is enabled only when the row is
        /// not the last one. For example, with 3 calls, moving index 1 removes it and re-inserts it
        /// at 2.
        /// </summary>
        private void OnMoveDownPOUCallButtonClicked(object sender, EventArgs e)
        {
            PouNode[] nodes = GetSelectedPOUNodes();
            if (nodes.Length != 1) {
                return;
            }
            ITaskObject tobj = _editor.GetTaskToModify();
            if (tobj == null) {
                return;
            }
            int nIndex = GetPOUIndex(nodes[0]);
            IPouObject tpou = tobj.POUs[nIndex];
            tobj.POUs.Remove(tpou);
            tobj.POUs.Insert(++nIndex, tpou);
            ShowPOUs(nIndex);
            APEnvironment.ObjectMgr.SetObject(tobj.MetaObject, true, this);
        }

        /// <summary>
        /// Mirror of move down. The button is enabled only when the row index is above 0, so the
        /// insert index is never below 0.
        /// </summary>
        private void OnMoveUpPOUCallButtonClicked(object sender, EventArgs e)
        {
            PouNode[] nodes = GetSelectedPOUNodes();
            if (nodes.Length != 1) {
                return;
            }
            ITaskObject tobj = _editor.GetTaskToModify();
            if (tobj == null) {
                return;
            }

            int nIndex = GetPOUIndex(nodes[0]);
            IPouObject tpou = tobj.POUs[nIndex];
            tobj.POUs.Remove(tpou);
            tobj.POUs.Insert(--nIndex, tpou);
            ShowPOUs(nIndex);
            APEnvironment.ObjectMgr.SetObject(tobj.MetaObject, true, this);
        }

        /// <summary>
        /// Resolves the selected call's name to an object stub and opens that object in the default
        /// editor for its type and embedded types. Nothing happens when the name does not resolve.
        /// </summary>
        private void OnOpenPOUButtonClicked(object sender, EventArgs e)
        {
            if (_editor.GetTaskToRead() == null) {
                return;
            }
            PouNode[] nodes = GetSelectedPOUNodes();
            if (nodes.Length != 1) {
                return;
            }
            IMetaObjectStub existingMOS = FindMetaObjectStub(nodes[0].POUName);
            if (existingMOS == null) {
                return;
            }

            Type type = existingMOS.ObjectType;
            Type[] embeddedTypes = existingMOS.EmbeddedObjectTypes;
            Guid guidEditor = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embeddedTypes);
            APEnvironment.Engine.Frame.OpenEditorView(existingMOS, guidEditor, null);
        }

        /// <summary>
        /// Rechecks the Open button after the selected call's name has changed. Enabled means the
        /// name resolves to an object.
        /// </summary>
        public void TaskNameChanged()
        {
            PouNode[] nodes = GetSelectedPOUNodes();
            if (nodes.Length != 1) {
                return;
            }
            IMetaObjectStub exists = FindMetaObjectStub(nodes[0].POUName);
            if (exists != null) {
                _openPOUButton.Enabled = true;
            }
            else {
                _openPOUButton.Enabled = false;
            }
        }


        /// <summary>
        /// Goes from the task to its parent and then to that object's parent, which must be an
        /// application. The name is looked up in upper case among that application's global
        /// signatures. Null is returned for a missing task, a non-application, a missing context,
        /// scope or signature, or a failing stub lookup.
        /// </summary>
        private IMetaObjectStub FindMetaObjectStub(string stName)
        {
            ITaskObject tobj = _editor.GetTaskToRead();
            if (tobj == null) {
                return null;
            }

            IMetaObject miTask = APEnvironment.ObjectMgr.GetObjectToRead(tobj.MetaObject.ProjectHandle, tobj.MetaObject.ParentObjectGuid);
            Debug.Assert(miTask != null);
            IMetaObject miParent = APEnvironment.ObjectMgr.GetObjectToRead(miTask.ProjectHandle, miTask.ParentObjectGuid);
            Debug.Assert(miParent != null);

            if (!(miParent.Object is IApplicationObject)) {
                return null;
            }


            IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(miParent.ObjectGuid);
            if (pcc == null) {
                return null;
            }

            IPrecompileScope precompileScope = pcc.CreatePrecompileScope(Guid.Empty);
            if (precompileScope == null) {
                return null;
            }

            ISignature signature = precompileScope.FindSignatureGlobal(stName.ToUpperInvariant());
            if (signature == null) {
                return null;
            }

            IMetaObjectStub mos = null;
            try {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(tobj.MetaObject.ProjectHandle, signature.ObjectGuid);
            }
            catch {
                return null;
            }
            return mos;
        }
        

        /// <summary>
        /// Rejects variables that carry layout flags. A null variable is accepted.
        /// </summary>
        public static bool OnEventVariableAccept(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            if ((variable != null) && (variable.HasFlag(VarFlag.LayoutFlags))) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks for the task to modify before opening the assistant, so nothing is offered when the
        /// task can't be changed. The category offers boolean or unknown-class variables without
        /// namespace prefix. The chosen name goes into tbEvent, and its change handler stores it in
        /// the task.
        /// </summary>
        private void OnBtnEventSelectClick(object sender, EventArgs e)
        {
            ITaskObject tobj = _editor.GetTaskToModify();
            if (tobj == null) {
                return;
            }

            IInputAssistantService service = APEnvironment.CreateInputAssistantService();
            Debug.Assert(service != null);

            IVariablesInputAssistantCategory category = APEnvironment.CreateVariablesInputAssistantCategory();
            ((IInputAssistantCategory)category).Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EventVariableCategory");
            category.typeClasses = s_tcInputAssistantEventTypeClasses;
            ((IInputAssistantCategory2)category).SetFlag(CategoryFlags.InsertWithNamespacePrefix, false);
            category.CallbackVariable = new AcceptVariableEventHandler(OnEventVariableAccept);
            IInputAssistantCategory[] cats = { category };

            string stVarName = service.Invoke(cats,
                null,
                null,
                null,
                null,
                null,
                tobj.MetaObject.ProjectHandle,
                tobj.MetaObject.ObjectGuid,
                this);

            if (stVarName != null) {
                tbEvent.Text = stVarName;
            }
        }

        #endregion OU-List

        #region private helper methods

        /// <summary>
        /// With exactly one row selected, Up is enabled when the row index is above 0 and Down when
        /// it is below count-1. For example, with 3 rows, row 2 gets Up but not Down. Open is
        /// enabled only when the name resolves to an object. If the task can't be read, the method
        /// returns before the move buttons are updated.
        /// </summary>
        private void OnPOUListSelectionChanged(object sender, EventArgs e)
        {
            PouNode[] nodes = GetSelectedPOUNodes();
            if (nodes.Length == 1) {
                _removePOUCallButton.Enabled = true;
                _changePOUCallButton.Enabled = true;
                _openPOUButton.Enabled = true;

                ITaskObject tobj = _editor.GetTaskToRead();
                if (tobj == null) {
                    return;
                }
                int nCount = tobj.POUs.Count;
                int nIndex = GetPOUIndex(nodes[0]);
                if (nIndex > 0) {
                    _moveUpPOUCallButton.Enabled = true;
                }
                else {
                    _moveUpPOUCallButton.Enabled = false;
                }
                if (nIndex < nCount - 1) {
                    _moveDownPOUCallButton.Enabled = true;
                }
                else {
                    _moveDownPOUCallButton.Enabled = false;
                }

                IMetaObjectStub exists = FindMetaObjectStub(nodes[0].POUName);
                if (exists != null) {
                    _openPOUButton.Enabled = true;
                }
                else {
                    _openPOUButton.Enabled = false;
                }
            }
            else {
                _removePOUCallButton.Enabled = false;
                _changePOUCallButton.Enabled = false;
                _openPOUButton.Enabled = false;
                _moveUpPOUCallButton.Enabled = false;
                _moveDownPOUCallButton.Enabled = false;
            }
            _addPOUCallButton.Enabled = true;
        }

        /// <summary>
        /// Converts the view's selected nodes into model PouNode objects. The array length equals
        /// the selection count.
        /// </summary>
        private PouNode[] GetSelectedPOUNodes()
        {
            PouNode[] retNodes = new PouNode[_treeTableView.SelectedNodes.Count];
            for (int i = 0; i < _treeTableView.SelectedNodes.Count; i++) {
                TreeTableViewNode node = _treeTableView.SelectedNodes[i] as TreeTableViewNode;
                PouNode pou = _treeTableView.GetModelNode(node) as PouNode;
                Debug.Assert(pou != null);
                retNodes[i] = pou;
            }
            return retNodes;
        }

        /// <summary>
        /// Searches the rows in order and compares model nodes by reference. It returns -1 when the
        /// node is not in the list, and callers use the result directly as a POU index.
        /// </summary>
        private int GetPOUIndex(PouNode node)
        {
            for (int i = 0; i < _treeTableView.Nodes.Count; i++) {
                TreeTableViewNode TreeTableViewNode = _treeTableView.Nodes[i];
                PouNode vnode = _treeTableView.GetModelNode(TreeTableViewNode) as PouNode;
                if (node == vnode) {
                    return i;
                }
            }
            return -1;
        }

        #endregion private helper methods

		private void _intervalParams_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Stores the selected parent task's name when it differs from the stored one. If the task
		/// can't be changed, the stored name is selected again.
		/// </summary>
		private void _cbParentApplicationTask_SelectedIndexChanged(object sender, EventArgs e)
		{
			ITaskObject4 taskObject = GetTaskToRead() as ITaskObject4;
			if (taskObject != null && _cbParentApplicationTask.SelectedItem != null && !taskObject.ParentSynchronTask.Equals(_cbParentApplicationTask.SelectedItem.ToString())) {
				ITaskObject4 taskObjectToModify = GetTaskToModify() as ITaskObject4;
				if (taskObjectToModify == null) {
					_cbParentApplicationTask.SelectedItem = taskObject.ParentSynchronTask;
					return;
				}

				taskObjectToModify.ParentSynchronTask = _cbParentApplicationTask.SelectedItem.ToString();
			}
		}
    }

	#endregion TaskConfigWindow
}
