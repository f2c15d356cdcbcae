// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class PlugInGuidAttribute
    {
        public static PELTELOR.ElreVia.Core.Components.IFromAssembly FromAssembly(System.Reflection.Assembly arg0)
        {
            throw new System.NotImplementedException();
        }
        public System.Guid Guid { get; set; }
    }
}
