// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class PropertyModel
    {
        public PropertyModel()
        {
        }
        public event PELTELOR.ElreVia.Controls.Controls.PropertyModelEventHandler ChangedProperties;

        public PELTELOR.ElreVia.Controls.Controls.IPropertyModelProvider PropertyModelProvider { get; set; }

        protected PropertyModel(PELTELOR.ElreVia.Controls.Controls.IPropertyModelProvider provider)
        {
        }
        public event System.EventHandler<PELTELOR.ElreVia.Core.Components.PropertyModelEventArgs> DialogClosed;

        public PELTELOR.ElreVia.Controls.Controls.IUnderlyingModel UnderlyingModel { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor GetColumnEditor(int arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
