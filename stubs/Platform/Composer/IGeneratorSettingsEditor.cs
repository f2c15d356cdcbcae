// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer
{
    public interface IGeneratorSettingsEditor
    {
        event EventHandler<EventArgsT<bool>> OnValidityChanged;

        Control Control { get; }

        IGeneratorSettings Save();

        void Initialize(IGeneratorSettings gs);
    }
}
