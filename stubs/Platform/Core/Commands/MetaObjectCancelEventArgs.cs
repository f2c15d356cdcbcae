// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    public class MetaObjectCancelEventArgs : System.EventArgs
    {
        public MetaObjectCancelEventArgs(PELTELOR.ElreVia.Core.Objects.IMetaObject objectToModify)
        {
        }
        public System.Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public object Exception { get; set; }

        public void Cancel(System.Exception arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
