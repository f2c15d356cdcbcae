// Stand-in for the platform's Add Object command: the object factories that accept the selected
// node of the active navigator (else the top of the primary project) as parent are offered by name
// in a submenu of the frame's menu and of the navigators' context menus; the chosen factory's
// wizard page and the object's name are asked in a dialog, and the object is added through the
// object manager. Devices come so from the device repository, through the device object factory.
// In a batch: "object add FACTORY PARENT NAME [ARGUMENT ...]": FACTORY is a factory's name or type
// guid, PARENT the parent's full name ("Device/Plc Logic/App", "" for the top), the ARGUMENTs are the
// factory's batch arguments (none: those of its wizard page as it stands, with the name put in).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.Core.Host
{
    [TypeGuid("{8D3A4F27-6B1E-4C58-9A0D-E52F7B3C6194}")]
    public class AddObjectCommand : IStandardCommand
    {
        static readonly string[] BATCH_COMMAND = { "object", "add" };
        static readonly Guid GUID_OBJECTCOMMANDCATEGORY = new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}");

        public Guid Category
        {
            get { return GUID_OBJECTCOMMANDCATEGORY; }
        }

        public string Name
        {
            get { return "Add Object"; }
        }

        public string Description
        {
            get { return "Adds an object below the selected one"; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        static IProject Project
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject; }
        }

        static ISVNode[] SelectedNodes
        {
            get
            {
                INavigatorControl navigator = SystemInstances.Engine.Frame == null ? null : SystemInstances.Engine.Frame.ActiveView as INavigatorControl;
                return navigator != null ? navigator.SelectedSVNodes : Project.SelectedSVNodes ?? new ISVNode[0];
            }
        }

        public bool Enabled
        {
            get { return Project != null && SelectedNodes.Length <= 1; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu || SystemInstances.Engine.Frame != null && SystemInstances.Engine.Frame.ActiveView is INavigatorControl;
        }

        static IObject GetObject(Guid objectGuid)
        {
            return objectGuid == Guid.Empty ? null : SystemInstances.ObjectMgr.GetObjectToRead(Project.Handle, objectGuid).Object;
        }

        static Guid FactoryGuid(IObjectFactory factory)
        {
            return TypeGuidAttribute.FromObject(factory).Guid;
        }

        /// <summary>The object factories of the loaded parts, by name; one that cannot be created here (WPF) is left out.</summary>
        static IEnumerable<IObjectFactory> AllFactories
        {
            get
            {
                var factories = new List<IObjectFactory>();
                foreach (Type type in ComponentManager.Singleton.Types.Where(t => typeof(IObjectFactory).IsAssignableFrom(t) && !t.IsAbstract && TypeGuidAttribute.FromType(t) != null))
                {
                    try
                    {
                        factories.Add(SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(TypeGuidAttribute.FromType(type).Guid));
                    }
                    catch (Exception)
                    {
                    }
                }
                return factories.Where(f => f != null).OrderBy(f => f.Name);
            }
        }

        /// <summary>The factories whose objects may stand below the parent (Guid.Empty: the top).</summary>
        public static IObjectFactory[] GetFactories(Guid parentGuid)
        {
            IObject parent = GetObject(parentGuid);
            return AllFactories.Where(f =>
            {
                try
                {
                    return f.AcceptsParentObject(parent);
                }
                catch (Exception)
                {
                    return false;
                }
            }).ToArray();
        }

        static Guid SelectedParent
        {
            get { return SelectedNodes.Length == 1 ? SelectedNodes[0].ObjectGuid : Guid.Empty; }
        }

        /// <summary>One item per factory that accepts the selection as parent; a click adds its object.</summary>
        internal void FillMenu(ToolStripItemCollection items)
        {
            items.Clear();
            if (!Enabled)
                return;
            foreach (IObjectFactory factory in GetFactories(SelectedParent))
            {
                IObjectFactory chosen = factory;
                items.Add(factory.Name, factory.SmallIcon == null ? null : factory.SmallIcon.ToBitmap(), delegate
                {
                    try
                    {
                        string[] arguments = CreateBatchArguments(chosen);
                        if (arguments != null)
                            SystemInstances.Engine.CommandManager.ExecuteCommand(TypeGuidAttribute.FromObject(this).Guid, arguments);
                    }
                    catch (Exception ex)
                    {
                        SystemInstances.Engine.MessageService.Error((ex.InnerException ?? ex).Message);
                    }
                });
            }
        }

        public string[] CreateBatchArguments()
        {
            return CreateBatchArguments(null);
        }

        /// <summary>Asks for the object in the dialog (the factory chosen there when null); null when cancelled.</summary>
        /// <summary>The factory chosen in the dialog: it accepted the parent when offered (asking again resets a check function page).</summary>
        IObjectFactory _dialogFactory;

        public string[] CreateBatchArguments(IObjectFactory factory)
        {
            Guid parent = SelectedParent;
            using (var dialog = new AddObjectDialog(factory != null ? new[] { factory } : GetFactories(parent), Project.Handle, parent))
            {
                if (dialog.ShowDialog(SystemInstances.Engine.Frame == null ? null : SystemInstances.Engine.Frame.Form) != DialogResult.OK)
                    return null;
                _dialogFactory = dialog.Factory;
                var arguments = new List<string> { FactoryGuid(dialog.Factory).ToString(), parent == Guid.Empty ? string.Empty : SystemInstances.ObjectMgr.GetFullName(Project.Handle, parent), dialog.ObjectName };
                arguments.AddRange(dialog.FactoryArguments);
                return arguments.ToArray();
            }
        }

        IObjectFactory FindFactory(string stFactory, IObject parent)
        {
            Guid factoryGuid;
            if (Guid.TryParse(stFactory, out factoryGuid))
                return SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(factoryGuid);
            IObjectFactory[] named = AllFactories.Where(f => string.Equals(f.Name, stFactory, StringComparison.OrdinalIgnoreCase)).ToArray();
            return named.FirstOrDefault(f => f.AcceptsParentObject(parent)) ?? named.FirstOrDefault();
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length < 3)
                throw new BatchTooFewArgumentsException(BATCH_COMMAND, arguments.Length, 3);
            if (Project == null)
                throw new BatchExecutionException(BATCH_COMMAND, "No project is open.");
            int nHandle = Project.Handle;
            Guid parentGuid = Guid.Empty;
            if (arguments[1].Length > 0)
            {
                Guid[] found = SystemInstances.ObjectMgr.GetAllObjects(nHandle, arguments[1].Split('/'));
                if (found.Length == 0)
                    throw new BatchWrongArgumentTypeException("No object " + arguments[1] + " in the project.");
                parentGuid = found[0];
            }
            IObject parent = GetObject(parentGuid);
            IObjectFactory factory = FindFactory(arguments[0], parent);
            if (factory == null)
                throw new BatchWrongArgumentTypeException(string.Format("No object factory {0}; below {1}: {2}.", arguments[0],
                    arguments[1].Length > 0 ? arguments[1] : "the top", string.Join(", ", GetFactories(parentGuid).Select(f => f.Name))));
            bool bOffered = factory == _dialogFactory;
            _dialogFactory = null;
            if (!bOffered && !factory.AcceptsParentObject(parent))
                throw new BatchExecutionException(BATCH_COMMAND, string.Format("A {0} cannot be added below {1}.", factory.Name, arguments[1].Length > 0 ? arguments[1] : "the top of the project"));
            string[] factoryArguments = arguments.Skip(3).ToArray();
            var factory2 = factory as IObjectFactory2;
            bool bFromPage = factoryArguments.Length == 0 && factory.WizardPage != null;
            if (bFromPage)
            {
                factory.WizardPage.CreateControl();
                if (factory.ObjectNameControl != null)
                    factory.ObjectNameControl.Text = arguments[2];
                if (factory2 != null)
                    factoryArguments = factory2.CreateBatchArgumentsFromWizardPage(factory.WizardPage);
            }
            IObject obj = factoryArguments.Length > 0 ? factory.Create(factoryArguments) : factory.Create();
            if (obj == null)
                throw new BatchExecutionException(BATCH_COMMAND, string.Format("{0} created no object (nothing chosen on its page).", factory.Name));
            // A factory may name its object in its name control while it creates it (check functions).
            string stName = bFromPage && factory.ObjectNameControl != null && factory.ObjectNameControl.Text.Length > 0 ? factory.ObjectNameControl.Text : arguments[2];
            Guid objectGuid = SystemInstances.ObjectMgr.AddObject(nHandle, parentGuid, Guid.NewGuid(), obj, stName, -1);
            if (factory2 != null && factoryArguments.Length > 0)
                factory2.ObjectCreated(nHandle, objectGuid, factoryArguments);
            else
                factory.ObjectCreated(nHandle, objectGuid);
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }

    /// <summary>
    /// The dialog of the Add Object command: the factories to choose from (when more than one), the
    /// object's name (in the factory's own name control where its wizard page has one) and the
    /// factory's wizard page. The factory's controls are taken out again when it closes.
    /// </summary>
    class AddObjectDialog : Form
    {
        readonly ListBox _factories = new ListBox { Dock = DockStyle.Top, Height = 110 };
        readonly TextBox _name = new TextBox { Dock = DockStyle.Fill };
        readonly Panel _nameRow = new Panel { Dock = DockStyle.Top, Height = 28, Padding = new Padding(4) };
        readonly Panel _page = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        readonly Button _ok = new Button { Text = "Add", DialogResult = DialogResult.OK };
        readonly int _nProjectHandle;
        readonly Guid _parentGuid;
        IObjectFactory _factory;

        public AddObjectDialog(IObjectFactory[] factories, int nProjectHandle, Guid parentGuid)
        {
            _nProjectHandle = nProjectHandle;
            _parentGuid = parentGuid;
            Text = "Add Object";
            ClientSize = new Size(560, 480);
            StartPosition = FormStartPosition.CenterParent;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.AddRange(new Control[] { cancel, _ok });
            _nameRow.Controls.Add(_name);
            _nameRow.Controls.Add(new Label { Text = "Name:", Dock = DockStyle.Left, Width = 60, TextAlign = ContentAlignment.MiddleLeft });
            Controls.Add(_page);
            Controls.Add(_nameRow);
            if (factories.Length > 1)
                Controls.Add(_factories);
            Controls.Add(buttons);
            AcceptButton = _ok;
            CancelButton = cancel;
            _factories.Format += (sender, e) => e.Value = ((IObjectFactory)e.ListItem).Name;
            _factories.Items.AddRange(factories);
            _factories.SelectedIndexChanged += delegate { ShowFactory(_factories.SelectedItem as IObjectFactory); };
            _name.TextChanged += delegate { UpdateOk(); };
            if (factories.Length > 1)
                _factories.SelectedIndex = 0;
            else if (factories.Length == 1)
                ShowFactory(factories[0]);
            UpdateOk();
        }

        public IObjectFactory Factory
        {
            get { return _factory; }
        }

        Control NameControl
        {
            get { return Factory != null && Factory.ObjectNameControl != null ? Factory.ObjectNameControl : _name; }
        }

        public string ObjectName
        {
            get { return NameControl.Text.Trim(); }
        }

        /// <summary>The batch arguments that the factory's wizard page gave when the dialog was closed with Add.</summary>
        public string[] FactoryArguments { get; private set; }

        void UpdateOk()
        {
            _ok.Enabled = Factory != null && ObjectName.Length > 0;
        }

        /// <summary>Shows the wizard page of the chosen factory and suggests a name that is free below the parent.</summary>
        void ShowFactory(IObjectFactory factory)
        {
            TakeOutFactoryControls();
            _factory = factory;
            if (factory == null)
                return;
            Control page = Factory.WizardPage;
            if (page != null)
                _page.Controls.Add(page);
            Control nameControl = NameControl;
            if (nameControl != _name && !_page.Contains(nameControl))
            {
                nameControl.Dock = DockStyle.Fill;
                _nameRow.Controls.Add(nameControl);
                nameControl.BringToFront();
            }
            _nameRow.Visible = !_page.Contains(nameControl);
            nameControl.TextChanged -= OnNameChanged;
            nameControl.TextChanged += OnNameChanged;
            Guid conflicting;
            nameControl.Text = Factory.ObjectBaseName == null ? string.Empty
                : SystemInstances.ObjectMgr.GetUniqueName(_nProjectHandle, _parentGuid, Factory.Namespace, Factory.ObjectBaseName, out conflicting);
            UpdateOk();
        }

        void OnNameChanged(object sender, EventArgs e)
        {
            UpdateOk();
        }

        void TakeOutFactoryControls()
        {
            _page.Controls.Clear();
            foreach (Control control in _nameRow.Controls.Cast<Control>().Where(c => c != _name && !(c is Label)).ToList())
            {
                control.TextChanged -= OnNameChanged;
                _nameRow.Controls.Remove(control);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            var factory2 = Factory as IObjectFactory2;
            FactoryArguments = DialogResult == DialogResult.OK && factory2 != null && factory2.WizardPage != null
                ? factory2.CreateBatchArgumentsFromWizardPage(factory2.WizardPage) : new string[0];
            if (Factory != null && Factory.ObjectNameControl != null)
                Factory.ObjectNameControl.TextChanged -= OnNameChanged;
            TakeOutFactoryControls();
            base.OnFormClosed(e);
        }
    }
}
