// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class CommonAboutBox
    {
        public CommonAboutBox()
        {
        }
        public void ShowDialog()
        {
            throw new System.NotImplementedException();
        }

        public void BindData(PELTELOR.ElreVia.Core.Components.CommonAboutBoxModel data)
        {
            throw new System.NotImplementedException();
        }
    }
}
