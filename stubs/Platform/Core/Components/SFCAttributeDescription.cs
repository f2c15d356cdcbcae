// Stand-in for the platform (declared from what its callers use).
using System;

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

        public Guid ParentCategory { get; set; }

        public Guid Id { get; set; }
    }
}
