// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class TypeInformation
    {
        public System.Guid TypeGuid { get; set; }

        public object OwningComponent { get; set; }

        public string SystemItf { get; set; }

        public System.Collections.Generic.IEnumerable<string> ItfTypesFast { get; set; }

        public object TypeName { get; set; }

        public object ItfTypes { get; set; }
    }
}
