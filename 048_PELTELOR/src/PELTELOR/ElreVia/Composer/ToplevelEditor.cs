/*
 * Provides a Windows Forms subeditor for a module instance's top-level settings: the home
 * application path, the names of the high, medium and low standard tasks, and a read-only summary
 * of custom tasks. Reload stores a delegate that yields the module instance object (false for
 * reading, true for a writable instance) and fills every editor from it. Edits then flow through
 * AppChanged and TaskChanged, which write changed values back through ToplevelInfoW and show
 * validation messages through the error provider. Changing the application path rebuilds the task
 * suggestions from that application's tasks, or from all top-level applications when the path
 * resolves to none. The factory at the end creates the editor, decides when it is visible and maps
 * selection positions to display text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.InputAssistant;

using Res = PELTELOR.ElreVia.Composer.Strings;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Links this control to its online help page.
    /// </summary>
    [AssociatedOnlineHelpTopic("core.ApplicationComposer.Editor.chm::/ac_toplevel.htm")]
    internal class ToplevelEditor : UserControl, IModuleInstanceSubeditor
    {

		private System.Windows.Forms.Label m_lbApplication;
		private System.Windows.Forms.Label m_lbTaskHigh;
		private System.Windows.Forms.Label m_lbTaskMedium;
		private System.Windows.Forms.Label m_lbTaskLow;
		private System.Windows.Forms.GroupBox m_gpTasks;
		private System.Windows.Forms.Label m_lbTaskSpecific;
		private System.Windows.Forms.CheckBox m_cbGenLow;
		private System.Windows.Forms.CheckBox m_cbGenMedium;
		private System.Windows.Forms.CheckBox m_cbGenHigh;
		private System.Windows.Forms.Label m_lbTaskGenerate;
		private System.Windows.Forms.TextBox m_tbModuleSpecificTask;
		private System.Windows.Forms.ErrorProvider m_errorProvider;

		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Single-line IEC text editors created in the constructor and hosted inside the matching
        /// panels. Each task panel's Tag carries its EStandardTask, so one shared change handler
        /// can tell the three task editors apart.
        /// </summary>
        private ISingleLineIECTextEditor6 m_edApp       = null;
        private ISingleLineIECTextEditor6 m_edTaskHigh  = null;
        private ISingleLineIECTextEditor6 m_edTaskMedium = null;
        private ISingleLineIECTextEditor6 m_edTaskLow   = null;
        private System.Windows.Forms.Panel m_pnTaskLow;
		private System.Windows.Forms.Panel m_pnTaskMedium;
		private System.Windows.Forms.Panel m_pnTaskHigh;
		private System.Windows.Forms.Panel m_pnApp;
		private System.Windows.Forms.Button m_btApp;
		private System.Windows.Forms.Button m_btLow;
		private System.Windows.Forms.Button m_btMedium;
		private System.Windows.Forms.Button m_btHigh;
        /// <summary>
        /// Set by Reload and null before it; OnTaskStdChanged does nothing while it is null.
        /// </summary>
        private GetModuleInstanceObj m_getObj = null;

        /// <summary>
        /// Owned by this control and released in Dispose.
        /// </summary>
        private Font m_boldFont = null;

        public ToplevelEditor()
        {
            InitializeComponent();

            // The application editor reports to AppChanged, and all three task editors share
            // TaskChanged. Categories start empty and are supplied later by FillApplicationEditor
            // and UpdateTaskCB.
            m_edApp = IAH.CreateIECEditor(
                -1,
                Guid.Empty,
                m_pnApp,
                new EventHandler(AppChanged),
                new IInputAssistantCategory [0],
                null);
            m_edTaskHigh = IAH.CreateIECEditor(
                -1,
                Guid.Empty,
                m_pnTaskHigh,
                new EventHandler(TaskChanged),
                new IInputAssistantCategory[0],
                null);
            m_edTaskMedium = IAH.CreateIECEditor(
                -1,
                Guid.Empty,
                m_pnTaskMedium,
                new EventHandler(TaskChanged),
                new IInputAssistantCategory[0],
                null);
            m_edTaskLow = IAH.CreateIECEditor(
                -1,
                Guid.Empty,
                m_pnTaskLow,
                new EventHandler(TaskChanged),
                new IInputAssistantCategory[0],
                null);

            // OnTaskStdChanged reads these tags back through ed.Control.Parent.Tag, so each task
            // editor must stay parented to its own panel.
            m_pnTaskHigh.Tag    = EStandardTask.High;
            m_pnTaskMedium.Tag  = EStandardTask.Medium;
            m_pnTaskLow.Tag     = EStandardTask.Low;

            // Application errors are set on m_pnApp, and task errors are set on each editor's
            // parent panel.
            m_errorProvider.SetIconAlignment(m_pnApp, ErrorIconAlignment.MiddleLeft);
            m_errorProvider.SetIconAlignment(m_edTaskHigh.Control, ErrorIconAlignment.MiddleLeft);
            m_errorProvider.SetIconAlignment(m_edTaskMedium.Control, ErrorIconAlignment.MiddleLeft);
            m_errorProvider.SetIconAlignment(m_edTaskLow.Control, ErrorIconAlignment.MiddleLeft);

            m_boldFont  = new Font(DefaultFont, FontStyle.Bold);
        }

        /// <summary>
        /// Der die vom Arbeitsspeicher belegte Ressourcen freigebt
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen freigegeben werden sollen; andernfalls False.</param>
		protected override void Dispose( bool disposing )
		{
			// Managed resources are released only when disposing is true. The font is nulled so
			// that a second Dispose does not release it again.
			if( disposing )
			{
                if (m_boldFont != null)
                {
                    m_boldFont.Dispose();
                    m_boldFont = null;
                }

				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

        //----------------------------------------------------------------------
        // events
        //----------------------------------------------------------------------

        private void AppChanged(object sender, EventArgs e)
        {
            // Reads the object without asking for write access; OnAppTextChanged requests the
            // writable one only when the path text actually differs from the stored one.
            IModuleInstanceObject imio = m_getObj(false);
            if (imio == null || imio.MetaData == null)
            {
                return;
            }
            OnAppTextChanged(imio);
            if (imio.MetaObject != null)
            {
                // Task suggestions depend on the selected application, so they are rebuilt after
                // every application edit.
                FillTaskComboBoxes(imio.MetaObject.ProjectHandle, imio.MetaData, imio);
            }
        }

        private void TaskChanged(object sender, EventArgs e)
        {
            OnTaskStdChanged(sender);
        }

        //----------------------------------------------------------------------
        // IModuleInstanceSubeditor
        //----------------------------------------------------------------------

        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Order matters here. The application editor must be filled first, because
        /// FillTaskComboBoxes reads m_edApp.Text to decide whose tasks to offer.
        /// FillInStandardTasks then runs the change handler for each task row, which writes back
        /// and validates.
        /// </summary>
        public void Reload(GetModuleInstanceObj getObj, GetToplevelInstances getToplevel)
        {
            m_getObj = getObj;

            IModuleInstanceObject   imio        = m_getObj(false);
            IModule                 md          = imio.MetaData;
            IModuleToplevelInfo     tli         = md.ToplevelInfo;

            FillApplicationEditor(imio);
            FillTaskComboBoxes(imio.MetaObject.ProjectHandle, md, imio);
            FillInStandardTasks(imio);
            FillInCustomTask(md, tli);
        }

        /// <summary>
        /// No standard commands are supported; ExecuteStandardCommand throws if it is called
        /// anyway.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid gdCommand)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid gdCommand)
        {
            throw new InvalidOperationException("");
        }

        /// <summary>
        /// Positions match GetSelection and the factory's GetPositionText: 0 is the application, 1
        /// to 3 are the high, medium and low tasks, and 4 is the custom-task box. Other values do
        /// nothing, and nLength is ignored.
        /// </summary>
        public void Select(uint uiPosition, int nLength)
        {
            switch (uiPosition)
            {
                case 0:
                    m_edApp.Control.Focus();
                    break;
                case 1:
                    m_edTaskHigh.Control.Focus();
                    break;
                case 2:
                    m_edTaskMedium.Control.Focus();
                    break;
                case 3:
                    m_edTaskLow.Control.Focus();
                    break;
                case 4:
                    m_tbModuleSpecificTask.Focus();
                    break;
            }
        }

        /// <summary>
        /// Length is always 0. When no tracked control has focus the result is 5, which the factory
        /// maps to its default position text.
        /// </summary>
        public void GetSelection(out uint uiPosition, out int nLength)
        {
            nLength = 0;

            // The application position is tested on its host panel, while the task positions test
            // the editor controls themselves.
            if (m_pnApp.Focused)
            {
                uiPosition = 0;
                return;
            }
            if (m_edTaskHigh.Control.Focused)
            {
                uiPosition = 1;
                return;
            }
            if (m_edTaskMedium.Control.Focused)
            {
                uiPosition = 2;
                return;
            }
            if (m_edTaskLow.Control.Focused)
            {
                uiPosition = 3;
                return;
            }
            if (m_tbModuleSpecificTask.Focused)
            {
                uiPosition = 4;
                return;
            }

            uiPosition = 5;
        }

        //----------------------------------------------------------------------
        // application and task editors
        //----------------------------------------------------------------------

        private void FillApplicationEditor(IModuleInstanceObject mio)
        {
            // The suggestions are the paths of all top-level applications plus the fixed entry
            // "POU Pool", which IsValidAppPath accepts without further checks.
            int nProj = mio.MetaObject.ProjectHandle;

            IEnumerable<IMetaObjectStub> apps = GetAllToplevelApps(nProj);

            Fun1<IMetaObjectStub, string> appPath = delegate(IMetaObjectStub mosApp)
            {
                return GetAppPath(nProj, mosApp.ObjectGuid);
            };
            IEnumerable<string> appPaths     = Fun.Map(appPath, apps);
            IEnumerable<string> miscPaths    = Fun.Tuple("POU Pool");
            IEnumerable<string> allPaths     = Fun.Join(appPaths, miscPaths);

            StringsCategory cat = new StringsCategory(allPaths, Res.InpCat_Apps);

            // The text comes from the instance's stored home location. When OnAppTextChanged runs
            // afterwards, the text equals that location, so it only validates and writes nothing.
            m_edApp.Text = GenH.GetHomeLocationTL(mio);
            m_edApp.InputAssistantCategories = new IInputAssistantCategory[] { cat } ;
            m_edApp.SetIntelliSenseItemsCallback(new StringsCatCallback(cat).Callback);

            OnAppTextChanged(mio);
        }

        /// <summary>
        /// Returns an empty string when the object does not exist or is not an application object.
        /// </summary>
        private static string GetAppPath(int nProj, Guid gdObj)
        {
            if (OH.Exists(nProj, gdObj) && OH.HasObjType<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(nProj, gdObj))
            {
                return GenH.GetAppPath(nProj, gdObj);
            }
            return "";
        }

        private static bool NameEq(string st1, string st2)
        {
            return GenH.StrEqCI(st1, st2);
        }

        /// <summary>
        /// Empty text skips the lookup. Any exception from the lookup of the trimmed path yields
        /// Guid.Empty, which FillTaskComboBoxes treats as no selection.
        /// </summary>
        private Guid GetSelectedApp(int nProj)
        {
            string stAppPath = m_edApp.Text;
            if (stAppPath != "")
            {
                try
                {
                    Guid guid = GenH.FindAppByPath(nProj, stAppPath.Trim());
                    return guid;
                }
                catch (ArgumentException)
                {
                }
                catch (Exception)
                {
                }
            }
            return Guid.Empty;
        }

        private void FillTaskComboBoxes(int nProj, IModule md, IModuleInstance mi)
        {
            // When a resolved application still exists, only its tasks are used. Otherwise the
            // task lists of all top-level applications are combined by GenH.Intersect, comparing
            // names case-insensitively.
            Guid gdApp = GetSelectedApp(nProj);
            IEnumerable<Guid> apps      = gdApp != Guid.Empty && OH.Exists(nProj, gdApp)
                                        ? Fun.Tuple(gdApp)
                                        : GetAllAppGuids(nProj);

            Fun2<IMetaObjectStub, IMetaObjectStub, bool> eqName  = delegate(IMetaObjectStub mos1, IMetaObjectStub mos2)
                                                {
                                                    return GenH.StrEqCI(OH.GetObjName(mos1), OH.GetObjName(mos2));
                                                };
            Fun1<Guid, IEnumerable<IMetaObjectStub>> tasks
                                        = delegate(Guid gd)
                                        {
                                            return GetAppTasks(nProj, gd);
                                        };
            IEnumerable<IMetaObjectStub> ts = GenH.Intersect(eqName, Fun.Map(tasks, apps));

            // All three standard task editors get the same suggestion list; each one's text is
            // reset to its stored name.
            UpdateTaskCB(m_edTaskHigh,      EStandardTask.High,     md, mi, ts);
            UpdateTaskCB(m_edTaskMedium,    EStandardTask.Medium,   md, mi, ts);
            UpdateTaskCB(m_edTaskLow,       EStandardTask.Low,      md, mi, ts);
        }

        private static IEnumerable<Guid> GetAllAppGuids(int nProj)
        {
            Fun1<IMetaObjectStub, Guid> guid = delegate(IMetaObjectStub mos_)
            {
                return mos_.ObjectGuid;
            };
            IEnumerable<IMetaObjectStub> apps = GetAllToplevelApps(nProj);
            IEnumerable<Guid> guids = Fun.Map(guid, Guid.Empty, apps);
            return guids;
        }

        private static IEnumerable<IMetaObjectStub> GetAllToplevelApps(int nProj)
        {
            Fun1<IMetaObjectStub, bool> toplevel = delegate(IMetaObjectStub mos)
            {
                // An application counts as top level when its parent exists and its ancestor
                // sequence has exactly three entries.
                return (OH.Exists(nProj, mos.ParentObjectGuid) == true &&
                        Fun.Count(Fun.Reversed(OH.Ancestors(mos))) == 3);
            };
            return Fun.Filter(toplevel, OH.EnumAllTS<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(nProj));
        }

        private static IEnumerable<IMetaObjectStub> GetAppTasks(int nProj, Guid gdApp)
        {
            Fun1<IMetaObjectStub, IEnumerable<IMetaObjectStub>> children
                            = delegate(IMetaObjectStub mosTCO)
                            {
                                // Tasks are the direct children of each task configuration object
                                // in the application's tree, filtered to ITaskObject. The
                                // per-configuration lists are then joined into one sequence.
                                return Fun.Filter(new Fun1<IMetaObjectStub, bool>(OH.HasObjType<ITaskObject>), OH.EnumChildren(mosTCO));
                            };
            IEnumerable<IMetaObjectStub> tcos          = OH.EnumTreeTS<ITaskConfigObject>(OH.GetStub(nProj, gdApp));
            IEnumerable<IMetaObjectStub> allTasks      = Fun.Join(Fun.Map(children, tcos));
            return allTasks;
        }

        private static void UpdateTaskCB(ISingleLineIECTextEditor6 ed, EStandardTask task, IModule md,
                                         IModuleInstance mi, IEnumerable<IMetaObjectStub> ts)
        {
            // The stored task name is trimmed before it is shown.
            string stTaskInit = GenH.GetTaskName(md, mi, task).Trim();

            StringsCategory cat = new StringsCategory(
                Fun.Map(delegate(IMetaObjectStub mos) { return OH.GetObjName(mos); }, ts), Res.InpCat_Tasks);

            ed.InputAssistantCategories = new IInputAssistantCategory[] { cat };
            ed.SetIntelliSenseItemsCallback(new StringsCatCallback(cat).Callback);

            ed.Text = stTaskInit;
        }

        //----------------------------------------------------------------------
        // standard- and custom tasks
        //----------------------------------------------------------------------

        private void FillInStandardTasks(IModuleInstanceObject mio)
		{
            // Each row is configured from the module's standard task info of the same priority.
            IModuleToplevelInfo tli = mio.MetaData.ToplevelInfo;

            FillInStandardTask(tli.GetStandardTaskinfo(EStandardTask.High),
                               m_lbTaskHigh, m_cbGenHigh, m_edTaskHigh, m_btHigh, TaskChanged);
            FillInStandardTask(tli.GetStandardTaskinfo(EStandardTask.Medium),
                                m_lbTaskMedium, m_cbGenMedium, m_edTaskMedium, m_btMedium, TaskChanged);
            FillInStandardTask(tli.GetStandardTaskinfo(EStandardTask.Low),
                                m_lbTaskLow, m_cbGenLow, m_edTaskLow, m_btLow, TaskChanged);
        }

        private static void FillInStandardTask(IModuleStandardTaskInfo ti, Label lb, CheckBox chk,
                                               ISingleLineIECTextEditor6 ed, Button bt, EventHandler changed)
        {
            // A row without task info is disabled and read-only. With info, TaskFixed disables the
            // panel and button and makes the editor read-only, while TaskOptional checks the
            // generate box.
            if (ti != null)
            {
                lb.Enabled  = true;
                lb.Text     = PrepareLabelText(lb, ti.Description);
                chk.Checked = IsSet(ti.Flags, EModuleStandardTaskFlags.TaskOptional);
                ed.Control.Parent.Enabled  = ! IsSet(ti.Flags, EModuleStandardTaskFlags.TaskFixed);
                ed.ReadOnly = IsSet(ti.Flags, EModuleStandardTaskFlags.TaskFixed);
                bt.Enabled = ! IsSet(ti.Flags, EModuleStandardTaskFlags.TaskFixed);
            }
            else
            {
                lb.Enabled                = false;
                ed.Control.Parent.Enabled = false;
                ed.ReadOnly               = true;
                bt.Enabled                = false;
            }

            // Calling the handler directly writes back any name change and refreshes the row's
            // error icon for its new enabled state.
            changed(ed, new EventArgs());
        }

        /// <summary>
        /// Measures how many characters fit into a layout box one label wide and one font size
        /// high, which is roughly one line. If more than four characters are cut off, the text is
        /// cut to chars - 4 and "...:" is added. Example: for a 30-character text where 20
        /// characters fit, 20 &lt; 26, so the first 16 characters plus "...:" are returned.
        /// Otherwise ":" is simply appended.
        /// </summary>
        private static string PrepareLabelText(Label lb, string text)
        {
            int chars;
            int lines;

            using (Graphics gfx = lb.CreateGraphics())
            {
               gfx.MeasureString(text, lb.Font, new SizeF(lb.Size.Width, lb.Font.SizeInPoints),
                   StringFormat.GenericDefault, out chars, out lines);

               if (chars < text.Length - 4)
               {
                   return text.Substring(0, chars - 4) + "...:";
               }
            }

            return text + ":";
        }

        /// <summary>
        /// True only when every bit of mask is set, not just any of them.
        /// </summary>
        private static bool IsSet(EModuleStandardTaskFlags flags, EModuleStandardTaskFlags mask)
        {
            return (flags & mask) == mask;
        }

        /// <summary>
        /// Each custom task becomes one line giving its priority, interval, method name, and
        /// "shared" or "none". A module with no custom tasks leaves the box empty.
        /// </summary>
        private void FillInCustomTask(IModule md, IModuleToplevelInfo tli)
		{
			StringBuilder sb = new StringBuilder();

			foreach (IModuleCustomTaskInfo ti in tli.CustomTasks)
			{
				string share        = ((ti.Flags & EModuleCustomTaskFlags.Shared) == EModuleCustomTaskFlags.Shared)
                                    ? "shared"
                                    : "none";
                // The interval is converted to milliseconds and then written as an IEC TIME
                // literal.
                string milliseconds = CompileInfo.PrimitiveToIECLiteral(
                                        ObjHelper.TimespanToMillis(ti.Interval), "TIME");

				sb.AppendFormat("Prio={0}, Interval={1}, Method={2}, Flags={3}\r\n", 
				                ti.Priority, milliseconds, ti.MethodName, share);
			}

            m_tbModuleSpecificTask.Text = sb.ToString();
		}

        //----------------------------------------------------------------------
        // internal methods
        //----------------------------------------------------------------------

        private void OnAppTextChanged(IModuleInstanceObject mio)
        {
            // The trimmed text is compared case-insensitively with the stored home location. Only
            // on a difference is the writable object requested; if that throws or returns null,
            // the editor reverts to the stored path and returns without validating.
            string stOldAppPath = GenH.GetHomeLocationTL(mio);
            string stNewAppPath = m_edApp.Text.Trim();
            if (NameEq(stNewAppPath, stOldAppPath) == false)
            {
                try
                {
                    mio = m_getObj(true);
                }
                catch
                {
                    m_edApp.Text = stOldAppPath;
                    return;
                }
                if (mio != null)
                {
                    string stPath = stNewAppPath;
                    if (mio.MetaData != null)
                    {
                        // A path equal to the module's default home is stored as null rather than
                        // as an explicit value.
                        if (NameEq(stPath, mio.MetaData.ToplevelInfo.DefaultHome))
                        {
                            stPath = null;
                        }
                    }
                    mio.ToplevelInfoW.SetHomeLocation(stPath);
                }
                else
                {
                    m_edApp.Text = stOldAppPath;
                    return;
                }
            }

            string stMsg;
            // Validation runs whether or not anything was written, so a reload also flags a stored
            // path that is invalid.
            if (IsValidAppPath(mio.MetaObject.ProjectHandle, stNewAppPath, out stMsg) == false)
            {
                m_errorProvider.SetError(m_pnApp, stMsg);
            }
            else
            {
                m_errorProvider.SetError(m_pnApp, "");
            }

        }

        /// <summary>
        /// Runs the action once, on a later tick of a one-millisecond Windows Forms timer. The
        /// timer is stopped before the action runs.
        /// </summary>
        public static void ExecuteDelayed(Action a)
        {
            Timer t = new Timer();
            t.Interval = 1;
            t.Tick += delegate(object o, EventArgs args)
            {
                t.Stop();
                a();
            };
            t.Start();
        }

        /// <summary>
        /// Checks run in order and the first failure sets the message. Apart from "POU Pool", a
        /// valid path has exactly two components: the first names an existing device object, and
        /// the second is an IEC identifier. Example: a three-component path fails with
        /// AppPathInvalid before any device lookup.
        /// </summary>
        private static bool IsValidAppPath(int nProj, string stAppPath, out string stMsg)
        {
            DPath dpath = new DPath(stAppPath);
            if (stAppPath == "POU Pool")
            {
                stMsg = "";
                return true;
            }
            if (stAppPath == string.Empty)
            {
                stMsg = Res.SubEd_Top_Err_AppPathNotSet;
                return false;
            }
            if (dpath.NumComponents != 2)
            {
                stMsg = Res.SubEd_Top_Err_AppPathInvalid;
                return false;
            }
            if (GenH.DeviceObjExists(nProj, DPath.SubPath(dpath, 0, 1)) == false)
            {
                stMsg = Res.SubEd_Top_Err_DeviceNotFound;
                return false;
            }
            if (CompileInfo.IsIECIdent(dpath[1]) == false)
            {
                stMsg = Res.SubEd_Top_Err_AppNameNotIEC;
                return false;
            }

            stMsg = "";
            return true;
        }

        private void OnTaskStdChanged(object sender)
        {
            if (m_getObj != null)
            {
                ISingleLineIECTextEditor6 ed = (ISingleLineIECTextEditor6) sender;
                // The panel Tag set in the constructor identifies which standard task this editor
                // edits.
                EStandardTask task = (EStandardTask)ed.Control.Parent.Tag;
                string stTaskName = ed.Text.Trim();

                IModuleInstanceObject mio   = m_getObj(false);
                // Write access is requested only when the trimmed name differs from the stored
                // one. A name equal to the module's default is stored as an empty string.
                if (NameEq(stTaskName, GenH.GetTaskName(mio, task)) == false)
                {
                    mio             = m_getObj(true);
                    string stDefName = GenH.GetDefaultTaskName(mio.MetaData, task);
                    string stName    = stTaskName;
                    if (GenH.StrEqCI(stTaskName, stDefName))
                    {
                        stName = string.Empty;
                    }
                    mio.ToplevelInfoW.SetTaskName(task, stName);
                }

                string stMsg;
                // Disabled rows, whether without task info or fixed, never show an error, even
                // when their name is empty.
                if (ed.Control.Parent.Enabled && IsValidTaskName(stTaskName, out stMsg) == false)
                {
                    m_errorProvider.SetError(ed.Control.Parent, stMsg);
                }
                else
                {
                    m_errorProvider.SetError(ed.Control.Parent, string.Empty);
                }
            }
        }

        /// <summary>
        /// An empty name is reported before the IEC identifier check is made.
        /// </summary>
        private static bool IsValidTaskName(string stTaskName, out string stMsg)
        {
            if (stTaskName == string.Empty)
            {
                stMsg = Res.SubEd_Top_Err_TaskNotSet;
                return false;
            }
            if (CompileInfo.IsIECIdent(stTaskName) == false)
            {
                stMsg = Res.SubEd_Top_Err_TaskNotIEC;
                return false;
            }
            stMsg = "";
            return true;
        }

        /// <summary>
        /// Adapts an input assistant category to the editor's IntelliSense callback. Whatever
        /// access path is typed, every item of the category is returned with its icon and name,
        /// with empty descriptions and no keywords.
        /// </summary>
        internal class StringsCatCallback
        {
            private IInputAssistantCategory m_category;

            public StringsCatCallback(IInputAssistantCategory category)
            {
                m_category = category;
            }

            public void Callback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
            {
                bIncludeKeywordsIfAppropriate = false;
                IList<IInputAssistantItem> items = m_category.GetItems(false, -1, Guid.Empty);
                int nNumItems = items.Count;
                icons           = new Icon[nNumItems];
                texts           = new string[nNumItems];
                descriptions    = new string[nNumItems];
                for (int i = 0; i != nNumItems; i++)
                {
                    IInputAssistantItem item = items[i];
                    icons[i]         = item.Icon;
                    texts[i]         = item.Name;
                    descriptions[i]  = "";
                }
            }

        }

        /// <summary>
        /// Opens the input assistant on the editor's current categories against the primary
        /// project. A null or empty result leaves the editor text unchanged.
        /// </summary>
        public void InvokeStringInputAssistant(ISingleLineIECTextEditor6 ed)
        {
            IInputAssistantService ias = InpH.CreateInputAssistantService();
            IInputAssistantArgumentsFormatter noFormatter = null;
            string stText = ias.Invoke(
                ed.InputAssistantCategories,
                noFormatter,
                noFormatter,
                noFormatter,
                noFormatter,
                noFormatter,
                Common.PrimaryProject().Handle,
                Guid.Empty,
                this
                );

            if (!string.IsNullOrEmpty(stText))
            {
                ed.Text = stText;
            }
        }


		/// <summary>
		/// Most texts, sizes and positions come from the resource file. The custom-task box is
		/// read-only and skipped by tabbing, and validation prevents focus from leaving an invalid
		/// control.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToplevelEditor));
            this.m_lbApplication = new System.Windows.Forms.Label();
            this.m_lbTaskHigh = new System.Windows.Forms.Label();
            this.m_lbTaskMedium = new System.Windows.Forms.Label();
            this.m_lbTaskLow = new System.Windows.Forms.Label();
            this.m_gpTasks = new System.Windows.Forms.GroupBox();
            this.m_pnTaskLow = new System.Windows.Forms.Panel();
            this.m_btLow = new System.Windows.Forms.Button();
            this.m_btMedium = new System.Windows.Forms.Button();
            this.m_btHigh = new System.Windows.Forms.Button();
            this.m_pnTaskMedium = new System.Windows.Forms.Panel();
            this.m_pnTaskHigh = new System.Windows.Forms.Panel();
            this.m_cbGenLow = new System.Windows.Forms.CheckBox();
            this.m_cbGenMedium = new System.Windows.Forms.CheckBox();
            this.m_cbGenHigh = new System.Windows.Forms.CheckBox();
            this.m_lbTaskGenerate = new System.Windows.Forms.Label();
            this.m_lbTaskSpecific = new System.Windows.Forms.Label();
            this.m_tbModuleSpecificTask = new System.Windows.Forms.TextBox();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_pnApp = new System.Windows.Forms.Panel();
            this.m_btApp = new System.Windows.Forms.Button();
            this.m_gpTasks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lbApplication
            // 
            resources.ApplyResources(this.m_lbApplication, "m_lbApplication");
            this.m_lbApplication.Name = "m_lbApplication";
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
            this.m_gpTasks.Controls.Add(this.m_pnTaskLow);
            this.m_gpTasks.Controls.Add(this.m_btLow);
            this.m_gpTasks.Controls.Add(this.m_btMedium);
            this.m_gpTasks.Controls.Add(this.m_btHigh);
            this.m_gpTasks.Controls.Add(this.m_pnTaskMedium);
            this.m_gpTasks.Controls.Add(this.m_pnTaskHigh);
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
            // m_pnTaskLow
            // 
            this.m_pnTaskLow.BackColor = System.Drawing.SystemColors.Window;
            this.m_pnTaskLow.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_errorProvider.SetIconAlignment(this.m_pnTaskLow, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pnTaskLow.IconAlignment"))));
            resources.ApplyResources(this.m_pnTaskLow, "m_pnTaskLow");
            this.m_pnTaskLow.Name = "m_pnTaskLow";
            // 
            // m_btLow
            // 
            resources.ApplyResources(this.m_btLow, "m_btLow");
            this.m_btLow.Name = "m_btLow";
            this.m_btLow.UseVisualStyleBackColor = true;
            this.m_btLow.Click += new System.EventHandler(this.m_btLow_Click);
            // 
            // m_btMedium
            // 
            resources.ApplyResources(this.m_btMedium, "m_btMedium");
            this.m_btMedium.Name = "m_btMedium";
            this.m_btMedium.UseVisualStyleBackColor = true;
            this.m_btMedium.Click += new System.EventHandler(this.m_btMedium_Click);
            // 
            // m_btHigh
            // 
            resources.ApplyResources(this.m_btHigh, "m_btHigh");
            this.m_btHigh.Name = "m_btHigh";
            this.m_btHigh.UseVisualStyleBackColor = true;
            this.m_btHigh.Click += new System.EventHandler(this.m_btHigh_Click);
            // 
            // m_pnTaskMedium
            // 
            this.m_pnTaskMedium.BackColor = System.Drawing.SystemColors.Window;
            this.m_pnTaskMedium.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_errorProvider.SetIconAlignment(this.m_pnTaskMedium, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pnTaskMedium.IconAlignment"))));
            resources.ApplyResources(this.m_pnTaskMedium, "m_pnTaskMedium");
            this.m_pnTaskMedium.Name = "m_pnTaskMedium";
            // 
            // m_pnTaskHigh
            // 
            this.m_pnTaskHigh.BackColor = System.Drawing.SystemColors.Window;
            this.m_pnTaskHigh.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_errorProvider.SetIconAlignment(this.m_pnTaskHigh, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pnTaskHigh.IconAlignment"))));
            resources.ApplyResources(this.m_pnTaskHigh, "m_pnTaskHigh");
            this.m_pnTaskHigh.Name = "m_pnTaskHigh";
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
            // m_pnApp
            // 
            this.m_pnApp.BackColor = System.Drawing.SystemColors.Window;
            this.m_pnApp.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_errorProvider.SetIconAlignment(this.m_pnApp, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pnApp.IconAlignment"))));
            resources.ApplyResources(this.m_pnApp, "m_pnApp");
            this.m_pnApp.Name = "m_pnApp";
            // 
            // m_btApp
            // 
            resources.ApplyResources(this.m_btApp, "m_btApp");
            this.m_btApp.Name = "m_btApp";
            this.m_btApp.UseVisualStyleBackColor = true;
            this.m_btApp.Click += new System.EventHandler(this.m_btApp_Click);
            // 
            // ToplevelEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.Controls.Add(this.m_btApp);
            this.Controls.Add(this.m_pnApp);
            this.Controls.Add(this.m_tbModuleSpecificTask);
            this.Controls.Add(this.m_lbTaskSpecific);
            this.Controls.Add(this.m_gpTasks);
            this.Controls.Add(this.m_lbApplication);
            this.Name = "ToplevelEditor";
            this.m_gpTasks.ResumeLayout(false);
            this.m_gpTasks.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        /// <summary>
        /// Each browse button opens the input assistant for its own row's editor.
        /// </summary>
        private void m_btApp_Click(object sender, EventArgs e)
        {
            InvokeStringInputAssistant(m_edApp);
        }

        private void m_btHigh_Click(object sender, EventArgs e)
        {
            InvokeStringInputAssistant(m_edTaskHigh);
        }

        private void m_btMedium_Click(object sender, EventArgs e)
        {
            InvokeStringInputAssistant(m_edTaskMedium);
        }

        private void m_btLow_Click(object sender, EventArgs e)
        {
            InvokeStringInputAssistant(m_edTaskLow);
        }

    }

	// The factory as ToplevelEditor.OtherVersion.cs (out of the build) holds it.
	/// <summary>
	/// This is the factory class for the sub editor
	/// </summary>
	internal class ToplevelEditorFactory : IModuleInstanceSubeditorFactory {
		/// <summary>
		/// A new Guid is parsed from the same constant on every call, so the value never changes.
		/// </summary>
		public static Guid TheGuid { get { return new Guid("{3BFE57EC-4FFD-4618-83CB-CAA14B6C6FED}"); } }
		public Guid SubeditorGuid { get { return TheGuid; } }

		#region IModuleInstanceSubeditorFactory Members
		public string GetDisplayName(IModuleInstanceObject mio) {
			return Strings.SubEd_Top_DisplayName;
		}

		/// <summary>
		/// Visible only for modules that have metadata and top-level info and do not carry the
		/// IsNotTopLevel flag.
		/// </summary>
		public bool IsVisible(IModuleInstanceObject mio) {
			IModule md = mio.MetaData;
			return md != null && md.ToplevelInfo != null && (md.Flags & EModuleFlags.IsNotTopLevel) != EModuleFlags.IsNotTopLevel;
		}

		public IModuleInstanceSubeditor Create() {
			return new ToplevelEditor();
		}

		/// <summary>
		/// Positions mirror ToplevelEditor.Select and GetSelection; 5 and higher fall through to
		/// the default text.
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
		/// Positions are ordered by plain numeric comparison.
		/// </summary>
		public int ComparePositions(uint uiPosition1, uint uiPosition2) {
			return uiPosition1.CompareTo(uiPosition2);
		}
		#endregion
	}
}
