// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObjectId
    {
        Guid VisualObject { get; }

        int ProjectHandle { get; }
    }
}
