// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class CreateSourcePos
    {
        public CreateSourcePos(System.Action<object, object, object> arg0)
        {
        }
    }
}
