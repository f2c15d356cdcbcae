// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class Network
    {
        public Network()
        {
        }
        public void GetImplementationSnippetFromIL(PELTELOR.ElreVia.Utilities.LStringBuilder sb, bool arg1, bool arg2)
        {
            throw new System.NotImplementedException();
        }
    }
}
