/*
 * Builds the read-only tree shown for parameter selection, with eight columns for name, class,
 * instance, attribute, type, default, minimum and maximum. Single parameters become root rows. A
 * parameter group becomes one root row whose children are its parameters. The ParamSelectNode
 * constructors link each child into its group node, so the model only registers the group itself.
 * Each insertion is wrapped in BeginUpdate/EndUpdate on the view.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    class ParamSelectModel : AbstractTreeTableModel
    {
        /// <summary>
        /// The view supplied at construction, used to batch insertions and exposed through View.
        /// </summary>
        private TreeTableView _view;


        public ParamSelectModel(TreeTableView view)
        {
            _view = view;

            
            
            // The column order matches the COLUMN_ constants in ParamSelectNode, from 0 for name
            // to 7 for maximum. The name column uses ParamSelectRenderer so that group rows can be
            // drawn in bold.
            this.UnderlyingModel.AddColumn(
                Strings.TreetableColumnName, 
                HorizontalAlignment.Left,
                ParamSelectRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            

            this.UnderlyingModel.AddColumn(
                Strings.TreetableColumnClass, 
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, 
                false);

            this.UnderlyingModel.AddColumn(
                Strings.TreetableColumnInstance, 
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            
            this.UnderlyingModel.AddColumn(
                Strings.TreetableColumnAttribute, 
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, 
                false);

            this.UnderlyingModel.AddColumn(
                Strings.TreetableColumnType,
                HorizontalAlignment.Left, 
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            
            // Default, minimum and maximum are right-aligned, unlike the text columns above.
            this.UnderlyingModel.AddColumn(
                Strings.TreetableColumnDefault,
                HorizontalAlignment.Right,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            
            this.UnderlyingModel.AddColumn(
                Strings.TreetableColumnMinimum, 
                HorizontalAlignment.Right,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, 
                false);
            
            this.UnderlyingModel.AddColumn(
                Strings.TreetableColumnMaximum, 
                HorizontalAlignment.Right,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, 
                false);
            
        }

        /// <summary>
        /// A null parent makes the node its own root, so it is added at the top level. The finally
        /// block restores view updates even if construction fails.
        /// </summary>
        public ParamSelectNode AddParameterNode(CIPParameter item)
        {
            ParamSelectNode node = null;
                        
            try
            {
                _view.BeginUpdate();   /*decrease number of events invoked*/
                node = new ParamSelectNode(item, this,null);                
                this.UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                _view.EndUpdate();
            }

            return node;
        }
        /// <summary>
        /// Creates the group node first. Each parameter node built with the group as parent then
        /// adds itself to the group's child list, so the loop needs no further call. An empty list
        /// yields a group with no children, which is not drawn in bold.
        /// </summary>
        public ParamSelectNode AddParameterGroup(CIPParameterGroup Group,List<CIPParameter> ParamList)
        {

            ParamSelectNode nodeGroup = null;

            try
            {
                _view.BeginUpdate();   /*decrease number of events invoked*/
                nodeGroup = new ParamSelectNode(Group, this);
                foreach (CIPParameter item in ParamList)
                {
                    ParamSelectNode node = new ParamSelectNode(item, this, nodeGroup);
                }

                // The group is registered only after all of its children are attached, so the
                // model receives the complete subtree in one root row.
                this.UnderlyingModel.AddRootNode(nodeGroup);
            }
            finally
            {
                _view.EndUpdate();
            }


            return nodeGroup;
        }

        public TreeTableView View
        {
            get
            {
                return _view;
            }
        }


    }
}
