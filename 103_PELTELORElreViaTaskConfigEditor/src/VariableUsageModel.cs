/*
 * Builds a cross-reference table from a compiled application, showing which non-constant,
 * non-retentive variables each task reads or writes. SetCompileContext walks the parse tree of
 * each non-library, non-hidden signature that has a compiled POU, using VariableVisitor. It merges
 * the collected access flags into one VariableUsageNode per variable, keyed by packed signature
 * and variable ids, and records a TaskDeployment for each task that references the scanning POU.
 * Refill then rebuilds the TreeTableView: three fixed columns plus one per visible task, then the
 * rows, then the saved widths and the last sort. Task visibility lives in a set on the model that
 * nodes query for their usage count, and the context menu toggles that set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using TD.SandBar;
using System.Runtime.InteropServices;
using System.Drawing;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    /// <summary>
    /// One table row per used variable. It is a read-only leaf with no children, and its cells are
    /// computed on request from the signature, the variable and the per-task access map. Because of
    /// this, a Refill that only changes task visibility needs no new nodes.
    /// </summary>
    public class VariableUsageNode : ITreeTableNode2
    {
        /// <summary>
        /// Fixed column layout: three leading columns, then task columns from index 3 on, each
        /// carrying its task index in the column Tag.
        /// </summary>
        public const int COLIDX_VARNAME = 0;
        public const int COLIDX_TYPE = 1;
        public const int COLIDX_USAGECOUNT = 2;
        public const int COLIDX_FIRSTTASK = 3;

        VariableUsageModel _model;
        IVariable _variable;
        ISignature _signature;
        /// <summary>
        /// Keyed by byte task id from the task reference lists of the POUs that access this
        /// variable; it is filled by VariableUsageModel.SetCompileContext through the TaskIds
        /// property.
        /// </summary>
        Dictionary<byte, TaskDeployment> _taskIds;

        public VariableUsageNode(VariableUsageModel model, ISignature signature, IVariable variable)
        {
            _model = model;
            _signature = signature;
            _variable = variable;
            _taskIds = new Dictionary<byte, TaskDeployment>();
        } // VariableUsageNode

        public Dictionary<byte, TaskDeployment> TaskIds
        {
            get { return _taskIds; }
        }

        public bool HasChildren
        {
            get { return false; }
        } // HasChildren

        public int ChildCount
        {
            get { return 0; }
        } // ChildCount

        /// <summary>
        /// Every cell comes back as a string, because VariableUsageColumnComparer casts the values
        /// to string and compares them as text.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_VARNAME:
                    // The name is qualified as signature name dot variable name, e.g. a variable
                    // Count in POU Main gives "Main.Count"; this same text is what the
                    // cross-reference search receives.
                    return _signature.OrgName + "." + _variable.OrgName;

                case COLIDX_TYPE:
                    return _variable.Type.ToString();

                case COLIDX_USAGECOUNT:
                    // Only tasks that are currently shown are counted. For example, a variable
                    // used by tasks 0 and 2 with task 2 hidden gives "1", so the count follows the
                    // context menu without recomputing _taskIds.
                    int nUsageCount = 0;
                    foreach (byte byTaskId in _taskIds.Keys)
                    {
                        int nTaskId = byTaskId;
                        if (_model.IsTaskVisible(nTaskId))
                        {
                            nUsageCount++;
                        } // if
                    } // foreach
                    return nUsageCount.ToString();

                default:
                    {
                        // Only task columns carry a Tag; the three fixed columns are handled by
                        // the cases above.
                        TreeTableViewColumn tableColumn = _model.GetColumn(nColumnIndex);
                        if (tableColumn.Tag == null)
                        {
                            return string.Empty;
                        } // if ColumnTag

                        // The tag is an index into the model's task array, so the byte task ids
                        // from the reference list are matched against array positions.
                        int nColumnTag = (int)tableColumn.Tag;
                        foreach (byte byTaskId in _taskIds.Keys)
                        {
                            if (byTaskId == nColumnTag)
                            {
                                TaskDeployment taskDeployment = _taskIds[byTaskId];
                                // A deployment with neither flag set falls through this chain to
                                // the empty string at the end, as does a task that never touches
                                // the variable.
                                if (taskDeployment.Read && taskDeployment.Write)
                                {
                                    return "rw";
                                }
                                else if (taskDeployment.Read)
                                {
                                    return "r";
                                }
                                else if (taskDeployment.Write)
                                {
                                    return "w";
                                }
                            } // if TaskId == ColumnTag
                        } // foreach
                    } // default
                    break;
            } // switch

            return string.Empty;
        } // GetValue

        public void SetValue(int nColumnIndex, object value)
        {
        } // SetValue

        #region ITreeTableNode Members

        /// <summary>
        /// A leaf owns no children, so no node can be found.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        } // GetIndex

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        } // SwapChildren

        /// <summary>
        /// No index is valid, because ChildCount is always 0.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        } // GetChild

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        } // IsEditable

        public ITreeTableNode Parent
        {
            get { return null; }
        } // parent

        public string GetToolTipText(int nColumnIndex)
        {
            return null;
        }

        #endregion

    } // class VariableUsageNode

    /// <summary>
    /// Per-task access summary for one variable. Read and Write stay settable so that later
    /// accesses from other POUs in the same task can be merged in.
    /// </summary>
    public class TaskDeployment
    {
        /// <summary>
        /// 255 is only a field default; the sole constructor overwrites it.
        /// </summary>
        byte _byTaskId = 255;
        bool _bRead = false;
        bool _bWrite = false;

        public TaskDeployment(byte byTaskId, bool bRead, bool bWrite) { _byTaskId = byTaskId; _bRead = bRead; _bWrite = bWrite; }
        public byte TaskId { get { return _byTaskId; } }
        public bool Read { get { return _bRead; } set { _bRead = value; } }
        public bool Write { get { return _bWrite; } set { _bWrite = value; } }
    } // class TaskDeployment

    /// <summary>
    /// Collects the combined access flags of each variable referenced in one parse tree, keyed by a
    /// 64-bit value built from the signature id and the variable id.
    /// </summary>
    public class VariableVisitor : IVariableVisitor
    {
        private LDictionary<ulong, AccessFlag> _dictVars;

        public VariableVisitor()
        {
            _dictVars = new LDictionary<ulong, AccessFlag>();
        }

        public LDictionary<ulong, AccessFlag> Variables
        {
            get { return _dictVars; }
        }

        /// <summary>
        /// This field is static, so every visitor instance writes through the same union. visit
        /// writes both int halves and reads m_ulong right after as the key.
        /// </summary>
        private static Int64Union s_union = Int64Union.Empty();

        public void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope)
        {
            // Variables with a negative signature id or variable id are skipped and never reach
            // the dictionary.
            if (variable.VariableId >= 0 && variable.SignatureId >= 0)
            {
                s_union.m_int0 = variable.SignatureId;
                s_union.m_int1 = variable.VariableId;
                // Repeated hits on one variable OR their flags together, so a read followed by a
                // write yields both Read and Write.
                if (_dictVars.ContainsKey(s_union.m_ulong))
                {
                    _dictVars[s_union.m_ulong] |= access;
                }
                else
                {
                    _dictVars[s_union.m_ulong] = access;
                }
            } // if (variable.VariableId >= 0 && variable.SignatureId >= 0)
        } // visit

    } // class VariableVisitor

    /// <summary>
    /// Tree-table model behind the variable usage view; _tasks, _hsVisibleTasks and
    /// _alVariableUsages are the state that Refill turns into columns and rows.
    /// </summary>
    public class VariableUsageModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Guid der CrossReferenceView
        /// </summary>
        public static readonly Guid GUID_CROSSREFERENCEVIEW = new Guid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");

        /// <summary>
        /// Die TreeTable auf der diese Daten dargestellt werden
        /// </summary>
        private TreeTableView _ttv;

        /// <summary>
        /// Die Tasks, die in diesem Projekt definiert sind
        /// </summary>
        private ITaskInfo[] _tasks;

        /// <summary>
        /// bei welchen TaskIds soll die Information angezeigt werden
        /// </summary>
        private HashSet<int> _hsVisibleTasks = new HashSet<int>();

        /// <summary>
        /// Einzelne Variablenverwendungen
        /// </summary>
        private List<VariableUsageNode> _alVariableUsages = new List<VariableUsageNode>();

        /// <summary>
        /// Checksums of the last processed compile. uint.MaxValue means nothing has been processed
        /// yet, so the first usable context is always rebuilt unless it reports exactly these
        /// values.
        /// </summary>
        private uint _uiCheckSumCode = uint.MaxValue;
        private uint _uiCheckSumData = uint.MaxValue;

        /// <summary>
        /// Speichert die Spalte, nach welcher zuletzt sortiert worden ist
        /// </summary>
        private int _iColumnIndexSorted = -1;

        /// <summary>
        /// Speichert die Sortierrichtung der letzten Sortierung
        /// </summary>
        private bool _bSortedAscending = false;

        /// <summary>
        /// The ascending icon is added first and the descending icon second, giving image indices 0
        /// and 1, which SortByColumn derives from SortState.
        /// </summary>
        public VariableUsageModel(TreeTableView ttv)
        {
            _ttv = ttv;
            ImageList imglst = new ImageList();
            imglst.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.Ascending.ico"));
            imglst.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.Descending.ico"));
            _ttv.SmallImageList = imglst;
        } // VariableUsageModel


        /// <summary>
        /// Only an ICompileContext10 supplies the checksums, task list and signatures used here.
        /// Any other context, null included, empties the view and shows incompleteLabel. Every path
        /// except the unchanged-checksum return ends in Refill.
        /// </summary>
        public void SetCompileContext(ICompileContext comconIn, Label incompleteLabel)
        {
            if (comconIn is ICompileContext10)
            {
                incompleteLabel.Hide();

                // Prüfen, ob neu compiliert worden ist.
                // example: external compilation via command line
                ICompileContext10 comcon = comconIn as ICompileContext10;
                // A checksum of 0 never counts as a match, so such a context is always rebuilt.
                if (comcon.CheckSumCode != 0 &&
                    comcon.CheckSumData != 0 &&
                    comcon.CheckSumCode == _uiCheckSumCode &&
                    comcon.CheckSumData == _uiCheckSumData)
                {
                    return; // The application has not been compiled since last handling
                }
                _uiCheckSumCode = comcon.CheckSumCode;
                _uiCheckSumData = comcon.CheckSumData;

                // only call this, if something has been compiled, otherwise old information already exists
                // otherwise this caused PEW in clients due to the copying of the task informations
                if (!TasksEqual(_tasks, comcon.AllTasks))
                {
                    // The task names differ in count, order or text, so the new list is adopted
                    // and every task is made visible again, which discards the user's hidden set.
                    // When the names are equal, the set is kept.
                    _tasks = comcon.AllTasks;

                    _hsVisibleTasks.Clear();

                    // Alle Tasks in _hsVisibleTasks aktivieren
                    for (int i = 0; i < _tasks.Length; i++)
                    {
                        // Visibility is stored by array index, the same number later used as the
                        // column Tag and matched against byte task ids.
                        _hsVisibleTasks.Add(i);
                    }
                } // if (!TasksEqual(_tasks, comcon.AllTasks))


                // Rows are always rebuilt from scratch, even when the task list is unchanged.
                _alVariableUsages.Clear();
                Int64Union errUnion = Int64Union.Empty();



                // One node exists per packed variable key across all POUs, so a variable used in
                // several POUs gathers every caller's tasks in a single row.
                Dictionary<ulong, VariableUsageNode> dictUsedVariables = new Dictionary<ulong, VariableUsageNode>();

                ISignature[] asigs = comcon.AllSignatures;
                foreach (ISignature sig in asigs)
                {
                    // Only POUs outside libraries and not hidden under ForceShow_All are scanned.
                    // A library variable can still appear when such a POU uses it, because rows
                    // are keyed by the used variable, not by the caller.
                    if (string.IsNullOrEmpty(sig.LibraryPath) && 
                        !APEnvironment.LanguageModelMgr.IsHiddenSignature(sig, GUIHidingFlags.ForceShow_All))
                    {
                        ICompiledPOU compiledPOU = comcon.GetCompiledPOUById(sig.Id);
                        if ((compiledPOU != null))
                        {
                            // Tasks come from the scanning POU, not from the variable's own
                            // signature: a variable gets a task entry because code running in that
                            // task touches it.
                            byte[] abyTasks = sig.TaskReferenceList;
                            IScope scope = comcon.CreateIScope(sig.Id);

                            VariableVisitor visitor = new VariableVisitor();
                            APEnvironment.LanguageModelUtilities.CompileUtils.VisitAllVariables(visitor, compiledPOU.ParseTree);

                            LDictionary<ulong, AccessFlag> vars = visitor.Variables;
                            foreach (ulong ulVariableId in vars.Keys)
                            {
                                // This splits the key back into its parts: m_int0 is the signature
                                // id and m_int1 the variable id, as VariableVisitor stored them.
                                // The signature is then resolved through this POU's scope.
                                errUnion.m_ulong = ulVariableId;
                                ISignature sigUsed = scope[errUnion.m_int0];
                                if (sigUsed != null)
                                {
                                    IVariable variableUsed = sigUsed[errUnion.m_int1];
                                    // Compiler-defined variables are dropped here, and constants
                                    // and retentive variables are dropped by the next check.
                                    if (variableUsed != null && !variableUsed.GetFlag(VarFlag.CompilerDefined))
                                    {
                                        if (variableUsed.GetFlag(VarFlag.Constant) == false && variableUsed.GetFlag(VarFlag.Retentive) == false)
                                        {
                                            VariableUsageNode nodeVariableUsage = null;
                                            if (!dictUsedVariables.ContainsKey(ulVariableId))
                                            {
                                                nodeVariableUsage = new VariableUsageNode(this, sigUsed, variableUsed);
                                                dictUsedVariables[ulVariableId] = nodeVariableUsage;
                                            }
                                            else
                                            {
                                                nodeVariableUsage = dictUsedVariables[ulVariableId];
                                            } // if (!dictUsedVariables.ContainsKey(ulVariableId))


                                            bool bReadAccess = false;
                                            bool bWriteAccess = false;
                                            // The visitor's flags are reduced to two booleans:
                                            // Read sets read access, while Write or the whole
                                            // ReadWrite flag sets write access.
                                            AccessFlag acflgVariable = vars[ulVariableId];
                                            if ((acflgVariable & AccessFlag.Read) == AccessFlag.Read)
                                            {
                                                bReadAccess = true;
                                            } // if AccessRead

                                            if ((acflgVariable & AccessFlag.Write) == AccessFlag.Write ||
                                                (acflgVariable & AccessFlag.ReadWrite) == AccessFlag.ReadWrite)
                                            {
                                                bWriteAccess = true;
                                            } // if AccessWrite || AccessReadWrite

                                            // Merging only ever sets flags to true. If POU A in
                                            // task 1 reads x and POU B in task 1 writes x, task 1
                                            // shows "rw" for x.
                                            Dictionary<byte, TaskDeployment> taskIds = nodeVariableUsage.TaskIds;
                                            foreach (byte byTaskId in abyTasks)
                                            {
                                                if (!taskIds.ContainsKey(byTaskId))
                                                {
                                                    taskIds[byTaskId] = new TaskDeployment(byTaskId, bReadAccess, bWriteAccess);
                                                }
                                                else
                                                {
                                                    if (bReadAccess)
                                                    {
                                                        taskIds[byTaskId].Read = true;
                                                    } // if ReadAccess
                                                    if (bWriteAccess)
                                                    {
                                                        taskIds[byTaskId].Write = true;
                                                    } // if WriteAccess
                                                } // if (!taskIds.ContainsKey(byTaskId))
                                            } // foreach taskId
                                        } // if !(constant || retain)
                                    } // if variableUsed != null
                                } // if sigUsed != null
                            } // foreach vars.Keys
                        } // if compiledPOU != null
                    } // if no library signature and not hidden
                } // foreach signature
                // Row order follows the dictionary's enumeration until Refill reapplies a
                // remembered sort.
                _alVariableUsages.AddRange(dictUsedVariables.Values);
            }
            else
            {
                // Without a usable compile context everything is emptied. The checksums go back to
                // uint.MaxValue so the next context rebuilds.
                this._tasks = new ITaskInfo[0];
                this._hsVisibleTasks.Clear();
                this._alVariableUsages.Clear();
                this._uiCheckSumCode = uint.MaxValue;
                this._uiCheckSumData = uint.MaxValue;
                incompleteLabel.Show();
            }
            Refill();
        } // SetCompileContext

        /// <summary>
        /// Feststellen, ob die übergebene uiTaskID angezeigt werden soll
        /// </summary>
        /// <param name="nTaskId">Task ID</param>
        /// <returns>true, wenn Task angezeigt werden soll, ansonsten false</returns>
        public bool IsTaskVisible(int nTaskId)
        {
            return _hsVisibleTasks.Contains(nTaskId);
        }

        /// <summary>
        /// Task lists are equal only if they have the same length and the same task name at each
        /// index. Null on either side counts as different, so the first call always adopts the new
        /// list.
        /// </summary>
        private static bool TasksEqual(ITaskInfo[] tasks1, ITaskInfo[] tasks2)
        {
            if (tasks1 == null || tasks2 == null) return false;
            if (tasks1.Length != tasks2.Length) return false;

            for (int i = 0; i < tasks1.Length; i++)
            {
                if (tasks1[i].TaskName != tasks2[i].TaskName) return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds all columns and rows while keeping the user's layout: fixed column widths by
        /// index, task column widths by task index, and the last sort.
        /// </summary>
        private void Refill()
        {
            // -1 marks a column that does not exist yet; the finally block replaces it with a
            // default width.
            int widthCol0 = _ttv.Columns.Count > VariableUsageNode.COLIDX_VARNAME ? _ttv.Columns[VariableUsageNode.COLIDX_VARNAME].Width : -1;
            int widthCol1 = _ttv.Columns.Count > VariableUsageNode.COLIDX_TYPE ? _ttv.Columns[VariableUsageNode.COLIDX_TYPE].Width : -1;
            int widthCol2 = _ttv.Columns.Count > VariableUsageNode.COLIDX_USAGECOUNT ? _ttv.Columns[VariableUsageNode.COLIDX_USAGECOUNT].Width : -1;
            Dictionary<int, int> dictTaskCols = new Dictionary<int, int>();
            if (_ttv.Columns.Count > VariableUsageNode.COLIDX_FIRSTTASK)
            {
                // Task column widths are saved under their Tag. If hiding task 1 moves task 2 from
                // column 5 to column 4, task 2 still keeps its width.
                for (int nColumn = VariableUsageNode.COLIDX_FIRSTTASK; nColumn < this.UnderlyingModel.ColumnCount; nColumn++)
                {
                    object tag = GetColumn(nColumn).Tag;
                    dictTaskCols.Add((int)tag, _ttv.Columns[nColumn].Width);
                }
            }

            TreeTableViewColumn colSort = null;
            // Only a sort on a column above index 0 is remembered here, so a sort by variable name
            // is not reapplied.
            if (_iColumnIndexSorted > 0 && _iColumnIndexSorted < this.ColumnCount)
            {
                colSort = GetColumn(_iColumnIndexSorted);
            }

            try
            {
                _ttv.BeginUpdate();
                _ttv.SuspendLayout();
                // Columns are removed from the last index down, so the indices still to be removed
                // stay valid during the loop.
                this.UnderlyingModel.ClearRootNodes();
                for (int nIndex = this.UnderlyingModel.ColumnCount - 1; nIndex >= 0; nIndex--)
                {
                    this.UnderlyingModel.RemoveColumn(nIndex);
                }

                this.UnderlyingModel.AddColumn(Resources.Variables, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
                this.UnderlyingModel.AddColumn(Resources.Type, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
                this.UnderlyingModel.AddColumn(Resources.UsageCount, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

                for (int nColIndex = 0; nColIndex < _tasks.Length; nColIndex++)
                {
                    if (IsTaskVisible(nColIndex))
                    {
                        int nColumnIndex = this.UnderlyingModel.AddColumn(_tasks[nColIndex].TaskName, HorizontalAlignment.Center, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
                        // The Tag ties the column to its task index, which GetValue, the width
                        // restore and the sort restore all rely on.
                        GetColumn(nColumnIndex).Tag = nColIndex;
                    }
                }

                foreach (VariableUsageNode nodeVarUsage in _alVariableUsages)
                {
                    this.UnderlyingModel.AddRootNode(nodeVarUsage);
                }
            }
            finally
            {
                // restore sizes
                _ttv.Columns[VariableUsageNode.COLIDX_VARNAME].Width = widthCol0 > 0 ? widthCol0 : 250;
                _ttv.Columns[VariableUsageNode.COLIDX_TYPE].Width = widthCol1 > 0 ? widthCol1 : 150;
                _ttv.Columns[VariableUsageNode.COLIDX_USAGECOUNT].Width = widthCol2 > 0 ? widthCol2 : 80;
                // This runs in finally, so sizes and sort are restored even if the rebuild throws.
                // Task columns without a saved width, such as a task made visible again, get 80.
                for (int nColumn = VariableUsageNode.COLIDX_FIRSTTASK; nColumn < this.UnderlyingModel.ColumnCount; nColumn++)
                {
                    int nTaskId = (int)GetColumn(nColumn).Tag;
                    _ttv.Columns[nColumn].Width = dictTaskCols.ContainsKey(nTaskId) ? dictTaskCols[nTaskId] : 80;
                }

                // A task column is looked up again by task index because its position may have
                // shifted. If that task is now hidden, GetColumnByTaskId returns -1 and no sort is
                // applied.
                if (colSort != null)
                {
                    int column = _iColumnIndexSorted;
                    if (colSort.Tag != null)
                    {
                        int nTaskId = (int)colSort.Tag;
                        column = GetColumnByTaskId(nTaskId);
                    }
                    if (column > 0)
                    {
                        // SortByColumn toggles the direction when it gets the column it already
                        // stores, so flipping first keeps the previous direction. If the task
                        // column moved to another index, SortByColumn starts ascending instead.
                        _bSortedAscending = !_bSortedAscending;
                        SortByColumn(column);
                    }
                }

                _ttv.ResumeLayout();
                _ttv.EndUpdate();
            }
        }

        /// <summary>
        /// Shows a popup with one checkable entry per task plus a cross-reference entry, then
        /// applies whichever entry was chosen; nothing is shown when there are no tasks.
        /// </summary>
        public void DoContextMenu(Point pt)
        {
            MenuBar menub = new MenuBar();
            MenuBarItem menibarProblems = new MenuBarItem(string.Empty);

            if (_tasks == null || _tasks.Length == 0)
            {
                return;
            }

            MenuButtonItem mibTaskId = null;
            for (int taskId = 0; taskId < _tasks.Length; taskId++)
            {
                mibTaskId = new MenuButtonItem(_tasks[taskId].TaskName);
                mibTaskId.Tag = taskId;
                mibTaskId.Enabled = true;
                // The Tag is the task index, which the int branch below uses to toggle visibility.
                mibTaskId.Checked = IsTaskVisible(taskId);
                mibTaskId.BeginGroup = false;
                mibTaskId.Icon = null;
                menibarProblems.Items.Add(mibTaskId);
            } // foreach

            mibTaskId = new MenuButtonItem(Resources.BrowseCrossRefs);
            mibTaskId.Tag = "BrowseCrossRefs";
            // This entry is enabled only when exactly one row is selected, as decided by
            // GetSelectedNode.
            mibTaskId.Enabled = GetSelectedNode() != null;
            mibTaskId.Checked = false;
            mibTaskId.BeginGroup = true;
            mibTaskId.Icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.CrossRefSmall.ico");
            menibarProblems.Items.Add(mibTaskId);

            menub.Items.Add(menibarProblems);

            // Show returns the clicked item, or null when the menu closes without a choice.
            MenuButtonItem mibPerformed = menibarProblems.Show(_ttv, pt);
            if (mibPerformed == null)
            {
                return;
            }


            if (mibPerformed.Tag is int)
            {
                int taskId = (int)(mibPerformed.Tag);
                // Checked still holds the state shown before the click, so an unchecked task
                // becomes visible and a checked one is hidden.
                if (!mibPerformed.Checked)
                {
                    _hsVisibleTasks.Add(taskId);
                }
                else
                {
                    _hsVisibleTasks.Remove(taskId);
                }
                // Refill rebuilds the task columns; the nodes stay as they are, because usage
                // counts read the visible set on demand.
                Refill();
            } // if mibPerformed.Tag is int
            else if (mibPerformed.Tag is string)
            {
                string stTag = (string)(mibPerformed.Tag);
                if (stTag=="BrowseCrossRefs")
                {
                    VariableUsageNode node = GetSelectedNode();
                    if (node != null)
                    {
                        // The search uses the qualified text from column 0, e.g. "Main.Count".
                        BrowseCrossReferences((string)node.GetValue(VariableUsageNode.COLIDX_VARNAME));
                    } // if node
                } // if BrowseCrossRefs
            } // if mibPerformed.Tag is string
        } // DoContextMenu

        private VariableUsageNode GetSelectedNode()
        {
            // No selection, or more than one selected row, yields null, which also disables the
            // cross-reference entry.
            if (_ttv.SelectedNodes.Count == 1)
            {
                return _ttv.GetModelNode(_ttv.SelectedNodes[0]) as VariableUsageNode;
            }
            else
            {
                return null;
            }
        }

        internal void BrowseCrossReferences(string stVariable)
        {
            // If the frame returns nothing, or a view of another type, the search is skipped.
            CrossReferenceView.ICrossReferenceView crp = APEnvironment.Engine.Frame.OpenView(GUID_CROSSREFERENCEVIEW, null) as CrossReferenceView.ICrossReferenceView;
            if (crp != null)
            {
                crp.PerformSearchForSymbol(stVariable);
            }
        }

        /// <summary>
        /// Maps a task index to its current column. Fixed columns have no Tag and are passed over,
        /// and -1 means the task has no visible column.
        /// </summary>
        private int GetColumnByTaskId(int nTaskId)
        {
            for (int nColumn = 0; nColumn < this.ColumnCount; nColumn++)
            {
                TreeTableViewColumn col = this.GetColumn(nColumn);
                if (col.Tag != null && (int)(col.Tag) == nTaskId)
                {
                    return nColumn;
                }
            }
            return -1;
        }

        /// <summary>
        /// Verwaltet die Sortierrichtung und den Colissortet-Status der ttv
        /// </summary>
        /// <param name="iColumnIndex">der Index der Spalte nach welcher sortiert werden soll</param>
        public void SortByColumn(int iColumnIndex)
        {
            // Clicking the same column again flips the direction; a new column always starts
            // ascending.
            if (_iColumnIndexSorted == iColumnIndex)
                _bSortedAscending = !_bSortedAscending;
            else
            {
                _iColumnIndexSorted = iColumnIndex;
                _bSortedAscending = true;
            }

            this.UnderlyingModel.Sort(this.UnderlyingModel.Sentinel, false, new VariableUsageColumnComparer(iColumnIndex, _bSortedAscending));

            // Hier noch die Images setzen
            for (int i = 0; i < _ttv.Columns.Count; i++)
            {
                if (i == _iColumnIndexSorted)
                {
                    // Ascending (1) minus 1 gives image 0 and Descending (2) minus 1 gives image
                    // 1, matching the order the icons were added in the constructor.
                    if (_bSortedAscending)
                        _ttv.Columns[i].ImageIndex = (int)SortState.Ascending - 1;
                    else
                        _ttv.Columns[i].ImageIndex = (int)SortState.Descending - 1;
                }
                else
                {
                    // All other headers lose their icon and are reset to left alignment, including
                    // task columns that were added centered.
                    _ttv.Columns[i].ImageIndex = -1;
                    _ttv.Columns[i].TextAlign = HorizontalAlignment.Left;
                }
            } // foreach
        } // SortByColumn

        /// <summary>
        /// Returns true when either the variable or its signature is hidden under ForceShow_All.
        /// </summary>
        private bool IsHiddenVariable(IVariable var, ISignature sign)
        {
            GUIHidingFlags hidingflags = GUIHidingFlags.ForceShow_All;

            if (APEnvironment.LanguageModelMgr.IsHiddenVariable(var, hidingflags)) return true;
            if (APEnvironment.LanguageModelMgr.IsHiddenSignature(sign, hidingflags)) return true;
            return false;
        }
    } // class VariableUsageModel

    /// <summary>
    /// Implicit values are 0, 1 and 2; SortByColumn subtracts 1 from them to get image list
    /// indices.
    /// </summary>
    public enum SortState
    {
        Unknown,
        Ascending,
        Descending
    }

    /// <summary>
    /// Orders VariableUsageNode rows by the string each one returns from GetValue for a single
    /// column.
    /// </summary>
    class VariableUsageColumnComparer : IComparer
    {
        private int _iColumn = -1;
        private bool _bAscending = true;

        public VariableUsageColumnComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        } // VariableUsageColumnComparer

        public int Compare(object o1, object o2)
        {
            // The same reference on both sides short-circuits to 0 without reading any cells.
            if (o1 == o2)
            {
                return 0;
            }

            VariableUsageNode p1 = (VariableUsageNode)o1;
            VariableUsageNode p2 = (VariableUsageNode)o2;
            string x1 = (string)p1.GetValue(_iColumn);
            string x2 = (string)p2.GetValue(_iColumn);
            if (_bAscending)
            {
                // string.CompareTo compares using the current culture; descending order just swaps
                // the operands.
                return x1.CompareTo(x2);
            }
            else
            {
                return x2.CompareTo(x1);
            }
        } // Compare
    } // class VariableUsageColumnComparer

    public enum VarType : byte
    {
        VT_TIME = 0,
        VT_DWORD = 1,
        VT_DINT = 2,
        VT_INT = 3,
        VT_STATE = 4
    } // enum VarType
} // namespace PELTELOR.ElreVia.TaskConfigEditor
