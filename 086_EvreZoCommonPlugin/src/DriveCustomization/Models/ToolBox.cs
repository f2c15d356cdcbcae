/*
 * Named group of toolbox entries. Its observable list starts empty in the constructor, so bound
 * views see later additions, and the setter can replace the whole list.
 */
using EvreZo.Common.SoftParameters;
using System.Collections.ObjectModel;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    public class ToolBox 
    {
        public string Name
        {
            get;
            set;
        }
        
        public ObservableCollection<IDiagramToolBoxItem> ToolBoxItems
        {
            get;
            set;
        }

        public ToolBox()
        {
            ToolBoxItems = new ObservableCollection<IDiagramToolBoxItem>();
        }
    }
}
