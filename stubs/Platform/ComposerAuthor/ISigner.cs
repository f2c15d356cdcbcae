// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ComposerAuthor
{
    public interface ISigner : System.IDisposable
    {
        string Sign(string text);
    }
}
