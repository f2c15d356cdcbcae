// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class FontConfig
    {
        public FontConfig(object name, object size, object fsFlags)
        {
        }
    }
}
