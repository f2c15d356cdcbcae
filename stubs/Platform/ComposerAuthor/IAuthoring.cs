// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ComposerAuthor
{
    public interface IAuthoring
    {
        ISigner CreateSigner();
    }
}
