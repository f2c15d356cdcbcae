/*
 * Implements a WinForms sub-editor for a module instance's toplevel settings: the home application
 * location, task names for the High, Medium and Low standard tasks, and a read-only list of custom
 * tasks. Reload stores the object getter and fills the application combo first, because the task
 * combos list only the tasks of the application it shows; it then fills the task combos, applies
 * the standard task flags, and writes the custom task text. Edits in a combo raise TextChanged,
 * and the handler defers the work with a one-millisecond timer. The deferred step writes to the
 * module only when the trimmed text differs case-insensitively from the stored value, and then
 * shows or clears a validation error. Handlers are detached while combos are refilled, so text set
 * by code does not trigger a write through them. Positions 0 to 4 mean the same five controls in
 * Select, GetSelection and the factory's GetPositionText.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.CheckLib;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;

using EStandardTask = PELTELOR.ElreVia.Composer.EModuleStandardTaskRole;
using ObjRef = System.Guid;
using System.Drawing;
using System.Collections;

namespace PELTELOR.ElreVia.Composer {

	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core.ApplicationComposer.Editor.chm::/ac_toplevel.htm")]
	class ToplevelEditor :
		UserControl,
		IModuleInstanceSubeditor
	{
		/// <summary>
		/// Set in Reload and null before it. It is called with false to read and with true just
		/// before writing to the module.
		/// </summary>
		private GetModuleInstanceObj m_getObj = null;
		/// <summary>
		/// Owned by this control and released in Dispose.
		/// </summary>
		Font m_boldFont;

		public ToplevelEditor()
		{
			InitializeComponent();

			// The tags tell OnTaskStdChanged which standard task a combo edits. They must be set
			// after InitializeComponent, which sets each Tag to "" and would make the cast to
			// EStandardTask fail.
			m_cbTaskHigh.Tag = EStandardTask.High;
			m_cbTaskMedium.Tag = EStandardTask.Medium;
			m_cbTaskLow.Tag = EStandardTask.Low;
			m_errorProvider.SetIconAlignment(m_cbApps, ErrorIconAlignment.MiddleLeft);
			m_errorProvider.SetIconAlignment(m_cbTaskHigh, ErrorIconAlignment.MiddleLeft);
			m_errorProvider.SetIconAlignment(m_cbTaskMedium, ErrorIconAlignment.MiddleLeft);
			m_errorProvider.SetIconAlignment(m_cbTaskLow, ErrorIconAlignment.MiddleLeft);
			m_boldFont = new Font(Control.DefaultFont, FontStyle.Bold);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (m_boldFont != null) {
					m_boldFont.Dispose();
					m_boldFont = null;
				}
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region IModuleInstanceSubeditor Members

		public Control Control { get { return this; } }

		/// <summary>
		/// Order matters: FillTaskComboBoxes reads the application combo filled just before it.
		/// FillInStandardTask relies on the items already being present.
		/// </summary>
		public void Reload(GetModuleInstanceObj getObj, GetToplevelInstances getToplevel)
		{
			m_getObj = getObj;
			IModuleInstanceObject mio = m_getObj(false);
			IModule md = mio.MetaData;
			IModuleToplevelInfo tli = md.ToplevelInfo;

			FillApplicationComboBox(mio);
			FillTaskComboBoxes(mio.MetaObject.ProjectHandle, md, mio);
			FillInStandardTasks(mio);
			FillInCustomTask(md, tli);
		}

		/// <summary>
		/// No edit commands are offered, so ExecuteStandardCommand throws if it is called anyway.
		/// </summary>
		public bool CanExecuteStandardCommand(ObjRef gdCommand) { return false; }

		public void ExecuteStandardCommand(ObjRef gdCommand)
		{
			// no Edit commands supported
			throw new InvalidOperationException("");
		}

		/// <summary>
		/// Position numbers 0 to 4 stand for the app combo, the High, Medium and Low task combos,
		/// and the custom task text. Other values do nothing, and nLength is ignored.
		/// </summary>
		public void Select(uint uiPosition, int nLength)
		{
			switch (uiPosition) {
			case 0: m_cbApps.Focus(); break;
			case 1: m_cbTaskHigh.Focus(); break;
			case 2: m_cbTaskMedium.Focus(); break;
			case 3: m_cbTaskLow.Focus(); break;
			case 4: m_tbModuleSpecificTask.Focus(); break;
			default: break;
			}
		}

		/// <summary>
		/// With no control focused, this reports position 0, the same as the app combo, and nLength
		/// is always 0.
		/// </summary>
		public void GetSelection(out uint uiPosition, out int nLength)
		{
			nLength = 0;
			if (m_cbApps.Focused) { uiPosition = 0; return; }
			if (m_cbTaskHigh.Focused) { uiPosition = 1; return; }
			if (m_cbTaskMedium.Focused) { uiPosition = 2; return; }
			if (m_cbTaskLow.Focused) { uiPosition = 3; return; }
			if (m_tbModuleSpecificTask.Focused) { uiPosition = 4; return; }
			uiPosition = 0;
		}
		#endregion

		private void FillApplicationComboBox(IModuleInstanceObject mio)
		{
			// stop processing SelectionChanged, item changes under cursor
			m_cbApps.TextChanged -= m_cbApps_Changed;
			m_cbApps.BeginUpdate();
			m_cbApps.Items.Clear();

			// Each toplevel application becomes an item whose display text is its path. An object
			// that fails GetAppPath's checks is shown as "".
			int nProj = mio.MetaObject.ProjectHandle;
			foreach (IMetaObjectStub app in GetAllToplevelApps(nProj)) {
				ObjItem item = CreateItem(nProj, app.ObjectGuid, GetAppPath(nProj, app.ObjectGuid));
				m_cbApps.Items.Add(item);
			}
			// The pool item carries Guid.Empty and is always appended last. IsValidAppPath accepts
			// exactly this text.
			ObjItem itemPOU = CreateItem(nProj, Guid.Empty, "POU Pool");
			m_cbApps.Items.Add(itemPOU);

			// The stored home location may match no item. GetSelectedApp then falls back to
			// matching names.
			m_cbApps.Text = GenH.GetHomeLocationTL(mio);

			m_cbApps.EndUpdate();
			m_cbApps.TextChanged += m_cbApps_Changed;
			// Called directly because the handler was detached while the text was set. It
			// validates the shown text and writes if it differs from the stored home location.
			OnAppTextChanged(mio);
		}

		private static string GetAppPath(int nProj, Guid gdObj)
		{
			if (!OH.Exists(nProj, gdObj))
				return "";
			if (!OH.HasObjType<IApplicationObject>(nProj, gdObj))
				return "";
			return GenH.GetAppPath(nProj, gdObj);
		}

		private static bool NameEq(string st1, string st2)
		{
			return GenH.StrEqCI(st1, st2);
		}

		/// <summary>
		/// Returns the guid of the selected item, otherwise the guid of an item whose name matches
		/// the trimmed text case-insensitively, otherwise Guid.Empty. For example, typing " pou
		/// pool " matches the pool item and returns Guid.Empty, exactly as an unmatched text does.
		/// </summary>
		private Guid GetSelectedApp()
		{
			var item = (ObjItem)m_cbApps.SelectedItem;
			if (item != null)
				return item.Guid;
			else {
				foreach (ObjItem i in m_cbApps.Items)
					if (NameEq(i.ToString(), m_cbApps.Text.Trim()))
						return i.Guid;
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Collect all tasks contained in actually selected app(s) and use this list to fill the Task comboboxes.
		/// We do NOT collect ALL tasks in the whole project, as this may be very many and confuse the user.
		/// Only tasks that actually can be used are extracted and used in the comboboxes.
		/// </summary>
		private void FillTaskComboBoxes(int nProj, IModule md, IModuleInstance mi)
		{
			// If the result is Guid.Empty or an object that no longer exists, tasks are gathered
			// from every toplevel application.
			Guid gdSel = GetSelectedApp();
			// Collect tasks of a specific app or all apps
			IEnumerable<Guid> gdApps =
				gdSel != Guid.Empty && OH.Exists(nProj, gdSel)
				? Fun.Tuple(gdSel)
				: GetAllAppGuids(nProj);
			// Builds one sequence of task stubs per application. GenH.Intersect then combines
			// them, comparing stubs by object name case-insensitively.
			var stubTasks = Fun.Map(gd => GetAppTasks(nProj, gd), gdApps);
			// Remove duplicate names
			var allTs = GenH.Intersect(
				(mos1, mos2) => GenH.StrEqCI(OH.GetObjName(mos1), OH.GetObjName(mos2)),
				stubTasks
			);
			// fill the 3 Task combo boxes
			UpdateTaskCB(m_cbTaskHigh, EStandardTask.High, md, mi, allTs);
			UpdateTaskCB(m_cbTaskMedium, EStandardTask.Medium, md, mi, allTs);
			UpdateTaskCB(m_cbTaskLow, EStandardTask.Low, md, mi, allTs);
		}

		// returns Guids of all application objects in the given project
		private static IEnumerable<Guid> GetAllAppGuids(int nProj)
		{
			return Fun.Map(
				mos_ => mos_.ObjectGuid,
				Guid.Empty,  // dummy value for type argument
				GetAllToplevelApps(nProj)
			);
		}

		// enumerate and return stubs for all Toplevel ApplicationObjects
		private static IEnumerable<IMetaObjectStub> GetAllToplevelApps(int nProj)
		{
			// Keeps application objects whose parent exists and which have exactly three ancestors
			// as counted by OH.Ancestors. Reversing the sequence does not change the count.
			return Fun.Filter(mos =>
				OH.Exists(nProj, mos.ParentObjectGuid) &&
				Fun.Count(Fun.Reversed(OH.Ancestors(mos))) == 3,
				OH.EnumAllTS<ApplicationObject.IApplicationObject>(nProj));
		}

		// return stubs for all tasks in the given application, we do NOT ask the app itself but the meta object tree
		private static IEnumerable<IMetaObjectStub> GetAppTasks(int nProj, Guid gdApp)
		{
			// For each task configuration object found in the application's tree, keeps its
			// children of task type, then joins them into one sequence.
			return Fun.Join(Fun.Map(mosTCO =>
				Fun.Filter(
					OH.HasObjType<ITaskObject>,
					OH.EnumChildren(mosTCO)),
				OH.EnumTreeTS<ITaskConfigObject>(OH.GetStub(nProj, gdApp))));
		}

		/// <summary>
		/// The combo's TextChanged handler stays attached here. Setting Text therefore schedules
		/// OnTaskStdChanged, which writes only if the text differs from the stored task name. Text
		/// is set to the preset name even when that name is not among the items.
		/// </summary>
		private static void UpdateTaskCB(ComboBox cb, EStandardTask task, IModule md, IModuleInstance mi, IEnumerable<IMetaObjectStub> ts)
		{
			var stPresSel = GenH.GetTaskName(md, mi, task).Trim();
			cb.BeginUpdate();
			cb.Items.Clear();
			foreach (var mos in ts)
				cb.Items.Add(OH.GetObjName(mos));
			// select actual preset task if it exists in combo, or leave it empty
			cb.Text = stPresSel;
			cb.SelectedIndex = Fun.FindFirstIdx(
				mos => NameEq(OH.GetObjName(mos), cb.Text),
				ts
			);
			cb.EndUpdate();
		}

		#region standard tasks

		/// <summary>
		/// Each priority gets its label, Generate checkbox and combo from the module's standard
		/// task info. A missing info disables the label and the combo.
		/// </summary>
		private void FillInStandardTasks(IModuleInstanceObject mio)
		{
			// The toplevel settings of the module
			IModuleToplevelInfo tli = mio.MetaData.ToplevelInfo;

			FillInStandardTask(
				tli.GetStandardTaskinfo(EStandardTask.High),
				m_lbTaskHigh,
				m_cbGenHigh,
				m_cbTaskHigh,
				new EventHandler(m_cbTaskStd_Changed)
			);
			FillInStandardTask(
				tli.GetStandardTaskinfo(EStandardTask.Medium),
				m_lbTaskMedium,
				m_cbGenMedium,
				m_cbTaskMedium,
				new EventHandler(m_cbTaskStd_Changed)
			);
			FillInStandardTask(
				tli.GetStandardTaskinfo(EStandardTask.Low),
				m_lbTaskLow,
				m_cbGenLow,
				m_cbTaskLow,
				new EventHandler(m_cbTaskStd_Changed)
			);
		}

		/// <summary>
		/// The handler is detached while the style is switched. With the Generate flag set,
		/// DropDown allows typing a new name; otherwise DropDownList limits the choice to existing
		/// tasks. TaskNameAssignmentLocked disables the combo.
		/// </summary>
		private static void FillInStandardTask(
			IModuleStandardTaskInfo ti, Label lb, CheckBox chk, ComboBox combo, EventHandler changed)
		{
			combo.TextChanged -= changed;

			if (ti != null) {
				lb.Enabled = true;
				lb.Text = ti.Description;
				chk.Checked = IsSet(ti.Flags, EModuleStandardTaskFlags.Generate);
				combo.Enabled = !IsSet(ti.Flags, EModuleStandardTaskFlags.TaskNameAssignmentLocked);
				combo.DropDownStyle = IsSet(ti.Flags, EModuleStandardTaskFlags.Generate)
					? ComboBoxStyle.DropDown
					: ComboBoxStyle.DropDownList;
				// selection is done in FillTaskComboBoxes(), as Items must exist (not done here)
			}
			else {
				lb.Enabled = false;
				combo.Enabled = false;
			}

			combo.TextChanged += changed;
		}

		/// <summary>
		/// True only when every bit of the mask is set. For example, flags
		/// Generate|TaskNameAssignmentLocked with mask Generate gives true.
		/// </summary>
		private static bool IsSet(EModuleStandardTaskFlags flags, EModuleStandardTaskFlags mask)
		{
			return (flags & mask) == mask;
		}

		#endregion

		#region custom tasks

		/// <summary>
		/// Writes one line per custom task: priority, interval as an IEC TIME literal built from
		/// milliseconds, method name, and "shared" or "none" from the SharedPointer flag. No custom
		/// tasks leaves the box empty.
		/// </summary>
		private void FillInCustomTask(IModule md, IModuleToplevelInfo tli)
		{
			StringBuilder sb = new StringBuilder();
			foreach (IModuleCustomTaskInfo cti in tli.CustomTasks) {
				string stPtr = ((cti.Flags & EModuleCustomTaskFlags.SharedPointer) == EModuleCustomTaskFlags.SharedPointer) ? "shared" : "none";
				string stInt = CompileInfo.PrimitiveToIECLiteral(ObjHelper.TimespanToMillis(cti.Interval), "TIME");
				sb.AppendFormat("Prio={0}, Interval={1}, Method={2}, Flags={3}\r\n",
					cti.Priority,
					stInt,
					cti.MethodName,
					stPtr
				);
			}
			m_tbModuleSpecificTask.Text = sb.ToString();
		}

		#endregion

		// Delay function to circumvent some timing problems in call of command from context menu
		public static void ExecuteDelayed(Action a)
		{
			// The timer stops itself before running the action, so the action runs once. The
			// WinForms timer ticks on the UI thread after the current event has returned.
			Timer t = new Timer();
			t.Interval = 1;
			t.Tick += delegate(object o, EventArgs args) { t.Stop(); a(); };
			t.Start();
		}

		/// <summary>
		/// Rereads the object when the timer fires and skips everything if it or its metadata is
		/// null. The task combos are rebuilt because their items depend on the chosen application.
		/// </summary>
		private void m_cbApps_Changed(object sender, EventArgs e)
		{
			ExecuteDelayed(delegate() {
				IModuleInstanceObject mio = m_getObj(false);
				if (mio != null && mio.MetaData != null) {
					OnAppTextChanged(mio);
					if (mio.MetaObject != null)
						FillTaskComboBoxes(mio.MetaObject.ProjectHandle, mio.MetaData, mio);
				}
			});
		}

		private void OnAppTextChanged(IModuleInstanceObject mio)
		{
			// imitate behavior of SetHomeLocation(), i.e. condition is *not* strict
			// otherwise ToplevelEditor and PropertyView compete for writing into module and do reverse job all the time!
			var stHomeLoc = GenH.GetHomeLocationTL(mio);
			// The first object read is kept for validation, because the write branch may replace
			// mio or leave it null.
			IModuleInstanceObject mioRead = mio;
			string stToplevelInfo = m_cbApps.Text.Trim();
			if (!NameEq(stToplevelInfo, stHomeLoc))
			{
				// may fail if project has been unloaded, e.g. update of state indicator fails in m_getObj()
				try { mio = m_getObj(true); } catch { m_cbApps.Text = stHomeLoc; return; }

				// A name equal to DefaultHome is stored as null. For example, with default
				// "Dev.App", typing "dev.app" clears the explicit home location.
				if (mio != null) {
					string st = stToplevelInfo;
					// Do not keep Home location explicitly if it is set to Default
					if (mio.MetaData != null && NameEq(st, mio.MetaData.ToplevelInfo.DefaultHome))
						st = null;
					mio.ToplevelInfoW.SetHomeLocation(st);
				}
			}

			string stMsg;
			if (!IsValidAppPath(mioRead.MetaObject.ProjectHandle, stToplevelInfo, out stMsg))
				m_errorProvider.SetError(m_cbApps, stMsg);
			else
				m_errorProvider.SetError(m_cbApps, "");
		}

		/// <summary>
		/// The pool text must match exactly, with case, unlike NameEq elsewhere. Any other
		/// non-empty path must have two DPath components: the first must name an existing device
		/// object and the second must be an IEC identifier.
		/// </summary>
		private static bool IsValidAppPath(int nProj, string stAppPath, out string stMsg)
		{
			DPath pth = new DPath(stAppPath);
			if (stAppPath == "POU Pool") {
				stMsg = "";
				return true;
			}
			else if (stAppPath == string.Empty) {
				stMsg = Strings.SubEd_Top_Err_AppPathNotSet;
				return false;
			}
			else if (2 != pth.NumComponents) {
				stMsg = Strings.SubEd_Top_Err_AppPathInvalid;
				return false;
			}
			else if (!GenH.DeviceObjExists(nProj, DPath.SubPath(pth, 0, 1))) {
				stMsg = Strings.SubEd_Top_Err_DeviceNotFound;
				return false;
			}
			// the name of the application must be an IEC identifier
			else if (!CompileInfo.IsIECIdent(pth[1])) {
				stMsg = Strings.SubEd_Top_Err_AppNameNotIEC;
				return false;
			}
			stMsg = "";
			return true;
		}

		/// <summary>
		/// The sender is captured so the deferred step knows which of the three combos changed.
		/// </summary>
		private void m_cbTaskStd_Changed(object sender, EventArgs e)
		{
			ExecuteDelayed(delegate() { OnTaskStdChanged(sender); });
		}

		/// <summary>
		/// A name equal to the module's default task name is stored as "", not null as for the home
		/// location. Validation always runs on the trimmed text, whether or not a write happened.
		/// </summary>
		private void OnTaskStdChanged(object sender)
		{
			ComboBox combo = (ComboBox)sender;
			EStandardTask task = (EStandardTask)combo.Tag;
			string stTN = combo.Text.Trim();
			IModuleInstanceObject mio = m_getObj(false);

			string stPresSel = GenH.GetTaskName(mio, task);
			if (!NameEq(stTN, stPresSel)) {
				// now try to modify 
				mio = m_getObj(true);
				string stDefault = GenH.GetDefaultTaskName(mio.MetaData, task);

				string st = stTN;
				// Do not keep task name explicitly if it is set to Default
				if (GenH.StrEqCI(stTN, stDefault))
					st = "";

				mio.ToplevelInfoW.SetTaskName(task, st);
			}

			string stMsg;
			if (!IsValidTaskName(stTN, out stMsg))
				m_errorProvider.SetError(combo, stMsg);
			else
				m_errorProvider.SetError(combo, string.Empty);
		}

		/// <summary>
		/// An empty name gives TaskNotSet. Any other name must be a plain IEC identifier.
		/// </summary>
		private static bool IsValidTaskName(string stTaskName, out string stMsg)
		{
			if (stTaskName == string.Empty) {
				stMsg = Strings.SubEd_Top_Err_TaskNotSet;
				return false;
			}

			// limited to name, i.e. no dot-ident
			if (!CompileInfo.IsIECIdent(stTaskName)) {
				stMsg = Strings.SubEd_Top_Err_TaskNotIEC;
				return false;
			}
			stMsg = "";
			return true;
		}

		#region helper

		private static ObjItem CreateItem(int nProj, ObjRef gd, string stName)
		{
			return new ObjItem(nProj, gd, stName);
		}

		#endregion

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private Label m_lbApplication;
		private ComboBox m_cbApps;
		private Label m_lbTaskHigh;
		private Label m_lbTaskMedium;
		private Label m_lbTaskLow;
		private GroupBox m_gpTasks;
		private Label m_lbTaskSpecific;
		private ComboBox m_cbTaskLow;
		private ComboBox m_cbTaskMedium;
		private ComboBox m_cbTaskHigh;
		private CheckBox m_cbGenLow;
		private CheckBox m_cbGenMedium;
		private CheckBox m_cbGenHigh;
		private Label m_lbTaskGenerate;
		private TextBox m_tbModuleSpecificTask;
		private ErrorProvider m_errorProvider;

		/// <summary>
		/// Wires TextChanged of the app combo and the three task combos, and sets the task combos'
		/// Tag to "". The constructor overwrites those tags afterwards.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToplevelEditor));
			this.m_lbApplication = new Label();
			this.m_cbApps = new ComboBox();
			this.m_lbTaskHigh = new Label();
			this.m_lbTaskMedium = new Label();
			this.m_lbTaskLow = new Label();
			this.m_gpTasks = new GroupBox();
			this.m_cbTaskLow = new ComboBox();
			this.m_cbTaskMedium = new ComboBox();
			this.m_cbTaskHigh = new ComboBox();
			this.m_cbGenLow = new CheckBox();
			this.m_cbGenMedium = new CheckBox();
			this.m_cbGenHigh = new CheckBox();
			this.m_lbTaskGenerate = new Label();
			this.m_lbTaskSpecific = new Label();
			this.m_tbModuleSpecificTask = new TextBox();
			this.m_errorProvider = new ErrorProvider(this.components);
			this.m_gpTasks.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// m_lbApplication
			// 
			resources.ApplyResources(this.m_lbApplication, "m_lbApplication");
			this.m_lbApplication.Name = "m_lbApplication";
			// 
			// m_cbApps
			// 
			this.m_cbApps.AutoCompleteMode = AutoCompleteMode.Suggest;
			this.m_cbApps.AutoCompleteSource = AutoCompleteSource.ListItems;
			this.m_cbApps.FormattingEnabled = true;
			resources.ApplyResources(this.m_cbApps, "m_cbApps");
			this.m_cbApps.Name = "m_cbApps";
			this.m_cbApps.TextChanged += new EventHandler(this.m_cbApps_Changed);
			// 
			// m_lbTaskHigh
			// 
			resources.ApplyResources(this.m_lbTaskHigh, "m_lbTaskHigh");
			this.m_lbTaskHigh.Name = "m_lbTaskHigh";
			// 
			// m_lbTaskMedium
			// 
			resources.ApplyResources(this.m_lbTaskMedium, "m_lbTaskMedium");
			this.m_lbTaskMedium.Name = "m_lbTaskMedium";
			// 
			// m_lbTaskLow
			// 
			resources.ApplyResources(this.m_lbTaskLow, "m_lbTaskLow");
			this.m_lbTaskLow.Name = "m_lbTaskLow";
			// 
			// m_gpTasks
			// 
			this.m_gpTasks.Controls.Add(this.m_cbTaskLow);
			this.m_gpTasks.Controls.Add(this.m_cbTaskMedium);
			this.m_gpTasks.Controls.Add(this.m_cbTaskHigh);
			this.m_gpTasks.Controls.Add(this.m_cbGenLow);
			this.m_gpTasks.Controls.Add(this.m_cbGenMedium);
			this.m_gpTasks.Controls.Add(this.m_cbGenHigh);
			this.m_gpTasks.Controls.Add(this.m_lbTaskGenerate);
			this.m_gpTasks.Controls.Add(this.m_lbTaskHigh);
			this.m_gpTasks.Controls.Add(this.m_lbTaskLow);
			this.m_gpTasks.Controls.Add(this.m_lbTaskMedium);
			resources.ApplyResources(this.m_gpTasks, "m_gpTasks");
			this.m_gpTasks.Name = "m_gpTasks";
			this.m_gpTasks.TabStop = false;
			// 
			// m_cbTaskLow
			// 
			this.m_cbTaskLow.AutoCompleteMode = AutoCompleteMode.Suggest;
			this.m_cbTaskLow.AutoCompleteSource = AutoCompleteSource.ListItems;
			this.m_cbTaskLow.FormattingEnabled = true;
			resources.ApplyResources(this.m_cbTaskLow, "m_cbTaskLow");
			this.m_cbTaskLow.Name = "m_cbTaskLow";
			this.m_cbTaskLow.Tag = "";
			this.m_cbTaskLow.TextChanged += new EventHandler(this.m_cbTaskStd_Changed);
			// 
			// m_cbTaskMedium
			// 
			this.m_cbTaskMedium.AutoCompleteMode = AutoCompleteMode.Suggest;
			this.m_cbTaskMedium.AutoCompleteSource = AutoCompleteSource.ListItems;
			this.m_cbTaskMedium.FormattingEnabled = true;
			resources.ApplyResources(this.m_cbTaskMedium, "m_cbTaskMedium");
			this.m_cbTaskMedium.Name = "m_cbTaskMedium";
			this.m_cbTaskMedium.Tag = "";
			this.m_cbTaskMedium.TextChanged += new EventHandler(this.m_cbTaskStd_Changed);
			// 
			// m_cbTaskHigh
			// 
			this.m_cbTaskHigh.AutoCompleteMode = AutoCompleteMode.Suggest;
			this.m_cbTaskHigh.AutoCompleteSource = AutoCompleteSource.ListItems;
			this.m_cbTaskHigh.FormattingEnabled = true;
			resources.ApplyResources(this.m_cbTaskHigh, "m_cbTaskHigh");
			this.m_cbTaskHigh.Name = "m_cbTaskHigh";
			this.m_cbTaskHigh.Tag = "";
			this.m_cbTaskHigh.TextChanged += new EventHandler(this.m_cbTaskStd_Changed);
			// 
			// m_cbGenLow
			// 
			resources.ApplyResources(this.m_cbGenLow, "m_cbGenLow");
			this.m_cbGenLow.Name = "m_cbGenLow";
			this.m_cbGenLow.UseVisualStyleBackColor = true;
			// 
			// m_cbGenMedium
			// 
			resources.ApplyResources(this.m_cbGenMedium, "m_cbGenMedium");
			this.m_cbGenMedium.Name = "m_cbGenMedium";
			this.m_cbGenMedium.UseVisualStyleBackColor = true;
			// 
			// m_cbGenHigh
			// 
			resources.ApplyResources(this.m_cbGenHigh, "m_cbGenHigh");
			this.m_cbGenHigh.Name = "m_cbGenHigh";
			this.m_cbGenHigh.UseVisualStyleBackColor = true;
			// 
			// m_lbTaskGenerate
			// 
			resources.ApplyResources(this.m_lbTaskGenerate, "m_lbTaskGenerate");
			this.m_lbTaskGenerate.Name = "m_lbTaskGenerate";
			// 
			// m_lbTaskSpecific
			// 
			resources.ApplyResources(this.m_lbTaskSpecific, "m_lbTaskSpecific");
			this.m_lbTaskSpecific.Name = "m_lbTaskSpecific";
			// 
			// m_tbModuleSpecificTask
			// 
			resources.ApplyResources(this.m_tbModuleSpecificTask, "m_tbModuleSpecificTask");
			this.m_tbModuleSpecificTask.Name = "m_tbModuleSpecificTask";
			this.m_tbModuleSpecificTask.ReadOnly = true;
			this.m_tbModuleSpecificTask.TabStop = false;
			// 
			// m_errorProvider
			// 
			this.m_errorProvider.ContainerControl = this;
			// 
			// ToplevelEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.m_tbModuleSpecificTask);
			this.Controls.Add(this.m_lbTaskSpecific);
			this.Controls.Add(this.m_gpTasks);
			this.Controls.Add(this.m_cbApps);
			this.Controls.Add(this.m_lbApplication);
			this.Name = "ToplevelEditor";
			this.m_gpTasks.ResumeLayout(false);
			this.m_gpTasks.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}

	/// <summary>
	/// A combo item: ToString gives the display text that the combo shows and that GetSelectedApp
	/// compares with typed text.
	/// </summary>
	internal class ObjItem {
		private int m_nProj;
		private Guid m_gd;
		private string m_stName;
		public ObjItem(int nProj, Guid gd, string stName) {
			m_nProj = nProj;
			m_gd = gd;
			m_stName = stName;
		}

		public int ProjectHandle { get { return m_nProj; } }
		public Guid Guid { get { return m_gd; } }
		public override string ToString() {
			return m_stName;
		}
	}

	/// <summary>
	/// This is the factory class for the sub editor
	/// </summary>
	internal class ToplevelEditorFactory : IModuleInstanceSubeditorFactory {
		/// <summary>
		/// A new Guid is built on each call, but always with the same value, which identifies this
		/// sub-editor.
		/// </summary>
		public static Guid TheGuid { get { return new Guid("{3BFE57EC-4FFD-4618-83CB-CAA14B6C6FED}"); } }
		public Guid SubeditorGuid { get { return TheGuid; } }

		#region IModuleInstanceSubeditorFactory Members
		public string GetDisplayName(IModuleInstanceObject mio) {
			return Strings.SubEd_Top_DisplayName;
		}

		/// <summary>
		/// Visible only when metadata and toplevel info exist and the IsNotTopLevel flag is clear.
		/// mio itself must not be null.
		/// </summary>
		public bool IsVisible(IModuleInstanceObject mio) {
			IModule md = mio.MetaData;
			return md != null && md.ToplevelInfo != null && (md.Flags & EModuleFlags.IsNotTopLevel) != EModuleFlags.IsNotTopLevel;
		}

		public IModuleInstanceSubeditor Create() {
			return new ToplevelEditor();
		}

		/// <summary>
		/// Uses the same 0 to 4 numbering as Select and GetSelection. Any other position gets the
		/// default text.
		/// </summary>
		public string GetPositionText(IModuleInstanceObject mio, uint uiPosition) {
			switch (uiPosition) {
			case 0: return Strings.SubEd_Top_Pos_HomeLoc;
			case 1: return Strings.SubEd_Top_Pos_StdHigh;
			case 2: return Strings.SubEd_Top_Pos_StdMed;
			case 3: return Strings.SubEd_Top_Pos_StdLow;
			case 4: return Strings.SubEd_Top_Pos_Specific;
			default: return Strings.SubEd_Top_PositionTextDefault;
			}
		}

		/// <summary>
		/// Positions are ordered by their numeric value, which is the order of the controls in that
		/// numbering.
		/// </summary>
		public int ComparePositions(uint uiPosition1, uint uiPosition2) {
			return uiPosition1.CompareTo(uiPosition2);
		}
		#endregion
	}
}
