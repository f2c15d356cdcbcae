// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FBHelpViewModel
    {
        public FBHelpViewModel(object arg0)
        {
        }
        public void GetFBGraphic(object documentationKey)
        {
            throw new System.NotImplementedException();
        }
    }
}
