// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class PNIOWriterCallback
    {
        public void Invoke(PELTELOR.ElreVia.Core.Online.IDataNodeWriter dnode, object etcservice)
        {
            throw new System.NotImplementedException();
        }
    }
}
