/*
 * Edits the persistence group list of a module instance and routes every change through an undo
 * manager. Reload stores the object accessor, clears the undo history and calls Refill, which
 * shows either a persistence manager's excluded groups or a persistence channel's groups in the
 * embedded PersistenceGroupControl. When that control raises GroupAdded or GroupRemoved, the
 * handlers build undoable actions that write the stored list through PersistenceInstanceData and
 * then call Refill, so the list box is rebuilt from storage. PersistenceEditorFactory decides when
 * the editor is offered, and PersistencePrinter renders the same list for printing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// The PersistenceEditor is used to edit lists of strings
	/// </summary>
    public class PersistenceEditor : UserControl, IModuleInstanceSubeditor, IPrintableEx
    {
        #region Fields, ctor

        /// <summary>
        /// Accessor for the edited instance, set by Reload. false asks for a read view and true for
        /// a writable one, which the actions check for null. It is null until Reload, so Refill,
        /// the group handlers and CreatePrintPainter need Reload to have run first.
        /// </summary>
        private GetModuleInstanceObj       m_getObj;
        private IUndoManager4              m_undoManager;

        private IContainer                 components = null;
        private GroupBox                   m_gp;
        private PersistenceGroupControl    m_pgs;

        public PersistenceEditor()
        {
            m_getObj       = null;
            m_undoManager  = ObjHelper.CreateUndoManager();
            InitializeComponent();
            // These events are the only source of undo actions here. PersistenceGroupControl.Fill
            // raises neither event, so Refill records nothing.
            m_pgs.GroupAdded += OnGroupAdded;
            m_pgs.GroupRemoved += OnGroupRemoved;
        }

        #endregion

        #region IModuleInstanceSubeditor implementation

        public void Reload(GetModuleInstanceObj getObj, GetToplevelInstances getToplevel)
        {
            m_getObj = getObj;
            // Recorded actions captured the previous accessor, so the history is dropped before
            // the new object is shown; otherwise undo could act on the old instance.
            m_undoManager.Clear();
            Refill();
        }

        #region Fill list box

        private void Refill()
        {
            IModuleInstanceObject mio = m_getObj(false);
            // Manager is tested before channel. An instance that is neither leaves the list box
            // and the group box title unchanged.
            if (LMH.IsPersistenceManager(mio))
            {
                IList<string> groups = LMH.GetExcludedGroups(mio);
                m_pgs.Fill(groups);
                m_gp.Text = Strings.SubEd_Persist_ExclGroups;
            }
            else if (LMH.IsPersistenceChannel(CompileInfo.Singleton, mio))
            {
                IList<string> groups = LMH.GetGroups(mio);
                m_pgs.Fill(groups);
                m_gp.Text = Strings.SubEd_Persist_Groups;
            }
        }

        #endregion

        public Control Control
        {
            get { return this; }
        }

        public bool CanExecuteStandardCommand(Guid gdCommand)
        {
            if (gdCommand == CmdGuids.EditUndo)
            {
                // Undo and Redo are refused while the manager is already inside a compound action,
                // an undo or a redo, so a command cannot re-enter it mid-step.
                return
                    m_undoManager.CanUndo &&
                    !m_undoManager.InCompoundAction &&
                    !m_undoManager.InUndo &&
                    !m_undoManager.InRedo;
            }
            if (gdCommand == CmdGuids.EditRedo)
            {
                return
                    m_undoManager.CanRedo &&
                    !m_undoManager.InCompoundAction &&
                    !m_undoManager.InUndo &&
                    !m_undoManager.InRedo;
            }
            if (gdCommand == CmdGuids.EditDelete)
                return m_pgs.CanDelete();
            return false;
        }
        public void ExecuteStandardCommand(Guid gdCommand)
        {
            // Any command other than undo, redo and delete throws InvalidOperationException, so
            // callers should ask CanExecuteStandardCommand first.
            if (gdCommand == CmdGuids.EditUndo)
                m_undoManager.Undo();
            else if (gdCommand == CmdGuids.EditRedo)
                m_undoManager.Redo();
            else if (gdCommand == CmdGuids.EditDelete)
                m_pgs.RemoveSelected();
            else
                throw new InvalidOperationException("");
        }

        /// <summary>
        /// The editor has no positional selection. Select ignores its arguments, and GetSelection
        /// always reports position 0 with length 0.
        /// </summary>
        public void Select(uint uiPosition, int nLength)
        {
        }
        public void GetSelection(out uint uiPosition, out int nLength)
        {
            uiPosition = 0;
            nLength    = 0;
        }

        #endregion

        #region List control reactions

        /// <summary>
        /// Runs after the control has already put the new name into its sorted list box, so
        /// m_pgs.Groups includes it and e.Index is its sorted position.
        /// </summary>
        private void OnGroupAdded(object sender, EventArgsGroup e)
        {
            IModuleInstanceObject mio = m_getObj(false);
            PersistenceInstanceData data = LMH.GetPersistenceInstanceData(mio);
            // Null means the instance stores no list of its own yet, so the whole visible list is
            // recorded. First an empty stored list is created, then each item is inserted in list
            // box order, each as its own undo step. For example, if A and B are shown and the user
            // adds C, the steps are AddGroupList followed by inserts at 0, 1 and 2.
            if (data.Groups == null)
            {
                // record complete list
                List<string> items = ListH.Create(m_pgs.Groups);
                DoAndRecord(ActionAddGroupList(m_getObj, Refill));
                int i = 0;
                // re-insert old items followed by current one
                foreach (string stItem in items)
                {
                    DoAndRecord(ActionInsertGroup(m_getObj, i, stItem, Refill));
                    i ++;
                }
            }
            else
            {
                // only insert at current position
                string stItem = Fun.Nth(e.Index, m_pgs.Groups);
                // Storage mirrors the sorted list box, so the name goes in at the same index it
                // took there.
                DoAndRecord(ActionInsertGroup(m_getObj, e.Index, stItem, Refill));
            }
        }

        private void OnGroupRemoved(object sender, EventArgsGroup e)
        {
            IModuleInstanceObject mio = m_getObj(false);
            PersistenceInstanceData data = LMH.GetPersistenceInstanceData(mio);
            if (data.Groups == null)
            {
                // With no stored list yet, the complete list is recorded as on an add, which
                // writes the removal to storage.
                OnGroupAdded(sender, e);
            }
            else
            {
                // Reversing the insert means Redo removes the entry at e.Index and Undo puts the
                // same name back. The name is read from storage before removal. Indices stay
                // aligned because RemoveSelected removes from the highest index down.
                DoAndRecord(UndoAction.Reverse(ActionInsertGroup(m_getObj, e.Index, data.Groups[e.Index], Refill)));
            }
        }
        /// <summary>
        /// Builds the action that creates or drops the stored group list. AddGroups is paired with
        /// RemoveGroups, each followed by refresh, and both do nothing when no writable object is
        /// returned.
        /// </summary>
        public static IUndoableAction
            ActionAddGroupList(GetModuleInstanceObj getObj, Proc0 refresh)
        {
            return new UndoActionEditor(
                delegate
                {
                    IModuleInstanceObject mioW = getObj(true);
                    if (mioW != null)
                    {
                        PersistenceInstanceData data = LMH.GetPersistenceInstanceData(mioW);
                        data.AddGroups();
                        refresh();
                    }
                },
                delegate
                {
                    IModuleInstanceObject mioW = getObj(true);
                    if (mioW != null)
                    {
                        PersistenceInstanceData data = LMH.GetPersistenceInstanceData(mioW);
                        data.RemoveGroups();
                        refresh();
                    }
                },
                Strings.SubEd_Persist_Act_AddGroupList,
                Strings.SubEd_Persist_Act_RemoveGroupList
            );
        }
        /// <summary>
        /// Applies the action once through Redo and only then records it, so every action recorded
        /// here has already been performed.
        /// </summary>
        private void DoAndRecord(IUndoableAction a)
        {
            a.Redo();
            m_undoManager.AddAction(a);
        }
        /// <summary>
        /// Pairs InsertGroup at idx with RemoveGroup at idx, each followed by refresh. Both need
        /// the stored list to exist, which is why OnGroupAdded records ActionAddGroupList first
        /// when there is none.
        /// </summary>
        public static IReversableUndoableAction
            ActionInsertGroup(GetModuleInstanceObj getObj, int idx, string stGroupName, Proc0 refresh)
        {
            return new UndoActionEditor(
                delegate
                {
                    IModuleInstanceObject mioW = getObj(true);
                    if (mioW != null)
                    {
                        PersistenceInstanceData data = LMH.GetPersistenceInstanceData(mioW);
                        data.InsertGroup(idx, stGroupName);
                        refresh();
                    }
                },
                delegate
                {
                    IModuleInstanceObject mioW = getObj(true);
                    if (mioW != null)
                    {
                        PersistenceInstanceData data = LMH.GetPersistenceInstanceData(mioW);
                        data.RemoveGroup(idx);
                        refresh();
                    }
                },
                Strings.SubEd_Persist_Act_InsertGroup,
                Strings.SubEd_Persist_Act_RemoveGroup
            );
        }

        #endregion
        #region IPrintableEx implementation

        /// <summary>
        /// Position and length are ignored; the whole list of the current instance is printed.
        /// </summary>
        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            return new PersistencePrinter(m_getObj(false));
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PersistenceEditor));
            m_gp  = new GroupBox();
            m_pgs = new PersistenceGroupControl();
            m_gp.SuspendLayout();
            SuspendLayout();
            // 
            // m_gp
            // 
            m_gp.Controls.Add(m_pgs);
            resources.ApplyResources(m_gp, "m_gp");
            m_gp.Name = "m_gp";
            m_gp.TabStop = false;
            // 
            // m_pgs
            // 
            resources.ApplyResources(m_pgs, "m_pgs");
            m_pgs.Name = "m_pgs";
            // 
            // PersistenceEditor
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_gp);
            Name = "PersistenceEditor";
            m_gp.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }

	/// <summary>
	/// Factory for <see cref="PersistenceEditor"/> objects.
	/// </summary>
    class PersistenceEditorFactory : IModuleInstanceSubeditorFactory
    {
        public static Guid TheGuid
        {
            get {  return new Guid("{6A3B1B67-0434-4202-9CE7-F45D7F0AEA27}"); }
        }

        #region IModuleInstanceSubeditorFactory implementation

        public Guid SubeditorGuid
        {
            get { return TheGuid; }
        }
        public string GetDisplayName(IModuleInstanceObject mio)
        {
            return Strings.SubEd_Persist_DisplayName;
        }
        /// <summary>
        /// Offered only for instances with metadata that are persistence managers or channels and
        /// that GenH.IsInPool does not report as pooled.
        /// </summary>
        public bool IsVisible(IModuleInstanceObject mio)
        {
            return
                mio.MetaData != null &&
                (
                    LMH.IsPersistenceManager(mio) ||
                    LMH.IsPersistenceChannel(CompileInfo.Singleton, mio)
                ) &&
                !GenH.IsInPool(mio)
			;
        }
        public IModuleInstanceSubeditor Create()
        {
            return new PersistenceEditor();
        }
        /// <summary>
        /// The position text is one fixed string, and positions compare as plain unsigned numbers.
        /// </summary>
        public string GetPositionText(IModuleInstanceObject mio, uint uiPosition)
        {
            return Strings.SubEd_Persist_PositionText;
        }
        public int ComparePositions(uint uiPosition1, uint uiPosition2)
        {
            return uiPosition1.CompareTo(uiPosition2);
        }

        #endregion
    }
    /// <summary>
    /// Printer object for <see cref="PersistenceEditor"/> objects.
    /// </summary>
    public class PersistencePrinter : IPrintPainterEx
    {
        private IModuleInstanceObject m_mio;
        private SynPrint              m_synPrint;

        /// <summary>
        /// Builds all chunks up front: a bold title line, then one line per group name. An instance
        /// that is neither manager nor channel yields no chunks and zero lines.
        /// </summary>
        public PersistencePrinter(IModuleInstanceObject mio)
        {
            m_mio = mio;
            ArrayList chunk = new ArrayList();
            int iChunkLine = 0;
            if (LMH.IsPersistenceManager(m_mio))
            {
                IList<string> excludedGroups = LMH.GetExcludedGroups(m_mio);
                SynPrintH.AddToChunk(chunk, Strings.Print_PERSIST_MAN, null, SynPrintH.BOLD, iChunkLine);
                SynPrintH.AddLineBreakToChunk(chunk, ref iChunkLine);
                AddStringList(chunk, excludedGroups, ref iChunkLine);
            }
            else if (LMH.IsPersistenceChannel(CompileInfo.Singleton, m_mio))
            {
                IList<string> groups = LMH.GetGroups(mio);
                SynPrintH.AddToChunk(chunk, Strings.Print_PERSIST_CHAN, null, SynPrintH.BOLD, iChunkLine);
                SynPrintH.AddLineBreakToChunk(chunk, ref iChunkLine);
                AddStringList(chunk, groups, ref iChunkLine);
            }
            SynPrintChunk[] chunkA = new SynPrintChunk[chunk.Count];
            chunk.CopyTo(chunkA);
            m_synPrint = new SynPrint(chunkA, SynPrintH.SnyPrintProperties(), 0, iChunkLine);
        }

        /// <summary>
        /// Each string becomes a regular-weight chunk on the current line, and iLine advances by
        /// one line break per entry.
        /// </summary>
        public void AddStringList(ArrayList chunk, IEnumerable<string> strs, ref int iLine)
        {
            foreach (string stArgument in strs)
            {
                SynPrintH.AddToChunk(chunk, stArgument, "\t", SynPrintH.REGULAR, iLine);
                SynPrintH.AddLineBreakToChunk(chunk, ref iLine);
            }
        }

        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            if (m_synPrint != null)
                return m_synPrint.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
            else
            {
                nConsumedHeight = -1;
                return false;
            }
        }
    }
}
