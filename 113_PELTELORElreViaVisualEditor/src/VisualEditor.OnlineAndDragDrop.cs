/*
 * This part of the visual editor control ties the canvas to the property view and the toolbox,
 * handles dropping toolbox items onto the canvas, and switches between offline editing and online
 * monitoring. Handle creation subscribes to frame, object manager, style repository, option and
 * online-manager events, and handle destruction removes the same handlers and drops to offline
 * mode. Offline, changes to styles, options, visualization objects or devices discard the offline
 * renderer's caches, the editor context and the property view model before repainting.
 * AdaptOnlineMode enters online mode by creating an OnlineRenderer, logging it in and attaching
 * OnMonitoringTick to a shared scheduler, and ChangeToOfflineMode undoes those steps. While
 * online, drag and drop is refused.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;    
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Windows.Forms;
    
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualElemRepository;
    using PELTELOR.ElreVia.VisualObject;
    using PELTELOR.ElreVia.VisualPaintCommands;

    using PELTELOR.ElreVia.OnlineUI;

    using PELTELOR.ElreVia.ToolBox;
    using PELTELOR.ElreVia.PropertyView;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ApplicationObject;

    /// <summary>
    /// The Visual Editor User Control
    /// </summary>
    public partial class VisualEditor : UserControl,
        IVisualEditor3,
        IPropertyViewModelProvider4, 
        IHasOnlineMode2,
        IHasToolBoxItems2,
        IKeyHandlingView,
        IVisualElemListProvider
    {
        #region Methods

        /// <summary>
        /// Returns the elements whose properties the property view last reported as changed. When
        /// _lastPropertyViewSelectedIds holds ids, each id is looked up in a flat list built from
        /// CurrentVisualElemList, and ids with no match are skipped. Otherwise the list's current
        /// selection is returned, and with no element list at all an empty array is returned.
        /// </summary>
        private IEnumerable<IVisualElem> GetPropertiesChangedSelection()
        {
            if (CurrentVisualElemList == null)
            {
                return new IVisualElem[0];
            }

            if (_lastPropertyViewSelectedIds != null && _lastPropertyViewSelectedIds.Length > 0)
            {
                List<IVisualElem> selection = new List<IVisualElem>();
                foreach (Guid id in _lastPropertyViewSelectedIds)
                {
                    // A fresh flat list is built from the current element list for each id before
                    // searching it.
                    IFlatVisualElementList flatList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
                    flatList.Initialize(CurrentVisualElemList);
                    foreach (IVisualElem elem in flatList)
                    {
                        if (elem.Identification == id)
                        {
                            selection.Add(elem);
                            // Only the first element with a matching Identification is taken per
                            // id; for example, ids {A, B} where only A is present give a
                            // one-element selection.
                            break;
                        }
                    }
                }
                return selection;
            }
            else
            {
                return CurrentVisualElemList.SelectedElements;
            }
        }

        /// <summary>
        /// Reads straight through to the offline renderer, so _offlineRenderer must be set before
        /// this is used.
        /// </summary>
        internal ScaledElementPropertiesCache ScaledElementProperties
        {
            get { return _offlineRenderer.ScaledElementPropertiesCache; }
        }

        /// <summary>
        /// The model is refreshed only when a property view is open, but the element list update is
        /// raised either way, so list listeners are notified even without a property view.
        /// </summary>
        internal void UpdatePropertyView()
        {
            if (_propertyView != null)
                _propertyView.UpdateModel();

            RaiseVisualElemListUpdate();
        }

        /// <summary>
        /// Calls SetEditPositionOffset with no node and a zero offset, forwarding bCancelEdit.
        /// Nothing happens when the view does not implement IPropertyViewEx3.
        /// </summary>
        private void EndPropertyViewEdit(bool bCancelEdit)
        {
            if (_propertyView != null && _propertyView is IPropertyViewEx3)
            {
                ((IPropertyViewEx3)_propertyView).SetEditPositionOffset((IPropertyViewNode)null, 0, 0, bCancelEdit);
            }
        }

        #endregion

        #region IHasToolBoxItems Members

        /// <summary>
        /// Maps dragged data to a toolbox item through _toolBoxItems, which the ToolBoxItems getter
        /// fills; null when there is no data or that set has not been built yet.
        /// </summary>
        private IToolBoxItem ToolBoxItemFromDataObject(System.Windows.Forms.IDataObject dataObject)
        {
            if (dataObject != null && _toolBoxItems != null)
                return _toolBoxItems.ItemFromDataObject(dataObject);
            return null;
        }

        #endregion

        #region IHasToolBoxItems2 Members

        public IToolBoxItem[] ToolBoxItems
        {
            get
            {
                // Every read rebuilds the item set from the visual object manager, using the
                // available, not-available and inverse target element tables plus the current meta
                // object. The result is stored in _toolBoxItems, which drag and drop and
                // SelectedToolBoxItem then use.
                _toolBoxItems = VisualObjectManager.Singleton.GetAvailableToolBoxItems(false, _htAvailableTargetVisualElements, _htNotAvailableTargetVisualElements, _htInverseAvailableTargetVisualElements, _metaObject);
                return _toolBoxItems.Items;
            }
        }

        public bool HasToolBoxItems
        {
            get { return true; }
        }

        /// <summary>
        /// Asks the stored item set which item is selected in the toolbox view; null while no item
        /// set has been built.
        /// </summary>
        private VisualElemToolBoxItem SelectedToolBoxItem
        {
            get
            {
                if (_toolBoxItems != null)
                {
                    return _toolBoxItems.SelectedItem(_toolBoxView);
                }
                return null;                
            }
        }

        /// <summary>
        /// Switches the toolbox back to the pointer tool, passing the item the switch is made from.
        /// It is called after a drop and after a tab change.
        /// </summary>
        private void SelectPointerTool(IToolBoxItem currentItem)
        {
            Debug.Assert(currentItem != null, "currentItem != null");
            if (_toolBoxItems != null)
            {
                _toolBoxItems.SelectPointerTool(_toolBoxView, currentItem);
            }
        }
        #endregion

        #region IPropertyViewModelProvider Members

        public IPropertyView PropertyView
        {
            get { return _propertyView; }
        }

        #endregion

        #region IHasOnlineMode Members

        /// <summary>
        /// Both the online flag and a live renderer are required.
        /// </summary>
        public bool IsOnline()
        {
            if (_bOnline && _onlineRenderer != null)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region overridden methods

        /// <summary>
        /// Does nothing when _objectCopy is set. Otherwise it opens the property view once and
        /// subscribes to its changes, opens the toolbox view and hooks tab changes, resets auto
        /// scrolling with an empty rectangle and loads the zoom factor stored for this object.
        /// </summary>
        protected override void OnLoad( EventArgs e )
        {
            if( _objectCopy != null )
                return;

            if (_propertyView == null)
            {
                // OnHandleDestroyed removes this handler and clears _propertyView, so a later
                // OnLoad opens the view and subscribes again.
                _propertyView = (IPropertyView)SystemInstances.Engine.Frame.OpenView(Guids.PropertyViewFactory, null);
                ((IPropertyViewEx2)_propertyView).ChangedViewProperties += new PropertyViewModelEventHandler(OnPropertiesChanged);
            }

            _toolBoxView = SystemInstances.Engine.Frame.OpenView(Guids.ToolboxViewFactory, null) as IToolBoxView;
            if (_toolBoxView is IToolBoxView2)
                ((IToolBoxView2)_toolBoxView).SelectedTabChanged += VisualEditor_SelectedTabChanged;

            UpdateAutoScroll(Rectangle.Empty);

            _fZoomFactor = OptionHelper.GetZoomFactor(ObjectGuid);
        }

        /// <summary>
        /// Whenever the newly shown tab reports a selected item, the pointer tool is reselected.
        /// Nothing happens when the tab has no selection.
        /// </summary>
        void VisualEditor_SelectedTabChanged(object sender, EventArgs e)
        {
            IToolBoxItem currentItem = _toolBoxView.SelectedItem;
            if (currentItem != null)
            {
                SelectPointerTool(currentItem);
            }
        }

        /// <summary>
        /// When another editor's view comes to the front, the offline renderer's cached target
        /// display size is discarded so it is recomputed. The reset is skipped when the front view
        /// belongs to _compoundEditor, when there is no front editor, or when either the renderer
        /// or the compound editor is missing.
        /// </summary>
        private void OnFrameActiveViewChanged(object sender, EventArgs e)
        {
            IEditorView frontView = SystemInstances.Engine.Frame.EditorViewInFront;
            if (frontView == null || frontView.Editor == null)
                return;
            
            if (_offlineRenderer != null && _compoundEditor != null)
            {
                if (frontView.Editor == _compoundEditor)
                    return;

                _offlineRenderer.InvalidateTargetDisplaySize();
            }
        }

        /// <summary>
        /// Every subscription made here is removed in OnHandleDestroyed. The IFrame8 and
        /// IOnlineManager2 events are hooked only when those interfaces are implemented. The final
        /// AdaptOnlineMode(false) lets an editor opened while its application is already logged in
        /// start in online mode.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            SystemInstances.Engine.Frame.ViewOpened += OnFrameViewOpened;
            SystemInstances.Engine.Frame.ViewClosed += OnFrameViewClosed;

            if (SystemInstances.Engine.Frame is IFrame8)
                ((IFrame8)SystemInstances.Engine.Frame).ActiveViewChanged += OnFrameActiveViewChanged;

            SystemInstances.ObjectMgr.ObjectModified += OnObjectModified;
            SystemInstances.ObjectMgr.ObjectAdded += OnObjectAdded;
            SystemInstances.ObjectMgr.ObjectRemoved += OnObjectRemoved;

            Common.VisualStylesRepository.InstallationChanged += OnStylesInstallationChanged;
            SystemInstances.OptionStorage.OptionChanged += OnOptionChanged;
        
            if (SystemInstances.OnlineMgr is IOnlineManager2)
                ((IOnlineManager2)SystemInstances.OnlineMgr).AfterApplicationDownload += OnAfterApplicationDownload;

            AdaptOnlineMode(false);
        }

        /// <summary>
        /// Reacts only to a download of the application that the current renderer is attached to.
        /// The old renderer is torn down and a new one is built with reconnect set, so it logs in
        /// again.
        /// </summary>
        private void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            if (_onlineRenderer != null && e.GuidObject == _onlineRenderer.ApplicationGuid)
            {
                ChangeToOfflineMode();
                AdaptOnlineMode(true);
            }
        }

        /// <summary>
        /// Only the one option key, matched by its Name string, triggers style invalidation; other
        /// option changes are ignored.
        /// </summary>
        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            if (e.OptionKey.Name == "{5A544FB7-B807-448a-AF2B-E87654D367AB}")
                InvalidateStyles();
        }

        private void OnStylesInstallationChanged(object sender, EventArgs e)
        {
            InvalidateStyles();
        }

        /// <summary>
        /// A modified visual manager object invalidates styles. A modified device object discards
        /// the target display size only while it reports IsInUpdate. Both checks run against the
        /// same object, so a type that matches both triggers both actions.
        /// </summary>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            IMetaObjectStub metaObjStub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IVisualManagerObject).IsAssignableFrom(metaObjStub.ObjectType))
            {
                InvalidateStyles();
            }

            IMetaObjectStub metaObjStub2 = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IDeviceObject7).IsAssignableFrom(metaObjStub2.ObjectType))
            {
                // The device object itself is read to query its update state; the stub only gives
                // the type.
                IDeviceObject7 devObj = (IDeviceObject7)SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object;
                if (devObj.IsInUpdate)
                {
                    _offlineRenderer.InvalidateTargetDisplaySize();
                }
            }
        }

        /// <summary>
        /// Adding an object of any of the three visualization types discards the cached target
        /// display size and repaints. Other object types are ignored.
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub metaObjStub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            if (typeof(IWebVisualizationObject).IsAssignableFrom(metaObjStub.ObjectType) ||
                typeof(ITargetVisualizationObject).IsAssignableFrom(metaObjStub.ObjectType) ||
                typeof(IHMIVisualizationObject).IsAssignableFrom(metaObjStub.ObjectType))
            {
                _offlineRenderer.InvalidateTargetDisplaySize();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Same reaction as OnObjectAdded, but the type test uses the removed object instance
        /// carried by the event instead of a stub lookup.
        /// </summary>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (e.MetaObject.Object is IWebVisualizationObject ||
                e.MetaObject.Object is ITargetVisualizationObject ||
                e.MetaObject.Object is IHMIVisualizationObject)
            {
                _offlineRenderer.InvalidateTargetDisplaySize();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Clearing the cached context makes the next EditorContext read rebuild it with the
        /// current style. AssignToElementsForReading then applies it to the elements again.
        /// </summary>
        private void InvalidateEditorContext()
        {
            _editorCtx = null;

            // check properties of editor context again
            AssignToElementsForReading(CurrentVisualObject);
        }

        /// <summary>
        /// The context is built lazily from the style derived for this project and object, with the
        /// derived properties file name discarded. It bundles that style with the target
        /// constraints, hotkeys provider and hotkey configuration, and stays cached until
        /// InvalidateEditorContext clears it.
        /// </summary>
        internal IVisualElemEditiorContext EditorContext
        {
            get
            {
                if (_editorCtx != null)
                    return _editorCtx;

                string sPropertiesFileName;
                PELTELOR.ElreVia.VisualStyles.IVisualizationStyle style = Common.StyleUtilities.DeriveStyle( ProjectHandle, ObjectGuid, out sPropertiesFileName );

                _editorCtx = new VisualElemEditorContext(
                    ProjectHandle,
                    ObjectGuid,
                    style,
                    _targetConstraints,
                    _hotkeysProvider,
                    CurrentHotkeysConfiguration);
                return _editorCtx;
            }
        }

        /// <summary>
        /// The steps run in this order: element display formats are reloaded, the editor context is
        /// rebuilt, paint caches are dropped, the property model is refreshed, and the control
        /// repaints. The asserts expect an object to be loaded.
        /// </summary>
        private void InvalidateStyles()
        {
            Debug.Assert(ProjectHandle >= 0, "ProjectHandle >= 0");
            Debug.Assert(ObjectGuid != Guid.Empty, "ObjectGuid != Guid.Empty");

            // update all visual element display formats
            CurrentVisualElemList.Update(VisualUpdateFlags.ReloadDisplayFormat);

            InvalidateEditorContext();

            // May have new indices, colors, or texts, so caches must be discarded.
            _offlineRenderer.InvalidatePaintCacheAndStyles();

            // The view values may have changed too, so the model must be updated.
            UpdatePropertyView();

            Invalidate();
        }
        
        /// <summary>
        /// Removes each handler added in OnHandleCreated, then goes offline so the renderer and its
        /// timer are released. It then drops the property view subscription and the toolbox tab
        /// handler added in OnLoad. Removing with a new delegate works because delegates compare
        /// equal on target and method.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            SystemInstances.OptionStorage.OptionChanged -= OnOptionChanged;
            Common.VisualStylesRepository.InstallationChanged -= OnStylesInstallationChanged;
            SystemInstances.ObjectMgr.ObjectModified -= OnObjectModified;
            SystemInstances.ObjectMgr.ObjectAdded -= OnObjectAdded;
            SystemInstances.ObjectMgr.ObjectRemoved -= OnObjectRemoved;

            SystemInstances.Engine.Frame.ViewOpened -= OnFrameViewOpened;
            SystemInstances.Engine.Frame.ViewClosed -= OnFrameViewClosed;

            if (SystemInstances.Engine.Frame is IFrame8)
                ((IFrame8)SystemInstances.Engine.Frame).ActiveViewChanged -= OnFrameActiveViewChanged;

            if (SystemInstances.OnlineMgr is IOnlineManager2)
                ((IOnlineManager2)SystemInstances.OnlineMgr).AfterApplicationDownload -= OnAfterApplicationDownload;

            ChangeToOfflineMode();

            if (_propertyView != null)
            {
                ((IPropertyViewEx2)_propertyView).ChangedViewProperties -= new PropertyViewModelEventHandler(OnPropertiesChanged);
                // Clearing the field lets a later OnLoad open and subscribe to the view again.
                _propertyView = null;
            }

            if (_toolBoxView != null && _toolBoxView is IToolBoxView2)
                ((IToolBoxView2)_toolBoxView).SelectedTabChanged -= VisualEditor_SelectedTabChanged;
        }

        /// <summary>
        /// When the mouse leaves while an element is being created by mouse and no queued event is
        /// executing, a leave message at (0,0) is passed to the creator. The control repaints only
        /// when the creator returns true.
        /// </summary>
        private void OnLeaveVisualEditor(object sender, EventArgs e)
        {
            if (!_eventQueue.Executing && 
                _createElemByMouse != null &&
                _createElemByMouse.HandleMouseOnCreate(this, MessageType.MsgTypeMouseLeave, 0, 0))
            {
                this.Invalidate();
            }
        }

        /// <summary>
        /// True when a meta object is set and still exists in the object manager. An
        /// InvalidProjectHandleException yields false instead of propagating.
        /// </summary>
        private bool CanAccessCurrentObject
        {
            get
            {
                try
                {
                    return _metaObject != null && 
                        SystemInstances.ObjectMgr.ExistsObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                }
                catch (InvalidProjectHandleException)
                {
                    return false;
                }
            }
        }

        #endregion overridden methods

        #region IView Members

        /// <summary>
        /// Keeps the first toolbox view seen if none is stored yet; an existing reference is not
        /// replaced. Null arguments throw.
        /// </summary>
        private void OnFrameViewOpened(object sender, ViewEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (e.View == null)
            {
                throw new ArgumentException("e.View is null.");
            }
            
            if (e.View is IToolBoxView && _toolBoxView == null)
            {
                // store toolbox for later access
                _toolBoxView = (IToolBoxView)e.View;
            }
        }

        /// <summary>
        /// Clears the stored toolbox only when that exact view closes; other closed views are
        /// ignored.
        /// </summary>
        private void OnFrameViewClosed(object sender, ViewEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (e.View == null)
            {
                throw new ArgumentException("e.View is null.");
            }
            
            if (e.View == _toolBoxView)
            {
                // remove stored toolbox
                _toolBoxView = null;
            }
        }

        #endregion

        #region Handle drag/drop
        /// <summary>
        /// Offers Copy only for data that maps to a toolbox item. Online mode forces None. For
        /// other data the effect is left unchanged.
        /// </summary>
        private void OnDragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (IsOnline())
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
                return;
            }

            if (ToolBoxItemFromDataObject(e.Data) != null)
            {
                e.Effect = System.Windows.Forms.DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Repeats the DragEnter decision on every move, so switching to online mode mid-drag turns
        /// the effect to None.
        /// </summary>
        private void OnDragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (IsOnline())
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
                return;
            }

            if (ToolBoxItemFromDataObject(e.Data) != null)
            {
                e.Effect = System.Windows.Forms.DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Adds an element from the dropped toolbox item, then moves it so its centre lies under
        /// the drop point, selects only it and refreshes the property view.
        /// </summary>
        private void OnDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // no dragdrop in online mode
            if (IsOnline())
                return;

            VisualElemToolBoxItem toolBoxItem = ToolBoxItemFromDataObject(e.Data) as VisualElemToolBoxItem;
            if (toolBoxItem != null)
            {
                // The pointer tool is reselected afterwards whether or not the element was added.
                if (AddVisualElement(new VisualElementCreatorByToolboxItem(toolBoxItem), null, true))
                {
                    // get mouse position of drop operation
                    IMetaObject metaObj = GetObjectToModify();
                    if (metaObj == null)
                        return;

                    // The newly added element is taken to be the last entry of the current list.
                    IVisualElem newElem = CurrentVisualElemList[CurrentVisualElemList.Count - 1];

                    // get old position and size of new element
                    Rectangle oldRc = new Rectangle();
                    newElem.GetRect(ref oldRc, true, false);

                    // Drag coordinates are screen coordinates; they are converted to client
                    // coordinates and then to canvas coordinates.
                    Point screenPt = new Point(e.X, e.Y);
                    Point clientPt = Control.PointToClient(screenPt);
                    Point newPosition = PointToCanvas(clientPt);

                    // calculate offset so that the mouse cursor is in the center of the new element
                    int iOffsetX = newPosition.X - (oldRc.X + oldRc.Width / 2);
                    // Example: an element at (100,50) of size 40x20 has its centre at (120,60). A
                    // drop at canvas point (200,100) gives an offset of (80,40), which moves the
                    // element to (180,90) and its centre to (200,100). Halving uses integer
                    // division, so a width of 41 counts as 20.
                    int iOffsetY = newPosition.Y - (oldRc.Y + oldRc.Height / 2);

                    newElem.Offset(iOffsetX, iOffsetY);
                    
                    // Everything is deselected first so that only the new element ends up selected
                    // and marked first-selected.
                    SelectAll(false);
                    
                    newElem.Selected = true;
                    if (newElem is IVisualElem15)
                        ((IVisualElem15)newElem).FirstSelected = true;
                                        
                    this.Focus();
                    
                    CheckAddRemoveElementsToGroup();

                    UpdatePropertyView();

                    Invalidate();
                }

                // change active toolbox item back to pointer
                SelectPointerTool(toolBoxItem);
            }
        }

        #endregion

        #region Online
        /// <summary>
        /// The flag is cleared first so IsOnline reports false at once. With a renderer present,
        /// the timer is detached, the input control is hidden and disposed, the error handler is
        /// removed, the renderer is logged out and disposed, and the control repaints. When already
        /// offline, only the flag changes.
        /// </summary>
        private void ChangeToOfflineMode()
        {
            _bOnline = false;

            if (_onlineRenderer != null)
            {
                s_scheduler.DetachFromTimer(OnMonitoringTick);

                if (_onlineRenderer.InputControl != null)
                {
                    _onlineRenderer.InputControl.Hide();
                    _onlineRenderer.InputControl.Dispose();
                    _onlineRenderer.InputControl = null;
                }

                _onlineRenderer.VisualizationError -= OnVisuConnectionError;
                _onlineRenderer.LoggedOut();

                _onlineRenderer.Dispose();
                _onlineRenderer = null;

                Invalidate();
            }
        }

        /// <summary>
        /// While online, the first-invalidation flag is set again so the renderer redoes its
        /// automatic sizing for the new size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            Invalidate();

            if (_onlineRenderer != null)
            {
                // reset first invalidation to ensure AutoSize
                SetFirstInvalidation();

                _onlineRenderer.OnSizeChanged();
            }
        }

        /// <summary>
        /// Runs on every scheduler tick while online. If a logout is pending and the application is
        /// online again in the stop state, the editor reconnects. If the logout is still pending
        /// more than 2 seconds after it started, the editor goes offline. Otherwise the renderer
        /// redraws, and any error is written to the message storage without stopping the timer.
        /// </summary>
        private void OnMonitoringTick()
        {
            if (_bLogoutOnNextMonitoringTick)
            {
                ApplicationState state = default(ApplicationState);
                Guid app = GetOnlineAppGuid();
                bool bOnline = app != Guid.Empty
                    && _onlineState.OnlineApplication == app
                    && Common.IsApplicationOnline(app, ref state);
                if (bOnline && state == ApplicationState.stop)
                {
                    _bLogoutOnNextMonitoringTick = false;
                    AdaptOnlineMode(true);
                }
            }

            // 2000 ms times TicksPerMillisecond (10,000) is 20,000,000 ticks. The start time is
            // compared with UtcNow.Ticks, so it must be stored in the same unit.
            if (_bLogoutOnNextMonitoringTick && DateTime.UtcNow.Ticks - _lLogoutOnNextMonitoringTickStartTime > 2000 * TimeSpan.TicksPerMillisecond)
            {
                // >2s after logout: was not login after control program restart
                _bLogoutOnNextMonitoringTick = false;
                ChangeToOfflineMode();
            }
            else
            {
                try
                {
                    Debug.Assert(_onlineRenderer != null);

                    //don't do redraw if project is already closed
                    if (SystemInstances.Engine.Projects.PrimaryProject != null)
                    {
                        // invalidation happens within this call
                        _onlineRenderer.Invalidate();
                    }
                }
                catch (System.Exception exc)
                {
                    SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Error during Updating the Visualisation:"));
                    SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Information, exc.Message));
                }
            }
        }

        /// <summary>
        /// Only an editor with a meta object and no object copy has an application guid. Guid.Empty
        /// keeps AdaptOnlineMode from going online.
        /// </summary>
        private Guid GetOnlineAppGuid()
        {
            if (_metaObject != null && _objectCopy == null)
                return CurrentVisualObject.ApplicationGuid;

            return Guid.Empty;
        }

        /// <summary>
        /// Sets the flag that OnSizeChanged also sets to trigger automatic sizing on the next
        /// invalidation.
        /// </summary>
        public void SetFirstInvalidation()
        {
            _bFirstInvalidation = true;
        }

        /// <summary>
        /// Goes online only when the application exists, is the online application in _onlineState,
        /// is reported online, and the visualization can be instantiated. A renderer for another
        /// application, or one that is no longer online, is disposed. A missing visual manager
        /// child raises an error that is reported as a message. Login runs only on a change to
        /// online or on reconnect, and any failure becomes an error message.
        /// </summary>
        private void AdaptOnlineMode(bool bReconnect)
        {
            try
            {
                GetObjectToRead();

                ApplicationState state = default(ApplicationState);
                Guid app = GetOnlineAppGuid();

                bool bOnline = app != Guid.Empty
                    && _onlineState.OnlineApplication == app
                    && Common.IsApplicationOnline(app, ref state) && IsInstantiatableVisualization();

                // With Guid.Empty no renderer is created or disposed, and the else branch below
                // switches to offline mode.
                if (app != Guid.Empty)
                {
                    // dispose old renderer
                    if (bOnline)
                    {
                        if (_onlineRenderer != null && (_onlineRenderer.ApplicationGuid != app || !_onlineRenderer.Online))
                        {
                            _onlineRenderer.Dispose();
                            _onlineRenderer = null;
                        }
                    }

                    if (bOnline)
                    {
                        if (ContainsVisualManagerObject(app))
                        {
                            if (_onlineRenderer == null)
                                _onlineRenderer = new OnlineRenderer(app, this);
                        }
                        else
                        {
                            string sAppPath = SystemInstances.ObjectMgr.GetDottedFullName(SystemInstances.Engine.Projects.PrimaryProject.Handle, app);
                            throw new Exception(string.Format(Strings.VisualManagerMissing, sAppPath));
                        }
                    }
                }

                if (bOnline)
                {
                    if (_onlineRenderer != null && (!_bOnline || bReconnect))
                    {
                        try
                        {
                            CloseEdit();
                            _onlineRenderer.Login();
                            _onlineRenderer.VisualizationError += OnVisuConnectionError;

                            // get update time
                            int monitoringInterval = MONITORING_UPDATE_TIME_MS;
                            Guid deviceGuid = Guid.Empty;
                            IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, _onlineRenderer.ApplicationGuid);
                            // Climbs the parent stubs from the application until a stub of device
                            // object type is reached.
                            while (!typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                            {
                                if (metaObjectStub.ParentObjectGuid != Guid.Empty)
                                    metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, metaObjectStub.ParentObjectGuid);
                            }
                            if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                                deviceGuid = metaObjectStub.ObjectGuid;
                            // Any failure while reading the device settings is ignored and the
                            // default interval is kept.
                            try
                            {
                                IDeviceObject device = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, deviceGuid).Object as IDeviceObject;
                                if (device != null && device.CommunicationSettings is ICommunicationSettings4)
                                {
                                    int newMonitoringInterval = ((ICommunicationSettings4)device.CommunicationSettings).MonitoringIntervalMsec;
                                    if (newMonitoringInterval >= 10 && newMonitoringInterval <= 1000 && newMonitoringInterval % 10 == 0)
                                        monitoringInterval = newMonitoringInterval;
                                }
                            }
                            catch
                            {
                            }
                            // The timer is attached only after login succeeds; ChangeToOfflineMode
                            // detaches it.
                            s_scheduler.AttachToTimer(monitoringInterval, OnMonitoringTick);

                            // The flag is set last, so if login throws it stays false and a later
                            // call attempts login again.
                            _bOnline = true;

                            // Must be done before invalidation to avoid unnecessary invalidations !
                            CurrentVisualElemList.SelectAll(false);

                        }
                        catch (ClientRegistrationFailedException e)
                        {
                            // A registration failure is reported, and the control still repaints
                            // below.
                            SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, e.Message));
                        }
                        Invalidate();
                    }
                }
                else
                {
                    ChangeToOfflineMode();
                }
            }
            catch (Exception e)
            {
                SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, e.Message));
            }
        }

        /// <summary>
        /// Only the application's direct children are checked. The result is true as soon as one of
        /// them is a visual manager object.
        /// </summary>
        private bool ContainsVisualManagerObject(Guid appGuid)
        {
            IMetaObjectStub applicationGuidMetaObjStub = SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, appGuid);
            foreach (Guid childGuid in applicationGuidMetaObjStub.SubObjectGuids)
            {
                IMetaObjectStub childMetaObjStub = SystemInstances.ObjectMgr.GetMetaObjectStub(applicationGuidMetaObjStub.ProjectHandle, childGuid);
                if (typeof(IVisualManagerObject).IsAssignableFrom(childMetaObjStub.ObjectType))
                    return true;
            }
            return false;
        }

        #endregion

        #region Visual element changed handling

        /// <summary>
        /// When the sender is an element, only that element's paint cache is dropped. Any other
        /// sender drops the whole cache together with styles.
        /// </summary>
        internal void OnVisualElementChanged(object sender, VisualElementChangedEventArgs e)
        {
            IVisualElem visuElem = sender as IVisualElem;
            if (visuElem != null)
                _offlineRenderer.InvalidatePaintCache(visuElem);
            else
                _offlineRenderer.InvalidatePaintCacheAndStyles();

            Invalidate();
        }

        /// <summary>
        /// Attaches to every element reached through a flat list built from the current element
        /// list.
        /// </summary>
        private void AttachToElementChanges()
        {
            IFlatVisualElementList flatList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
            flatList.Initialize(CurrentVisualElemList);
            foreach (IVisualElem elem in flatList)
            {
                AttachToElement(elem);
            }
        }

        /// <summary>
        /// Walks the same kind of flat list as AttachToElementChanges, so with an unchanged list in
        /// between both reach the same elements.
        /// </summary>
        private void DetachFromElementChanges()
        {
            IFlatVisualElementList flatList = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
            flatList.Initialize(CurrentVisualElemList);
            foreach (IVisualElem elem in flatList)
            {
                DetachFromElement(elem);
            }
        }

        #endregion
    }
}
