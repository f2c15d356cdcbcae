// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionStorage2 : IOptionStorage
    {
        event EventHandler OptionStorageMerging;

        event EventHandler OptionStorageMerged;

        event EventHandler<OptionMergingEventArgs> OptionMerging;

        event EventHandler<OptionEventArgs> OptionMerged;

        IOptionKey Load(Stream stream);

        void Save(IOptionKey optionKey, Stream stream);
    }
}
