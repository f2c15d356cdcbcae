/*
 * Implements the editor's object lifecycle and its mouse-driven editing of visual elements. The
 * visual object is read lazily from the object manager into _metaObject. GetObjectToModify swaps
 * it for a modifiable instance and carries element edit states across the swap. DoSave hands the
 * modified object back and clears _metaObject, so the next access reads it again. HandleMouse
 * routes each mouse event to exactly one handler, tried in this order: online renderer, element
 * creation, point modification, inline edit, selection, and drag. A drag is turned into undoable
 * actions on release. A non-null _objectCopy makes the editor read-only: mouse input is ignored
 * and no modify object is ever handed out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System.Resources;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Core.Views;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem.VisualArea;


namespace PELTELOR.ElreVia.VisualEditor
{
    public partial class VisualEditor : UserControl, IVisualEditor3
    {
        #region Properties

        /// <summary>The element list of the current visual object.</summary>
        internal IVisualElemList CurrentVisualElemList
        {
            // Reading this property goes through CurrentVisualObject, so it can trigger the lazy
            // read of the meta object.
            get
            {
                IVisualElemList elemList = CurrentVisualObject.VisualElemList;
                return elemList;
            }
        }

        /// <summary>Returns the current visual object of this editor (not to modify).</summary>
        public IVisualObject CurrentVisualObject
        {
            get
            {
                // When SetObjectDirect has stored a standalone object (the read object or its
                // clone), that object is used and the object manager is never consulted.
                if (_objectCopy != null)
                    return _objectCopy;

                // Ensures _metaObject and _objectAccess exist before the object is fetched through
                // the access helper.
                GetObjectToRead();
                Debug.Assert(_metaObject != null);
                Debug.Assert(_objectAccess != null);

                return _objectAccess.GetObject(_metaObject);
            }
        }
        
        /// <summary>
        /// Setting this replaces the cached meta object directly without attaching or detaching
        /// change handlers; a null value makes the next read fetch the object again.
        /// </summary>
        public IMetaObject CurrentVisualMetaObject
        {
            get
            {
                return _metaObject;
            }
            set
            {
                _metaObject = value;
            }
        }

        /// <summary>
        /// Both the access helper and the read-only meta object are created only when no meta
        /// object is cached. A cached modify object is returned as is.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            if (_metaObject == null)
            {
                _objectAccess = new VisualObjectAccess(this);
                _metaObject = SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            }
            return _metaObject;
        }

        /// <summary>
        /// Linear search over the ids last chosen in the property view. This lets an element keep
        /// its edit state even when it is not marked Selected.
        /// </summary>
        private bool IsSelectedElemForPropertyView(IVisualElem elem)
        {
            if (_lastPropertyViewSelectedIds == null || _lastPropertyViewSelectedIds.Length == 0)
                return false;
            foreach (Guid id in _lastPropertyViewSelectedIds)
                if (id == elem.Identification)
                    return true;
            return false;
        }

        /// <summary>
        /// Walks the element tree depth first and records the edit state of each selected or
        /// property-view element, keyed by Identification. A nested element that is not an
        /// IVisualElem6 becomes null and is skipped together with its subtree. Dictionary.Add
        /// throws on a repeated Identification; inside GetObjectToModify that exception makes the
        /// method return null.
        /// </summary>
        private void HandleAddEditStateRecursive(IVisualElem6 elem, Dictionary<Guid, IVisualElemEditState> dictEditStates)
        {
            if (elem == null) return;

            if (elem.Selected || IsSelectedElemForPropertyView(elem))
                dictEditStates.Add(elem.Identification, elem.EditState);

            if (elem.NestedElements != null && elem.NestedElements.Length > 0)
            {
                foreach (IVisualElem nestedElem in elem.NestedElements)
                    HandleAddEditStateRecursive(nestedElem as IVisualElem6, dictEditStates);
            }
        }

        /// <summary>
        /// Counterpart of HandleAddEditStateRecursive, run on the freshly loaded element instances.
        /// Matching is by Identification, so states survive even though the element objects are
        /// new; elements without a recorded state keep their own.
        /// </summary>
        private void HandleSetEditStateRecursive(IVisualElem6 elem, Dictionary<Guid, IVisualElemEditState> dictEditStates)
        {
            if (elem == null) return;

            IVisualElemEditState editState;
            if (dictEditStates.TryGetValue(elem.Identification, out editState))
                elem.EditState = editState;

            if (elem.NestedElements != null && elem.NestedElements.Length > 0)
            {
                foreach (IVisualElem nestedElem in elem.NestedElements)
                    HandleSetEditStateRecursive(nestedElem as IVisualElem6, dictEditStates);
            }
        }

        /// <summary>Gets the object to modify.</summary>
        /// <returns>The object to modify or <b>null</b> if a simple template is edited.</returns>
        /// <remarks>
        /// <p>
        /// This method always returns <b>null</b> if a simple template is edited.
        /// </p>
        /// <p>
        /// If the object has already been opened to modify, the opened object is returned.
        /// </p>
        /// <seealso cref="CurrentVisualMetaObject"/>
        /// </remarks>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                // Copy mode is read-only: callers treat null as 'modification refused'.
                if (_objectCopy != null)
                    return null;

                // The cached object is used when present; otherwise a read-only instance is
                // fetched just for the permission check, without caching it.
                IMetaObject objectToModify = _metaObject != null ? _metaObject : SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);

                if (objectToModify.Object is IGenerateableObject)
                {
                    // Each registered protector may veto modification of a generateable object by
                    // setting Exception on the shared event args. The first veto ends the loop and
                    // yields null.
                    MetaObjectCancelEventArgs e = new MetaObjectCancelEventArgs(objectToModify);
                    foreach (IGeneratedObjectProtector protector in s_protectors.Protectors)
                    {
                        protector.CheckPermissionToModify(Editor, e);
                        if (e.Exception != null)
                            return null;
                    }
                }

                // already open for modification?
                if (_metaObject != null && SystemInstances.ObjectMgr.IsObjectToModify(_metaObject))
                    return _metaObject;

                {
                    // get all edit states
                    Dictionary<Guid, IVisualElemEditState> dictEditStates = new Dictionary<Guid, IVisualElemEditState>();
                    // Makes sure the read object is loaded so the current elements' edit states
                    // can be captured before they are replaced.
                    GetObjectToRead();
                    if (_metaObject != null)
                    {
                        foreach (IVisualElem elem in this.CurrentVisualElemList)
                            HandleAddEditStateRecursive(elem as IVisualElem6, dictEditStates);
                    }

                    // 'loses' all elements --> has to repaint elements!!
                    _editorCtx = null;
                    // From here on, CurrentVisualElemList returns the elements of the modify
                    // object, which are different instances from those whose states were captured.
                    _metaObject = SystemInstances.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);

                    // restore all edit states
                    foreach (IVisualElem elem in this.CurrentVisualElemList)
                        HandleSetEditStateRecursive(elem as IVisualElem6, dictEditStates);

                    // Change handlers are attached only after the swap, so they observe the
                    // modifiable elements.
                    AttachToElementChanges();
                    AssureLanguageModelGuidsUpToDate();
                    return _metaObject;
                }
            }
            catch
            {
                // Any failure, from the object manager, a protector or the edit-state capture, is
                // reported to callers only as a null result.
                return null;
            }
        }

        /// <summary>
        /// Precondition: _metaObject is the modify object. Only objects implementing IVisualObject5
        /// whose guid info implements IVisualizationLanguageModelGuidInfo2 are touched; anything
        /// else is a no-op.
        /// </summary>
        private void AssureLanguageModelGuidsUpToDate()
        {
            Debug.Assert(_metaObject != null, "_metaObject != null");
            Debug.Assert(_metaObject.IsToModify, "_metaObject.IsToModify");
            
            IVisualObject5 visualObject = _metaObject.Object as IVisualObject5;
            IVisualizationLanguageModelGuidInfo2 languageModelGuidInfo = 
                visualObject != null ? visualObject.LanguageModelGuidInfo as IVisualizationLanguageModelGuidInfo2 : null;
            if (languageModelGuidInfo != null)
                languageModelGuidInfo.AssureAllNecessaryGuidsAvailable();
        }

        /// <summary>Reload the object from the system.</summary>
        public void Reload()
        {
            // Reload does nothing while a save or another reload is running. Save sets
            // _bDuringSave, so a reload triggered by the save itself is ignored.
            if (_bDuringSave || _bDuringReload)
                return;

            _bDuringReload = true;

            // The property-view selection is dropped because the element instances it referred to
            // are about to be replaced.
            _lastPropertyViewSelectedIds = null;
            EndPropertyViewEdit(true);

            // A cached read object is discarded so the next access to CurrentVisualElemList reads
            // the object again. The assertion states that reload is not expected while a modify
            // object is held.
            if (_metaObject != null)
            {
                Debug.Assert(!_metaObject.IsToModify);
                _metaObject = null;
            }
            else
            {
                GetObjectToRead();
            }

            try
            {
                // Only when the element list reports that it needs an update is the object opened
                // for modification; otherwise reload is a pure re-read.
                if (this.CurrentVisualElemList.IsToUpdate(VisualUpdateFlags.Update))
                {
                    IMetaObject objectToModify = GetObjectToModify();
                    // If modification is refused (protector, copy mode or failure), the update is
                    // skipped and only a warning is stored in the message storage.
                    if (objectToModify == null)
                    {
                        string msg = Strings.AutomaticUpdateFailedDueToModificationProblem;
                        SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Warning, msg));
                    }
                    else
                    {
                        try
                        {
                            // List-level change tracking is suspended during Update; handlers are
                            // attached to every element of the flattened tree instead, including
                            // nested ones.
                            DetachFromElementChanges();
                            IFlatVisualElementList flatList0 = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
                            flatList0.Initialize(this.CurrentVisualElemList);
                            foreach (IVisualElem elem in flatList0)
                                AttachToElement(elem);

                            CurrentVisualElemList.Update(VisualUpdateFlags.Update);
                        }
                        finally
                        {
                            // A new flat list is built after Update, so per-element handlers are
                            // removed from the elements present after the update. List-level
                            // tracking is restored even when Update throws.
                            IFlatVisualElementList flatList1 = (IFlatVisualElementList)ComponentManager.Singleton.CreateInstance(Guids.FlatVisualElemList);
                            flatList1.Initialize(this.CurrentVisualElemList);
                            foreach (IVisualElem elem in flatList1)
                                DetachFromElement(elem);
                            AttachToElementChanges();
                        }
                    }
                }
                // Cached paint data and target size are invalidated, so the next paint uses the
                // reloaded styles and dimensions.
                _offlineRenderer.InvalidatePaintCacheAndStyles();
                _offlineRenderer.InvalidateTargetDisplaySize();
                Invalidate();
                if (_propertyView != null)
                    UpdatePropertyView();
            }
            finally
            {
                _bDuringReload = false;
            }
        }

        /// <summary>Number of elements that are selected.</summary>
        public int SelectionCount
        {
            get { return this.CurrentVisualElemList.SelectionCount; }
        }
        /// <summary>Object guid of the managed visual object.</summary>
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }
        /// <summary>Assign the editor view to the given object.
        /// <para></para>
        /// You have to call <see cref="Initialize"/> next.
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project in which the object is to be found.</param>
        /// <param name="objectGuid">Object guid of the visual object.</param>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Switching objects first detaches change handlers if a modify object is held. The
            // meta object is then cleared, so the new object is read lazily on first access.
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;

            if (_metaObject != null && SystemInstances.ObjectMgr.IsObjectToModify(_metaObject))
                DetachFromElementChanges();

            _metaObject = null;

            // set ProjectHandle and ObjectGuid of OfflineRenderer
            _offlineRenderer.ProjectHandle = nProjectHandle;
            _offlineRenderer.ObjectGuid = objectGuid;
            _offlineRenderer.DetermineParentObject();
        }

        /// <summary>
        /// Loads the object immediately in read-only form and fixes _objectCopy to it, or to a
        /// clone when bCopy is true. From then on CurrentVisualObject returns that copy and editing
        /// is disabled.
        /// </summary>
        internal void SetObjectDirect(int nProjectHandle, Guid objectGuid, bool bCopy)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _metaObject = SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            _objectCopy = (IVisualObject)_metaObject.Object;
            if (bCopy)
                _objectCopy = (IVisualObject)_objectCopy.Clone();

            //set ProjectHandle and ObjectGuid of OfflineRenderer
            _offlineRenderer.ProjectHandle = nProjectHandle;
            _offlineRenderer.ObjectGuid = objectGuid;
            _offlineRenderer.DetermineParentObject();
        }

        /// <summary>Handle of the project to which the visual object belongs.</summary>
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        internal void DoSave(bool bCommit, object editor)
        {
            // Without a modify object there is nothing to save, and the call is silent.
            if (_metaObject != null && SystemInstances.ObjectMgr.IsObjectToModify(_metaObject))
            {
                try
                {
                    // Handlers are detached before the static members are written, so the save
                    // does not trigger element-change handling.
                    DetachFromElementChanges();
                    SaveStaticElementMembers();
                }
                finally
                {
                    // The object is always handed back to the object manager, even when saving
                    // static members throws. In that case the exception propagates and the cache
                    // invalidation and reset below are skipped.
                    SystemInstances.ObjectMgr.SetObject(_metaObject, bCommit, editor);
                }
                _offlineRenderer.InvalidatePaintCacheAndStyles();
                // Clearing the meta object means the next access reads the saved object afresh in
                // read-only form.
                _metaObject = null;
            }
        }

        /// <summary>Save the visual object in the object manager.</summary>
        /// <param name="bCommit">If the commit button should be enabled after saving.</param>
        /// <remarks>
        /// <p>
        /// If no object to save was available, i.e. there was no request to to modify
        /// the object, this method returns silently without doing anything.
        /// </p>
        /// <p>
        /// A editor object will be provided to the object manager that will be the same
        /// object, on which this method is called on.
        /// </p>
        /// </remarks>
        public void Save(bool bCommit)
        {
            try
            {
                // The flag covers the whole save, so Reload calls made during it return
                // immediately.
                _bDuringSave = true;
                DoSave(bCommit, this);
            }
            finally
            {
                _bDuringSave = false;
            }
        }
        #endregion Properties

        #region Simple Actions
        private void HandleMouse(MessageType mtType, Point mousePos)
        {
            bool bShift = false, bControl = false;

            // In copy mode the editor ignores all mouse input.
            if (_objectCopy != null)
                return;

            // All later hit tests, drag offsets and actions use canvas coordinates; PointToControl
            // converts back when a control position is needed.
            Point p = PointToCanvas(mousePos); // normal coordinates of mouse position     

            if (mtType == MessageType.Move)
            {
                // The position text is refreshed on every move, before any handler below can
                // return early.
                _stMousePosition = string.Format("X : {0}, Y : {1}", p.X, p.Y);
            }


            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                bShift = true;
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                bControl = true;

            // if OnlineRenderer exists & is online call only OnlineRenderer.HandleMouse (ignore all handcoded reactions)
            if (_onlineRenderer != null && _onlineRenderer.Online)
            {
                // While online, the online renderer receives every event in canvas coordinates and
                // no editing logic runs.
                _onlineRenderer.HandleMouse(mtType, p.X, p.Y);
                return;
            }

            int nElement = -1;
            Rectangle rectElem = Rectangle.Empty;

            // A double click is forwarded here while a creation is in progress, and forwarded
            // again by the general creation branch below.
            if (mtType == MessageType.DoubleClick && _createElemByMouse != null)
            {
                _createElemByMouse.HandleMouseOnCreate(this, mtType, p.X, p.Y);
            }
            // if a ToolBoxItem is selected create Visual Element at current position
            if (mtType == MessageType.Down && _createElemByMouse == null)
            {
                VisualElemToolBoxItem tbToolBoxItem = SelectedToolBoxItem;
                // A mouse-down with a selected toolbox item and no creation in progress creates
                // the element at once. It is added to the list, and a CreateElementByMouse is then
                // started that receives all further events.
                if (tbToolBoxItem != null && !_bInAddVisualElement)
                {
                    VisualElemToolBoxItem toolBoxItem = tbToolBoxItem;
                    int nParentUniqueId = UniqueId;
                    IVisualElem newVisualElem = VisualObjectManager.Singleton.CreateElementFromToolbox(toolBoxItem, CurrentVisualObject.UniqueIdentifier, nParentUniqueId, ProjectHandle, ObjectGuid, false, _hotkeysProvider, CurrentHotkeysConfiguration);
                    AddVisualElement(null, newVisualElem, false);
                    _createElemByMouse = new CreateElementByMouse(newVisualElem, toolBoxItem);
                }
            }

            // While a creation is in progress, it consumes every mouse event and nothing else
            // reacts.
            if (_createElemByMouse != null)
            {
                _createElemByMouse.HandleMouseOnCreate(this, mtType, p.X, p.Y);
                return;
            }

            // A point modification was started by an earlier mouse-down. Each event first requires
            // the modify object, and failure cancels the modification and resets the cursor.
            if (_veModify != null)
            {
                if (GetObjectToModify() == null)
                {
                    _veModify = null;
                    SetCurrentCursor(-1, -1, bShift, bControl);
                    return;
                }
                // The element is looked up again by Identification, because GetObjectToModify may
                // have replaced the element instances. If it no longer exists, the event is
                // ignored.
                _veModify = FindElementByIdentification(_veModify.Identification);
                if (_veModify == null)
                    return;

                // store start point of modification
                Point ptStart = Point.Empty;
                // On release, ptStart takes the point captured when the modification began, and
                // GetModifyPoint then overwrites _pElemPoint with the final point. Both are passed
                // to the undo action.
                if (mtType == MessageType.Up)
                {
                    ptStart = new Point(_pElemPoint.X, _pElemPoint.Y);

                    // get position of modifiyable point
                    _veModify.GetModifyPoint(out _nModifyPoint, out _pElemPoint);
                }
                bool bDidChanges = false;
                // Elements implementing IVisualElem8 handle the event themselves and return their
                // own undo actions. The legacy path below runs only if they reported no changes.
                if (_veModify is IVisualElem8)
                {
                    IVisualElem8 newStyleElem = (IVisualElem8)_veModify;
                    IUndoableAction[] actions = newStyleElem.HandleMouse(this, mtType, p.X, p.Y, ref bDidChanges);
                    if (bDidChanges)
                    {
                        SetCurrentCursor(p.X, p.Y, bShift, bControl);
                        UpdatePropertyView();
                    }
                    if (actions != null)
                        this.PerformUndoActions(actions, false);
                }

                // A true result from the legacy HandleMouse ends the modification; it is recorded
                // as one undoable ModifyPointVisualElemAction, and _veModify is cleared.
                if (!bDidChanges && _veModify.HandleMouse(this, mtType, p.X, p.Y))
                {
                    ModifyPointAction action = ModifyPointAction.NoAction;
                    // Modifier mapping: Ctrl alone gives OneSide, Ctrl+Shift gives BothSides, and
                    // Shift alone or no modifier gives NoAction.
                    if (bControl)
                    {
                        action = ModifyPointAction.OneSide;
                        if (bShift)
                            action = ModifyPointAction.BothSides;
                    }
                    ModifyPointVisualElemAction modifyPointAction = 
                        new ModifyPointVisualElemAction(this, FindElementId(_veModify), ptStart, _pElemPoint, _nModifyPoint, ptStart, action);
                    IUndoableAction[] actions = new IUndoableAction[] { modifyPointAction };
                    this.PerformUndoActions(actions, false);
                    _veModify = null;
                }
                UpdatePropertyView();
                return;
            }
                

            // set cursor to modify element or later to hand/select
            if (mtType == MessageType.Move && _dragInfo.ObjectDrag == DragType.IDLE)
            {
                // While no drag is active the cursor follows the pointer. During an area drag the
                // cursor is left unchanged.
                if (_dragInfo.AreaDrag == DragType.IDLE)
                    SetCurrentCursor(p.X, p.Y, bShift, bControl);
                UpdateStatusByPos(p.X, p.Y, -1);
            }

            if (mtType == MessageType.Down)
            {
                // Any open inline edit must close first; if it refuses, the click is dropped.
                if (!CloseEdit())   // ** close edit and sensitive text-field
                    return;

                // find element to modify
                if (CurrentVisualElemList is IVisualElemList5)
                {
                    // Lists implementing IVisualElemList5 work with element ids and are resolved
                    // via FindElementById. Older lists return an index that is resolved through
                    // the list itself. The same split recurs below.
                    IVisualElemList5 vel = (IVisualElemList5)CurrentVisualElemList;
                    nElement = vel.FindToModifyId(p.X, p.Y);
                }
                else
                {
                    nElement = CurrentVisualElemList.FindToModify(p.X, p.Y);
                }
                // A hit on a modify handle takes priority over editing and selection.
                if (nElement >= 0)
                {
                    if (GetObjectToModify() == null)
                    {
                        _veModify = null;
                        SetCurrentCursor(-1, -1, bShift, bControl);
                        return;
                    }
                    if (CurrentVisualElemList is IVisualElemList5)
                    {
                        _veModify = FindElementById(nElement);
                    }
                    else
                    {
                        _veModify = CurrentVisualElemList.GetVisualElemToModify(nElement);
                    }
                    _dragInfo.ObjectDrag = DragType.IDLE;
                    // get modify point
                    _veModify.GetModifyPoint(out _nModifyPoint, out _pElemPoint);
                    // The same event is re-dispatched in control coordinates. Now that _veModify
                    // is set, the modification branch above handles this mouse-down and returns.
                    HandleMouse(mtType, PointToControl(p));
                    return;
                }

                if (CurrentVisualElemList is IVisualElemList5)
                {
                    IVisualElemList5 vel = (IVisualElemList5) CurrentVisualElemList;
                    nElement = vel.FindToEditId(p.X, p.Y, ref rectElem);
                }
                else
                {
                    nElement = CurrentVisualElemList.FindToEdit(p.X, p.Y, ref rectElem);
                }
                // A click on an editable area without Shift or Ctrl clears the selection and opens
                // inline editing of that element. With modifiers the click falls through to normal
                // selection.
                if (nElement >= 0 && !bShift && !bControl)
                {
                    if (CurrentVisualElemList is IVisualElemList5)
                    {
                        _veEdit = FindElementById(nElement);
                    }
                    else
                    {
                        _veEdit = CurrentVisualElemList.GetVisualElemToModify(nElement);
                    }
                    CurrentVisualElemList.SelectAll(false);

                    // Only installed element types may be selected. For a missing type, a warning
                    // is reported and _veEdit is cleared before OpenEdit runs.
                    if (Utilities.IsElementInstalled(_veEdit.TypeName))
                    {
                        _veEdit.Selected = true;
                        if (_veEdit is IVisualElem15)
                        {
                            ((IVisualElem15) _veEdit).FirstSelected = true;
                        }
                    }
                    else
                    {
                        _missingElementsReporting.ReportMissing(_veEdit.ElementName, _metaObject.ProjectHandle, _metaObject.ObjectGuid, Severity.Warning);
                        _veEdit = null;
                    }

                    OpenEdit();
                    UpdatePropertyView();
                    return;
                }

                // Selection at the point honors Shift and Ctrl. The result decides whether an
                // object drag or a rubber-band area drag starts.
                bool bRes = CurrentVisualElemList.Select(this, p.X, p.Y, bShift, bControl);
                RaiseVisualElemListUpdate();
                if (bRes)
                {
                    // When something was selected, the property view is shown and brought in front
                    // of the editor, and selected elements of uninstalled types are reported, but
                    // remain selected.
                    IPropertyViewEx3 cpv3 = AssurePropertyViewShown() as IPropertyViewEx3;
                    if (cpv3 != null)
                        cpv3.CheckEditorViewInFront();

                    IVisualElem[] selectedElements = CurrentVisualElemList.SelectedElements;
                    foreach (IVisualElem ve in selectedElements)
                    {
                        if (!Utilities.IsElementInstalled(ve.TypeName))
                        {
                            _missingElementsReporting.ReportMissing(ve.ElementName, _metaObject.ProjectHandle, _metaObject.ObjectGuid, Severity.Warning);
                        }
                    }
                }
                if (bRes)
                {
                    _dragInfo.StartDrag(p.X, p.Y);
                    UpdateStatusByPos(p.X, p.Y, -1);
                }
                else
                    _dragInfo.StartAreaDrag(p.X, p.Y);

                UpdatePropertyView();
            }

            // drag element or selection area
            else if (mtType == MessageType.Move)
            {
                // The offset is measured from the drag anchor held in _dragInfo and is then
                // clamped and snapped to the grid by GetGridOffset.
                if (_dragInfo.DuringDragOperation)
                {
                    // set offset if there exists one
                    int xOff = p.X - _dragInfo.XDrag;
                    int yOff = p.Y - _dragInfo.YDrag;
                    if (xOff != 0 || yOff != 0)
                        GetGridOffset(ref xOff, ref yOff);

                    bool bStartedObjectMove = false;

                    // start object drag in which direction ever ...
                    if (_dragInfo.ObjectDrag == DragType.START)
                    {
                        // An object drag starts only once either offset exceeds DRAG_OFFSET, so
                        // small jitter during a click does not move the selection. Only when that
                        // threshold is crossed is modification requested.
                        if (Math.Abs(xOff) > DRAG_OFFSET || Math.Abs(yOff) > DRAG_OFFSET)
                        {
                            //... but hold the start point
                            _dragInfo.ObjectDrag = DragType.MOVE;
                            // If the object cannot be opened for modification, the whole drag is
                            // abandoned.
                            if (GetObjectToModify() == null)
                            {
                                SetCurrentCursor(-1, -1, bShift, bControl);
                                _dragInfo.ResetDrag();
                                return;
                            }

                            OffsetSelectionInElementList(xOff, yOff, mtType);

                            // The applied offset is added to the drag state, so the next move
                            // event computes its offset relative to the new position.
                            _dragInfo.IncrementObjectDrag(xOff, yOff);
                            nElement = -1;
                            if (CurrentVisualElemList is IVisualElemList5)
                            {
                                IVisualElemList5 vel = (IVisualElemList5)CurrentVisualElemList;
                                nElement = vel.FindElementId(p.X, p.Y);
                            }
                            else
                            {
                                nElement = CurrentVisualElemList.FindElement(p.X, p.Y);
                            }
                            
                            // The status position is the top-left of the element under the
                            // pointer, or the pointer itself when no element is hit.
                            if (nElement < 0)
                            {
                                rectElem.X = p.X;
                                rectElem.Y = p.Y;
                            }
                            else
                            {
                                if (CurrentVisualElemList is IVisualElemList5)
                                {
                                    FindElementById(nElement).GetRect(ref rectElem,
                                                                      false, false);
                                }
                                else
                                {
                                    CurrentVisualElemList.GetVisualElem(nElement).GetRect(ref rectElem,
                                                                                          false, false);
                                }
                            }
                            UpdateStatusByPos(rectElem.X, rectElem.Y, nElement);
                            bStartedObjectMove = true;
                        }
                    }

                    // ... and then check if there are selected objects
                    if (!bStartedObjectMove && _dragInfo.ObjectDrag == DragType.MOVE)
                    {
                        // Later moves apply only non-zero offsets and only while a modify object
                        // is held.
                        if (xOff != 0 || yOff != 0)
                        {
                            if (_metaObject == null || !_metaObject.IsToModify)
                                return;

                            OffsetSelectionInElementList(xOff, yOff, mtType);
                            _dragInfo.IncrementObjectDrag(xOff, yOff);
                            nElement = CurrentVisualElemList.FindElement(p.X, p.Y);
                            if (nElement < 0)
                            {
                                rectElem.X = p.X;
                                rectElem.Y = p.Y;
                            }
                            else
                                CurrentVisualElemList.GetVisualElem(nElement).GetRect(ref rectElem, false, false);

                            UpdateStatusByPos(rectElem.Left, rectElem.Top, nElement);
                        }
                    }


                    // The area drag first switches from START to MOVE on the first move; later
                    // moves update the rubber band.
                    if (_dragInfo.AreaDrag == DragType.START)
                        _dragInfo.StartMoveAreaDrag(p.X, p.Y);
                    else if (_dragInfo.AreaDrag == DragType.MOVE)
                        _dragInfo.MoveAreaDrag(p.X, p.Y);
                }

                //auto scroll if this is necessary:
                if (_dragInfo.DuringDragOperation)
                {
                    // The auto scroll check receives the pointer in control coordinates, so it can
                    // detect positions outside the visible client area.
                    MaybePerformAutoScroll(PointToControl(p));
                }
            }


            // draggind finished
            else if (mtType == MessageType.Up)
            {
                bool bDidChanges = false;
                if (_dragInfo.ObjectDrag == DragType.MOVE)
                {
                    // The final offset is taken from the drag anchor and snapped like the
                    // intermediate moves. p is then replaced by the snapped end point.
                    _dragInfo.ObjectDrag = DragType.IDLE;
                    int nXOffset = p.X - _dragInfo.XDrag;
                    int nYOffset = p.Y - _dragInfo.YDrag;
                    GetGridOffset(ref nXOffset, ref nYOffset);
                    OffsetSelectionInElementList(nXOffset, nYOffset, mtType);

                    // SetElementPositions
                    p.X = _dragInfo.XDrag + nXOffset;
                    p.Y = _dragInfo.YDrag + nYOffset;

                    IVisualElem[] undoElems = this.CurrentVisualElemList.SelectedElements;
                    IUndoableAction[] actions = new IUndoableAction[undoElems.Length];
                    int index = 0;
                    MoveVisualElemAction val = null;
                    // Every selected element gets its own MoveVisualElemAction with the same start
                    // (XStart, YStart) and end point. All are performed as one batch.
                    foreach (IVisualElem undoElem in undoElems)
                    {
                        val = new MoveVisualElemAction(this, FindElementId(undoElem), new Point(_dragInfo.XStart, _dragInfo.YStart), p);
                        actions[index++] = val;
                    }
                    PerformUndoActions(actions, false);
                    bDidChanges = true;
                    CheckAddRemoveElementsToGroup();
                }
                if (_dragInfo.AreaDrag == DragType.MOVE)
                {
                    // The rubber band selects the elements inside SelectionRect, passing the Shift
                    // state. Elements of uninstalled types are then deselected again.
                    _dragInfo.FinishAreaDrag(p.X, p.Y);
                    Rectangle rcArea = _dragInfo.SelectionRect;
                    CurrentVisualElemList.SelectRect(ref rcArea, bShift);
                    CheckSelectionForInstalledElements();
                    bDidChanges = true;
                }
                // Drag state is reset on every release, even when nothing changed.
                _dragInfo.ResetDrag();
                if (bDidChanges)
                {
                    UpdatePropertyView();
                    this.Invalidate();
                    // Update forces the repaint at once instead of waiting for the next paint
                    // message.
                    this.Update();
                }
            }
        }

        private void MaybePerformAutoScroll(Point mousePosition)
        {
            // 500000 ticks of 100 ns equal 50 ms, so at most about 20 scroll steps per second
            // occur during a drag.
            const long maximumUpdateFrequencyTicks = 500000L;

            DateTime utcTimeNow = DateTime.UtcNow;
            if (utcTimeNow.Ticks - _lastAutoScrollTime < maximumUpdateFrequencyTicks)
                return; //auto scroll frequency can't be to high, because this can slow down the system

            // The scroll step equals how far the pointer is outside the client area on each axis:
            // negative to the left or top, positive to the right or bottom, and zero inside.
            int maxCompleteOffsetX = 0;
            int maxCompleteOffsetY = 0;
            //calculate maximum complete offset:
            if (mousePosition.X < 0)
            {
                maxCompleteOffsetX = mousePosition.X;
            }
            else if (mousePosition.X > this.Width)
            {
                maxCompleteOffsetX = mousePosition.X - this.Width;
            }
            if (mousePosition.Y < 0)
            {
                maxCompleteOffsetY = mousePosition.Y;
            }
            else if (mousePosition.Y > this.Height)
            {
                maxCompleteOffsetY = mousePosition.Y - this.Height;
            }

            //maybe perform auto scroll:
            if (maxCompleteOffsetX != 0 || maxCompleteOffsetY != 0)
            {
                //hold autoscroll position to avoid updates due to paint flickering
                Point currentPos = this.AutoScrollPosition;

                //the getter returns negative values, the setter expects positive ones
                int oldAutoScrollE_X = -currentPos.X;
                int oldAutoScrollE_Y = -this.AutoScrollPosition.Y;
                // Example: pointer at X = -30 with the view scrolled 100 pixels right (getter
                // -100): old 100, new 70, so the view scrolls 30 pixels back toward the left.
                int newAutoScrollE_X = oldAutoScrollE_X + maxCompleteOffsetX;
                int newAutoScrollE_Y = oldAutoScrollE_Y + maxCompleteOffsetY;

                //set new auto scroll position (not negative)
                this.AutoScrollPosition = new Point(newAutoScrollE_X, newAutoScrollE_Y);

                // The timestamp advances only when a scroll was actually applied, so hovering
                // inside the client area does not delay the next scroll.
                _lastAutoScrollTime = DateTime.UtcNow.Ticks;
            }
        }

        /// <summary>
        /// Runs after a rubber-band selection. It applies the installed-type check to every
        /// selected element and its nested elements.
        /// </summary>
        private void CheckSelectionForInstalledElements()
        {
            IVisualElem[] selectedElements = CurrentVisualElemList.SelectedElements;
            foreach (IVisualElem ve in selectedElements)
            {
                RecursiveCheckSelectionForInstalledElements(ve);
            }
        }

        private void RecursiveCheckSelectionForInstalledElements(IVisualElem elem)
        {
            Debug.Assert(elem != null);
            // An uninstalled element is deselected and reported. Its nested elements are still
            // visited, even though their parent is no longer selected.
            if (!Utilities.IsElementInstalled(elem.TypeName))
            {
                elem.Selected = false;
                _missingElementsReporting.ReportMissing(elem.ElementName, _metaObject.ProjectHandle, _metaObject.ObjectGuid, Severity.Warning);
            }
            //check sub elements:
            IVisualElem5 nestedElem;
            IVisualElem[] nestedElems;
            if (Utilities.IsNestedElement(elem, out nestedElem, out nestedElems))
            {
                foreach (IVisualElem ve in nestedElems)
                {
                    RecursiveCheckSelectionForInstalledElements(ve);
                }
            }
        }

        /// <summary>Gets the snap-to-grid offset</summary>
        /// <param name="xOff">X-offset</param>
        /// <param name="yOff">Y-offset</param>
        private void GetGridOffset(ref int xOff, ref int yOff)
        {
            // First the offset is clamped per axis. A whole axis offset becomes 0 if the
            // surrounding rectangle would pass -SCREEN_LIMIT on the left or top, or the display
            // size divided by the zoom factor on the right or bottom.
            bool bGridActive = OptionHelper.GridActive;
            int nGridSize = OptionHelper.GridSize;

            Rectangle rc = Rectangle.Empty;
            GetSurroundingRect(ref rc);
            if (xOff < 0 && rc.X + xOff < -SCREEN_LIMIT)
                xOff = 0;
            if (yOff < 0 && rc.Y + yOff < -SCREEN_LIMIT)
                yOff = 0;

            if (xOff > 0)
            {
                if (rc.X + rc.Width + xOff > this.DisplayRectangle.Width / _fZoomFactor)
                    xOff = 0;
            }
            if (yOff > 0)
            {
                if (rc.Y + rc.Height + yOff > this.DisplayRectangle.Height / _fZoomFactor)
                    yOff = 0;
            }

            // Snapping needs an active grid larger than 1. The selection's top-left is moved to
            // the nearest grid line, and the offset is rewritten as the distance to it.
            if (bGridActive && nGridSize > 1 && CurrentVisualElemList != null)
            {
                Rectangle rect = Rectangle.Empty;
                CurrentVisualElemList.GetSelectionRect(ref rect);

                int nVal = rect.X + xOff;
                int nLower = nVal / nGridSize * nGridSize;
                // Nearest-line rounding, with ties going to the lower line. Example: grid 10,
                // rect.X 23, xOff 5: nVal 28, nLower 20, 8 > 2, so nVal 30 and xOff 7. With nVal
                // 25, 5 > 5 is false, so it stays at 20.
                if (nVal - nLower > nLower + nGridSize - nVal)
                    nVal = nLower + nGridSize;
                else
                    nVal = nLower;
                xOff = nVal - rect.X;

                nVal = rect.Y + yOff;
                nLower = nVal / nGridSize * nGridSize;
                if (nVal - nLower > nLower + nGridSize - nVal)
                    nVal = nLower + nGridSize;
                else
                    nVal = nLower;
                yOff = nVal - rect.Y;
            }
        }
        
        private void UpdateStatusByPos(int x, int y, int nElement)
        {
        }
        /// <summary>
        /// Callers pass -1,-1 after a failed modify request.
        /// </summary>
        private void SetCurrentCursor(int x, int y, bool bShift, bool bControl)
        {
            Cursor tbCursor = null;
            // The element list supplies a cursor only while _bSelect is set.
            if (_bSelect)
            {
                CursorState state = CursorState.None;
                tbCursor = CurrentVisualElemList.GetCursor(x, y, ref state);
                // With Shift or Ctrl held, a text cursor becomes the move cursor, because such a
                // click selects instead of opening inline editing.
                if (tbCursor == Cursors.IBeam)
                {
                    if (bShift || bControl)
                    {
                        tbCursor = Cursors.SizeAll;
                    }
                }
            }
            // UpArrow is the fallback when not selecting or when the list supplies no cursor.
            if (tbCursor == null)
            {
                tbCursor = Cursors.UpArrow;
            }
            Cursor = tbCursor;
        }
        #endregion Simple Actions
    }
}
