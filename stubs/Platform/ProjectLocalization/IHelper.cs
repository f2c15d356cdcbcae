// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectLocalization
{
    public interface IHelper
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Components.ILocalizableText> GetLocalizableTextsForEmbeddedObjects(PELTELOR.ElreVia.Utilities.LocalizationEventArgs args, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject[] arg1);
        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Components.ILocalizableText> GetLocalizableTextsFromTextDocument(PELTELOR.ElreVia.Utilities.LocalizationEventArgs args, System.Guid objectGuid, PELTELOR.ElreVia.TextDocument.ITextDocument textDocument);
    }
}
