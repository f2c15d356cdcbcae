// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class AllInputsPersistentInfo
    {
        public PELTELOR.ElreVia.VisualElemRepository.IVisualElementInputInformation[] AllInputs { get; set; }
    }
}
