// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public class PropertyEditor
    {
        public interface IPropertyAccessorEditor
        {
        }
        public interface IPropertyAccessorEmbeddedDiffViewer
        {
        }
    }
}
