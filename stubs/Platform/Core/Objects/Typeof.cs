// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class Typeof
    {
        public static System.Type Strings { get; set; }

        public static PELTELOR.ElreVia.Core.Objects.IIOrderedSubObjects IOrderedSubObjects { get; set; }

        public static PELTELOR.ElreVia.Core.Objects.IIMergeableObject IMergeableObject { get; set; }

        public static PELTELOR.ElreVia.Core.Objects.IITransientObject ITransientObject { get; set; }
        public static PELTELOR.ElreVia.Core.Objects.IIFolderObject IFolderObject { get; set; }
    }
}
