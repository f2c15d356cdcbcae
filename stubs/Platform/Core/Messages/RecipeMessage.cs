// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public class RecipeMessage
    {
        public RecipeMessage(object warning, string stFormatString, object objectGuid, object projectHandle, object arg4)
        {
        }

        public RecipeMessage(object warning, string arg1)
        {
        }
    }
}
