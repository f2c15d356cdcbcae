// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SFCGeneratorTrans
    {
        public SFCGeneratorTrans()
        {
        }
        public string Flags { get; set; }

        public string TransVarTmp { get; set; }

        public object StepCondition { get; set; }

        public string TransitionCondition { get; set; }

        public void AddSuccessor(PELTELOR.ElreVia.Core.SFCGeneratorStep testep)
        {
            throw new System.NotImplementedException();
        }

        public void AddPredecessor(PELTELOR.ElreVia.Core.SFCGeneratorStep step)
        {
            throw new System.NotImplementedException();
        }
    }
}
