// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public class FindView : PELTELOR.ElreVia.Core.Views.ReplaceView
    {
        public PELTELOR.ElreVia.FindReplace.ISearchFilter Filter { get; set; }

        public string FindWhat { get; set; }

        public void UpdateSettings(string stFindWhat, PELTELOR.ElreVia.FindReplace.ISearchFilter filter, System.Drawing.Rectangle floatingRectangle)
        {
            throw new System.NotImplementedException();
        }
    }
}
