// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using PELTELOR.ElreVia.FindReplace;

namespace PELTELOR.ElreVia.Core.Views
{
    public class FindView : ReplaceView
    {
        public ISearchFilter Filter { get; set; }

        public string FindWhat { get; set; }

        public void UpdateSettings(string stFindWhat, ISearchFilter filter, Rectangle floatingRectangle)
        {
            throw new NotImplementedException();
        }
    }
}
