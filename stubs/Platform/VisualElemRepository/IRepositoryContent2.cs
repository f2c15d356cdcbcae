// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IRepositoryContent2 : PELTELOR.ElreVia.VisualElemRepository.IRepositoryContent
    {
        string ContentAssembly { get; }

        PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification[] Elements { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElemRepository.IVisualElementInputInformation> Inputs { get; }
        PELTELOR.ElreVia.Core.RepositoryDrawingMode DrawingMode { get; }
    }
}
