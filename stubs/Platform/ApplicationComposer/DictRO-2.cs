// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ApplicationComposer
{
    public class DictRO<T1, T2>
    {
        public DictRO(object m_diComAddresses)
        {
        }
    }
}
