// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public class PlaceholderModel
    {
        public void RaiseChanged(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
