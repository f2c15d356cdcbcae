// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IRepositoryContent2 : IRepositoryContent
    {
        string ContentAssembly { get; }

        IVisualElementIdentification[] Elements { get; }

        IVisualElementInputInformation[] Inputs { get; }
        RepositoryDrawingMode DrawingMode { get; }
    }
}
