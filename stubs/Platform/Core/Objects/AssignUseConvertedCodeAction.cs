// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class AssignUseConvertedCodeAction
    {
        public AssignUseConvertedCodeAction(object Content, bool convertedCodeMode)
        {
        }
    }
}
