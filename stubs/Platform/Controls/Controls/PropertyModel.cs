// Stand-in for the platform's property model: the tree-table model of the property control
// (a name and a value column); its root nodes come from the provider, an edited value is handed
// to the provider through ChangedProperties.
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class PropertyModel : AbstractTreeTableModel, IPropertyModel
    {
        public PropertyModel()
        {
            UnderlyingModel.AddColumn("Property", System.Windows.Forms.HorizontalAlignment.Left, null, null, false);
            UnderlyingModel.AddColumn("Value", System.Windows.Forms.HorizontalAlignment.Left, null, null, true);
        }

        public event PropertyModelEventHandler ChangedProperties;

        public IPropertyModelProvider PropertyModelProvider { get; set; }

        protected PropertyModel(IPropertyModelProvider provider)
            : this()
        {
            PropertyModelProvider = provider;
        }

        public event EventHandler<PropertyModelEventArgs> DialogClosed;

        /// <summary>Puts the children of the given root nodes (and this model) in place of the current rows.</summary>
        public void SetRootNodes(IPropertyNode[] rootNodes)
        {
            UnderlyingModel.ClearRootNodes();
            foreach (IPropertyNode node in rootNodes)
            {
                PropertyNode propertyNode = node as PropertyNode;
                if (propertyNode != null)
                    SetModel(propertyNode);
                ITreeTableNode sentinel = (ITreeTableNode)node; // a provider's root is a sentinel: its children are the rows
                for (int i = 0; i < sentinel.ChildCount; i++)
                    UnderlyingModel.AddRootNode(sentinel.GetChild(i));
            }
        }

        private void SetModel(PropertyNode node)
        {
            node.Model = this;
            for (int i = 0; i < node.ChildCount; i++)
            {
                PropertyNode child = node.GetChild(i) as PropertyNode;
                if (child != null)
                    SetModel(child);
            }
        }

        public void RaiseChangedProperties(IPropertyNode[] nodes, ArrayList values)
        {
            if (ChangedProperties != null)
                ChangedProperties(this, new PropertyModelEventArgs { PropertyNodes = nodes, Values = values });
        }

        public void RaiseDialogClosed(PropertyModelEventArgs e)
        {
            if (DialogClosed != null)
                DialogClosed(this, e);
        }
    }
}
