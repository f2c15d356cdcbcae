// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class PNIOReaderCallback
    {
        public bool Invoke(PELTELOR.ElreVia.Core.Online.IServiceTagReader subnode, object service)
        {
            throw new System.NotImplementedException();
        }
    }
}
