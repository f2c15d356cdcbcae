// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class SFCStepLabelCollector
    {
        public SFCStepLabelCollector(object name, LDictionaryCI<string> actionNames)
        {
        }
    }
}
