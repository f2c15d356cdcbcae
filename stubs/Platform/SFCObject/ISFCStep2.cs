// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCStep2 : PELTELOR.ElreVia.SFCObject.ISFCStep
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Objects.IObjectProperty> EmbeddedExitActionProperties { get; }

        PELTELOR.ElreVia.Core.Objects.IObject EmbeddedExitAction { get; set; }

        PELTELOR.ElreVia.SFCObject.ISFCAttribute ExitAction { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Objects.IObjectProperty> EmbeddedEntryActionProperties { get; }

        PELTELOR.ElreVia.Core.Objects.IObject EmbeddedEntryAction { get; set; }

        PELTELOR.ElreVia.SFCObject.ISFCAttribute EntryAction { get; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Objects.IObjectProperty> EmbeddedMainActionProperties { get; }

        PELTELOR.ElreVia.Core.Objects.IObject EmbeddedMainAction { get; set; }

        PELTELOR.ElreVia.SFCObject.ISFCAttribute MainAction { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IAttribute GetAttribute(object attributeId);
    }
}
