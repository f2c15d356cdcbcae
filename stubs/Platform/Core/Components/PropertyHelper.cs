// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class PropertyHelper
    {
        public static PELTELOR.ElreVia.Controls.Controls.IPropertyItem CreatePropertyItem()
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Controls.Controls.IPropertyNode CreatePropertyNode()
        {
            throw new System.NotImplementedException();
        }
    }
}
