/*
 * Builds the drive tool's main window as a WinForms form that also serves as the engine's frame.
 * The constructor lays out a horizontal split with a read-only message box in its lower panel,
 * hands both to the message service, and creates the view manager with this form as its owner. The
 * view manager's opening, opened and closed events are raised again as the frame's own, with the
 * form as sender. The rest of the frame interface forwards either to the view manager or, for
 * icons and context menus, to the platform frame the view manager holds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using EvreZo.Inverter.BrilaVia.Models;

namespace EvreZo.Inverter.BrilaVia
{
    /// <summary>
    /// The drive tool's main window and the engine's frame: the drive view above (splitContainer1,
    /// Panel1, placed by Program), the message log below (Panel2), shown only while it holds
    /// messages. Views and editor views are opened through the ViewManager; what only the
    /// platform's frame can do (icons, context menus) is handed on to it.
    /// </summary>
    internal class MainForm : Form, IFrame
    {
        /// <summary>The factory of the drive view (087's PdqViewFactory).</summary>
        public static readonly Guid AC3xxViewFactory = new Guid("{EB10C7B5-A603-4137-A20E-0CBDD053DAF3}");

        public SplitContainer splitContainer1;
        private RichTextBox richTextBoxMessages;
        private readonly ViewManager viewManager;
        private readonly ViewFactoryManager viewFactoryManager = new ViewFactoryManager();
        private readonly PDQMessageService messageService;

        public MainForm()
        {
            splitContainer1 = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            richTextBoxMessages = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true };
            splitContainer1.Panel2.Controls.Add(richTextBoxMessages);
            Controls.Add(splitContainer1);
            Size = new Size(1024, 768);

            // The message service is given the split container as well as the text box, so it has
            // what it needs to show or hide the message panel.
            messageService = new PDQMessageService(richTextBoxMessages, splitContainer1);
            // The view manager is created with this form as the frame it works for.
            viewManager = new ViewManager(this);
            // Each handler raises the event again with the form as sender instead of the view
            // manager; with no subscriber, nothing is raised.
            viewManager.ViewOpening += (sender, e) => { if (ViewOpening != null) ViewOpening(this, e); };
            viewManager.ViewOpened += (sender, e) => { if (ViewOpened != null) ViewOpened(this, e); };
            viewManager.ViewClosed += (sender, e) => { if (ViewClosed != null) ViewClosed(this, e); };
        }

        public event ViewCancelEventHandler ViewOpening;

        public event EventHandler<ViewEventArgs> ViewOpened;

        public event EventHandler<ViewEventArgs> ViewClosed;

        /// <summary>
        /// The active view and the front editor view live in the view manager; the frame only
        /// passes them through.
        /// </summary>
        public IView ActiveView
        {
            get { return viewManager.ActiveView; }
            set { viewManager.ActiveView = value; }
        }

        public IEditorView EditorViewInFront
        {
            get { return viewManager.EditorViewInFront; }
            set { viewManager.EditorViewInFront = value; }
        }

        public IViewFactoryManager ViewFactoryManager
        {
            get { return viewFactoryManager; }
        }

        public IWin32Window Form
        {
            get { return this; }
        }

        public IMessageService MessageService
        {
            get { return messageService; }
        }

        public IView OpenView(Guid factoryGuid, object instanceData)
        {
            // The instance data reaches the view manager only as a string: any other type becomes
            // null through the as cast.
            return viewManager.OpenView(factoryGuid, instanceData as string);
        }

        public IView OpenView(Guid factoryGuid, object instanceData, bool bActivate)
        {
            // Activation follows only when a view was opened and bActivate is set; a null result
            // is returned unchanged.
            IView view = OpenView(factoryGuid, instanceData);
            if (view != null && bActivate)
                ActiveView = view;
            return view;
        }

        public IEditorView OpenEditorView(IMetaObjectStub mos, Guid factoryGuid, object instanceData)
        {
            // The same as cast applies: instance data that is not a string arrives as null.
            return viewManager.OpenEditorView(mos, factoryGuid, instanceData as string);
        }

        public void CloseView(IView view)
        {
            viewManager.CloseView(view);
        }

        public IView[] GetViews()
        {
            return viewManager.GetViews();
        }

        public IView[] GetViews(Guid factoryGuid)
        {
            return viewManager.GetViews(factoryGuid);
        }

        public IEditorView[] GetEditorViews()
        {
            return viewManager.GetEditorViews();
        }

        public void UpdateCaption(IView view)
        {
        }

        public Icon GetIconForObject(IMetaObjectStub mos, bool bSmall)
        {
            // Icons and context menus come from the platform frame the view manager holds, not
            // from this form.
            return viewManager.ElreviaFrame.GetIconForObject(mos, bSmall);
        }

        public Icon GetCommonIcon(string stIconName)
        {
            return viewManager.ElreviaFrame.GetCommonIcon(stIconName);
        }

        public void DisplayContextMenu(Guid category, Guid[] commandGuids, object callback, object control, Point point)
        {
            viewManager.ElreviaFrame.DisplayContextMenu(category, commandGuids, callback, control, point);
        }

        public void DisplayContextMenu(Guid category, object commands, object callback, IVisualEditor3 editor, Point point)
        {
            viewManager.ElreviaFrame.DisplayContextMenu(category, commands, callback, editor, point);
        }
    }
}
