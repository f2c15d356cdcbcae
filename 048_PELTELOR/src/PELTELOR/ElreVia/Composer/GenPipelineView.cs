using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// A control to view/modify a generator pipeline.
    /// </summary>
    /// <remarks>
    /// Can be used to enable or disable generators and to edit their settings.
    /// </remarks>
    public class GeneratorPipelineView : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// A new model replaces this one on each SetPipeline call.
        /// </summary>
        private DefaultTreeTableModel m_model;
        private IGeneratorPipeline m_gp;

        /// <summary>
        /// Initializes an empty instance of the GenPipelineView class.
        /// </summary>
        public GeneratorPipelineView()
        {
            m_model = null;
            m_gp = null;

            //
            // Required for Designer
            //
            InitializeComponent();
        }

        /// <summary>
        /// Dispose the object.
        /// </summary>
        /// <param name="disposing">True: Normal dispose operation; false: Dispose from finalizer</param>
        /// <remarks>
        /// This makes sure that all controls contained within the <see cref="GeneratorPipelineView"/> control
        /// are disposed when this method is called.
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize the model to an empty model.
        /// </summary>
        private void InitModel()
        {
            m_model = new DefaultTreeTableModel();
            // Column 0 is the editable enable checkbox and column 1 is the name. These indexes
            // must match GenInstNode.GetValue, IsEditable and SetValue.
            m_model.AddColumn("En", HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox,
                CheckBoxTreeTableViewEditor.CheckBox, true);
            m_model.AddColumn(Strings.Dlg_Gpv_Col_Name, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, false);
            m_ttv.Model = m_model;
            // This overrides the designer's multi-select, so that GetSelectedNode sees at most one
            // node.
            m_ttv.MultiSelect = false;
            // A double-click opens the settings, just like the config button does.
            m_ttv.DoubleClick -= new EventHandler(m_btConfig_Click);
            m_ttv.DoubleClick += new EventHandler(m_btConfig_Click);
        }

        /// <summary>
        /// Sets the generator pipeline to a generator pipeline object.
        /// </summary>
        /// <param name="gp">The generator pipeline object to be displayed.</param>
        public void SetPipeline(IGeneratorPipeline gp)
        {
            // The model is rebuilt from scratch. Rows follow the order of m_gp.Generators.
            InitModel();
            m_gp = gp;
            GenInstNode first = null;
            foreach (IGeneratorInst gi in m_gp.Generators)
            {
                GenInstNode node = new GenInstNode(m_model, gi);
                m_model.AddRootNode(node);

                if (first == null)
                {
                    first = node;
                }
            }

            // For an empty pipeline nothing is selected, so the config button and the description
            // keep their previous state.
            if (first != null)
            {
                m_ttv.GetViewNode(first).Selected = true;
            }

            AdjustColumnWidth();
        }

        private void AdjustColumnWidth()
        {
            for (int i = 0; i < m_model.ColumnCount; ++i)
            {
                m_ttv.AdjustColumnWidth(i, false);
            }
        }

        private GenInstNode GetSelectedNode()
        {
            ITreeTableNode node = null;
            // Returns null unless exactly one row is selected. The cast holds because every root
            // node added here is a GenInstNode.
            if (m_ttv.SelectedNodes.Count == 1)
            {
                node = m_ttv.GetModelNode(m_ttv.SelectedNodes[0]);
            }
            return (GenInstNode)node;
        }

        private void m_ttv_SelectionChanged(object sender, EventArgs e)
        {
            GenInstNode selectNode = GetSelectedNode();
            IGeneratorInst gi = (selectNode != null) ? selectNode.GeneratorInst : null;

            // The button is enabled under the same condition that OpenGenSettingsDialog requires:
            // a known factory and non-null settings.
            m_btConfig.Enabled = (gi != null) && HasConfigEditor(gi);
            IGeneratorFactory factory = (gi != null) ? GetFactory(gi) : null;
            // With no selection, or an unregistered generator, the description is cleared.
            m_rtbDescription.Text = (factory != null) ? factory.DisplayDescription : "";
        }

        private static IGeneratorFactory GetFactory(IGeneratorInst gi)
        {
            return GeneratorData.FindFactory(gi.GeneratorGuid);
        }

        private static bool HasConfigEditor(IGeneratorInst gi)
        {
            return (GetFactory(gi) != null) && (gi.Settings != null);
        }

        private static void OpenGenSettingsDialog(IGeneratorInst gi)
        {
            IGeneratorFactory factory = GetFactory(gi);
            IGeneratorSettings settings = gi.Settings;
            if ((factory != null) && (settings != null))
            {
                using (GeneratorSettingsDialog dlg = new GeneratorSettingsDialog())
                {
                    dlg.Initialize(factory, settings);
                    DialogResult dr = dlg.ShowDialog();
                    // Settings are written back only on OK, so Cancel leaves the generator
                    // instance unchanged.
                    if (dr == DialogResult.OK)
                    {
                        gi.Settings = dlg.Settings;
                    }
                }
            }
        }

        private void m_btConfig_Click(object sender, EventArgs e)
        {
            // A double-click can arrive with no row selected, so a null node is ignored.
            GenInstNode selectNode = GetSelectedNode();
            if (selectNode != null)
            {
                OpenGenSettingsDialog(selectNode.GeneratorInst);
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneratorPipelineView));
            this.m_ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.m_rtbDescription = new System.Windows.Forms.RichTextBox();
            this.m_btConfig = new System.Windows.Forms.Button();
            this.m_tt = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_ttv
            // 
            this.m_ttv.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ttv.BackColor = System.Drawing.SystemColors.Window;
            this.m_ttv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ttv.DoNotShrinkColumnsAutomatically = false;
            this.m_ttv.GridLines = false;
            this.m_ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_ttv.HideSelection = true;
            this.m_ttv.ImmediateEdit = true;
            this.m_ttv.Indent = 0;
            this.m_ttv.KeepColumnWidthsAdjusted = false;
            this.m_ttv.Location = new System.Drawing.Point(0, 0);
            this.m_ttv.Model = null;
            this.m_ttv.MultiSelect = true;
            this.m_ttv.Name = "m_ttv";
            this.m_ttv.OpenEditOnDblClk = false;
            this.m_ttv.ReadOnly = false;
            this.m_ttv.Scrollable = true;
            this.m_ttv.ShowLines = false;
            this.m_ttv.ShowPlusMinus = false;
            this.m_ttv.ShowRootLines = false;
            this.m_ttv.Size = new System.Drawing.Size(371, 245);
            this.m_ttv.TabIndex = 0;
            this.m_ttv.SelectionChanged += new System.EventHandler(this.m_ttv_SelectionChanged);
            // 
            // m_rtbDescription
            // 
            this.m_rtbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_rtbDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_rtbDescription.Location = new System.Drawing.Point(0, 247);
            this.m_rtbDescription.Name = "m_rtbDescription";
            this.m_rtbDescription.ReadOnly = true;
            this.m_rtbDescription.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.m_rtbDescription.Size = new System.Drawing.Size(400, 93);
            this.m_rtbDescription.TabIndex = 2;
            this.m_rtbDescription.Text = "";
            // 
            // m_btConfig
            // 
            this.m_btConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btConfig.Enabled = false;
            this.m_btConfig.Image = ((System.Drawing.Image)(resources.GetObject("m_btConfig.Image")));
            this.m_btConfig.Location = new System.Drawing.Point(376, 2);
            this.m_btConfig.Name = "m_btConfig";
            this.m_btConfig.Size = new System.Drawing.Size(20, 20);
            this.m_btConfig.TabIndex = 1;
            this.m_tt.SetToolTip(this.m_btConfig, "Opens the generator settings");
            this.m_btConfig.UseVisualStyleBackColor = true;
            this.m_btConfig.Click += new System.EventHandler(this.m_btConfig_Click);
            // 
            // GeneratorPipelineView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_btConfig);
            this.Controls.Add(this.m_rtbDescription);
            this.Controls.Add(this.m_ttv);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(100, 150);
            this.Name = "GeneratorPipelineView";
            this.Size = new System.Drawing.Size(400, 340);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The underlying TreeTableView.
        /// </summary>
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView m_ttv;

        /// <summary>
        /// The container with the components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The read-only multi-line text box showing the description from the selected generator.
        /// </summary>
        private System.Windows.Forms.RichTextBox m_rtbDescription;

        /// <summary>
        /// The config button to change the settings of the selected generator.
        /// </summary>
        private System.Windows.Forms.Button m_btConfig;

        /// <summary>
        /// The tool tip for \see m_btConfig.
        /// </summary>
        private System.Windows.Forms.ToolTip m_tt;
    }

    /// <summary>
    /// Represents a generator instance in the view.
    /// </summary>
    internal class GenInstNode : ITreeTableNode
    {
        /// <summary>
        /// Holds the model only so that the sentinel parent can be reported and change events
        /// raised.
        /// </summary>
        private ITreeTableModel m_model;
        private IGeneratorInst m_gi;

        /// <summary>
        /// Initializes a new instance of the GenInstNode class.
        /// </summary>
        /// <param name="model">The model, where this node is stored.</param>
        /// <param name="gi">The generator, this node represents.</param>
        public GenInstNode(ITreeTableModel model, IGeneratorInst gi)
        {
            m_model = model;
            m_gi = gi;
        }

        #region ITreeTableNode Members

        /// <summary>
        /// Returns the number of children of the ITreeTableNode. This node has none.
        /// </summary>
        public int ChildCount
        {
            get 
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the childnode at the specified index. This node has none.
        /// </summary>
        /// <param name="nIndex">The index of the subnode which should be returned.</param>
        /// <returns>Always null.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        /// <summary>
        /// Gets the index of a child node. This node has none.
        /// </summary>
        /// <param name="node">The child node, whose index should be determined.</param>
        /// <returns>Always -1.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Returns the value of this node in the column specified by columnIndex.
        /// </summary>
        /// <param name="columnIndex">The index of the column which the value is requested for.</param>
        /// <returns>The value of this node in the column corresponding to columnIndex</returns>
        public object GetValue(int nColumnIndex)
        {
            // Column 0 supplies the bool for the checkbox. Column 1 shows the factory's display
            // name, or the raw generator GUID when no factory is registered.
            switch (nColumnIndex)
            {
                case 0:
                    return m_gi.Enabled;
                case 1:
                    IGeneratorFactory factory = GeneratorData.FindFactory(m_gi.GeneratorGuid);
                    if (factory == null)
                        return m_gi.GeneratorGuid;
                    else
                        return factory.DisplayName;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns true if the node has children. This node has none.
        /// </summary>
        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true if the node value is editable.
        /// </summary>
        /// <param name="nColumnIndex">The index of the column which the editing mode is requested for.</param>
        /// <returns>True, if the value can be edited.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return (nColumnIndex == 0);
        }

        /// <summary>
        /// Gets the parent of this node. Must work even when the node is not contained
        /// in a model. See documentation for ITreeTableNode for the semantics of root node parents. 
        /// </summary>
        public ITreeTableNode Parent
        {
            // Every generator row is a root, so its parent is the model's sentinel.
            get { return m_model.Sentinel; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == 0)
            {
                // The value must be a bool, or the cast throws. The change is applied to the
                // generator instance straight away, not when the surrounding dialog closes.
                m_gi.Enabled = (bool)value;
                // The change event is raised so the view redraws this row. Its index comes from
                // the sentinel parent.
                TreeTableModelEventArgs ev = new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this);
                m_model.RaiseChanged(ev);
            }
            else
                throw new InvalidOperationException("Column is not writable");
        }

        /// <summary>
        /// Does nothing, as this node has no children.
        /// </summary>
        /// <param name="nIndex1">The index of the first node.</param>
        /// <param name="nIndex2">The index of the second node.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion

        /// <summary>
        /// The IGeneratorInst object, this node refers to.
        /// </summary>
        public IGeneratorInst GeneratorInst
        {
            get { return m_gi; }
        }
    }
}
