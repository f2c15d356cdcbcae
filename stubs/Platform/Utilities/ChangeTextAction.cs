// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class ChangeTextAction
    {
        public ChangeTextAction(object host, long id, string variable, bool newModifiable)
        {
        }

        public ChangeTextAction(object host, long elementId, int nIndex, bool input, string st, bool bModifiable)
        {
        }

        public ChangeTextAction(object host, long boxId, bool instance, string st, bool bModifiable)
        {
        }
    }
}
