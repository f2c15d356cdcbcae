// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ApplicationComposer
{
    public interface IModifiers : System.Collections.Generic.IList<string>
    {
        bool HasModifier(string arg0);
    }
}
