// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CancelEventArgsEx
    {
        public CancelEventArgsEx()
        {
        }
        public object Exception { get; set; }

        public void Cancel(System.Exception arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
