// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class SFCAttributeCategory
    {
        public SFCAttributeCategory()
        {
        }
        public System.Guid Factory { get; set; }

        public System.Guid ParentCategory { get; set; }

        public string Description { get; set; }

        public string Identifier { get; set; }

        public System.Guid Id { get; set; }
    }
}
