// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class OperatorInfo
    {
        public int MinInputPinCount { get; set; }

        public int MaxInputPinCount { get; set; }

        public string Name { get; set; }
    }
}
