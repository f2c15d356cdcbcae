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

        IList<IObjectProperty> EmbeddedEntryActionProperties { get; }

        IObject EmbeddedEntryAction { get; set; }

        IList<IObjectProperty> EmbeddedMainActionProperties { get; }

        IObject EmbeddedMainAction { get; set; }

        IAttribute GetAttribute(object attributeId);
    }
}
