// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationCollector
    {
        IVisualObjectId[] DialogsToInstantiate { get; }

        IVisualObjectId[] VisualizationsToInstantiate { get; }

        void Initialize(int nProjectHandleStartVisu, Guid gdApplication, bool arg2, bool arg3);
    }
}
