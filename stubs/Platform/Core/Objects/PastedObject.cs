// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class PastedObject
    {
        public object Properties { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IObject Object { get; set; }

        public System.Guid ObjectGuid { get; set; }

        public System.Guid ParentSVNodeGuid { get; set; }

        public string Name { get; set; }
    }
}
