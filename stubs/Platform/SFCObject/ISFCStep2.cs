// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCStep2 : ISFCStep
    {
        IObject EmbeddedMainAction { get; set; }

        IObject EmbeddedEntryAction { get; set; }

        IObject EmbeddedExitAction { get; set; }

        IList<IObjectProperty> EmbeddedMainActionProperties { get; }

        IList<IObjectProperty> EmbeddedEntryActionProperties { get; }

        IList<IObjectProperty> EmbeddedExitActionProperties { get; }
    }
}
