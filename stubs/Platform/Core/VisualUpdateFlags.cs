// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum VisualUpdateFlags
    {
        None,
        VisualElementPropertiesNameOnly,
        VisualElementDescriptionWithoutCache,
        VisualElementDescription,
        VisualElementProperties,
        PaintCommandData,
        ReloadDisplayFormat,
        UpdateRequired,
        TypeInformation,
        LanguageModel,
        InvalidateForInstall,
        VisualUpdateResource,
        TextUpdate,
        UseEditor,
        UpdateLanguageModelGuids,
        VisuDescChanged,
        Update,
        cPosition
    }
}
