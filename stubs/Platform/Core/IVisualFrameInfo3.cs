// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualFrameInfo3 : IVisualFrameInfo2
    {

        void SetContainedVisualizations(string[] references, int projectHandle, Guid appGuid);
    }
}
