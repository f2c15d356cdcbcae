// Stand-in for the platform's size provider: a service writer that tells the size of its header.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ISizeProvider
    {
        int ActualHeaderSize { get; }
    }
}
