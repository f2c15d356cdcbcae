// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AllInputsPersistentInfo
    {
        public IVisualElementInputInformation[] AllInputs { get; set; }
    }
}
