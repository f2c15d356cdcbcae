// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RelayCommand<T>
    {
        public RelayCommand(System.Action<object> arg0)
        {
        }
    }
}
