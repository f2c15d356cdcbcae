// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public class EventArgsT<T>
    {
        public EventArgsT(bool arg)
        {
        }
        public T Data { get; set; }
    }
}
