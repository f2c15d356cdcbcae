/*
 * Shows the Input and Output subsections of an extension module declaration's Io section as a flat
 * table, and edits them by rewriting the declaration text held in ExtDeclData. Reload builds one
 * IoDeclNode row per subsection and lists the messages that lie inside the Io section of this
 * object. New, delete and move actions first call the GetExtMDeclObj delegate with true and stop
 * if it returns null. They then open a compound edit on ExtDeclData and change its text by
 * character index. A row's index always equals the subsection's position in GetIoSections, and
 * every action maps rows back to text by that position. m_iSelectedIo holds the row that the next
 * Reload should reselect.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer
{
    [AssociatedOnlineHelpTopic("core.ApplicationComposer.Editor.chm::/ac_IO_extension_module.htm")]
    class ExtMDeclIoEditor : UserControl, IExtMDeclTabEditor
    {
        /// <summary>
        /// Root nodes are added in GetIoSections order, so a row's Index is the ordinal of its
        /// Input/Output subsection.
        /// </summary>
        private DefaultTreeTableModel m_model;

        /// <summary>
        /// m_getObj, m_ed and m_mosTL are null until the first Reload. m_getObj is called with
        /// false to read the object and with true before an edit; a null result cancels the edit.
        /// </summary>
        private GetExtMDeclObj m_getObj;
        private ExtDeclData m_ed;
        /// <summary>
        /// The textlist used for new Io names and descriptions; it may be null, and then the
        /// default textlist name is used.
        /// </summary>
        private IMetaObjectStub m_mosTL;

        /// <summary>
        /// Set to -1 here for no pending reselection. Edit actions set it to the row to select
        /// after the text changes. Reload does not reset it, so the same row is selected again on
        /// later reloads.
        /// </summary>
        private int m_iSelectedIo;

        private IContainer components;
        private ColumnHeader Position;
        private ListView m_lvMessages;
        private Button m_btDelete;
        private Button m_btNew;
        private Button m_btDown;
        private Button m_btUp;
        private TreeTableView m_ttv;
        private Label m_lbMessages;
        private ColumnHeader Message;

        public ExtMDeclIoEditor()
        {
            InitializeComponent();

            m_model = new DefaultTreeTableModel();

            m_getObj = null;
            m_ed = null;
            m_mosTL = null;
            m_iSelectedIo = -1;
            // The column order 0 to 5 must match the cases in IoDeclNode.GetValue. Only Name and
            // Desc (columns 2 and 3) use the textlist renderer and editor and pass true, which
            // matches IoDeclNode.IsEditable.
            this.m_model.AddColumn(Strings.Editor_ExtMDecl_Param_Col_Id,
                                   HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                                   TextBoxTreeTableViewEditor.TextBox, false);
            this.m_model.AddColumn(Strings.Editor_ExtMDecl_Io_Col_Dir,
                                   HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                                   TextBoxTreeTableViewEditor.TextBox, false);
            this.m_model.AddColumn(Strings.Editor_ExtMDecl_Param_Col_Name,
                                   HorizontalAlignment.Left, TextlistEntryRenderer.Singleton, TextlistEditor.Singleton, true);
            this.m_model.AddColumn(Strings.Editor_ExtMDecl_Param_Col_Desc,
                                   HorizontalAlignment.Left, TextlistEntryRenderer.Singleton, TextlistEditor.Singleton, true);
            this.m_model.AddColumn(Strings.Editor_ExtMDecl_Param_Col_Variable,
                                   HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                                   TextBoxTreeTableViewEditor.TextBox, false);
            this.m_model.AddColumn(Strings.Editor_ExtMDecl_Param_Col_Type,
                                   HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                                   TextBoxTreeTableViewEditor.TextBox, false);
            this.m_ttv.Model = m_model;
            AdjustColumnWidth();

        }

        public void Reload(GetExtMDeclObj getObj, ExtDeclData ed, IMetaObjectStub mosTL)
        {
            m_getObj = getObj;
            m_ed = ed;
            m_mosTL = mosTL;

            // The object is read only to filter messages by project handle and object guid below.
            IExtensionModuleDeclObject eo = m_getObj(false);

            m_model.ClearRootNodes();
            foreach (ISec s in GetIoSections(m_ed.MDecl))
            {
                IModuleIoDecl iod = null;
                // Links the compiled module's Io declaration whose Id equals the section target,
                // ignoring case. iod stays null when there is no module or no match, and the type
                // column then shows an empty string.
                if (ed.Module != null) iod = Fun.Find(iod_ => GenH.StrEqCI(s.SecSyn.Target, iod_.Id), m_ed.Module.Ios);
                IoDeclNode ion = new IoDeclNode(m_model, s, CompileInfo.Singleton, ed.Module != null? ed.Module.FBDeclaration : null, iod, m_ed.Messages);
                m_model.AddRootNode(ion);
            }
            // Reselects the row after the rebuild; -1 skips this.
            if (m_iSelectedIo != -1) SelectIo(m_iSelectedIo);

            AdjustColumnWidth();

            m_lvMessages.BeginUpdate();
            m_lvMessages.Items.Clear();
            foreach (IMsg m in m_ed.Messages)
            {
                ISourcePos pos = m.Position;
                // Only messages positioned in this declaration object are considered; the others
                // belong to other objects.
                if (pos.ProjectHandle == eo.MetaObject.ProjectHandle && pos.ObjectGuid == eo.MetaObject.ObjectGuid)
                {
                    LCSel sel = new LCSel(m_ed.DeclText, pos.PositionId, pos.Offset, (int)pos.Length);
                    if (IsSelectionInside(sel))
                    {
                        // The second column holds the Id of the Io subsection containing the
                        // message. It is an empty string when the message is inside the Io section
                        // but in no Input/Output subsection, which SelectIoById depends on.
                        string[] items = { ExtMDeclParamEditor.MsgToStr(m), GetIoId(sel) };

                        m_lvMessages.Items.Add(new ListViewItem(items));
                    }
                }
            }
            m_lvMessages.EndUpdate();
        }

        /// <summary>
        /// Yields the entries of the "Io" section named Input or Output (ignoring case), in the
        /// order of sec.Entries. It yields nothing when there is no Io section. The cast assumes
        /// that such entries are sections.
        /// </summary>
        static IEnumerable<ISec> GetIoSections(IMDecl mdcl)
        {
            ISec sec = MDH.GetSec(mdcl, "Io");
            if (sec != null)
            {
                foreach (IEntry entry in sec.Entries)
                {
                    if (GenH.StrEqCI("Input", entry.EntrySyn.Name) || GenH.StrEqCI("Output", entry.EntrySyn.Name))
                    {
                        yield return (ISec)entry;
                    }
                }
            }
        }

        /// <summary>
        /// Returns "" when sel lies in none of the Io subsections.
        /// </summary>
        string GetIoId(LCSel sel)
        {
            ISec s;
            int nIo = GetIoNrAtSel(sel, out s);
            if (nIo == -1) return "";
            return s.SecSyn.Target;
        }

        private void SelectIo(int iIoNr)
        {
            ParamEditor.SelectTTVRowCol(m_ttv, iIoNr, 0);
        }

        /// <summary>
        /// The counter mirrors the row index, because rows are built in the same enumeration order.
        /// An unknown Id selects nothing.
        /// </summary>
        private void SelectIoById(string stIoId)
        {
            if (m_ed == null || m_ed.MDecl == null) return;
            int iIoNr = 0;
            foreach (ISec s in GetIoSections(m_ed.MDecl))
            {
                if (GenH.StrEqCI(stIoId, s.SecSyn.Target))
                {
                    SelectIo(iIoNr);
                    return;
                }
                iIoNr++;
            }
        }

        #region IExtMDeclTabEditor Members

        public bool CanDelete
        {
            // m_ttv_SelectionChanged enables the Delete button whenever at least one row is
            // selected, so this reports the same condition.
            get { return m_btDelete.Enabled; }
        }

        public void Delete()
        {
            DeleteSelectedIos();
        }

        public Control Control
        {
            get { return this; }
        }

        public bool IsSelectionInside(LCSel sel)
        {
            // Returns false before the first Reload, or when the declaration has no Io section.
            if (m_ed == null || m_ed.MDecl == null) return false;
            ISec s = MDH.FindSec(m_ed.MDecl, "Io", "");
            if (s == null) return false;
            return SelH.IsInside(m_ed, sel, s.SecSyn.Pos);
        }

        public void Select(LCSel sel)
        {
            ISec s;
            // When sel is in no subsection, iIo is -1 and SelectIo receives -1.
            int iIo = GetIoNrAtSel(sel, out s);
            SelectIo(iIo);
        }

        /// <summary>
        /// Returns the 0-based ordinal of the first subsection whose position contains sel, with
        /// that section as sec. It returns -1 and null when no subsection contains sel.
        /// </summary>
        private int GetIoNrAtSel(LCSel sel, out ISec sec)
        {
            sec = null;
            int iIo = -1;
            int iSec = 0;
            foreach (ISec s in GetIoSections(m_ed.MDecl))
            {
                if (SelH.IsInside(m_ed, sel, s.SecSyn.Pos))
                {
                    iIo = iSec;
                    sec = s;
                    break;
                }
                iSec++;
            }
            return iIo;
        }

        public LCSel GetSelection()
        {
            SelectedTreeTableViewNodeCollection sel = m_ttv.SelectedNodes;
            if (sel.Count == 0) return null;

            TreeTableViewNode r = sel[0];
            // The first selected row is mapped back to its subsection through its index.
            ISec s = Fun.Nth(r.Index, GetIoSections(m_ed.MDecl));

            return SelH.SelFromEntry(s);
        }
        #endregion



        private void AdjustColumnWidth()
        {
            for (int i = 0; i != m_model.ColumnCount; ++i)
            {
                m_ttv.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// Collects the character start and length of each selected subsection, then removes them
        /// from the highest start down inside one compound edit. iIo starts at ChildCount and
        /// becomes the smallest selected index. For example, with rows 1 and 3 selected, row 1 is
        /// reselected afterwards and shows the subsection that followed the deleted ones.
        /// </summary>
        public void DeleteSelectedIos()
        {
            if (m_getObj(true) == null) return;

            IList<ISec> ios = ListH.Create(GetIoSections(m_ed.MDecl));
            List<Pair<int, int>> toDel = new List<Pair<int, int>>();

            int iIo = m_ttv.Model.Sentinel.ChildCount;

            foreach (TreeTableViewNode node in m_ttv.SelectedNodes)
            {
                iIo = Math.Min(iIo, node.Index);
                ISourcePos pos = ios[node.Index].SecSyn.Pos;
                // Converts the section's start position into a flat character index into the
                // declaration text.
                int index = m_ed.GetIndexFromLineCol((int)pos.PositionId, pos.Offset);
                toDel.Add(Fun.Pair(index, (int)pos.Length));
            }

            m_ed.BeginCompound(Strings.Editor_ExtMDecl_DeleteIos_Desc);
            {
                // For example, starts 40 and 120 are sorted to 120, 40. Removing at 120 first
                // leaves index 40 still pointing at its section.
                IList<Pair<int, int>> sorted = Fun.Sorted(CmpDelPos, toDel);
                foreach (Pair<int, int> del in sorted)
                {
                    m_ed.RemoveText(del.first, del.second);
                }
                m_iSelectedIo = iIo;
                m_ed.Refresh();
            }
        }

        private static int CmpDelPos(Pair<int, int> p1, Pair<int, int> p2)
        {
            return p2.first - p1.first; // backwards, so that the index doesn't change during removal of chars
        }

        private void MoveSelectedIoUp()
        {
            // Moving needs exactly one selected row; the first row cannot move up.
            if (m_getObj(true) == null || m_ttv.SelectedNodes.Count != 1) return;

            int iIo = m_ttv.SelectedNodes[0].Index;
            if (iIo == 0) return;

            m_iSelectedIo = iIo - 1;
            m_ed.BeginCompound(Strings.Editor_ExtMDecl_MoveUp_Desc);
            MoveIoUp(iIo);
        }

        /// <summary>
        /// Moves subsection iIoNr before its predecessor. The code removes the subsection's text,
        /// then inserts that text plus a newline at the predecessor's start. Removal comes first
        /// and lies after the predecessor, so the predecessor's index stays valid. Example:
        /// predecessor at 40, selected section at 120 with length 60: characters 120 to 179 are
        /// removed, then those 60 characters and "\n" are inserted at 40.
        /// </summary>
        private void MoveIoUp(int iIoNr)
        {
            List<ISec> ios = ListH.Create(GetIoSections(m_ed.MDecl));
            ISourcePos posPrev = ios[iIoNr - 1].SecSyn.Pos;
            ISourcePos posanc = ios[iIoNr].SecSyn.Pos;

            int index = m_ed.GetIndexFromLineCol((int)posPrev.PositionId, posPrev.Offset);
            int indexSelected = m_ed.GetIndexFromLineCol((int)posanc.PositionId, posanc.Offset);

            string txt = m_ed.Substring(indexSelected, posanc.Length);

            m_ed.RemoveText(indexSelected, posanc.Length);
            m_ed.InsertText(index, txt + "\n");
            m_ed.Refresh();
        }

        private void MoveSelectedIoDown()
        {
            if (m_getObj(true) == null || m_ttv.SelectedNodes.Count != 1) return;

            int iIo = m_ttv.SelectedNodes[0].Index;
            // Moving a row down is done by moving the row below it up. The last row is rejected,
            // and the selection follows to iIo + 1.
            if (iIo == m_ttv.Model.Sentinel.ChildCount - 1) return;

            m_iSelectedIo = iIo + 1;
            m_ed.BeginCompound(Strings.Editor_ExtMDecl_MoveDown_Desc);
            MoveIoUp(iIo + 1);
        }

        /// <summary>
        /// Builds the SEC text for a new Io subsection and inserts it. The textlist name defaults
        /// to "TL_" plus the module name, for example TL_M for module M. With id Start, the Name
        /// line becomes "Name := TL_M.Start_Name ;".
        /// </summary>
        void CreateNewIo(string stId, EModuleIo dir, DPath varPath, string stName, string stDesc)
        {
            if (m_getObj(true) == null) return;

            string stIdName = stId + "_Name", stIdDesc = stId + "_Desc";
            string stTlName = "TL_" + m_ed.MDecl.DeclSyn.ModuleName;

            // Is there a preferred textlist name?
            if (m_mosTL != null) stTlName = m_mosTL.Name;


            // Create textlist entries before generate Io entry, because otherwise the file is changed while
            // generating the Io Section (not so nice for undo)
            if (m_mosTL != null && OH.Exists(m_mosTL.ProjectHandle, m_mosTL.ObjectGuid))
            {
                ExtMDeclParamEditor.TextlistSetDefaultText(m_mosTL, stIdName, stName);
                ExtMDeclParamEditor.TextlistSetDefaultText(m_mosTL, stIdDesc, stDesc);
            }

            string stBasicType = dir == EModuleIo.input ? "Input" : "Output";

            string stInsert = string.Format(
                "    SEC {0} : {1}\n" +
                "        Variable := {2} ;\n" +
                "        Name     := {3}.{4} ;\n" +
                "        Desc     := {3}.{5} ;\n" +
                "    END_SEC\n", stBasicType, stId, varPath, stTlName, stIdName, stIdDesc);


            m_ed.BeginCompound(Strings.Editor_ExtMDecl_AddIo_Desc);

            // Nothing selected => append new Io section at end
            if (m_ttv.SelectedNodes.Count == 0)
            {
                // ChildCount is the index that an appended row will get.
                m_iSelectedIo = m_ttv.Model.Sentinel.ChildCount;
                ExtMDeclParamEditor.AppendNewSubSection(m_ed, "Io", stInsert);
            }
            else
            {
                // Insert at selected section
                int iIoNr = m_ttv.SelectedNodes[0].Index;
                m_iSelectedIo = iIoNr;
                ExtMDeclParamEditor.InsertNewSubSection(m_ed, "Io", stInsert, iIoNr, GetIoSections(m_ed.MDecl));
            }
        }

        bool IsIdUnique(string stId)
        {
            // The comparison ignores case, so an Id differing from an existing one only in case
            // counts as taken. This check is passed to NewIoDlg as its validator.
            return !Fun.Exists(GetIoSections(m_ed.MDecl), s => GenH.StrEqCI(stId, s.SecSyn.Target));
        }

        private void m_btUp_Click(object sender, EventArgs e)
        {
            MoveSelectedIoUp();
        }

        private void m_btDown_Click(object sender, EventArgs e)
        {
            MoveSelectedIoDown();
        }

        private void m_btNew_Click(object sender, EventArgs e)
        {
            CreateNewIo();
        }

        void CreateNewIo()
        {
            using (NewIoDlg dlg = new NewIoDlg(IsIdUnique))
            {
                // The dialog is initialized from the declaration's ImplementedBy. Nothing changes
                // unless it returns OK.
                dlg.Initialize(m_ed.MDecl.ImplementedBy);
                DialogResult ret = dlg.ShowDialog(this);
                if (ret == DialogResult.OK)
                {
                    CreateNewIo(dlg.IoId, dlg.Dir, dlg.VarPath, dlg.IoName, dlg.IoDesc);
                }
            }
        }

        private void m_btDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedIos();
        }

        private void m_ttv_SelectionChanged(object sender, EventArgs e)
        {
            SelectedTreeTableViewNodeCollection sel = m_ttv.SelectedNodes;
            int iIos = m_ttv.Model.Sentinel.ChildCount;

            // Up is disabled on the first row and Down on the last. Both need a single selection,
            // while Delete accepts any non-empty selection.
            m_btUp.Enabled = (sel.Count == 1 && sel[0].Index != 0);
            m_btDown.Enabled = (sel.Count == 1 && sel[0].Index != iIos - 1);
            m_btDelete.Enabled = sel.Count > 0;
        }

        private void m_lvMessages_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_lvMessages.SelectedItems.Count == 1)
            {
                ListViewItem item = m_lvMessages.SelectedItems[0];
                // This is the Io Id column filled by Reload. An empty value means the message is
                // in no subsection, so no row is selected.
                string s = item.SubItems[1].Text;
                if (s != "") SelectIoById(s);
            }
        }

        private void m_ttv_KeyDown(object sender, KeyEventArgs e)
        {
            // ModifierKeys reads the current keyboard state. Alt+Up, Alt+Down and Alt+N are
            // handled here, and Handled keeps the tree view from processing these keys further.
            if ((ModifierKeys & Keys.Alt) != 0)
            {
                if (e.KeyCode == Keys.Up)
                {
                    MoveSelectedIoUp();
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Down)
                {
                    MoveSelectedIoDown();
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.N)
                {
                    CreateNewIo();
                    e.Handled = true;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtMDeclIoEditor));
            this.Position = new System.Windows.Forms.ColumnHeader();
            this.m_lvMessages = new System.Windows.Forms.ListView();
            this.Message = new ColumnHeader();
            this.m_btDelete = new System.Windows.Forms.Button();
            this.m_btNew = new System.Windows.Forms.Button();
            this.m_btDown = new System.Windows.Forms.Button();
            this.m_btUp = new System.Windows.Forms.Button();
            this.m_ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.m_lbMessages = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Position
            // 
            resources.ApplyResources(this.Position, "Position");
            // 
            // m_lvMessages
            // 
            this.m_lvMessages.Activation = System.Windows.Forms.ItemActivation.OneClick;
            resources.ApplyResources(this.m_lvMessages, "m_lvMessages");
            this.m_lvMessages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Message,
            this.Position});
            this.m_lvMessages.MultiSelect = false;
            this.m_lvMessages.Name = "m_lvMessages";
            this.m_lvMessages.ShowGroups = false;
            this.m_lvMessages.UseCompatibleStateImageBehavior = false;
            this.m_lvMessages.View = System.Windows.Forms.View.Details;
            this.m_lvMessages.SelectedIndexChanged += new System.EventHandler(this.m_lvMessages_SelectedIndexChanged);
            // 
            // Message
            // 
            resources.ApplyResources(this.Message, "Message");
            // 
            // m_btDelete
            // 
            resources.ApplyResources(this.m_btDelete, "m_btDelete");
            this.m_btDelete.Name = "m_btDelete";
            this.m_btDelete.UseVisualStyleBackColor = true;
            this.m_btDelete.Click += new System.EventHandler(this.m_btDelete_Click);
            // 
            // m_btNew
            // 
            resources.ApplyResources(this.m_btNew, "m_btNew");
            this.m_btNew.Name = "m_btNew";
            this.m_btNew.UseVisualStyleBackColor = true;
            this.m_btNew.Click += new System.EventHandler(this.m_btNew_Click);
            // 
            // m_btDown
            // 
            resources.ApplyResources(this.m_btDown, "m_btDown");
            this.m_btDown.Name = "m_btDown";
            this.m_btDown.UseVisualStyleBackColor = true;
            this.m_btDown.Click += new System.EventHandler(this.m_btDown_Click);
            // 
            // m_btUp
            // 
            resources.ApplyResources(this.m_btUp, "m_btUp");
            this.m_btUp.Name = "m_btUp";
            this.m_btUp.UseVisualStyleBackColor = true;
            this.m_btUp.Click += new System.EventHandler(this.m_btUp_Click);
            // 
            // m_ttv
            // 
            resources.ApplyResources(this.m_ttv, "m_ttv");
            this.m_ttv.BackColor = System.Drawing.SystemColors.Window;
            this.m_ttv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ttv.DoNotShrinkColumnsAutomatically = false;
            this.m_ttv.GridLines = false;
            this.m_ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_ttv.HideSelection = true;
            this.m_ttv.ImmediateEdit = false;
            this.m_ttv.Indent = 0;
            this.m_ttv.KeepColumnWidthsAdjusted = false;
            this.m_ttv.Model = null;
            this.m_ttv.MultiSelect = true;
            this.m_ttv.Name = "m_ttv";
            this.m_ttv.OpenEditOnDblClk = false;
            this.m_ttv.ReadOnly = false;
            this.m_ttv.Scrollable = true;
            this.m_ttv.ShowLines = false;
            this.m_ttv.ShowPlusMinus = false;
            this.m_ttv.ShowRootLines = false;
            this.m_ttv.SelectionChanged += new System.EventHandler(this.m_ttv_SelectionChanged);
            this.m_ttv.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_ttv_KeyDown);
            // 
            // m_lbMessages
            // 
            resources.ApplyResources(this.m_lbMessages, "m_lbMessages");
            this.m_lbMessages.Name = "m_lbMessages";
            // 
            // ExtMDeclIoEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_lvMessages);
            this.Controls.Add(this.m_btDelete);
            this.Controls.Add(this.m_btNew);
            this.Controls.Add(this.m_btDown);
            this.Controls.Add(this.m_btUp);
            this.Controls.Add(this.m_ttv);
            this.Controls.Add(this.m_lbMessages);
            this.Name = "ExtMDeclIoEditor";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

    /// <summary>
    /// One leaf row for an Io subsection. It has no children, and its parent is the model's
    /// sentinel. Values are read on demand from the parsed section and from the matching compiled
    /// Io declaration.
    /// </summary>
    class IoDeclNode : IExtDeclNode
    {
        private ITreeTableModel m_model;
        private ISec m_sec;
        private ICompileInfo m_ci;
        private IDecl m_fbDecl;
        private IModuleIoDecl m_iod;
        private IList<IMsg> m_msgs;

        public IoDeclNode(ITreeTableModel model, ISec sec, ICompileInfo ci, IDecl fbDecl, IModuleIoDecl iod, IList<IMsg> msgs)
        {
            m_model = model;
            m_sec = sec;
            m_ci = ci;
            m_fbDecl = fbDecl;
            m_iod = iod;
            m_msgs = msgs;
        }

        #region ITreeTableNode Members

        public int ProjectHandle
        {
            // Project handle and object guid come from the source position of the section's entry.
            get { return m_sec.EntrySyn.Pos.ProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return m_sec.EntrySyn.Pos.ObjectGuid; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            // Column 0 is the section target (the Io Id), and column 1 is the entry name (Input or
            // Output). Columns 2 and 3 are the Name and Desc text references, and column 4 is the
            // Variable value as a string. Column 5 is the compiled type, or "" without a matching
            // declaration. Any other column returns "".
            switch (nColumnIndex)
            {
                case 0: return m_sec.SecSyn.Target;
                case 1: return m_sec.EntrySyn.Name;
                case 2: return MDH.GetDefVal<TextRef>(m_sec, "Name");
                case 3: return MDH.GetDefVal<TextRef>(m_sec, "Desc");
                case 4: return MDH.GetDefVal<IInstanceAccess>(m_sec, "Variable").ToString();
                case 5: if (m_iod == null) return ""; return m_iod.Type;
            }
            return "";
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Only the Name and Desc textlist columns are editable.
            return nColumnIndex == 2 || nColumnIndex == 3;
        }

        public ITreeTableNode Parent
        {
            get { return m_model.Sentinel; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Writes to any column other than 2 and 3 throw InvalidOperationException.
            if (nColumnIndex != 2 && nColumnIndex != 3)
                throw new InvalidOperationException("Column is not writable");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion
    }
}
