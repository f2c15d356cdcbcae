// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class VisualElementInputSignatureWrapper
    {
        public string Library { get; set; }

        public ISignature Signature { get; set; }

        public bool Valid { get; set; }

        public string Name { get; set; }
    }
}
