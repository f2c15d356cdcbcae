// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public class PropertyViewModelEventArgs : System.EventArgs
    {
        public PropertyViewModelEventArgs(PELTELOR.ElreVia.PropertyView.IPropertyViewNode[] nodes, System.Collections.ArrayList arlist)
        {
        }

        public PropertyViewModelEventArgs(PELTELOR.ElreVia.PropertyView.IPropertyViewNode[] inNodes, object values, object immediateUpdate)
        {
        }
        public System.Collections.Generic.IList<object> Values { get; set; }

        public object[] Nodes { get; set; }
    }
}
