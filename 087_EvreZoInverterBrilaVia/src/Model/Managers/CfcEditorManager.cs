/*
 * Hosts a CFC editor for the wizard's device. It finds CFC implementation objects under that
 * device, opens one of them in an editor view wrapped for hosting, and runs build, rebuild and
 * clean batch commands. ReloadCfcEditor closes any open editor and then reopens it. Opening fills
 * CfcApplications through the recursive GetCFCObjectGuid walk, picks SelectedCfcApplication, opens
 * the view and subscribes to its selection and item events. Selections from the editor canvas and
 * from the toolbox both go through the SelectedCfcItem setter, which updates DocumentationKey,
 * SelectedToolBoxName and the matching parameter list, then raises OnSelectedCfcItemChanged.
 * Handlers wired in the constructor keep BuildErrors and CompileComplete up to date.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Bus.Core.Model;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ToolBox;
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.View;
using EvreZo.Inverter.BrilaVia.View.Windows;
using EvreZo.Inverter.BrilaVia.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    public class CfcEditorManager : ICfcEditorManager
    {
        #region Fields

        /// <summary>
        /// Factory identifiers: the CFC POU editor factory is passed to OpenEditorView, and the
        /// message view and toolbox factories are created through ComponentManager below.
        /// </summary>
        private static Guid CFCPOUEditorFactoryGUID = new Guid("{0439A81C-EDBD-4420-993B-1D9B73027C74}");       
        private static Guid MessageViewFactoryGUID = new Guid("{0EABD42C-7E07-400b-A13F-644ED86551BC}");
        private static Guid ToolBoxFactoryGUID = new Guid("{1C243B97-28C7-494b-BF6C-4B158342FA86}");
        /// <summary>
        /// Null means no editor is open; OpenEditorView only rediscovers CFC objects and opens a
        /// view while this is null, and CloseEditorView sets it back to null.
        /// </summary>
        private IEditorView cfcEditorView = null;
        /// <summary>
        /// Filled and sorted by name in PopulateCfcInstances; SelectedCfcApplication indexes into
        /// it by macro index.
        /// </summary>
        private List<ICfcInstance> cfcApplications = new List<ICfcInstance>();
        private IView messageView;
        /// <summary>
        /// Created once per manager; the MessageView getter builds a new view from it whenever the
        /// previous view's control has been disposed.
        /// </summary>
        private IViewFactory messageViewViewFactory = ComponentManager.Singleton.CreateInstance<IViewFactory>(MessageViewFactoryGUID);
        private ICfcInstance selectedCfcApplication;
        private IView toolBoxView;
        /// <summary>
        /// Project wide Toolbox view
        /// </summary>
        private IViewFactory toolBoxEditorViewFactory = ComponentManager.Singleton.CreateInstance<IViewFactory>(ToolBoxFactoryGUID);
        private IWizardManager wizardManager;
        private WinFormsControlWrapper toolBoxViewControlWrapper;
        private WinFormsControlWrapper cfcEditorViewControlWrapper;
        /// <summary>
        /// Non-null only while a delayed collapse is pending; collapseTimer_Tick sets it back to
        /// null, so at most one collapse is pending at a time.
        /// </summary>
        private DispatcherTimer collapseTimer;       
        private OnlineSelectedCfcParametersCW onlineSelectedCfcParametersCW = null;
        /// <summary>
        /// Parameter list for the current selection, looked up by box-type key in the custom
        /// toolbox manager's ParameterLists; null when there is no match or after a login.
        /// </summary>
        private List<IDataElementNode6> selectedToolBoxItemParameters;
        private OnlineSelectedCfcParametersVM onlineSelectedCfcParametersVM = null;
        private object selectedCfcItem;
        /// <summary>
        /// Cleared while the modal parameter window is open; calls queued during the dialog's
        /// nested message loop see false and do not open a second window.
        /// </summary>
        private bool flag = true;
        #endregion Fields


        #region Properties
        /// <summary>
        /// Error plus FatalError count for the category of the most recently added message,
        /// overwritten on each MessageAdded event.
        /// </summary>
        public int BuildErrors { get; private set; }
        public List<ICfcInstance> CfcApplications
        {
            get
            {
                return cfcApplications;
            }
        }
        public WinFormsControlWrapper CfcEditorViewControlWrapper
        {
            get
            {
                return cfcEditorViewControlWrapper;
            }
        }
        /// <summary>
        /// False from the start of BuildApplication until the language model raises AfterCompile.
        /// </summary>
        public bool CompileComplete { get; private set; }
        /// <summary>
        /// Written by the SelectedCfcApplication getter from the wizard's macro parameter the first
        /// time an application is chosen.
        /// </summary>
        public int InitialSelectedMacroIndex { get; set; }
        public IView MessageView
        {
            get
            {
                // A disposed control cannot be shown again, so a fresh view is created from the
                // factory.
                if (messageView == null || messageView.Control.IsDisposed)
                {
                    messageView = messageViewViewFactory.Create();
                }

                return messageView;
            }
        }
       
        public List<IDataElementNode6> SelectedToolBoxItemParameters => selectedToolBoxItemParameters;
               
        public string DocumentationKey { get; private set; }

        public string SelectedToolBoxName { get; private set; }

        /// <summary>
        /// Selected CFC POU
        /// </summary>
        public object SelectedCfcItem
        {
            get
            {
                return selectedCfcItem;
            }

            set
            {
                selectedCfcItem = value;
                string guidDefaultBoxType = string.Empty;
                string name = string.Empty;

                // Three kinds of selection: a CFC element on the canvas, a custom toolbox item, or
                // any other object, whose Name property is read by reflection.
                if (selectedCfcItem is ICFCElement3)
                {                    
                    // Example: with 2 inputs and 1 output, inputOutputCount is 3; the element
                    // needs at least 5 texts, Texts[4] gives the lower-cased box-type key and
                    // Texts[3] the name.
                    int inputOutputCount = ((ICFCElement)selectedCfcItem).Inputs.Count + ((ICFCElement)selectedCfcItem).Outputs.Count;
                    if (((ICFCElement)selectedCfcItem).Texts.Count > inputOutputCount + 1)
                    {
                        //GuidDefaultBoxType is the second to last ICFCText of the item
                        var cfcText = ((ICFCElement)selectedCfcItem).Texts[inputOutputCount + 1] as ICFCText;
                        if (cfcText != null)
                        {
                            guidDefaultBoxType = cfcText.Text.ToLowerInvariant();
                        }
                        //Name is the last ICFCText of the item
                        cfcText = ((ICFCElement)selectedCfcItem).Texts[inputOutputCount] as ICFCText;
                        if (cfcText != null)
                        {
                            name = cfcText.Text;
                            SelectedToolBoxName = cfcText.Text;
                        }
                    }

                    // Online only, the window is queued through BeginInvoke so that it runs after
                    // this setter has replaced selectedToolBoxItemParameters below; run inline, it
                    // would test the previous list.
                    if (wizardManager.Connected)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            CreateSelectedCfcParametersCW();

                        }), null);
                    }
                }
                else if (selectedCfcItem is ICFCCustomToolBoxItem)
                {
                    // Example: a DefaultBoxType of "_Box_" gives the key "box_1", the same form as
                    // the keys read from canvas elements.
                    guidDefaultBoxType = ((ICFCCustomToolBoxItem)selectedCfcItem).DefaultBoxType.ToLowerInvariant().Trim('_') + "_1";
                    name = ((ICFCCustomToolBoxItem)selectedCfcItem).DefaultBoxType;
                    SelectedToolBoxName = ((IToolBoxItem)SelectedCfcItem).Name;
                }
                else
                {
                    // A null selection leaves name and guidDefaultBoxType empty, so
                    // DocumentationKey becomes empty and the parameter list becomes null.
                    if (selectedCfcItem != null)
                    {
                        SelectedToolBoxName = selectedCfcItem.ToString();
                        // GetProperty returns null when there is no Name property, and the chained
                        // calls then throw; the empty catch leaves name empty.
                        try
                        {
                            name = selectedCfcItem.GetType().GetProperty("Name").GetValue(selectedCfcItem, null).ToString();
                        }
                        catch { }
                    }
                }

                DocumentationKey = name;

                //Reset visibility on all CfcParameterDEVM
                if (selectedToolBoxItemParameters != null)
                {
                    // Each parameter must implement IHasVisibleOnScreen, or the cast throws;
                    // parameters of the outgoing list are hidden before the list is replaced.
                    foreach (IDataElementNode6 param in selectedToolBoxItemParameters)
                    {
                        IHasVisibleOnScreen visibleOnScreen = (IHasVisibleOnScreen)param;
                        visibleOnScreen.VisibleOnScreen = false;
                    }
                }
                
                //When the selected item changes, have a new selectedToolBoxItemParameters property set
                if (!string.IsNullOrEmpty(guidDefaultBoxType))
                {
                    // The parameter set provider must implement ICFCCustomToolBoxManagerFactory
                    // for this cast; an unknown key clears the list rather than keeping the old
                    // one.
                    if (((ICFCCustomToolBoxManagerFactory)wizardManager.ParameterSetProvider).CFCCustomToolBoxManager.ParameterLists.ContainsKey(guidDefaultBoxType))
                    {
                        selectedToolBoxItemParameters = ((ICFCCustomToolBoxManagerFactory)wizardManager.ParameterSetProvider).CFCCustomToolBoxManager.ParameterLists[guidDefaultBoxType];
                    }
                    else
                    {
                        selectedToolBoxItemParameters = null;
                    }
                }
                else
                {
                    selectedToolBoxItemParameters = null;
                }

                // Raised last, so handlers see DocumentationKey, SelectedToolBoxName and the
                // parameter list already matching the new item.
                if (OnSelectedCfcItemChanged != null)
                {
                    OnSelectedCfcItemChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Opens the modal online parameter window only when the current selection has a parameter
        /// list, no dialog is in progress, no window exists or its DataContext has been cleared,
        /// and the new view model has parameters; after the dialog closes it calls Select(0, 0) on
        /// the implementation editor.
        /// </summary>
        private void CreateSelectedCfcParametersCW()
        {
            if (SelectedToolBoxItemParameters != null)
            {
                if (flag)
                {
                    if ((onlineSelectedCfcParametersCW == null) || (onlineSelectedCfcParametersCW.DataContext == null))
                    {
                        onlineSelectedCfcParametersVM = new OnlineSelectedCfcParametersVM(wizardManager);
                        if (!onlineSelectedCfcParametersVM.SelectedToolBoxItemParameters.IsEmpty)
                        {
                            flag = false;

                            onlineSelectedCfcParametersCW = new OnlineSelectedCfcParametersCW();
                            // Lets the WPF window receive keyboard input while it runs next to the
                            // Windows Forms editor controls.
                            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(onlineSelectedCfcParametersCW);
                            onlineSelectedCfcParametersCW.DataContext = onlineSelectedCfcParametersVM;
                            onlineSelectedCfcParametersCW.Topmost = true;
                            onlineSelectedCfcParametersCW.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            onlineSelectedCfcParametersCW.Activate();
                            // Blocks until the window closes, which is why flag is reset only
                            // after this call.
                            onlineSelectedCfcParametersCW.ShowDialog();
                            ((IPOUEditor)CfcEditorViewControlWrapper.View).ImplementationEditorView.Select(0, 0);
                            flag = true;
                        }
                    }
                }
            }
        }

        public ICfcInstance SelectedCfcApplication
        {
            get
            {
                // Chosen lazily on the first read with instances present; example: a macro enum
                // index of "2" picks CfcApplications[2], and no macro parameter picks index 0. The
                // index must parse as an integer and be below the count. Repopulating the list
                // does not reset the cached value; only the setter replaces it.
                if (selectedCfcApplication == null && CfcApplications.Count > 0)
                {
                    InitialSelectedMacroIndex = wizardManager.SelectedMacroParameter == null ? 0 : int.Parse(wizardManager.SelectedMacroParameter.GetEnumIndex(wizardManager.SelectedMacroParameter.Value));
                    selectedCfcApplication = CfcApplications[InitialSelectedMacroIndex];
                }
                return selectedCfcApplication;
            }

            set
            {
                this.selectedCfcApplication = value;
            }
        }

        public WinFormsControlWrapper ToolBoxViewControlWrapper
        {
            get
            {
                //Create composite with all toolbox items for project (all CfcViews)
                if (toolBoxViewControlWrapper == null || toolBoxViewControlWrapper.View.Control.IsDisposed)
                {
                    IView toolboxView = ToolBoxView;
                    toolBoxViewControlWrapper = new WinFormsControlWrapper() { View = toolboxView };
                    ((IToolBoxView)toolBoxViewControlWrapper.View).SelectedItemChanged += WizardManager_SelectedToolBoxItemChanged;
                }


                return toolBoxViewControlWrapper;
            }
        }

        /// <summary>
        /// Project wide Toolbox view
        /// </summary>
        public IView ToolBoxView
        {
            get
            {
                // Recreated on disposal, like MessageView.
                if (toolBoxView == null || toolBoxView.Control.IsDisposed)
                {
                    toolBoxView = toolBoxEditorViewFactory.Create();
                }

                return toolBoxView;
            }
        }
        #endregion Properties

        #region Events
        public event EventHandler<EventArgs> OnSelectedCfcItemChanged;

        public event EventHandler<CFCItemEventArgs> OnCfcItemAdded;

        public event EventHandler<CFCItemEventArgs> OnCfcItemRemoved;

        public event EventHandler OnMacroCfcInstancesChanged;                
        #endregion Events

        #region Constructors
        /// <summary>
        /// Login, message and compile handlers are attached here and nowhere removed in this class.
        /// </summary>
        public CfcEditorManager(EvreZo.Inverter.BrilaVia.Interfaces.IWizardManager wizardManager)
        {
            this.wizardManager = wizardManager;
            this.wizardManager.OnLogin += WizardManager_OnLogin;                       

            SystemInstances.MessageStorage.MessageAdded += MessageStorage_MessageAdded;
            SystemInstances.LanguageModelMgr.AfterCompile +=LanguageModelMgr_AfterCompile;
        }

        #endregion Constructors

        #region Methods
        /// <summary>
        /// Runs CollapseToolbox(null) and CollapseVariableDeclaration once, 500 ms later on the
        /// dispatcher thread; a call while a collapse is pending does nothing.
        /// </summary>
        public void CollapseToolboxAndVarDeclAreaTimer()
        {
            if (this.collapseTimer == null)
            {
                this.collapseTimer = new DispatcherTimer();
                this.collapseTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                this.collapseTimer.Tick += collapseTimer_Tick;
                this.collapseTimer.Start();
            }
        }

        /// <summary>
        /// Dropping the list on login means the next SelectedCfcItem assignment has no old
        /// parameters to hide.
        /// </summary>
        private void WizardManager_OnLogin(object sender, EventArgs e)
        {
            selectedToolBoxItemParameters = null;
        }

        private void collapseTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once; the null assignment allows a later call to
            // schedule again.
            this.collapseTimer.Stop();
            this.CollapseToolbox(null);
            this.CollapseVariableDeclaration();
            this.collapseTimer = null;
        }
        public void CollapseVariableDeclaration()
        {
            // Moves the splitter to its inner position only when the wrapped view supports a
            // movable splitter.
            if (this.CfcEditorViewControlWrapper != null && this.CfcEditorViewControlWrapper.View is IViewHasMovableSplitter)
            {
                ((IViewHasMovableSplitter)this.CfcEditorViewControlWrapper.View).MovableSplitterPosition = MovableSplitterPosition.Inner;
            }
        }


        /// <summary>
        /// Collapses and re-expands the category of the toolbox's selected item; nothing happens
        /// when no item is selected or the item is not among the editor's toolbox items, and only
        /// the first match is handled.
        /// </summary>
        public void UnSelectCurrentToolboxItem()
        {
            var viewHasToolboxItems = ((IPOUEditor)this.CfcEditorViewControlWrapper.View).ImplementationEditorView as IHasToolBoxItems;
            if (viewHasToolboxItems != null && this.ToolBoxViewControlWrapper.View is IToolBoxView3)
            {
                List<IToolBoxCategory> toolboxCategories = new List<IToolBoxCategory>();

                foreach (IToolBoxItem toolboxItem in viewHasToolboxItems.ToolBoxItems)
                {
                    if (toolboxItem == ((IToolBoxView)this.ToolBoxViewControlWrapper.View).SelectedItem)
                    {
                        ((IToolBoxView3)this.ToolBoxViewControlWrapper.View).CollapseCategory(toolboxItem.Category);
                        ((IToolBoxView3)this.ToolBoxViewControlWrapper.View).ExpandCategory(toolboxItem.Category);
                        break;
                    }
                }
            }
        }

        private void WizardManager_SelectedToolBoxItemChanged(object sender, EventArgs e)
        {
            // A change to no selection is ignored, so SelectedCfcItem keeps its previous value.
            if (((IToolBoxView)this.ToolBoxViewControlWrapper.View).SelectedItem != null)
            {
                ((IPOUEditor)this.CfcEditorViewControlWrapper.View).ImplementationEditorView.Select(0, 0);
                SelectedCfcItem = ((IToolBoxView)this.ToolBoxViewControlWrapper.View).SelectedItem;
            }
        }

        private void LanguageModelMgr_AfterCompile(object sender, CompileEventArgs e)
        {
            this.CompileComplete = true;
        }

        /// <summary>
        /// Counts only the category of the added message. Example: 2 errors and 1 fatal error in
        /// that category give 3, replacing any earlier total.
        /// </summary>
        private void MessageStorage_MessageAdded(IMessageCategory category, IMessage message)
        {
            this.BuildErrors = SystemInstances.MessageStorage.GetMessages(category, Severity.Error).Count(); ;
            this.BuildErrors += SystemInstances.MessageStorage.GetMessages(category, Severity.FatalError).Count();
        }

        /// <summary>
        /// Adds warning 351 to the workspace's disabled list, clears CompileComplete, then runs
        /// "project buildactiveapp" or "rebuildactiveapp" with no arguments. If no command is
        /// found, nothing runs and CompileComplete stays false.
        /// </summary>
        public void BuildApplication(bool rebuild)
        {
            //exclude warning 351
            this.TurnOffCompilerWarningC0351();

            this.CompileComplete = false;

            string[] batchCommand;

            //Build or rebuild
            if (rebuild)
            {
                batchCommand = new string[] { "project", "rebuildactiveapp" };
            }
            else
            {
                batchCommand = new string[] { "project", "buildactiveapp" };
            }
            IStandardCommand StdCmd = (IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand(batchCommand);
            if (StdCmd != null)
            {
                string[] arguments = new string[0];
                StdCmd.ExecuteBatch(arguments);
            }
        }

        private void TurnOffCompilerWarningC0351()
        {
            DisableWarningHelper helper = new DisableWarningHelper();
            helper.WriteDisabledWarnings(351);
        }

        /// <summary>
        /// Runs "project cleanall" with no arguments; CompileComplete and BuildErrors are left
        /// unchanged.
        /// </summary>
        public void CleanAll()
        {
            string[] batchCommand;
            //Clean all
            batchCommand = new string[] { "project", "cleanall" };
            
            IStandardCommand StdCmd = (IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand(batchCommand);
            if (StdCmd != null)
            {
                string[] arguments = new string[0];
                StdCmd.ExecuteBatch(arguments);
            }
        }


        /// <summary>
        /// With no editor open, it rediscovers CFC objects under the device and opens the selected
        /// one with the CFC POU editor factory. An open view is then bound to the wrapper, a
        /// delayed collapse is scheduled and the editor events are subscribed. If no CFC object is
        /// found, cfcEditorView stays null and the rest is skipped.
        /// </summary>
        private void OpenEditorView()
        {           
            if (this.cfcEditorView == null)
            {
                Guid deviceGuid = wizardManager.ParameterSetProvider.GetDevice(false).MetaObject.ObjectGuid;
                int projectHandle = wizardManager.ParameterSetProvider.GetDevice(false).MetaObject.ProjectHandle;

                //Populate the Cfc Macro instances

                this.PopulateCfcInstances(projectHandle, deviceGuid);

                if (SelectedCfcApplication != null)
                {
                    Guid cfcGuid = SelectedCfcApplication.CfcGuid;
                    IMetaObjectStub cfcMetaObjectStub = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, cfcGuid);
                    this.cfcEditorView = PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.OpenEditorView(cfcMetaObjectStub, CFCPOUEditorFactoryGUID, "QuickToolCfcEditor");
                }
            }

            if (this.cfcEditorView != null)
            {
                ICFCEditor cfcEditor = ((IPOUEditor)this.cfcEditorView).ImplementationEditorView as ICFCEditor;


                // Reusing the wrapper keeps the object returned by CfcEditorViewControlWrapper the
                // same across reloads.
                if (cfcEditorViewControlWrapper == null)
                {
                    //Create once and reassign when needed
                    cfcEditorViewControlWrapper = new WinFormsControlWrapper() { View = this.cfcEditorView };
                }
                else
                {
                    cfcEditorViewControlWrapper.View = cfcEditorView;
                }

                //Temporarily collapse the toolbox (copied from PLI)
                this.CollapseToolboxAndVarDeclAreaTimer();

                if (cfcEditor != null)
                {
                    // CloseEditorView removes these three handlers, so they have to be kept in
                    // step.
                    cfcEditor.SelectionChanged += CfcEditor_SelectionChanged;
                    cfcEditor.ItemAdded += CfcEditor_ItemAdded;
                    cfcEditor.ItemRemoved += CfcEditor_ItemRemoved;
                }
            }
        }

        /// <summary>
        /// Unsubscribing before the view closes stops the old editor from driving selection;
        /// nulling the field makes the next OpenEditorView do a full rediscovery.
        /// </summary>
        private void CloseEditorView()
        {
            if (this.cfcEditorView != null)
            {
                ICFCEditor cfcEditor = ((IPOUEditor)this.cfcEditorView).ImplementationEditorView as ICFCEditor;

                if (cfcEditor != null)
                {
                    cfcEditor.SelectionChanged -= CfcEditor_SelectionChanged;
                    cfcEditor.ItemAdded -= CfcEditor_ItemAdded;
                    cfcEditor.ItemRemoved -= CfcEditor_ItemRemoved;
                }

                PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.CloseView(cfcEditorView);

                this.cfcEditorView = null;
            }
        }

        /// <summary>
        /// The online notifications wrap the reopen: logout is announced before the old editor
        /// closes, and the new editor is notified only if a login is active.
        /// </summary>
        public void ReloadCfcEditor()
        {
            OnlineCommandHelper.NotifyLogout();

            CloseEditorView();

            OpenEditorView();

            OnlineCommandHelper.NotifyEditorIfLoggedIn();
        }


        public IEditorView GetEditorView()
        {
            return null;
        }

        /// <summary>
        /// A non-empty selection resolves its first item through the CFC implementation object,
        /// which comes from the POU object's Implementation or, failing that, from the sender's
        /// ImplementationObject property by reflection. An empty selection clears SelectedCfcItem.
        /// </summary>
        private void CfcEditor_SelectionChanged(object sender, CFCSelectionChangedEventArgs e)
        {
            if (e.SelectedItems.Count > 0)
            {
                //Do not change selection to parameters, when clicked on CFC
                this.UnSelectCurrentToolboxItem();

                IEditorView fileView = sender as IEditorView;
                IMetaObject metaObject = fileView.Editor.GetObjectToRead();

                IPOUObject pouObject = metaObject.Object as IPOUObject;
                ICFCImplementationObject impl;
                if (pouObject != null)
                {
                    impl = pouObject.Implementation as ICFCImplementationObject;
                }
                else
                {
                    //if itfs programm it does not magke a cast of metaObject.Object to pouObject.
                    var impObj = sender.GetType().GetProperty("ImplementationObject").GetValue(sender, null) as ICFCImplementationObject;
                    impl = impObj;
                }

                if (impl != null)
                {
                    // The 'as' cast yields null for items that are not ICFCElement3, which clears
                    // the selection state in the setter.
                    this.SelectedCfcItem = impl.Find(e.SelectedItems[0]) as ICFCElement3;
                }
            }
            else
            {
                this.SelectedCfcItem = null;
            }
        }

        /// <summary>
        /// Re-raised with the editor's sender and arguments, so subscribers get the editor as
        /// sender, not this manager.
        /// </summary>
        private void CfcEditor_ItemRemoved(object sender, CFCItemEventArgs e)
        {
            if (OnCfcItemRemoved != null)
            {                
                OnCfcItemRemoved(sender, e);
            }
        }

        private void CfcEditor_ItemAdded(object sender, CFCItemEventArgs e)
        {
            if (OnCfcItemAdded != null)
            {                
                OnCfcItemAdded(sender, e);
            }
        }

        public void CollapseAllToolboxes()
        {
            this.CollapseToolbox(null);
        }

        /// <summary>
        /// With null, it collapses every category that contains an editor toolbox item; otherwise
        /// it collapses only the category holding childItem, matched by reference. The list keeps
        /// each category once, so each is collapsed once.
        /// </summary>
        public void CollapseToolbox(IToolBoxItem childItem)
        {
            var viewHasToolboxItems = ((IPOUEditor)this.CfcEditorViewControlWrapper.View).ImplementationEditorView as IHasToolBoxItems;
            if (viewHasToolboxItems != null && this.ToolBoxViewControlWrapper.View is IToolBoxView3)
            {
                List<IToolBoxCategory> toolboxCategories = new List<IToolBoxCategory>();

                foreach (IToolBoxItem toolboxItem in viewHasToolboxItems.ToolBoxItems)
                {
                    //collapse category if it isn't allready 
                    if (!toolboxCategories.Contains(toolboxItem.Category))
                    {
                        if (childItem == null)
                        {
                            toolboxCategories.Add(toolboxItem.Category);
                        }
                        else if (childItem == toolboxItem)
                        {
                            toolboxCategories.Add(toolboxItem.Category);
                        }
                    }
                }

                foreach (IToolBoxCategory category in toolboxCategories)
                {
                    ((IToolBoxView3)this.ToolBoxViewControlWrapper.View).CollapseCategory(category);
                }
            }
        }

        /// <summary>
        /// Get the cfc guid of this device.
        /// Searches the sub objects recursively and adds every CFC
        /// implementation found to CfcApplications.
        /// </summary>
        /// <returns></returns>
        private Guid GetCFCObjectGuid(IMetaObjectStub metaObjectStub, List<IMetaObjectStub> mos)
        {
            Guid guid = Guid.Empty;

            foreach (Guid objectToCheck in metaObjectStub.SubObjectGuids)
            {
                IMetaObjectStub childObject = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, objectToCheck);
                mos.Add(childObject);

                if (childObject.EmbeddedObjectTypes.Length >= 2)
                {
                    if (childObject.EmbeddedObjectTypes[1].Name == "CFCImplementationObject" || childObject.EmbeddedObjectTypes[1].Name == "PageOrientedCFCImplementationObject")
                    {
                        ICfcInstance cfcInstance = new CfcInstance()
                        {
                            CfcGuid = childObject.ObjectGuid,
                            CfcName = childObject.Name
                        };
                        this.CfcApplications.Add(cfcInstance);
                        guid = childObject.ObjectGuid;
                    }
                }
                if (guid == Guid.Empty)
                {
                    //go deeper
                    guid = this.GetCFCObjectGuid(childObject, mos);
                }
            }

            return guid;
        }
        /// <summary>
        /// The list is cleared first and exceptions are swallowed; on failure it keeps what was
        /// found so far, unsorted, and OnMacroCfcInstancesChanged is not raised.
        /// </summary>
        private void PopulateCfcInstances(int projectHandle, Guid deviceGuid)
        {
            this.CfcApplications.Clear();
            try
            {
                IMetaObjectStub drive = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, deviceGuid);
                var mos = new List<IMetaObjectStub>();
                GetCFCObjectGuid(drive, mos);

                // CfcName is compared with string.CompareTo, which is culture-sensitive.
                this.CfcApplications.Sort((s1, s2) => s1.CfcName.CompareTo(s2.CfcName));

                if (OnMacroCfcInstancesChanged != null)
                {
                    OnMacroCfcInstancesChanged(this, new EventArgs());
                }
            }
            catch { }
        }
        #endregion Methods
    }
}
