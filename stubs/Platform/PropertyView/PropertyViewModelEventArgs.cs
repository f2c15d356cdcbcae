// Stand-in for the platform: the nodes the property view changed and their new values.
using System;
using System.Collections;
using System.Linq;

namespace PELTELOR.ElreVia.PropertyView
{
    public class PropertyViewModelEventArgs : EventArgs
    {
        public PropertyViewModelEventArgs(IPropertyViewNode[] nodes, ArrayList arlist)
        {
            Nodes = nodes;
            Values = arlist != null ? arlist.Cast<object>().ToList() : new System.Collections.Generic.List<object>();
        }

        public PropertyViewModelEventArgs(IPropertyViewNode[] inNodes, ArrayList values, bool immediateUpdate)
            : this(inNodes, values)
        {
            ImmediateUpdate = immediateUpdate;
        }

        public System.Collections.Generic.IList<object> Values { get; set; }

        public IPropertyViewNode[] Nodes { get; set; }

        public bool ImmediateUpdate { get; set; }
    }
}
