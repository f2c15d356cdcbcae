// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionStorage2 : PELTELOR.ElreVia.Core.Options.IOptionStorage
    {
        PELTELOR.ElreVia.Core.Options.IOptionKey GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot root);

        PELTELOR.ElreVia.Core.Options.IOptionKey Load(System.IO.Stream stream);

        void Save(object project, object stream);
    }
}
