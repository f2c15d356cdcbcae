using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer
{
    [AssociatedOnlineHelpTopic("core.ApplicationComposer.Editor.chm::/ac_hmi.htm")]
    internal partial class GenVisuEditor : UserControl, IModuleInstanceSubeditor, IPrintableEx
    {
        #region Members

        /// <summary>
        /// Delegate yielding the module instance being edited; it is null until Reload is called,
        /// so handlers must not run before that.
        /// </summary>
        private GetModuleInstanceObj m_getObj;

        private DefaultTreeTableModel m_model;

        private IUndoManager4 m_undoManager;

        #endregion

        /// <summary>
        /// Construct the editor for generation settings (of GenVisu).
        /// </summary>
        public GenVisuEditor()
        {
            InitializeComponent();

            // Initialise members
            m_getObj = null;
            m_model = new DefaultTreeTableModel();
            // The undo history is local to this editor and is cleared on every Reload.
            m_undoManager = ObjHelper.CreateUndoManager();

            // Configure TreeTableView: Setup header columns of the treetableview
            m_model.AddColumn(Strings.SubEd_Visu_Col_Target,        // Full name of embedded visu including target
                              HorizontalAlignment.Left,
                              EVTargetRenderer.Singleton,
                              EVTargetEditor.Singleton,
                              true);

            m_ttv.Model = m_model;
            
            AdjustColumnWidth();
        }

        #region IModuleInstanceSubeditor methods

        /// <summary>
        /// Get this control.
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }
        
        /// <summary>
        /// Reload the control from the instance object.
        /// </summary>
        public void Reload(GetModuleInstanceObj getObj, GetToplevelInstances getToplevel)
        {
            m_getObj = getObj;
            // Passes false to the delegate throughout this editor, including where the instance is
            // changed.
            IModuleInstanceObject i = m_getObj(false);
            IModule m = i.MetaData;
            // Old actions refer to the previous instance, so they must not survive a reload.
            m_undoManager.Clear();

            // Configure TreeTableView: Setup header columns of the treetableview
            if (m_model.ColumnCount == 2)
            {
                // The template column depends on the module's declaration, so it is rebuilt on
                // each reload; column 0 stays.
                m_model.RemoveColumn(1);
            }
            
            // Column: Template names (for "fixed embedded visu references")
            List<string> vs = ListH.Create(GenH.VisuDecl(m).EmbeddedVisus);
            // This must be done in the editor, because different "visu declaration templates" 
            // in the Simulate configuration or Project -> Settings -> Visualization Profiles page 
            // may bring different values for embedded visus.
            m_model.AddColumn(Strings.SubEd_Visu_Col_Template,      // Template/Visu to use
                              HorizontalAlignment.Left,
                              new FixedChoiceTreeTableViewRenderer(vs),
                              new FixedChoiceTreeTableViewEditor(vs),
                              true);
            
            // Build new rows for table of embedded visus
            RefillEmbeddedVisus();

            // Set the available values and the selected current value of page visu
            m_cbPageVisu.SelectedIndexChanged -= OnPageVisuChanged;
            // Index 0 is always the "none" entry, which OnPageVisuChanged maps to an empty string.
            // The handler is detached so filling the list records no undo action.
            VisuEdH.RefreshItems(
                m_cbPageVisu,
                Fun.Join(Fun.Tuple(Strings.SubEd_Visu_None), GenH.VisuDecl(m).PageVisus),
                GenH.GetPageVisu(i));
            m_cbPageVisu.SelectedIndexChanged += OnPageVisuChanged;
            
            // Set the toplevel tab checkbox
            m_cbToplevelTab.CheckedChanged -= OnToplevelTabChanged;
            // Detached handler keeps this programmatic set from creating an undo action.
            m_cbToplevelTab.Checked = GenH.VisuToplevelTab(i);
            m_cbToplevelTab.CheckedChanged += OnToplevelTabChanged;

            // Adding an embedding needs at least one declared embedded visu to use as its default.
            m_llAddEmbedding.Enabled = vs.Count != 0;
        }

        /// <summary>
        /// Build new rows for table of embedded visus.
        /// </summary>
        private void RefillEmbeddedVisus()
        {
            IModuleInstanceObject i = m_getObj(false);
            // Nodes hold no data of their own; each row reads its entry by position, so only the
            // count matters here.
            m_model.ClearRootNodes();
            EmbeddedVisuNode tn;
            foreach (IEmbeddedVisuInfo evi in GenH.GetEmbeddedVisus(i))
            {
                tn = new EmbeddedVisuNode(m_model, m_getObj, m_undoManager);
                m_model.AddRootNode(tn);
            }

            AdjustColumnWidth();
        }

		/// <summary>
		/// Undo and redo are refused while a compound action, undo or redo is in progress, to avoid
		/// reentrant changes to the history.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid gdCommand)
		{
			if (gdCommand == CmdGuids.EditUndo)
			{
				return m_undoManager.CanUndo && !m_undoManager.InCompoundAction && !m_undoManager.InUndo && !m_undoManager.InRedo;
			}
			else if (gdCommand == CmdGuids.EditRedo)
			{
				return m_undoManager.CanRedo && !m_undoManager.InCompoundAction && !m_undoManager.InUndo && !m_undoManager.InRedo;
			}

            if (gdCommand == CmdGuids.EditDelete)
            {
                // Delete applies only while the table has focus, so the command does not remove
                // rows when another control is active.
                return CanRemoveEmbeddedVisus();
            }

			return false;
		}

		public void ExecuteStandardCommand(Guid gdCommand)
		{
			if (gdCommand == CmdGuids.EditUndo)
			{
				m_undoManager.Undo();
			}
			else if (gdCommand == CmdGuids.EditRedo)
			{
				m_undoManager.Redo();
			}
            else if (gdCommand == CmdGuids.EditDelete)
            {
                RemoveSelectedEmbeddedVisus();
            }
		}
        #endregion

        /// <summary>
        /// Text selection is not supported; the request is ignored.
        /// </summary>
		public void Select(uint uiPosition, int nLength)
		{
            // Ignore quietly
		}

        /// <summary>
        /// There is no text selection; an empty selection at position 0 is returned.
        /// </summary>
		public void GetSelection(out uint uiPosition, out int nLength)
		{
            // No text cursor to collect
            uiPosition = 0;
            nLength = 0;
		}

        private bool CanRemoveEmbeddedVisus()
        {
            // Requires focus inside the table as well as a selection.
            return m_ttv.ContainsFocus && m_ttv.SelectedNodes.Count != 0;
        }

        /// <summary>
        /// Remove the embedded visus that belong to the currently selected rows.
        /// </summary>
        private void RemoveSelectedEmbeddedVisus()
        {
            // Selected nodes are converted to row indices; the int.MinValue argument is passed to
            // Fun.Map alongside the mapping.
            DeleteEmbeddedVisu(
                Fun.Map(
                    n => m_ttv.GetRowOfNode(n),
                    int.MinValue,
                    Fun.Cast<TreeTableViewNode>(m_ttv.SelectedNodes)));
        }

        /// <summary>
        /// Adjust the width of all columns.
        /// </summary>
        private void AdjustColumnWidth()
        {
            // Uses != as the bound, so ColumnCount must not change during the loop.
            for (int i = 0; i != m_model.ColumnCount; i++)
            {
                m_ttv.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// Handle manual change of page visu. 
        /// </summary>
        private void OnPageVisuChanged(object sender, EventArgs e)
        {
            // Index 0 is the "none" entry and is stored as an empty page visu.
            string stPageVisu = m_cbPageVisu.SelectedIndex == 0 ? 
                "" : (string)m_cbPageVisu.SelectedItem;
            IModuleInstanceObject i = m_getObj(false);
            // Undoable operation
            DoAndRecord(
                VisuEdH.ActionSetPageVisu(
                    m_getObj, 
                    stPageVisu, 
                    GenH.GetPageVisu(i), 
                    OnPageVisuChangedCB));
        }

        /// <summary>
        /// Handle (re)setting of page visu by refreshing the selection of the combobox.
        /// </summary>
        private void OnPageVisuChangedCB(string stPageVisuNew)
        {
            // Maps an empty name back to the "none" entry; a name not in the list leaves the
            // selection as it is.
            int nSelIdx = -1;
            string stSel = (stPageVisuNew == "" ? Strings.SubEd_Visu_None : stPageVisuNew);
            for (int ii = 0; nSelIdx == -1 && ii != m_cbPageVisu.Items.Count; ii++)
            {
                if (stSel == (string)m_cbPageVisu.Items[ii])
                {
                    nSelIdx = ii;
                }
            }
            if (nSelIdx != -1 && nSelIdx != m_cbPageVisu.SelectedIndex)
            {
                // Detaching avoids recording a second undo action while undo or redo updates the
                // combobox.
                m_cbPageVisu.SelectedIndexChanged -= OnPageVisuChanged;
                m_cbPageVisu.SelectedIndex = nSelIdx;
                m_cbPageVisu.SelectedIndexChanged += OnPageVisuChanged;
            }
        }

        /// <summary>
        /// Handle manual change of toplevel tab checkbox.
        /// </summary>
        private void OnToplevelTabChanged(object sender, EventArgs e)
        {
            bool bToplevelTab = m_cbToplevelTab.Checked;
            IModuleInstanceObject i = m_getObj(false);
            // Undoable operation
            DoAndRecord(
                VisuEdH.ActionSetToplevelTab(
                    m_getObj,
                    bToplevelTab,
                    GenH.VisuToplevelTab(i), 
                    OnToplevelTabChangedCB));
        }

        /// <summary>
        /// Handle (re)setting of toplevel tab checkbox by refreshing it.
        /// </summary>
        private void OnToplevelTabChangedCB(bool bNew)
        {
            // Detached so undo or redo updating the checkbox does not record a new action.
            m_cbToplevelTab.CheckedChanged -= OnToplevelTabChanged;
            if (bNew != m_cbToplevelTab.Checked)
            {
                m_cbToplevelTab.Checked = bNew;
            }
            m_cbToplevelTab.CheckedChanged += OnToplevelTabChanged;
        }

        /// <summary>
        /// Execute an undoable action and register it with the undo/redo mechanism.
        /// </summary>
        /// <param name="a">The action to execute and register.</param>
        private void DoAndRecord(IUndoableAction a)
        {
            // Applies the action first and records it afterwards; if Redo throws, nothing is added
            // to the history.
            a.Redo();
            m_undoManager.AddAction(a);
        }

        /// <summary>
        /// Handle MouseDown events in the list of embedded visus for the context menu.
        /// </summary>
        private void m_ttv_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                TreeTableViewNode tn = m_ttv.GetNodeAt(e.X, e.Y);
                if (tn != null)
                {
                    // Right-click on empty space shows no menu.
                    int iRow = m_ttv.GetRowOfNode(tn);
                    ShowContextMenu(iRow, new Point(e.X, e.Y));
                }
            }
        }

        /// <summary>
        /// Show the context menu for the list of embedded visus.
        /// </summary>
        private void ShowContextMenu(int iRow, Point pnt)
        {
            MenuItem mi1 = new MenuItem(Strings.SubEd_Visu_Cmd_Delete, ContextMenu_DeleteEmbeddedVisu);
            // The row index travels in Tag; it is the row at the time of the click, so the data
            // must not change before the menu item is chosen.
            mi1.Tag = iRow;
            ContextMenu cm = new ContextMenu(Fun.ToArr(Fun.Tuple(mi1)));
            cm.Show(m_ttv, pnt);
        }

        /// <summary>
        /// Delete-Command in the context menu.
        /// </summary>
        private void ContextMenu_DeleteEmbeddedVisu(object sender, EventArgs e)
        {
            MenuItem mi = (MenuItem)sender;
            int iRow = (int)mi.Tag;
            DeleteEmbeddedVisu(Fun.Tuple(iRow));
        }

        /// <summary>
        /// Delete the embedded visus that belong to the specified row(s) of the list.
        /// </summary>
        private void DeleteEmbeddedVisu(IEnumerable<int> rows)
        {
            IModuleInstanceObject i = m_getObj(false);
            ICollection<IEmbeddedVisuInfo> evisAll = GenH.GetEmbeddedVisus(i);
            List<IEmbeddedVisuInfo> evisRem = new List<IEmbeddedVisuInfo>();
            // Keeps every entry whose position is not in rows; indices outside the list are
            // ignored and duplicates have no extra effect.
            int idx = 0;
            foreach (IEmbeddedVisuInfo evi in evisAll)
            {
                if (!Fun.Exists(rows, ii => ii == idx))
                {
                    evisRem.Add(evi);
                }
                idx++;
            }
            // Undoable operation
            DoAndRecord(
                VisuEdH.ActionSetEmbeddedVisus(
                    m_getObj,
                    evisRem,
                    RefillEmbeddedVisus));
        }

        /// <summary>
        /// Add a new embedded visu. Initialise the target as empty and the visu name
        /// with the first one of the available possibilities. Do nothing if
        /// there is not even one possibility of embedding a visu.
        /// </summary>
        private void m_llAddEmbedding_Click(object sender, EventArgs e)
        {
            IModuleInstanceObject i = m_getObj(false);
            ICollection<string> possibleInits = GenH.VisuDecl(i.MetaData).EmbeddedVisus;
            if (possibleInits.Count != 0)
            {
                // New entries take the first declared embedded visu and an empty target.
                string stVisuName = Fun.First(possibleInits);
                List<IEmbeddedVisuInfo> newEvis = ListH.Create(GenH.GetEmbeddedVisus(i));
                // Id chosen as unused among the current entries, before the new one is added.
                uint uiId = GetFreeId(newEvis);
                // Target is simply ""
                newEvis.Add(new EmbeddedVisuInfo(uiId, "", stVisuName));
                // Undoable operation
                IUndoableAction action = 
                    VisuEdH.ActionSetEmbeddedVisus(
                        m_getObj, 
                        newEvis, 
                        RefillEmbeddedVisus);
                DoAndRecord(action);
            }
        }

        /// <summary>
        /// Get a free link id for current set of embedded visualisations.
        /// </summary>
        private static uint GetFreeId(IEnumerable<IEmbeddedVisuInfo> evis)
        {
            // Collects the link ids of all entries; the 0u argument is passed to Fun.Map alongside
            // the mapping.
            return VisuH.GetFreeId(Fun.Map(evi => evi.LinkId, 0u, evis), new VisuH.UintClass());
        }

        /// <summary>
        /// Create a print painter for printing the document.
        /// </summary>
        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            // Position and length are ignored; the whole instance is printed.
            return new HMIPrinter(m_getObj(false));
        }

        /// <summary>
        /// When the control is validated, stop editing the focused cell.
        /// </summary>
        private void m_ttv_OnValidated(object sender, EventArgs e)
        {
            int c;
            TreeTableViewNode tn = m_ttv.GetFocusedNode(out c);
            // Ends an open cell edit when the control is validated, passing false to EndEdit.
            if (tn != null && tn.IsEditing(c))
            {
                tn.EndEdit(c, false);
            }
        }

    }
}
