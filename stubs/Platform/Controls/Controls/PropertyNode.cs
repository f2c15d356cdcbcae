// Stand-in for the platform's property node: a node of the property model holding one
// property item, its children (found by index or by the item's name), an id and sort flags.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class PropertyNode : IPropertyNode, ITreeTableNode
    {
        protected PropertyModel _model;
        private readonly List<PropertyNode> _children = new List<PropertyNode>();

        public PropertyNode()
        {
        }

        public PropertyNode(PropertyModel model, PropertyNode parent, IPropertyItem item, string stId)
        {
            _model = model;
            ParentNode = parent;
            PropertyItem = item;
            Id = stId;
        }

        public IPropertyItem PropertyItem { get; set; }

        public IPropertyNode ParentNode { get; set; }

        object IPropertyNode.ParentNode
        {
            get { return ParentNode; }
        }

        public PropertyModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        public string Id { get; set; }

        public int SortFlag { get; set; }

        public int AdditionalFlag { get; set; }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        public ITreeTableNode Parent
        {
            get { return ParentNode as ITreeTableNode; }
        }

        public void AppendChild(IPropertyNode node)
        {
            PropertyNode child = (PropertyNode)node;
            child.ParentNode = this;
            if (child._model == null)
                child._model = _model;
            _children.Add(child);
        }

        public void RemoveAllChilds()
        {
            _children.Clear();
        }

        public IPropertyNode GetChild(string stName)
        {
            foreach (PropertyNode child in _children)
                if (child.PropertyItem != null && child.PropertyItem.Name == stName)
                    return child;
            return null;
        }

        public IPropertyNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        ITreeTableNode ITreeTableNode.GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node as PropertyNode);
        }

        public object GetValue(int nColumnIndex)
        {
            if (PropertyItem == null)
                return null;
            return nColumnIndex == 0 ? PropertyItem.Name : PropertyItem.DataObject;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (_model != null)
                _model.RaiseChangedProperties(new IPropertyNode[] { this }, new System.Collections.ArrayList { value });
            else if (PropertyItem != null)
                PropertyItem.DataObject = value;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == 1 && PropertyItem != null && PropertyItem.Access != PELTELOR.ElreVia.Core.Components.PropertyAccess.ReadOnly
                && ((PELTELOR.ElreVia.PropertyView.IPropertyViewItem)PropertyItem).Access != PELTELOR.ElreVia.PropertyView.PropertyViewAccess.ReadOnly;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            PropertyNode tmp = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = tmp;
        }
    }
}
