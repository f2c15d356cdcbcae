// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OptionStorage
{
    public interface IOptionStorage3 : PELTELOR.ElreVia.Core.Options.IOptionStorage2
    {
    }
}
