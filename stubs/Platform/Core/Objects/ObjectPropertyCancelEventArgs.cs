// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectPropertyCancelEventArgs : System.EventArgs
    {
        public int ProjectHandle { get; set; }

        public void Cancel(System.Exception ex)
        {
            throw new System.NotImplementedException();
        }
    }
}
