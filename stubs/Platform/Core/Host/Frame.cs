// Stand-in for the platform's frame: a Windows Forms window with a menu of the command categories
// and their commands, a View menu of the view factories, the views as tabs and the status fields.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.Core.Host
{
    [TypeGuid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}")]
    public class Frame : Form, IFrame9, IWinFormWrapper
    {
        class OpenedView
        {
            public IView View;
            public Guid FactoryGuid;
            public object InstanceData;
            public TabPage Page;
        }

        readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        // The views that the platform docks below the editors (the property view, the breakpoints) show beneath the others.
        readonly TabControl _bottomTabs = new TabControl { Dock = DockStyle.Bottom, Height = 220, Visible = false };
        readonly MenuStrip _menu = new MenuStrip { LayoutStyle = ToolStripLayoutStyle.Flow };
        readonly StatusStrip _status = new StatusStrip();
        readonly List<OpenedView> _views = new List<OpenedView>();
        readonly ViewFactoryManager _factories = new ViewFactoryManager();
        readonly Timer _statusTimer = new Timer { Interval = 500 };

        public Frame()
        {
            Text = "ElreVia";
            Size = new Size(1024, 768);
            Controls.Add(_tabs);
            Controls.Add(_bottomTabs);
            Controls.Add(_status);
            Controls.Add(_menu);
            MainMenuStrip = _menu;
            OpenFileNameDialog.Register();
            if (SystemInstances.ObjectMgr != null)
            {
                SystemInstances.ObjectMgr.ProjectClosing += OnProjectClosing;
                SystemInstances.ObjectMgr.ObjectRenamed += OnObjectRenamed;
                SystemInstances.ObjectMgr.ObjectModified += OnObjectModified;
            }
            _tabs.SelectedIndexChanged += delegate
            {
                if (ActiveView is IEditorView)
                    _editorInFront = (IEditorView)ActiveView;
                RaiseActiveViewChanged();
            };
        }

        /// <summary>The menus and status fields are built once the window shows and is the engine's frame.</summary>
        protected override void OnLoad(EventArgs e)
        {
            BuildMenus();
            BuildStatusFields();
            base.OnLoad(e);
        }

        public event ViewCancelEventHandler ViewOpening;

        public event EventHandler<ViewEventArgs> ViewOpened;

        public event ViewCancelEventHandler ViewClosing;

        public event EventHandler<ViewEventArgs> ViewClosed;

        public event EventHandler ActiveViewChanged;

        public IWin32Window Form
        {
            get { return this; }
        }

        public IMessageService MessageService
        {
            get { return SystemInstances.Engine.MessageService; }
        }

        public IViewFactoryManager ViewFactoryManager
        {
            get { return _factories; }
        }

        public WorkspaceObject.IPerspectiveManager PerspectiveMgr
        {
            get { return new PerspectiveManager(this); }
        }

        readonly FrameConfiguration _configuration = new FrameConfiguration();

        public IFrameConfiguration Configuration
        {
            get { return _configuration; }
        }

        public IView ActiveView
        {
            get
            {
                // Mono's tab control can keep a selected index past its pages while an exception dialog is up
                TabPage selected = _tabs.SelectedIndex < _tabs.TabCount ? _tabs.SelectedTab : null;
                OpenedView opened = _views.FirstOrDefault(v => v.Page == selected);
                return opened == null ? null : opened.View;
            }
            set
            {
                OpenedView opened = _views.FirstOrDefault(v => v.View == value);
                if (opened != null)
                    ((TabControl)opened.Page.Parent).SelectedTab = opened.Page;
            }
        }

        IEditorView _editorInFront;

        /// <summary>The editor of the active tab, else the editor last in front (a panel such as the find panel may be active).</summary>
        public IEditorView EditorViewInFront
        {
            get { return ActiveView as IEditorView ?? (_views.Any(v => v.View == _editorInFront) ? _editorInFront : null); }
            set { ActiveView = value; }
        }

        public IView OpenView(Guid factoryGuid, object instanceData)
        {
            return OpenView(factoryGuid, instanceData, true);
        }

        /// <summary>Shows the view of the factory; a view already open for the same instance is brought to front instead.</summary>
        public IView OpenView(Guid factoryGuid, object instanceData, bool bActivate)
        {
            OpenedView opened = _views.FirstOrDefault(v => v.FactoryGuid == factoryGuid && Equals(v.InstanceData, instanceData));
            if (opened == null)
            {
                IViewFactory factory = _factories.GetViewFactory(factoryGuid);
                if (factory == null)
                    return null;
                IView view = factory.Create();
                if (view == null || !RaiseOpening(view))
                    return null;
                opened = Show(view, factoryGuid, instanceData);
            }
            if (bActivate)
                ((TabControl)opened.Page.Parent).SelectedTab = opened.Page;
            return opened.View;
        }

        bool RaiseOpening(IView view)
        {
            var args = new ViewCancelEventArgs(view);
            if (ViewOpening != null)
                ViewOpening(this, args);
            return !args.Cancel;
        }

        OpenedView Show(IView view, Guid factoryGuid, object instanceData)
        {
            var page = new TabPage(view.Caption ?? string.Empty);
            view.Control.Dock = DockStyle.Fill;
            page.Controls.Add(view.Control);
            TabControl tabs = !(view is IEditorView) && view.DefaultDockingPosition == DockingPosition.Bottom ? _bottomTabs : _tabs;
            tabs.TabPages.Add(page);
            _bottomTabs.Visible = _bottomTabs.TabCount > 0;
            var opened = new OpenedView { View = view, FactoryGuid = factoryGuid, InstanceData = instanceData, Page = page };
            _views.Add(opened);
            if (ViewOpened != null)
                ViewOpened(this, new ViewEventArgs(view));
            return opened;
        }

        public void CloseView(IView view)
        {

            OpenedView opened = _views.FirstOrDefault(v => v.View == view);
            if (opened == null)
                return;
            var args = new ViewCancelEventArgs(view);
            if (ViewClosing != null)
                ViewClosing(this, args);
            if (args.Cancel)
                return;
            if (view is IEditorView)
                ((IEditorView)view).Save(true);
            // Mono's tab control fails to take the focus of a removed last page (also where the page holds the focus of a
            // window that is not active): the tabs keep it.
            var tabs = (TabControl)opened.Page.Parent;
            if (opened.Page.ContainsFocus || opened.Page.Contains(ActiveControl) || tabs.TabCount == 1)
                ActiveControl = tabs;
            _views.Remove(opened);
            tabs.TabPages.Remove(opened.Page);
            _bottomTabs.Visible = _bottomTabs.TabCount > 0;
            opened.Page.Dispose();
            if (ViewClosed != null)
                ViewClosed(this, new ViewEventArgs(view));
        }

        /// <summary>The editors of a project close with it.</summary>
        void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            foreach (IEditorView view in GetEditorViews().Where(v => v.Editor.ProjectHandle == e.ProjectHandle).ToList())
                CloseView(view);
        }

        /// <summary>The editors of a renamed object show its new name.</summary>
        void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            foreach (IEditorView view in GetEditorViews().Where(v => v.Editor.ProjectHandle == e.ProjectHandle && v.Editor.ObjectGuid == e.ObjectGuid))
                UpdateCaption(view);
        }

        /// <summary>The other editors of an object changed elsewhere (a declaration added by 002) show the change.</summary>
        void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            foreach (IEditorView view in GetEditorViews().Where(v => v.Editor.ProjectHandle == e.ProjectHandle && v.Editor.ObjectGuid == e.ObjectGuid && v.Editor != e.Editor).ToList())
                view.Editor.Reload();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && SystemInstances.ObjectMgr != null)
            {
                SystemInstances.ObjectMgr.ProjectClosing -= OnProjectClosing;
                SystemInstances.ObjectMgr.ObjectRenamed -= OnObjectRenamed;
                SystemInstances.ObjectMgr.ObjectModified -= OnObjectModified;
            }
            base.Dispose(disposing);
        }

        public IView[] GetViews(Guid factoryGuid)
        {
            return _views.Where(v => v.FactoryGuid == factoryGuid).Select(v => v.View).ToArray();
        }

        public IView[] GetViews()
        {
            return _views.Select(v => v.View).ToArray();
        }

        public IEditorView[] GetEditorViews()
        {
            return _views.Select(v => v.View).OfType<IEditorView>().ToArray();
        }

        /// <summary>Opens the object in the editor view of the factory (the object's default one when Guid.Empty).</summary>
        public IEditorView OpenEditorView(IMetaObjectStub mos, Guid factoryGuid, object instanceData)
        {
            if (factoryGuid == Guid.Empty)
                factoryGuid = _factories.GetDefaultEditorViewFactory(mos.ObjectType, mos.EmbeddedObjectTypes);
            OpenedView opened = _views.FirstOrDefault(v => v.FactoryGuid == factoryGuid && Equals(v.InstanceData, mos.ObjectGuid));
            if (opened == null)
            {
                var factory = _factories.GetEditorViewFactory(factoryGuid) as IModelessEditorViewFactory;
                if (factory == null)
                    return null;
                IEditorView view = factory.Create();
                if (view == null)
                    return null;
                view.Editor.SetObject(mos.ProjectHandle, mos.ObjectGuid);
                view.Editor.Reload();
                if (!RaiseOpening(view))
                    return null;
                opened = Show(view, factoryGuid, mos.ObjectGuid);
            }
            _tabs.SelectedTab = opened.Page;
            // An editor opened is in front and has the focus, as in the platform.
            opened.View.Control.Focus();
            _editorInFront = (IEditorView)opened.View;
            return _editorInFront;
        }

        public IViewInfo GetViewInfo(IView view)
        {
            OpenedView opened = _views.FirstOrDefault(v => v.View == view);
            return opened == null ? null : new ViewInfo(opened.FactoryGuid, opened.InstanceData);
        }

        public void UpdateCaption(IView view)
        {
            OpenedView opened = _views.FirstOrDefault(v => v.View == view);
            if (opened != null)
                opened.Page.Text = view.Caption ?? string.Empty;
        }

        public void FlashView(IView view)
        {
            ActiveView = view;
        }

        public bool IsVisible(INavigatorControl navigator)
        {
            return ActiveView == navigator;
        }

        /// <summary>An open view is a tab, so it is visible (never hidden automatically); others are hidden.</summary>
        public ViewVisibility GetVisibility(IView view)
        {
            return _views.Any(v => v.View == view) ? ViewVisibility.Visible : ViewVisibility.Hidden;
        }

        public void RaiseActiveViewChanged()
        {
            if (ActiveViewChanged != null)
                ActiveViewChanged(this, EventArgs.Empty);
        }

        public System.Drawing.Icon GetIconForObject(IMetaObjectStub mos, bool bSmall)
        {
            return null;
        }

        /// <summary>A blank placeholder of the icon's size (the objects' composed icons are the platform's).</summary>
        public Image GetComplexIconForObject(IMetaObjectStub mos, bool bSmall)
        {
            return new Bitmap(bSmall ? 16 : 32, bSmall ? 16 : 32);
        }

        public System.Drawing.Icon GetCommonIcon(string stName)
        {
            return null;
        }

        /// <summary>
        /// Shows the commands with the type guids as a context menu at the point of the control;
        /// without guids, the commands of the categories that show in a context menu and that the
        /// callback (a ContextMenuFilterCallback) lets pass.
        /// </summary>
        public void DisplayContextMenu(Guid category, Guid[] commandGuids, object callback, object control, Point point)
        {
            var menu = new ContextMenuStrip();
            var manager = (CommandManager)SystemInstances.Engine.CommandManager;
            var filter = callback as PELTELOR.ElreVia.Controls.Controls.ContextMenuFilterCallback;
            foreach (Guid guid in commandGuids ?? manager.Categories.SelectMany(c => manager.GetCommands(TypeGuidAttribute.FromObject(c).Guid)).Select(c => TypeGuidAttribute.FromObject(c).Guid).ToArray())
                if (filter == null || filter(guid))
                    AddCommandItem(menu.Items, guid, true);
            menu.Show(control as Control ?? this, point);
        }

        public void DisplayContextMenu(Guid category, object commands, object callback, IVisualEditor3 editor, Point point)
        {
            DisplayContextMenu(category, commands as Guid[], callback, (object)editor, point);
        }

        void BuildMenus()
        {
            var manager = (CommandManager)SystemInstances.Engine.CommandManager;
            foreach (ICommandCategory category in manager.Categories)
            {
                var item = new ToolStripMenuItem(category.Text);
                Guid categoryGuid = TypeGuidAttribute.FromObject(category).Guid;
                AddCommandItems(item, manager, categoryGuid);
                _menu.Items.Add(item);
            }
            var views = new ToolStripMenuItem("View");
            foreach (KeyValuePair<Guid, IViewFactory> factory in _factories.ViewFactories)
            {
                Guid guid = factory.Key;
                views.DropDownItems.Add(factory.Value.Name, null, delegate { OpenView(guid, null); });
            }
            AddCommandItems(views, manager, ViewCommandCategory);
            _menu.Items.Add(views);
        }

        /// <summary>The platform's category of the view commands, whose menu is the frame's View menu.</summary>
        static readonly Guid ViewCommandCategory = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");

        /// <summary>Adds the commands of the category to the menu; each shows as it is when the menu opens.</summary>
        void AddCommandItems(ToolStripMenuItem menu, CommandManager manager, Guid categoryGuid)
        {
            foreach (ICommand command in manager.GetCommands(categoryGuid).Cast<ICommand>())
                AddCommandItem(menu.DropDownItems, TypeGuidAttribute.FromObject(command).Guid, false);
            menu.DropDownOpening += delegate
            {
                foreach (ToolStripItem sub in menu.DropDownItems)
                {
                    if (sub.Tag is ICommand)
                        UpdateCommandItem(sub, false);
                }
            };
        }

        /// <summary>
        /// A menu item of the command: a standard command runs on a click, a list command shows its
        /// subcommands and a text command a box of its text (a list to pick from for ITextCommand2).
        /// </summary>
        void AddCommandItem(ToolStripItemCollection items, Guid commandGuid, bool bContextMenu)
        {
            ICommandManager3 manager = (ICommandManager3)SystemInstances.Engine.CommandManager;
            ICommand command = manager.GetCommand(commandGuid);
            if (command == null || bContextMenu && !command.IsVisible(true))
                return;
            ToolStripItem item;
            var text = command as ITextCommand;
            if (text != null)
            {
                var box = new ToolStripComboBox { ToolTipText = command.ToolTipText, Tag = command };
                box.ComboBox.Width = 200;
                var list = text as ITextCommand2;
                if (list != null && list.DropDownListStyle == DropDownListStyle.Static)
                    box.DropDownStyle = ComboBoxStyle.DropDownList;
                box.SelectedIndexChanged += delegate
                {
                    if (!_bUpdatingItems)
                        RunCommand(commandGuid, () => CreateTextArguments(text, (string)box.SelectedItem, bContextMenu));
                };
                box.KeyDown += (sender, e) =>
                {
                    if (e.KeyCode == Keys.Enter)
                        RunCommand(commandGuid, () => CreateTextArguments(text, box.Text, bContextMenu));
                };
                item = box;
            }
            else
            {
                var menu = new ToolStripMenuItem(command.Name) { ToolTipText = command.ToolTipText, Tag = command };
                item = menu;
                var adder = command as AddObjectCommand;
                if (adder != null)
                {
                    menu.DropDownItems.Add(string.Empty);
                    menu.DropDownOpening += delegate { adder.FillMenu(menu.DropDownItems); };
                }
                else if (!(command is IListCommand))
                    item.Click += delegate { RunCommand(commandGuid, () => manager.CreateStandardCommandBatchArguments(commandGuid, bContextMenu)); };
            }
            items.Add(item);
            UpdateCommandItem(item, bContextMenu);
            command.AddedToUI();
        }

        bool _bUpdatingItems;

        /// <summary>A command's Enabled; one that throws counts as disabled, so that the others still show theirs.</summary>
        static bool IsEnabled(ICommand command)
        {
            try
            {
                return command.Enabled;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Shows the command's item as the command is now: visible, enabled, its subcommands or text.</summary>
        void UpdateCommandItem(ToolStripItem item, bool bContextMenu)
        {
            var command = (ICommand)item.Tag;
            item.Available = command.IsVisible(bContextMenu);
            if (!item.Available)
                return;
            item.Enabled = IsEnabled(command);
            var list = command as IListCommand;
            var menu = item as ToolStripMenuItem;
            if (list != null && menu != null)
            {
                Guid commandGuid = TypeGuidAttribute.FromObject(command).Guid;
                menu.DropDownItems.Clear();
                string[] subcommands = list.Subcommands ?? new string[0];
                for (int i = 0; i < subcommands.Length; i++)
                {
                    int nIndex = i;
                    menu.DropDownItems.Add(subcommands[i], null, delegate { RunCommand(commandGuid, () => list.CreateBatchArguments(nIndex)); });
                }
            }
            var box = item as ToolStripComboBox;
            if (box != null)
            {
                _bUpdatingItems = true;
                var text = (ITextCommand)command;
                box.Items.Clear();
                if (text is ITextCommand2)
                    box.Items.AddRange(((ITextCommand2)text).ListItems ?? new string[0]);
                if (box.DropDownStyle == ComboBoxStyle.DropDownList)
                    box.SelectedItem = text.CurrentText;
                else
                    box.Text = text.CurrentText;
                _bUpdatingItems = false;
            }
        }

        static string[] CreateTextArguments(ITextCommand command, string stText, bool bContextMenu)
        {
            var text3 = command as ITextCommand3;
            return text3 != null ? text3.CreateBatchArguments(stText, bContextMenu) : command.CreateBatchArguments(stText);
        }

        /// <summary>Runs the command with the arguments it creates (none: it was cancelled); an error is shown.</summary>
        void RunCommand(Guid commandGuid, Func<string[]> createArguments)
        {
            try
            {
                string[] arguments = createArguments();
                if (arguments != null)
                    ((ICommandManager3)SystemInstances.Engine.CommandManager).ExecuteCommand(commandGuid, arguments);
            }
            catch (Exception ex)
            {
                MessageService.Error(ex.Message);
            }
        }

        void BuildStatusFields()
        {
            foreach (Type type in ComponentManager.Singleton.Types.Where(t => typeof(IStatusField).IsAssignableFrom(t) && TypeGuidAttribute.FromType(t) != null))
            {
                var field = (IStatusField)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(type).Guid);
                var label = new ToolStripStatusLabel { AutoSize = false, Width = Math.Max(field.Width, 20), Visible = field.Visible };
                var drawn = field as IOwnerDrawnStatusField;
                if (drawn != null) // it draws itself on the bar's background, and is as wide as its first drawing measured
                    label.Paint += (sender, e) => drawn.Draw(e.Graphics, new Rectangle(Point.Empty, label.Size));
                else
                {
                    label.ForeColor = field.ForeColor;
                    label.BackColor = field.BackColor;
                }
                var tip = field as IHasToolTip;
                if (tip != null)
                    label.MouseHover += delegate { label.ToolTipText = tip.ToolTipText; };
                label.DoubleClick += delegate
                {
                    IStandardCommand command = field.DoubleClickCommand as IStandardCommand;
                    if (command != null && command.Enabled)
                        command.ExecuteBatch(command.CreateBatchArguments());
                };
                var text = field as ITextStatusField;
                _statusTimer.Tick += delegate
                {
                    label.Visible = field.Visible;
                    if (label.Width != Math.Max(field.Width, 20))
                    {
                        label.Width = Math.Max(field.Width, 20);
                        _status.Invalidate();
                    }
                    if (text != null)
                        label.Text = text.Text;
                    if (drawn != null && drawn.NeedsRedraw)
                        label.Invalidate();
                };
                _status.Items.Add(label);
            }
            _statusTimer.Start();
        }

        /// <summary>The status fields are no longer updated once the frame is closed (its pages go).</summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _statusTimer.Stop();
            base.OnFormClosed(e);
        }

        /// <summary>Opens the views that the perspective initializers name, then one view of every view factory.</summary>
        public void OpenInitialViews()
        {
            var perspective = new Perspective();
            foreach (IPerspectiveInitializer initializer in ComponentManager.Singleton.CreateAll(typeof(IPerspectiveInitializer)).Cast<IPerspectiveInitializer>())
                foreach (IView view in initializer.OpenViews(perspective))
                    if (!_views.Any(v => v.View == view))
                        Show(view, Guid.Empty, null);
            foreach (Guid guid in _factories.ViewFactories.Select(f => f.Key).ToList())
            {
                try
                {
                    OpenView(guid, null, false);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Could not open the view of {0}: {1}", guid, ex.Message);
                }
            }
        }

        class ViewInfo : IViewInfo
        {
            public ViewInfo(Guid factoryGuid, object instanceData)
            {
                FactoryGuid = factoryGuid;
                InstanceData = instanceData;
            }

            public Guid FactoryGuid { get; private set; }

            public object InstanceData { get; private set; }
        }

        class Perspective : IPerspective
        {
            readonly Frame _frame;
            readonly string _stName;
            List<ViewInfo> _views = new List<ViewInfo>();
            bool _bTaken;

            public Perspective()
                : this(null, "Default")
            {
            }

            public Perspective(Frame frame, string stName)
            {
                _frame = frame;
                _stName = stName;
            }

            public string Name
            {
                get { return _stName; }
            }

            /// <summary>
            /// Shows the views of the layout and closes the other views opened by a factory unless a
            /// perspective initializer keeps them; a layout never taken opens the views that the
            /// initializers give for the perspective.
            /// </summary>
            public void Activate(bool bForce)
            {
                if (_frame == null)
                    return;
                var initializers = ComponentManager.Singleton.CreateAll(typeof(IPerspectiveInitializer)).Cast<IPerspectiveInitializer>().ToList();
                foreach (OpenedView opened in _frame._views.Where(v => v.FactoryGuid != Guid.Empty && !_views.Any(i => i.FactoryGuid == v.FactoryGuid && Equals(i.InstanceData, v.InstanceData))).ToList())
                {
                    if (!initializers.Any(i => i.ShouldRemainOpen(this, opened.View)))
                        _frame.CloseView(opened.View);
                }
                foreach (ViewInfo info in _views)
                    _frame.OpenView(info.FactoryGuid, info.InstanceData, false);
                if (!_bTaken)
                {
                    foreach (IPerspectiveInitializer initializer in initializers)
                        initializer.OpenViews(this).ToList();
                }
            }

            /// <summary>Takes the views that the frame shows now as the layout.</summary>
            public void Update()
            {
                if (_frame == null)
                    return;
                _views = _frame._views.Where(v => v.FactoryGuid != Guid.Empty).Select(v => new ViewInfo(v.FactoryGuid, v.InstanceData)).ToList();
                _bTaken = true;
            }

            public void Remove()
            {
                if (_frame != null)
                    _frame._perspectives.Remove(_stName);
            }
        }
        readonly Dictionary<string, Perspective> _perspectives = new Dictionary<string, Perspective>();

        /// <summary>The named layouts of the frame: the views opened by factory when it was last updated.</summary>
        class PerspectiveManager : WorkspaceObject.IPerspectiveManager
        {
            readonly Frame _frame;

            public PerspectiveManager(Frame frame)
            {
                _frame = frame;
            }

            /// <summary>The frame switches no perspectives, so this is never raised.</summary>
            public event EventHandler<PerspectiveActivatedEventArgs> PerspectiveActivated { add { } remove { } }

            public IPerspective GetPerspective(string stName)
            {
                Perspective perspective;
                return _frame._perspectives.TryGetValue(stName, out perspective) ? perspective : null;
            }

            public IPerspective CreatePerspective(string stName)
            {
                var perspective = new Perspective(_frame, stName);
                _frame._perspectives[stName] = perspective;
                return perspective;
            }
        }
    }
}
