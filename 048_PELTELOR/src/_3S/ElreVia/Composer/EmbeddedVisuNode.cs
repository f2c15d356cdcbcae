/*
 * Each row of the embedded-visu table is shown as a leaf node here, and the node stores no visu
 * data itself. Every read calls the instance delegate again and picks the entry at the row's
 * position (Nr) among the model sentinel's children. That position is used as an index into the
 * instance's embedded-visu collection, so node order must match collection order. Edits become
 * undoable actions. Each action is applied once and then recorded, and it refreshes the table
 * through RefreshTTV.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Representation of a treenode (a row in the treeview) corresponding to an embedded visu. 
    /// </summary>
    internal class EmbeddedVisuNode : ITreeTableNode
    {
        private ITreeTableModel m_model;

        /// <summary>
        /// Called with false on every access, so the row always reflects the instance's current
        /// state.
        /// </summary>
        private GetModuleInstanceObj m_getObj;

        private IUndoManager4 m_undoManager;

        public EmbeddedVisuNode(ITreeTableModel model, GetModuleInstanceObj getObj, IUndoManager4 undoManager)
        {
            m_model = model;
            m_getObj = getObj;
            m_undoManager = undoManager;
        }

        #region ITreeTableNode Members

        /// <summary>
        /// Rows are leaves, so there are no children, and GetIndex returns -1 for any node.
        /// </summary>
        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Column 0 yields the target string. Column 1 yields an integer position rather than a
        /// name, which is the same form SetValue expects back.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            IEmbeddedVisuInfo evi = VisuDecl;
            switch (nColumnIndex)
            {
                case 0: // Target
                    return VisuDecl.Target;
                case 1: // Template that is related to visu
                    IModuleInstanceObject i = m_getObj(false);
                    IModule m = i.MetaData;
                    // For example, if the declaration's EmbeddedVisus list is ["A","B","C"] and
                    // this row's visu name is "B", the cell value is 1.
                    return Fun.FindFirstEqIdx(evi.VisuName, GenH.VisuDecl(m).EmbeddedVisus);
                default:
                    return null;
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Only the two columns handled by SetValue are editable; any other column throws there.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == 0 || nColumnIndex == 1;
        }

        public ITreeTableNode Parent
        {
            get
            {
                // Every row is added as a root node, so the model's sentinel is each row's parent.
                return m_model.Sentinel;
            }
        }

        /// <summary>
        /// Cause a refresh of the model, which also refreshes the treeTable view.
        /// </summary>
        private void RefreshTTV()
        {
            // The event names the parent, this row's index and this node, so the view can redraw
            // that row.
            TreeTableModelEventArgs e = new TreeTableModelEventArgs(Parent, Nr, this);
            m_model.RaiseChanged(e);
        }

        /// <summary>
        /// Change the embedded visus that are targeted at this row (more generally: node).
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == 0) // target
            {
                string stTargetNew = (string)value;
                IUndoableAction action = VisuEdH.ActionSetEmbeddedTarget(
                                            m_getObj, 
                                            Nr, 
                                            stTargetNew, 
                                            RefreshTTV); 
                // The action is applied before it is recorded, so the undo manager only ever holds
                // actions that have already taken effect.
                action.Redo();
                m_undoManager.AddAction(action);
            }
            else if (nColumnIndex == 1) // template index
            {
                int iTemplateIdxNew = (int)value;
                IModuleInstanceObject i = m_getObj(false);
                IModule m = i.MetaData;
                // This maps the chosen index back to a name, so index 1 with ["A","B","C"] stores
                // "B".
                string stVisuNew = Fun.Nth(iTemplateIdxNew, GenH.VisuDecl(m).EmbeddedVisus);
                IUndoableAction action = VisuEdH.ActionSetEmbeddedVisu(
                                            m_getObj, 
                                            Nr, 
                                            stVisuNew,
                                            RefreshTTV);
                action.Redo();
                m_undoManager.AddAction(action);
            }
            else
            {
                throw new InvalidOperationException("Column is not writable");
            }
        }

        /// <summary>
        /// No tree structure needed here (all embedded rows have no child).
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion

        private int Nr
        {
            get
            {
                // The position is looked up again on each access, so it stays correct after rows
                // are rebuilt, as long as node order matches the instance's collection order.
                return Parent.GetIndex(this);
            }
        }

        /// <summary>
        /// Query declared information about embedded visus for the currently selected row.
        /// </summary>
        private IEmbeddedVisuInfo VisuDecl
        {
            get
            {
                // The collection is fetched again each time, so no stale copy survives an undo or
                // redo.
                ICollection<IEmbeddedVisuInfo> evis = GenH.GetEmbeddedVisus(
                    m_getObj(false));
                return Fun.Nth(Nr, evis);
            }
        }

        /// <summary>
        /// Query corresponding IModuleInstance.
        /// </summary>
        public IModuleInstance Instance
        {
            get
            {
                return m_getObj(false);
            }
        }


    }

}
