// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionStorage
    {
        event OptionEventHandler OptionChanged;

        event OptionEventHandler OptionCreated;

        IOptionKey GetRootKey(OptionRoot configuration);

        void Save(OptionRoot currentWorkspace, object stream);
    }
}
