// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public class TextListRowChangedEventArgs : System.EventArgs
    {
        public TextListRowChangedEventArgs(int iProjectHandle, System.Guid gdObject, object arg2, int iColumnIndex, string stColumnTitle, string stOldValue, string stNewValue)
        {
        }
    }
}
