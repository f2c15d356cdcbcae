// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IGeneratorSettingsEditor
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.OnlineHelp.EventArgsT<bool>> OnValidityChanged;

        System.Windows.Forms.Control Control { get; }

        PELTELOR.ElreVia.Composer.IGeneratorSettings Save();

        void Initialize(PELTELOR.ElreVia.Composer.IGeneratorSettings gs);
    }
}
