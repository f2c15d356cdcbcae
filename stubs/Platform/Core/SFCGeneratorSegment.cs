// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SFCGeneratorSegment : PELTELOR.ElreVia.Core.SFCGeneratorContainer
    {
        public SFCGeneratorSegment()
        {
        }
        public void Generate(PELTELOR.ElreVia.Utilities.LStringBuilder sbStepTransition, bool arg1)
        {
            throw new System.NotImplementedException();
        }
    }
}
