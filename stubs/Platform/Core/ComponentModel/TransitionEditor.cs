// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public class TransitionEditor
    {
        public interface ITransitionEditor
        {
        }
        public interface ITransitionEmbeddedDiffViewer
        {
        }
    }
}
