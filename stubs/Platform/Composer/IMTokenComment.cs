// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IMTokenComment : IMToken
    {
        string Comment { get; }
    }
}
