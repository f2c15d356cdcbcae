// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SFCGeneratorStep
    {
        public SFCGeneratorStep()
        {
        }
        public string Activation { get; set; }

        public string Deactivation { get; set; }

        public string Condition { get; set; }
    }
}
