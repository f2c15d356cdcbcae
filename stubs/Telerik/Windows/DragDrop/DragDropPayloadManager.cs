// Stand-in for Telerik.Windows.DragDrop.DragDropPayloadManager (Telerik's drag and drop): reads a
// format of a drag's payload.
using System.Windows;

namespace Telerik.Windows.DragDrop
{
    public static class DragDropPayloadManager
    {
        public static object GetDataFromObject(object payload, string format)
        {
            var data = payload as IDataObject;
            return data != null && data.GetDataPresent(format) ? data.GetData(format) : null;
        }
    }
}
