// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectAddingEventArgs : System.EventArgs
    {
        public object ParentObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public string Name { get; set; }

        public object Object { get; set; }

        public void Cancel(System.Exception ex)
        {
            throw new System.NotImplementedException();
        }
    }
}
