/*
 * Hosts a tree-table editor for a hotkeys configuration and records every change through an undo
 * manager. Initialize stores the host editor and the two providers, then reloads: at once if the
 * control is visible, or later when it is first shown. Each reload clears undo history and builds
 * a new HotkeysModel from the read copy of the edited object. It then rewires the model's add,
 * change and delete events and the object manager's ObjectModified event. Model events become undo
 * actions run by PerformUndoAction against the modify copy; if no modify copy is available, a
 * reload is queued on the primary thread instead. Standard edit commands and packed long selection
 * positions are exposed to the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    [TypeGuid("{6A4AB60C-A1D1-4a3d-91C3-C41798FF1D40}")]
    public class HotkeysEditor : UserControl, IHotkeysConfigurationEditor, IObjectProvider
    {
        #region constructor

        /// <summary>
        /// Only builds the child controls; there is no model until Initialize has run and a reload
        /// has happened.
        /// </summary>
        public HotkeysEditor()
            : base()
        {
            InitializeComponent();
        }

        #endregion

        #region (des)register listeners

        /// <summary>
        /// Lets hotkey assignments reload when visual manager objects change; if the object manager
        /// system instance is unavailable, no automatic reload is wired. DoReload detaches first,
        /// so repeated reloads do not stack subscriptions.
        /// </summary>
        private void AttachToVisuManager()
        {
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(IObjectManager).FullName))
            {
                IObjectManager mgr = (IObjectManager)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IObjectManager).FullName);
                mgr.ObjectModified += new ObjectModifiedEventHandler(ReloadHotkeys);
            }
        }

        /// <summary>
        /// A new delegate on the same method and target compares equal to the one added earlier, so
        /// -= removes that subscription; if none is present, nothing changes.
        /// </summary>
        private void DetachFromVisuManager()
        {
            if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable(typeof(IObjectManager).FullName))
            {
                IObjectManager mgr = (IObjectManager)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IObjectManager).FullName);
                mgr.ObjectModified -= new ObjectModifiedEventHandler(ReloadHotkeys);
            }
        }

        #endregion

        #region overrides

        /// <summary>
        /// Runs a reload that was deferred while the control was hidden.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // The flag is cleared only after DoReload returns, so if the reload throws, the next
            // time the control is shown it tries again.
            if (_bReloadOnShown && Visible)
            {
                DoReload();
                _bReloadOnShown = false;
            }

        }

        /// <summary>
        /// Unsubscribes from the object manager so it no longer calls ReloadHotkeys on a disposed
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DetachFromVisuManager();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion


        #region IHotkeysConfigurationEditor

        /// <summary>
        /// All three dependencies are required; Reload then either fills the view at once or defers
        /// until the control becomes visible.
        /// </summary>
        public void Initialize(IEditor editor, IHotkeysConfigurationProvider hotkeysProvider, IAvailableHotkeysProvider availableHotkeys)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            if (hotkeysProvider == null)
                throw new ArgumentNullException("hotkeysProvider");

            if (availableHotkeys == null)
                throw new ArgumentNullException("availableHotkeys");

            _baseEditor = editor;
            _configProvider = hotkeysProvider;
            _availableHotkeys = availableHotkeys;

            Reload();
        }

        /// <summary>
        /// While hidden, any number of reload requests collapse into one flag, so the model is
        /// built only once when the control is shown.
        /// </summary>
        public void Reload()
        {
            if (Visible)
                DoReload();
            else
                _bReloadOnShown = true;
        }


        /// <summary>
        /// Reloads on a change to any object whose type is assignable to IVisualManagerObject, not
        /// only the edited one. The stub returned by the object manager is used without a null
        /// check.
        /// </summary>
        public void ReloadHotkeys(object sender, ObjectModifiedEventArgs e)
        {
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IVisualManagerObject).IsAssignableFrom(stub.ObjectType))
            {
                Reload();
            }
        }



        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Delete, cut and copy need a non-empty selected row, select-all is always allowed, and
        /// paste needs a byte array stored under "Hotkeys" on the clipboard.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid gdCommand)
        {
            if (gdCommand == Guids.EditDelete ||
                gdCommand == Guids.EditCut ||
                gdCommand == Guids.EditCopy)
            {
                return this.HasSelectedItems;
            }

            if (gdCommand == Guids.EditUndo)
            {
                return _undoMgr.CanUndo;
            }

            if (gdCommand == Guids.EditRedo)
            {
                return _undoMgr.CanRedo;
            }

            if (gdCommand == Guids.EditSelectAll)
            {
                return true;
            }

            if (gdCommand == Guids.EditPaste)
            {
                return CanPaste();
            }

            return false;
        }

        /// <summary>
        /// Unknown command GUIDs are ignored.
        /// </summary>
        public void ExecuteStandardCommand(Guid gdCommand)
        {
            if (gdCommand == Guids.EditDelete)
            {
                Delete();
            }
            else if (gdCommand == Guids.EditUndo)
            {
                Undo();
            }
            else if (gdCommand == Guids.EditRedo)
            {
                Redo();
            }
            else if (gdCommand == Guids.EditSelectAll)
            {
                SelectAll();
            }
            else if (gdCommand == Guids.EditCopy)
            {
                CopyToClipboard();
            }
            else if (gdCommand == Guids.EditCut)
            {
                // Cut copies before deleting, so the clipboard gets the rows while they still
                // exist; the delete is recorded as its own undo step.
                CopyToClipboard();
                Delete();
            }
            else if (gdCommand == Guids.EditPaste)
            {
                PasteFromClipboard();
            }
        }


        /// <summary>
        /// Position 0 selects the empty row; any other position is masked down to a node id. A
        /// hotkey action position opens the Action cell at a packed edit offset, while any other
        /// position selects the whole row and focuses column 0.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            IHotkeysConfiguration config = GetHotkeys(false);
            if (config == null)
                return;

            try
            {
                _ttvHotkeys.BeginUpdate();

                // IdRangeMask removes the flag and offset bits, leaving only the node id that
                // FindNodeById expects.
                long longId = nPosition & config.IdRangeMask;
                HotkeysNode node = nPosition == 0 ? _model.GetEmptyNode() : _model.FindNodeById(longId);
                if (node != null)
                {
                    TreeTableViewNode viewNode = _ttvHotkeys.GetViewNode(node);
                    if (viewNode != null)
                    {
                        long localLongId;
                        short sOffset;
                        // The local id carries the position kind flags that the source-position
                        // helper reads, and sOffset is the character offset inside the action
                        // text.
                        PositionHelper.SplitPosition(nPosition, out localLongId, out sOffset);
                        IVisualSourcePosition3 source_position = Common.CreateSourcePosition3();
                        System.Diagnostics.Debug.Assert(source_position != null, "posHelper != null");
                        source_position.Position = localLongId;

                        // first: give the control the focus
                        _ttvHotkeys.Focus();
                        _ttvHotkeys.DeselectAll();

                        if (source_position.IsHotkeyActionPosition)
                        {
                            long lOffset = SelectionPositionHelper.CalculatePositionForSelect(nPosition, sOffset, nLength);
                            int iActionIndex = _model.ColumnCalculator.GetColumnIndex(HotkeysModelLogicalColumn.Action);
                            _ttvHotkeys.SetEditPositionOffset(viewNode, iActionIndex, lOffset, false);
                        }
                        else
                        {
                            viewNode.Selected = true;
                            viewNode.Focus(0);
                        }
                    }
                }
            }
            finally
            {
                // Ends the update in finally so the view redraws even if selection fails.
                _ttvHotkeys.EndUpdate();
            }
        }

        /// <summary>
        /// Positions inside one node, or positions with no matching node, compare by their raw
        /// numeric difference. Positions in different nodes compare by row index: with node1 at
        /// index 3 and node2 at index 1 the result is 2, so the first position sorts after the
        /// second.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            IHotkeysConfiguration config = GetHotkeys(false);

            if (config == null)
                return (int)(nPosition1 - nPosition2);


            long longId1 = nPosition1 & config.IdRangeMask;
            HotkeysNode node1 = _model.FindNodeById(longId1);

            long longId2 = nPosition2 & config.IdRangeMask;
            HotkeysNode node2 = _model.FindNodeById(longId2);

            if (node1 == null || node2 == null)
                return (int)(nPosition1 - nPosition2);

            if (node1 == node2)
                return (int)(nPosition1 - nPosition2);


            return node1.GetIndex(node1) - node2.GetIndex(node2);
        }

        /// <summary>
        /// Reports -1 when nothing is focused and 0 on the empty row. In key columns it reports
        /// just the node position, and in the Action column it reports the node position with the
        /// cell's packed offset and length.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            int iColumnIndex;

            IVisualSourcePosition3 source_position = Common.CreateSourcePosition3();
            TreeTableViewNode viewNode = _ttvHotkeys.GetFocusedNode(out iColumnIndex);
            HotkeysNode node = viewNode != null ? (HotkeysNode)_ttvHotkeys.GetModelNode(viewNode) : null;

            if (viewNode == null || source_position == null || node == null)
            {
                nPosition = -1;
                nLength = 0;
            }
            else if (node.IsEmpty)
            {
                nPosition = 0;
                nLength = 0;
            }
            else
            {
                source_position.Position = node.Id;

                // Every column left of the Action column counts as part of the key, so the
                // selection there is a point with length 0.
                if (iColumnIndex < _model.ColumnCalculator.GetColumnIndex(HotkeysModelLogicalColumn.Action))
                {
                    source_position.IsHotkeyKeyPosition = true;

                    // just give a point
                    nPosition = source_position.Position;
                    nLength = 0;
                }
                else
                {
                    source_position.IsHotkeyActionPosition = true;

                    short sOffset;

                    long lOffset = _ttvHotkeys.GetEditPositionOffset(viewNode, iColumnIndex);
                    long llPositionFromControl = SelectionPositionHelper.CalculatePositionForGetSelection(lOffset, out sOffset, out nLength);

                    // The few id bits unpacked from the control's offset are ORed into the flagged
                    // node position before the character offset is combined in.
                    nPosition = PositionHelper.CombinePosition((source_position.Position) | llPositionFromControl, sOffset);
                }
            }
        }

        public event EventHandler ModificationDone;

        #endregion

        #region IObjectProvider members

        /// <summary>
        /// Both arguments are ignored; the read copy of the edited object is returned for every
        /// request.
        /// </summary>
        public IObject GetObject(int nProjectHandle, Guid gdObject)
        {
            return _baseEditor.GetObjectToRead().Object;
        }

        #endregion

        #region private methods

        #region Standard commands

        private bool CanPaste()
        {
            IDataObject dataObj = Clipboard.GetDataObject();
            // Only data stored as a byte array under the "Hotkeys" format counts; other formats
            // never enable paste.
            return dataObj != null && dataObj.GetData("Hotkeys") is byte[];
        }

        /// <summary>
        /// Collects the configured input for each selected non-empty row, skipping ids the
        /// configuration does not resolve. It serializes them as one ClipboardData object with the
        /// binary archive writer in Unicode and puts the bytes on the clipboard under "Hotkeys".
        /// </summary>
        void CopyToClipboard()
        {
            IHotkeysConfiguration config = GetHotkeys(false);
            if (config == null)
                return;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                List<IHotkeyInput> inputs = new List<IHotkeyInput>();
                foreach (HotkeyIdentificationAndLocation ident in this.SelectedHotkeys)
                {
                    IHotkeyInput input = config.GetHotkey(ident.Id);
                    if (input != null)
                        inputs.Add(input);
                }


                ClipboardData data = new ClipboardData(inputs.ToArray());


                IArchiveWriter writer = (IArchiveWriter)ComponentManager.Singleton.CreateInstance(Guids.BinaryArchiveWriter);
                System.Diagnostics.Debug.Assert(writer != null);


                ChunkedMemoryStream memStream = new ChunkedMemoryStream();
                writer.Initialize(memStream, Encoding.Unicode);
                writer.Save(data);
                memStream.Close();


                byte[] byData = memStream.ToArray();


                DataObject dataObj = new DataObject("Hotkeys", byData);

                // The true argument keeps the data on the clipboard after the application exits.
                Clipboard.SetDataObject(dataObj, true /*bKeepOnExit*/);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Needs both the clipboard bytes and a modifiable configuration. It deserializes the
        /// ClipboardData and adds each input before the focused row, or with index -1 when no row
        /// is focused, all inside one "Paste" compound action so a single undo removes the whole
        /// paste.
        /// </summary>
        void PasteFromClipboard()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                IDataObject dataObj = Clipboard.GetDataObject();
                byte[] byData = dataObj != null ? dataObj.GetData("Hotkeys") as byte[] : null;
                IHotkeysConfiguration config = GetHotkeys(true);
                if (byData != null && config != null)
                {
                    ChunkedMemoryStream memStream = new ChunkedMemoryStream(byData);
                    IArchiveReader reader = (IArchiveReader)ComponentManager.Singleton.CreateInstance(Guids.BinaryArchiveReader);
                    System.Diagnostics.Debug.Assert(reader != null);
                    reader.Initialize(memStream);
                    ClipboardData data = reader.Load() as ClipboardData;
                    if (data != null && data.Hotkeys!=null)
                    {
                        try
                        {
                            _undoMgr.BeginCompoundAction("Paste");
                            _ttvHotkeys.BeginUpdate();

                            int insertIndex = -1;
                            int column;
                            TreeTableViewNode focused = _ttvHotkeys.GetFocusedNode(out column);
                            if (focused != null)
                                insertIndex = focused.Index;

                            IHotkeyInput[] hotkeys = data.Hotkeys;
                            // Each hotkey is inserted at the same index, so reversing keeps the
                            // copied order. Copied A, B, C pasted at index 2 are processed as C,
                            // B, A: C lands at 2, B pushes it to 3, then A pushes both, giving A,
                            // B, C. The array is reversed in place.
                            Array.Reverse(hotkeys);

                            foreach (IHotkeyInput input in hotkeys)
                            {
                                // True asks the add action to keep the pasted input's internal id.
                                this.PerformUndoAction(new AddHotkeyInputUndoAction(this, true/*bKeepInternalId*/, input, insertIndex));
                            }
                        }
                        finally
                        {
                            // The view update is ended before the compound action closes, and both
                            // run even if an add throws.
                            _ttvHotkeys.EndUpdate();
                            _undoMgr.EndCompoundAction();
                        }
                    }
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

        }


        /// <summary>
        /// Selects every row, including the empty one; commands that use the selection skip empty
        /// rows themselves.
        /// </summary>
        void SelectAll()
        {
            try
            {
                _ttvHotkeys.BeginUpdate();

                foreach (TreeTableViewNode item in _ttvHotkeys.Nodes)
                {
                    item.Selected = true;
                }
            }
            finally
            {
                _ttvHotkeys.EndUpdate();
            }
        }


        /// <summary>
        /// Removes all selected non-empty rows as one undo action, and only when a modifiable
        /// configuration is available.
        /// </summary>
        void Delete()
        {
            IHotkeysConfiguration config = GetHotkeys(true);

            if (config != null)
            {
                try
                {
                    _ttvHotkeys.BeginUpdate();

                    this.PerformUndoAction(new RemoveHotkeyInputUndoAction(this, this.SelectedHotkeys));
                }
                finally
                {
                    _ttvHotkeys.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Copies the selection into an array before walking it and keeps only non-empty rows, in
        /// the order the selection collection returns them.
        /// </summary>
        private HotkeyIdentificationAndLocation[] SelectedHotkeys
        {
            get
            {
                TreeTableViewNode[] selected = new TreeTableViewNode[_ttvHotkeys.SelectedNodes.Count];
                _ttvHotkeys.SelectedNodes.CopyTo(selected, 0);

                List<HotkeyIdentificationAndLocation> hotkeys = new List<HotkeyIdentificationAndLocation>();

                foreach (TreeTableViewNode viewNode in selected)
                {
                    HotkeysNode node = (HotkeysNode)_ttvHotkeys.GetModelNode(viewNode);

                    if (!node.IsEmpty)
                        hotkeys.Add(new HotkeyIdentificationAndLocation(node));
                }

                return hotkeys.ToArray();
            }
        }

        /// <summary>
        /// Called by the undo actions to keep the view model in step with the configuration; it
        /// changes the model only.
        /// </summary>
        internal void RemoveNodeFromView(long lId)
        {
            _model.Remove(lId);
        }

        internal void AddInputToView(IHotkeyInput input, int iInsertIndex)
        {
            _model.AddHotkeyInput(input, iInsertIndex);
        }

        internal void RefreshNode(IHotkeyInput input)
        {
            _model.RefreshHotkeyInput(input);
        }

        /// <summary>
        /// Undo needs a modifiable configuration; without one the call does nothing.
        /// </summary>
        void Undo()
        {
            IHotkeysConfiguration config = GetHotkeys(true);
            if (config != null)
            {
                try
                {
                    _ttvHotkeys.BeginUpdate();
                    _undoMgr.Undo();
                }
                finally
                {
                    _ttvHotkeys.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Same condition as Undo: without a modifiable configuration the call does nothing.
        /// </summary>
        void Redo()
        {
            IHotkeysConfiguration config = GetHotkeys(true);
            if (config != null)
            {
                try
                {
                    _ttvHotkeys.BeginUpdate();
                    _undoMgr.Redo();
                }
                finally
                {
                    _ttvHotkeys.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Same test as AtLeastOneNonEmptyNodeSelected, with an early exit when nothing is
        /// selected.
        /// </summary>
        bool HasSelectedItems
        {
            get
            {
                if (_ttvHotkeys.SelectedNodes.Count == 0)
                    return false;

                foreach (TreeTableViewNode viewNode in _ttvHotkeys.SelectedNodes)
                {
                    HotkeysNode node = (HotkeysNode)_ttvHotkeys.GetModelNode(viewNode);
                    if (!node.IsEmpty)
                        return true;
                }

                return false;
            }
        }

        #endregion


        /// <summary>
        /// Clears undo history first, because recorded actions refer to nodes of the model being
        /// replaced. It throws if Initialize has not run. It swaps in a new model built from the
        /// read copy, rewires its events and the object manager subscription, then updates the move
        /// buttons.
        /// </summary>
        private void DoReload()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                _undoMgr.Clear();

                if (_configProvider == null || _baseEditor == null || _availableHotkeys == null)
                    throw new InvalidOperationException("HotkeysEditor not yet initialized");

                // Unhooks the old model so its events no longer create undo actions on this
                // control.
                if (_model != null)
                    DetachFromModel();

                DetachFromVisuManager();

                // The model is built from the read copy, so opening the editor does not request
                // the modify copy; this control is passed so the model can reach its internal
                // helpers.
                _model = new HotkeysModel(GetHotkeys(false), _configProvider.ElementProvider, _availableHotkeys, _baseEditor.ProjectHandle, _baseEditor.ObjectGuid, this);

                AttachToModel();
                AttachToVisuManager();

                _ttvHotkeys.Model = _model;

                CheckEnabledStates();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Lets SmartReload be passed as a delegate when it is invoked on the primary thread.
        /// </summary>
        private delegate void VoidDelegate();
        private void SmartReload()
        {
            DoReload();
        }

        /// <summary>
        /// Chooses the host editor's modify copy or read copy, and returns null when the editor
        /// returns no object.
        /// </summary>
        internal IHotkeysConfiguration GetHotkeys(bool bToModify)
        {
            IMetaObject stub;
            if (bToModify)
                stub = _baseEditor.GetObjectToModify();
            else
                stub = _baseEditor.GetObjectToRead();

            if (stub != null)
                return _configProvider.GetHotkeysConfiguration(stub.Object);
            else
                return null;
        }


        private void AttachToModel()
        {
            _model.HotkeyAdded += new HotkeyEventHandler(OnHotkeyAdded);
            _model.HotkeyChanged += new HotkeyEventHandler(OnHotkeyChanged);
            _model.HotkeyEmptyChanged += new HotkeyEventHandler(OnEmptyHotkeyChanged);
            _model.HotkeyDeleted += new HotkeyEventHandler(OnHotkeyDeleted);
        }

        private void DetachFromModel()
        {
            _model.HotkeyAdded -= new HotkeyEventHandler(OnHotkeyAdded);
            _model.HotkeyChanged -= new HotkeyEventHandler(OnHotkeyChanged);
            _model.HotkeyEmptyChanged -= new HotkeyEventHandler(OnEmptyHotkeyChanged);
            _model.HotkeyDeleted -= new HotkeyEventHandler(OnHotkeyDeleted);
        }

        /// <summary>
        /// Turns a deletion made in the view into an undo action. Without a modifiable object, it
        /// queues a reload on the primary thread so the view returns to the stored configuration.
        /// </summary>
        private void OnHotkeyDeleted(HotkeysNode node)
        {
            IHotkeysConfiguration config = GetHotkeys(true);
            if (config != null)
            {
                PerformUndoAction(new RemoveHotkeyInputUndoAction(this, new HotkeyIdentificationAndLocation[] { new HotkeyIdentificationAndLocation(node) }));
            }
            else
            {
                SystemInstances.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[] { }, true);
            }
        }

        /// <summary>
        /// Edits to the empty row create no undo action; only a missing modifiable object triggers
        /// a reload.
        /// </summary>
        private void OnEmptyHotkeyChanged(HotkeysNode node)
        {
            IHotkeysConfiguration config = GetHotkeys(true);
            if (config == null)
            {
                SystemInstances.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[] { }, true);
            }
        }

        /// <summary>
        /// Records a cell edit as an undo action, or queues a reload when the object cannot be
        /// modified.
        /// </summary>
        private void OnHotkeyChanged(HotkeysNode node)
        {
            IHotkeysConfiguration config = GetHotkeys(true);
            if (config != null)
            {
                PerformUndoAction(new EditHotkeyInputUndoAction(this, node));
            }
            else
            {
                SystemInstances.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[] { }, true);
            }
        }

        /// <summary>
        /// The add action's Redo returns the new input's id, which is written back to the node so
        /// later selection, compare and remove calls can find it.
        /// </summary>
        private void OnHotkeyAdded(HotkeysNode node)
        {
            IHotkeysConfiguration config = GetHotkeys(true);
            if (config != null)
            {
                node.Id = (long)PerformUndoAction(new AddHotkeyInputUndoAction(this, node));
            }
            else
            {
                SystemInstances.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[] { }, true);
            }
        }

        /// <summary>
        /// Runs the action through Redo before recording it, so an action that throws is never
        /// added to the undo history; returns whatever Redo returned.
        /// </summary>
        private object PerformUndoAction(AbstractUndoAction action)
        {
            object o = action.Redo();
            _undoMgr.AddAction(action);
            return o;
        }

        /// <summary>
        /// Errors during a move are shown through the message service instead of reaching the
        /// caller.
        /// </summary>
        private void _btnUp_Click(object sender, EventArgs e)
        {
            try
            {
                ExecuteMoveKeysAction(-1); 
            }
            catch (Exception ex)
            {
                SystemInstances.MessageService.Error(ex.Message, "VisualEditor_Hotkeys_BtnUp_Error");
            }
        }

        private void _btnDown_Click(object sender, EventArgs e)
        {
            try
            {
                ExecuteMoveKeysAction(1);
            }
            catch (Exception ex)
            {
                SystemInstances.MessageService.Error(ex.Message, "VisualEditor_Hotkeys_BtnDown_Error");
            }
        }

        /// <summary>
        /// Collects the non-empty selected rows and moves each by iOffset inside one compound
        /// action. For a downward move the list is reversed: with rows 2 and 3 selected in that
        /// order, row 3 moves to 4 first and row 2 then moves to 3, so the pair keeps its order.
        /// </summary>
        private void ExecuteMoveKeysAction(int iOffset)
        {
            IHotkeysConfiguration config = GetHotkeys(true);
            if (config == null)
                return;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                _ttvHotkeys.BeginUpdate();


                // take all non-empty selected nodes

                List<HotkeysNode> nodes = new List<HotkeysNode>();

                foreach (TreeTableViewNode viewNode in _ttvHotkeys.SelectedNodes)
                {
                    if (IsNonEmptyNode(viewNode))
                        nodes.Add((HotkeysNode)_ttvHotkeys.GetModelNode(viewNode));
                }


                // iterate over it - first to last or last to first, dependent on action

                string sCmd;
                if (iOffset < 0)
                {
                    sCmd = "MoveUp";
                }
                else
                {
                    sCmd = "MoveDown";
                    nodes.Reverse();
                }

                _undoMgr.BeginCompoundAction(sCmd);

                foreach (HotkeysNode item in nodes)
                {
                    this.PerformUndoAction(new MoveHotkeyInputUndoAction(this, item, iOffset));
                }
            }
            finally
            {
                // The compound action is closed in finally, so one undo reverts the whole move.
                _undoMgr.EndCompoundAction();

                _ttvHotkeys.EndUpdate();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Used by the move undo action. It remembers the row's selection and focused column, moves
        /// the model node from the old index to the new one, and restores both on the view node now
        /// found at the new index.
        /// </summary>
        internal void MoveNodes(int iOldIndex, int iNewIndex)
        {
            TreeTableViewNode viewNode = _ttvHotkeys.Nodes[iOldIndex];
            bool bSelected = viewNode.Selected;
            int iColumn;
            if (!viewNode.IsFocused(out iColumn))
                iColumn = -1;

            // Deselects before removal so the row does not stay selected at its old index.
            viewNode.Selected = false;

            HotkeysNode modelNode = _model.RemoveAt(iOldIndex);
            _model.InsertAt(iNewIndex, modelNode);


            viewNode = _ttvHotkeys.Nodes[iNewIndex];
            viewNode.Selected = bSelected;
            
            if (iColumn >= 0)
                viewNode.Focus(iColumn);
        }

        /// <summary>
        /// The action argument is not used; every completed change simply notifies the host.
        /// </summary>
        internal void RaiseModificationDone(AbstractUndoAction abstractUndoAction)
        {
            if (ModificationDone != null)
                ModificationDone(this, EventArgs.Empty);
        }

        private void _ttvHotkeys_SelectionChanged(object sender, EventArgs e)
        {
            CheckEnabledStates();
        }

        private void CheckEnabledStates()
        {
            // Down needs the last selected non-empty row below index Count-2: with 5 rows, a
            // selection ending at index 2 enables it, one ending at 3 does not. Up needs the first
            // selected non-empty row above index 0.
            _btnDown.Enabled = AtLeastOneNonEmptyNodeSelected() && LastSelectedNodeIndex() < _ttvHotkeys.Nodes.Count - 2;
            _btnUp.Enabled = AtLeastOneNonEmptyNodeSelected() && FirstSelectedNodeIndex() > 0;
        }

        private bool AtLeastOneNonEmptyNodeSelected()
        {
            foreach (TreeTableViewNode viewNode in _ttvHotkeys.SelectedNodes)
            {
                if (IsNonEmptyNode(viewNode))
                    return true;
            }
            return false;
        }

        private bool IsNonEmptyNode(TreeTableViewNode node)
        {
            System.Diagnostics.Debug.Assert(node != null);
            HotkeysNode hotkey = (HotkeysNode)_ttvHotkeys.GetModelNode(node);
            // Casts the model node without a check, so every view node must map to a HotkeysNode.
            return !hotkey.IsEmpty;
        }

        private int FirstSelectedNodeIndex()
        {
            int iMin = int.MaxValue;
            foreach (TreeTableViewNode viewNode in _ttvHotkeys.SelectedNodes)
            {
                if (IsNonEmptyNode(viewNode))
                    iMin = Math.Min(viewNode.Index, iMin);
            }

            // With no non-empty row selected this returns int.MinValue, which never passes the
            // greater-than-zero test for moving up.
            return iMin == int.MaxValue ? int.MinValue : iMin;
        }

        private int LastSelectedNodeIndex()
        {
            int iMax = int.MinValue;
            foreach (TreeTableViewNode viewNode in _ttvHotkeys.SelectedNodes)
            {
                if (IsNonEmptyNode(viewNode))
                    iMax = Math.Max(viewNode.Index, iMax);
            }

            // With no non-empty row selected this returns int.MaxValue, which never passes the
            // upper-bound test for moving down.
            return iMax == int.MinValue ? int.MaxValue : iMax;
        }

        /// <summary>
        /// Packs a position into the control's edit-offset format: the offset sits in the low 16
        /// bits and the lowest 6 bits of the local id in bits 16 to 21. Offset 5 with id bits 3
        /// gives 0x30005, which is then combined with the length.
        /// </summary>
        static class SelectionPositionHelper
        {
            public static long CalculatePositionForSelect(long lLocalPositionId, short sOffset, int nLength)
            {
                int x = sOffset;
                x |= (int)((lLocalPositionId & 0x3F) << 16);
                return ControlPositionHelper.CombinePosition(x, nLength);
            }

            public static long CalculatePositionForGetSelection(long lPositionFromControl, out short sOffset, out int nLength)
            {
                int x;
                ControlPositionHelper.SplitPosition(lPositionFromControl, out x, out nLength);
                // The reverse of the packing above: 0x30005 splits into offset 5 and id bits 3.
                sOffset = (short)(x & 0xFFFF);
                long l = (x >> 16) & 0x3F;
                return l;
            }
        }

        #endregion

        #region designer

        /// <summary>
        /// Builds a multi-select, editable tree-table with up and down buttons and tooltips loaded
        /// from resources. Selection changes refresh the button states, and the button clicks run
        /// the move actions.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HotkeysEditor));
            this._ttvHotkeys = new TreeTableView();
            this._btnUp = new Button();
            this._Images = new ImageList(this.components);
            this._btnDown = new Button();
            this._toolTip = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _ttvHotkeys
            // 
            resources.ApplyResources(this._ttvHotkeys, "_ttvHotkeys");
            this._ttvHotkeys.BackColor = SystemColors.Window;
            this._ttvHotkeys.BorderStyle = BorderStyle.Fixed3D;
            this._ttvHotkeys.DoNotShrinkColumnsAutomatically = true;
            this._ttvHotkeys.GridLines = true;
            this._ttvHotkeys.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttvHotkeys.HideSelection = true;
            this._ttvHotkeys.ImmediateEdit = true;
            this._ttvHotkeys.Indent = 20;
            this._ttvHotkeys.KeepColumnWidthsAdjusted = true;
            this._ttvHotkeys.Model = null;
            this._ttvHotkeys.MultiSelect = true;
            this._ttvHotkeys.Name = "_ttvHotkeys";
            this._ttvHotkeys.OpenEditOnDblClk = true;
            this._ttvHotkeys.ReadOnly = false;
            this._ttvHotkeys.Scrollable = true;
            this._ttvHotkeys.ShowLines = false;
            this._ttvHotkeys.ShowPlusMinus = false;
            this._ttvHotkeys.ShowRootLines = false;
            this._ttvHotkeys.SelectionChanged += new EventHandler(this._ttvHotkeys_SelectionChanged);
            // 
            // _btnUp
            // 
            resources.ApplyResources(this._btnUp, "_btnUp");
            this._btnUp.ImageList = this._Images;
            this._btnUp.Name = "_btnUp";
            this._toolTip.SetToolTip(this._btnUp, resources.GetString("_btnUp.ToolTip"));
            this._btnUp.UseVisualStyleBackColor = true;
            this._btnUp.Click += new EventHandler(this._btnUp_Click);
            // 
            // _Images
            // 
            this._Images.ImageStream = (ImageListStreamer)resources.GetObject("_Images.ImageStream");
            this._Images.TransparentColor = Color.Transparent;
            this._Images.Images.SetKeyName(0, "ArrowUp.ico");
            this._Images.Images.SetKeyName(1, "ArrowDown.ico");
            // 
            // _btnDown
            // 
            resources.ApplyResources(this._btnDown, "_btnDown");
            this._btnDown.ImageList = this._Images;
            this._btnDown.Name = "_btnDown";
            this._toolTip.SetToolTip(this._btnDown, resources.GetString("_btnDown.ToolTip"));
            this._btnDown.UseVisualStyleBackColor = true;
            this._btnDown.Click += new EventHandler(this._btnDown_Click);
            // 
            // HotkeysEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._btnDown);
            this.Controls.Add(this._btnUp);
            this.Controls.Add(this._ttvHotkeys);
            this.Name = "HotkeysEditor";
            this._toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
        }

        #endregion

        #region private vars

        /// <summary>
        /// Null until the first reload and replaced on every reload; the view's Model is kept
        /// pointing at it.
        /// </summary>
        private HotkeysModel _model = null;

        private PELTELOR.ElreVia.Core.Objects.IEditor _baseEditor;
        private IHotkeysConfigurationProvider _configProvider;
        private IAvailableHotkeysProvider _availableHotkeys;

        /// <summary>
        /// Created once per control and cleared on every reload, so undo history never spans two
        /// models.
        /// </summary>
        private IUndoManager _undoMgr = (IUndoManager)ComponentManager.Singleton.CreateInstance(new Guid("{80B00ACE-B8B1-454a-83F8-F96F29308EC6}"));

        /// <summary>
        /// Set by Reload while the control is hidden; OnVisibleChanged reads it and clears it.
        /// </summary>
        private bool _bReloadOnShown;

        private IContainer components;
        private TreeTableView _ttvHotkeys;
        private Button _btnUp;
        private ImageList _Images;
        private ToolTip _toolTip;
        private Button _btnDown;
        #endregion
    }
}
