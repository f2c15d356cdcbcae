// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SFCGeneratorContainer
    {
        public void Add(object sequenceContainer)
        {
            throw new System.NotImplementedException();
        }
    }
}
