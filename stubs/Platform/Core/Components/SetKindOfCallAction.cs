// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Components
{
    public class SetKindOfCallAction
    {
        public SetKindOfCallAction(object host, long boxId, KindOfCall kindOfCall)
        {
        }
    }
}
