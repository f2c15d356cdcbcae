// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.TextList
{
    public class TextListRowChangedEventArgs : EventArgs
    {
        public TextListRowChangedEventArgs(int iProjectHandle, Guid gdObject, object arg2, int iColumnIndex, string stColumnTitle, string stOldValue, string stNewValue)
        {
        }
    }
}
