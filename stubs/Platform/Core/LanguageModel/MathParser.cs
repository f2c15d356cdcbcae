// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class MathParser
    {
        public MathParser()
        {
        }
        public PELTELOR.ElreVia.Core.LanguageModel.IParameters Parameters { get; set; }

        public object Calculate(string stFormula)
        {
            throw new System.NotImplementedException();
        }
    }
}
