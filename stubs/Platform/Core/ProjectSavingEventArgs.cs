// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProjectSavingEventArgs : System.EventArgs
    {
        public int ProjectHandle { get; set; }

        public object Exception { get; set; }

        public void Cancel(PELTELOR.ElreVia.Core.SilentOperationCancelledException arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
