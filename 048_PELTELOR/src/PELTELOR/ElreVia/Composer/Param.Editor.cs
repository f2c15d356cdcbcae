/*
 * Shows the parameters of a function block or program instance as a six-column table, where only
 * the value column can be edited. Reload stores the instance provider and adds one ParamNode row
 * per shown parameter declaration. ParamNode then reads and writes the instance's values through
 * that provider. Each value cell picks its editor at edit time through EditorSwitch and
 * SelectEditor. ParamValueRenderer shows changed values in bold. A right-click menu resets a row
 * to its default, and Validated closes an open edit when focus leaves. Reload must run before any
 * edit, because SelectEditor calls the stored provider.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// A parameter subeditor for function block/program instances.
    /// </summary>
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.ApplicationComposer.Editor.chm::/ac_parameter.htm")]
    class ParamEditor : UserControl, IModuleInstanceSubeditor
    {
        # region fields

        /// <summary>
        /// Stays null until Reload, so SelectEditor and the row nodes cannot reach the instance
        /// before then.
        /// </summary>
        private GetModuleInstanceObj m_getObj;
        private DefaultTreeTableModel m_model;
        private IContainer components;
        private TreeTableView m_ttv;
        private ErrorProvider m_errorProvider;

        # endregion

        # region constructor

        /// <summary>
        /// Create a new parameter subeditor.
        /// </summary>
        public ParamEditor()
        {
            InitializeComponent();
            m_getObj = null;

            // The column order has to match the indices in ParamNode.GetValue (0 name, 1 type, 2
            // value, 3 description, 4 min, 5 max), and VALUE_COLUMN_IDX must point at the value
            // column.
            m_model = new DefaultTreeTableModel();
            m_model.AddColumn(Strings.SubEd_Param_Col_Parameter,
                              HorizontalAlignment.Left,
                              LabelTreeTableViewRenderer.NormalString,
                              TextBoxTreeTableViewEditor.TextBox,
                              false);
            m_model.AddColumn(Strings.SubEd_Param_Col_Type,
                              HorizontalAlignment.Left,
                              LabelTreeTableViewRenderer.NormalString,
                              TextBoxTreeTableViewEditor.TextBox,
                              false);
            // The value column gets its editor through Switch, so the editor is chosen separately
            // for each row's parameter type and not once for the whole column.
            m_model.AddColumn(Strings.SubEd_Param_Col_Value,
                              HorizontalAlignment.Right,
                              new ParamValueRenderer(CompileInfo.Singleton),
                              Switch(SelectEditor),
                              true);
            m_model.AddColumn(Strings.SubEd_Param_Col_Desc,
                              HorizontalAlignment.Left,
                              LabelTreeTableViewRenderer.NormalString,
                              TextBoxTreeTableViewEditor.TextBox,
                              false);
            m_model.AddColumn(Strings.SubEd_Param_Col_Min,
                              HorizontalAlignment.Left,
                              LabelTreeTableViewRenderer.NormalString,
                              TextBoxTreeTableViewEditor.TextBox,
                              false);
            m_model.AddColumn(Strings.SubEd_Param_Col_Max,
                              HorizontalAlignment.Left,
                              LabelTreeTableViewRenderer.NormalString,
                              TextBoxTreeTableViewEditor.TextBox,
                              false);
            // The model is assigned here because InitializeComponent leaves it null.
            m_ttv.Model = m_model;
            AdjustColumnWidth();
        }

        /// <summary>
        /// Checks in this order: a BOOL type (compared with StrEqCI) gets a FALSE/TRUE list, any
        /// other primitive type gets the checking text editor, and an enum type gets a list of its
        /// constants. Anything else gets a plain text box. BOOL is tested first, so it always gets
        /// the two-entry list.
        /// </summary>
        private ITreeTableViewEditor SelectEditor(ParamNode n)
        {
            string stType = n.ParamDecl.Type;
            CompileInfo ci = CompileInfo.Singleton;
            // Passing false reads the instance; ParamNode passes true where it writes values.
            IModuleInstanceObject mio = m_getObj(false);
            // The FB declaration gives the scope for the enum lookups below.
            IDecl decl = mio.MetaData.FBDeclaration;
            if (stType.StrEqCI("BOOL"))
            {
                return new ChoiceEditor(Fun.Tuple(new string[] { "FALSE", "TRUE" }));
            }
            else if (ci.IsPrimitiveType(stType))
            {
                return new IECPrimitiveTypeEditor(ci, n.ParamDecl, m_errorProvider);
            }
            else if (ci.IsEnumType(decl, stType))
            {
                return new ChoiceEditor(ci.EnumConstants(decl, stType));
            }
            else
                return TextBoxTreeTableViewEditor.TextBox;
        }

        # endregion

        # region implementation helpers

        private static Pair<T1, T2> P<T1, T2>(T1 t1, T2 t2)
        {
            return new Pair<T1, T2>(t1, t2);
        }

        # endregion

        # region implementation of `IModuleInstanceSubeditor'

        /// <summary>
        /// Return the control of this subeditor.
        /// </summary>
        /// <value>
        /// This control of this subeditor.
        /// </value>
        public Control Control { get { return this; } }

        /// <summary>
        /// Set the visualized object and the object provider that provides boxes.
        /// </summary>
        /// <param name="getObj">
        /// provider of the object visualized by this subeditor.
        /// </param>
        /// <param name="getToplevel"> -- unused --</param>
        public void Reload(GetModuleInstanceObj getObj, GetToplevelInstances getToplevel)
        {
            // The provider is kept for later editor selection, while each node also holds its own
            // copy.
            m_getObj = getObj;
            IModuleInstanceObject mio = m_getObj(false);

            // The old rows are cleared first, so reloading the same or another instance does not
            // add duplicate rows.
            m_model.ClearRootNodes();
            foreach (IModuleParamDecl fpd in mio.MetaData.Params)
            {
                // Parameters with the "Hide" modifier get no row, so row indices count only the
                // shown parameters.
                if ((fpd as IModuleParamDecl2).Modifiers.HasModifier("Hide"))
                    continue;
                ParamNode n = new ParamNode (m_model, fpd, getObj);
                m_model.AddRootNode(n);
            }
            // The columns are fitted again because the new rows may hold longer texts.
            AdjustColumnWidth();
        }

        /// <summary>
        /// Inform whether the given command is provided by this subeditor.
        /// </summary>
        /// <param name="gdCommand">
        /// GUID of the command that shall be tested.
        /// </param>
        /// <returns>
        /// True iff the given command is supported.
        /// </returns>
        public bool CanExecuteStandardCommand(Guid gdCommand)
        {
            // This subeditor offers no standard commands.
            return false;
        }

        /// <summary>
        /// Invoke the given command.
        /// </summary>
        /// <param name="gdCommand">
        /// GUID of the command that shall be invoked.
        /// </param>
        public void ExecuteStandardCommand(Guid gdCommand)
        {
            // Callers are expected to check CanExecuteStandardCommand first, which is always false
            // here, so any call is rejected.
            throw new InvalidOperationException("");
        }

        /// <summary>
        /// Select the given range of characters if selection is supported.
        /// </summary>
        /// <param name="uiPosition">
        /// Index of the first character to select.
        /// </param>
        /// <param name="nLength">
        /// Number of characters to select.
        /// </param>
        public void Select(uint uiPosition, int nLength)
        {
            // The position is read as a row index and the value column gets the focus. nLength is
            // not used.
            SelectTTVRowCol(m_ttv, (int)uiPosition, ParamEditor.VALUE_COLUMN_IDX);
        }

        /// <summary>
        /// Select the given node and column.
        /// </summary>
        /// <param name="ttv"> Treetable view to alter</param>
        /// <param name="iRow"> row of the node</param>
        /// <param name="iCol"> target column</param>
        public static void SelectTTVRowCol(TreeTableView ttv, int iRow, int iCol)
        {
            // Rows outside 0 to the number of root rows minus one are ignored, and nothing gets
            // selected.
            if ((0 <= iRow) &&
                (iRow < ttv.Model.Sentinel.ChildCount))
            {
                SelectTTVNodeCol(ttv.GetNodeAtRow(iRow), iCol);
            }
        }

        /// <summary>
        /// Select the given node and column.
        /// </summary>
        /// <param name="nd"> The node to select</param>
        /// <param name="iCol"> target column </param>
        public static void SelectTTVNodeCol(TreeTableViewNode nd, int iCol)
        {
            // Gives the view the focus first, then focuses and selects the node's cell with
            // MultiSelect switched off. The earlier MultiSelect setting is restored afterwards.
            TreeTableView ttv = nd.View;
            ttv.Focus();
            bool bMultiSelect = ttv.MultiSelect;
            ttv.MultiSelect = false;
            nd.Focus(iCol);
            nd.Selected = true;
            if (ttv.MultiSelect != bMultiSelect)
                ttv.MultiSelect = bMultiSelect;
        }

        /// <summary>
        /// Get the range of currently selected text.
        /// </summary>
        /// <param name="uiPosition">
        /// Index of the first selected character.
        /// </param>
        /// <param name="nLength">
        /// Number of selected characters.
        /// </param>
        public void GetSelection(out uint uiPosition, out int nLength)
        {
            // The length is always 0. When zero or several rows are selected, the position falls
            // back to 0.
            nLength = 0;
            var sel = m_ttv.SelectedNodes;
            if (sel.Count != 1)
            {
                uiPosition = 0;
                return;
            }
            TreeTableViewNode tvn = sel[0];
            // The index of the single selected node is returned as the position, the counterpart
            // of Select.
            uiPosition = (uint)tvn.Index;
        }

        # endregion

        #region private methods

        /// <summary>
        /// Fits every column, 0 up to ColumnCount - 1, to its content.
        /// </summary>
        private void AdjustColumnWidth ()
        {
            for (int iCol = 0; iCol != m_model.ColumnCount; ++iCol)
            {
                m_ttv.AdjustColumnWidth(iCol, true); 
            }
        }

        private void m_ttv_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the right button opens the menu, and a click outside any row does nothing.
            if (e.Button == MouseButtons.Right)
            {
                TreeTableViewNode nd = m_ttv.GetNodeAt(e.X, e.Y);
                if (nd != null)
                    ShowContextMenu(nd, new Point (e.X, e.Y));
            }
        }

        private void ShowContextMenu(TreeTableViewNode n, Point pnt)
        {
            Trace.Assert(n != null);
            // The row is worked out at click time and sent along with the menu item, so the reset
            // handler can refresh just that row.
            int iRow = m_ttv.GetRowOfNode(n);
            if (iRow >= 0)
            {
                var resetItem = new MenuItem(Strings.SubEd_Param_Cmd_Reset,
                                             ContextMenu_ResetToDefault);
                // The Tag holds the node and its row, so the shared handler knows which parameter
                // to reset.
                resetItem.Tag = PairH.Create(n, iRow);
                var cm = new ContextMenu(
                    Fun.Tuple(new[]
                        {
                            resetItem
                        }).ToArr());
                cm.Show(m_ttv, pnt);
            }
        }

        /// <summary>
        /// Resetting removes the instance's stored value, so the row falls back to the
        /// declaration's initial value. ParamNode.Reset raises no change itself, so the row is
        /// refreshed here, which also drops the bold style.
        /// </summary>
        private void ContextMenu_ResetToDefault(Object sender, EventArgs e)
        {
            MenuItem mi = (MenuItem)sender;
            Pair<TreeTableViewNode, int> pair = (Pair<TreeTableViewNode, int>)mi.Tag;
            TreeTableViewNode tvn = pair.first;
            int iRow = pair.second;
            ParamNode n = (ParamNode)m_ttv.GetModelNode(tvn);
            n.Reset();
            RefreshSingleElem(iRow);
        }

        private void RefreshSingleElem (int iNr)
        {
            // Builds a change notice for the root row at index iNr, with the sentinel as parent,
            // so the view redraws that one row.
            TreeTableModelEventArgs ttmea = new TreeTableModelEventArgs(m_model.Sentinel, iNr, m_model.Sentinel.GetChild(iNr));
            m_model.RaiseChanged(ttmea);
        }

        /// <summary>
        /// Has to stay equal to the position of the value column added in the constructor, since
        /// ParamNode uses it to decide which cell can be edited and written.
        /// </summary>
        public static int VALUE_COLUMN_IDX = 2;

        /// <summary>
        /// Wraps the selector so the editor is looked up again for each node whenever an edit call
        /// comes in.
        /// </summary>
        private static ITreeTableViewEditor Switch (Fun1<ParamNode, ITreeTableViewEditor> selector)
        {
            return new EditorSwitch(selector);
        }

        /// <summary>
        /// Runs when the user control is validated. If the focused cell is still being edited, that
        /// edit is ended so it does not stay open after focus leaves.
        /// </summary>
        private void m_ttv_OnValidated(object sender, EventArgs e)
        {
            int iFocusCol;
            TreeTableViewNode nd = m_ttv.GetFocusedNode(out iFocusCol);
            if ((nd != null) && (nd.IsEditing(iFocusCol)))
            {
                nd.EndEdit(iFocusCol, false);
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposing components also disposes the ErrorProvider, which was created inside that
        /// container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the view and the ErrorProvider, and wires MouseDown and the control's Validated
        /// event. It runs before the constructor builds the model.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.m_ttv = new TreeTableView();
            this.m_errorProvider = new ErrorProvider(this.components);
            ((ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ttv
            // 
            this.m_ttv.BackColor = SystemColors.Window;
            this.m_ttv.BorderStyle = BorderStyle.Fixed3D;
            this.m_ttv.Dock = DockStyle.Fill;
            this.m_ttv.DoNotShrinkColumnsAutomatically = false;
            this.m_ttv.ForceFocusOnClick = false;
            this.m_ttv.GridLines = true;
            this.m_ttv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.m_ttv.HideSelection = true;
            this.m_ttv.ImmediateEdit = true;
            this.m_ttv.Indent = 0;
            this.m_ttv.KeepColumnWidthsAdjusted = false;
            this.m_ttv.Location = new Point(0, 0);
            this.m_ttv.Model = null;
            this.m_ttv.MultiSelect = false;
            this.m_ttv.Name = "m_ttv";
            this.m_ttv.OpenEditOnDblClk = true;
            this.m_ttv.ReadOnly = false;
            this.m_ttv.Scrollable = true;
            this.m_ttv.ShowLines = false;
            this.m_ttv.ShowPlusMinus = false;
            this.m_ttv.ShowRootLines = false;
            this.m_ttv.Size = new Size(526, 407);
            this.m_ttv.TabIndex = 0;
            this.m_ttv.MouseDown += new MouseEventHandler(this.m_ttv_MouseDown);
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // ParamEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_ttv);
            this.Name = "ParamEditor";
            this.Size = new Size(526, 407);
            this.Validated += new EventHandler(this.m_ttv_OnValidated);
            ((ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
