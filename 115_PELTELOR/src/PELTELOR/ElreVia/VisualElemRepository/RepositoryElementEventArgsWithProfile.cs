// Part 115's own class, missing from the first commit (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class RepositoryElementEventArgsWithProfile : RepositoryElementEventArgs
    {
        public RepositoryElementEventArgsWithProfile(GenericObject2 arg0, IVisualElementIdentification element, VisualizationProfile profile)
        {
        }
    }
}
