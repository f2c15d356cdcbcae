// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class PropertyModelEventArgs : System.EventArgs
    {
        public System.Collections.ArrayList Values { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IPropertyNode[] PropertyNodes { get; set; }
    }
}
