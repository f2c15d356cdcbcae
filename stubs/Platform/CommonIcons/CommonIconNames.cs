// Stand-in for the platform (declared from what its callers use): the names of the common icons.
namespace PELTELOR.ElreVia.CommonIcons
{
    public class CommonIconNames
    {
        public static string FOLDER_SMALL { get; set; } = "FolderSmall";
    }
}
