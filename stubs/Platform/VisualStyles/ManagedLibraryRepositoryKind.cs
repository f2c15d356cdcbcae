// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualStyles
{
    public class ManagedLibraryRepositoryKind
    {
        public static int Object { get; set; }
    }
}
