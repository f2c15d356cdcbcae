// Stand-in for the platform's text list interfaces: the change of a cell of a text list row.
using System;

namespace PELTELOR.ElreVia.TextList
{
    public class TextListRowChangedEventArgs : EventArgs
    {
        public TextListRowChangedEventArgs(int iProjectHandle, Guid gdObject, object row, int iColumnIndex, string stColumnTitle, string stOldValue, string stNewValue)
        {
            ProjectHandle = iProjectHandle;
            ObjectGuid = gdObject;
            Row = row;
            ColumnIndex = iColumnIndex;
            ColumnTitle = stColumnTitle;
            OldValue = stOldValue;
            NewValue = stNewValue;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public object Row { get; private set; }

        public int ColumnIndex { get; private set; }

        public string ColumnTitle { get; private set; }

        public string OldValue { get; private set; }

        public string NewValue { get; private set; }
    }
}
