// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class ValueItemT
    {
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ValueAssignmentsTAssign> Assignments { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IHelp Help { get; set; }
    }
}
