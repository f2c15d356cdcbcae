// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class SFCAttributeDescription
    {
        public SFCAttributeDescription()
        {
        }
        public bool MultiLineEdit { get; set; }

        public bool EditorVisibilityHint { get; set; }

        public bool ReadOnly { get; set; }

        public bool Hidden { get; set; }

        public string Description { get; set; }

        public string Identifier { get; set; }

        public System.Guid ParentCategory { get; set; }

        public System.Guid Id { get; set; }
    }
}
