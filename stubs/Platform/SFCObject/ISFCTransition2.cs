// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
    public interface ISFCTransition2 : ISFCTransition
    {
        IList<IObjectProperty> EmbeddedTransitionProperties { get; }

        IObject EmbeddedTransition { get; set; }
    }
}
