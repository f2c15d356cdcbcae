// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Utilities
{
    public class VisualElementPersistentInfo
    {
        public VisualElementPersistentInfo()
        {
        }
        public string[] SubTypesLocalizationKeys { get; set; }

        public string SubTypesLibrary { get; set; }

        public object SubElementLocalization { get; set; }

        public object CategoryLocalization { get; set; }

        public object DescLocalization { get; set; }

        public object NameLocalization { get; set; }

        public bool Visible { get; set; }

        public uint MinimalPaintBufferSize { get; set; }

        public Hashtable Interfaces { get; set; }

        public Hashtable Attributes { get; set; }

        public string VisualElemDelegate { get; set; }

        public int SortFlag { get; set; }

        public int NumberOfLmGuids { get; set; }

        public AvailableInputEvent[] AvailableEvents { get; set; }

        public string[] AdditionalLibraries { get; set; }

        public string SubElemMember { get; set; }

        public VisualElementType Type { get; set; }

        public string Description { get; set; }

        public string[] Inputs { get; set; }

        public ITypeNodeTree TypeNodeTree { get; set; }

        public string Name { get; set; }

        public string TypeName { get; set; }

        public string[] SubTypes { get; set; }

        public string LibDisplayName { get; set; }

        public string Category { get; set; }
    }
}
