// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IOptionStorageProvider
    {
        PELTELOR.ElreVia.Core.Options.IOptionStorage Value { get; }
    }
}
