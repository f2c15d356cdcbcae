// Stand-in for the platform (declared from what its callers use).
using System;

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

        /// <summary>
        /// This stub throws NotImplementedException here and in AddPredecessor, so no step gets
        /// linked to the transition.
        /// </summary>
        public void AddSuccessor(SFCGeneratorStep testep)
        {
            throw new NotImplementedException();
        }

        public void AddPredecessor(SFCGeneratorStep step)
        {
            throw new NotImplementedException();
        }
    }
}
