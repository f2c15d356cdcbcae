// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IHotkeysConfigurationProvider
    {
        PELTELOR.ElreVia.VisualObject.IVisualElementForHotkeysProvider ElementProvider { get; }

        PELTELOR.ElreVia.VisualObject.IHotkeysConfiguration GetHotkeysConfiguration(PELTELOR.ElreVia.Core.Objects.IObject obj);
    }
}
