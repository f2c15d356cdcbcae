// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IHotkeysNameChecker
    {
        void Check(string text, bool arg1);
    }
}
