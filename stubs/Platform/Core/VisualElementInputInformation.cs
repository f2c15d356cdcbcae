// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisualElementInputInformation
    {
        public VisualElementInputInformation(PELTELOR.ElreVia.Core.LanguageModel.ISignature inputSignature, object library, string[] libs)
        {
        }
    }
}
