// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectRemovedEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }
    }
}
