// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionStorage
    {
        event OptionEventHandler OptionChanged;

        event OptionEventHandler OptionCreated;

        event OptionEventHandler OptionDeleted;

        IOptionKey GetRootKey(OptionRoot root);

        IOptionEditor[] GetEditors(OptionRoot root);

        void Load(OptionRoot root, Stream stream);

        void Save(OptionRoot root, Stream stream);

        void BeginUpdate();

        void EndUpdate();
    }
}
