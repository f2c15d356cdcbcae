// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectRenamingEventArgs : System.EventArgs
    {
        public int ProjectHandle { get; set; }

        public System.Guid ObjectGuid { get; set; }

        public string NewName { get; set; }

        public void Cancel(System.Exception ex)
        {
            throw new System.NotImplementedException();
        }
    }
}
