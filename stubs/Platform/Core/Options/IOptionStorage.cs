// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionStorage
    {
        event PELTELOR.ElreVia.Core.Options.OptionEventHandler OptionChanged;

        event PELTELOR.ElreVia.Core.Options.OptionEventHandler OptionCreated;

        PELTELOR.ElreVia.Core.Options.IOptionKey GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot configuration);

        void Save(PELTELOR.ElreVia.Core.Options.OptionRoot currentWorkspace, object stream);
    }
}
