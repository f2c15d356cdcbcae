// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    public class ValueItemT
    {
        public IEnumerable<ValueAssignmentsTAssign> Assignments { get; set; }

        public IHelp Help { get; set; }
    }
}
