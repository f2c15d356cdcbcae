// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public class MethodEditor
    {
        public interface IMethodEditor
        {
        }
        public interface IMethodEmbeddedDiffViewer
        {
        }
    }
}
