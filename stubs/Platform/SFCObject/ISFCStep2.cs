// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCStep2 : ISFCStep
    {
        IList<IObjectProperty> EmbeddedExitActionProperties { get; }

        IObject EmbeddedExitAction { get; set; }

        ISFCAttribute ExitAction { get; }

        IList<IObjectProperty> EmbeddedEntryActionProperties { get; }

        IObject EmbeddedEntryAction { get; set; }

        ISFCAttribute EntryAction { get; }

        IList<IObjectProperty> EmbeddedMainActionProperties { get; }

        IObject EmbeddedMainAction { get; set; }

        ISFCAttribute MainAction { get; }

        IAttribute GetAttribute(object attributeId);
    }
}
