// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FBInitArgumentsFormatter
    {
        public static string FormatString(PELTELOR.ElreVia.Core.LanguageModel.ISignature sigFBInit)
        {
            throw new System.NotImplementedException();
        }
    }
}
