// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualFrameInfo4 : IVisualFrameInfo3
    {
        IEnumerable<IVisualFrameReference> ReferencedVisualizations { get; }

        void SetReferencedVisualizations(IEnumerable<IVisualFrameReference> references, int projectHandle, Guid appGuid);
    }
}
