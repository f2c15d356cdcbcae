// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class QuickTipData
    {
        public QuickTipData()
        {
        }
        public void AddParameterLine(PELTELOR.ElreVia.Core.QuickTipParameterLine qtpl)
        {
            throw new System.NotImplementedException();
        }

        public void AddHeaderLine(PELTELOR.ElreVia.Core.QuickTipHeaderLine commentLine)
        {
            throw new System.NotImplementedException();
        }
    }
}
