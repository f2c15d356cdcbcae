// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;

namespace PELTELOR.ElreVia.PropertyView
{
    public class PropertyViewModelEventArgs : EventArgs
    {
        public PropertyViewModelEventArgs(IPropertyViewNode[] nodes, ArrayList arlist)
        {
        }

        public PropertyViewModelEventArgs(IPropertyViewNode[] inNodes, object values, object immediateUpdate)
        {
        }
        public System.Collections.Generic.IList<object> Values { get; set; }

        public object[] Nodes { get; set; }
    }
}
