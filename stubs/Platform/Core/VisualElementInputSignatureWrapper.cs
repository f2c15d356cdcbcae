// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisualElementInputSignatureWrapper
    {
        public string Library { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.ISignature Signature { get; set; }

        public bool Valid { get; set; }

        public object Name { get; set; }
    }
}
