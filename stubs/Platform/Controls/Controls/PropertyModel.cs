// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class PropertyModel : AbstractTreeTableModel, IPropertyModel
    {
        public PropertyModel()
        {
        }
        public event PropertyModelEventHandler ChangedProperties;

        public IPropertyModelProvider PropertyModelProvider { get; set; }

        protected PropertyModel(IPropertyModelProvider provider)
        {
        }
        public event EventHandler<PropertyModelEventArgs> DialogClosed;
    }
}
