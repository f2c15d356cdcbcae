// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class WeakMulticastDelegate
    {
        public static PELTELOR.ElreVia.Utilities.WeakMulticastDelegate CombineUnique(PELTELOR.ElreVia.Utilities.WeakMulticastDelegate ehBeforeProjectConversion, object value)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Utilities.WeakMulticastDelegate Remove(PELTELOR.ElreVia.Utilities.WeakMulticastDelegate ehBeforeProjectConversion, object value)
        {
            throw new System.NotImplementedException();
        }
        public object Invoke(object[] arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Invoke(object converter, object e)
        {
            throw new System.NotImplementedException();
        }
    }
}
