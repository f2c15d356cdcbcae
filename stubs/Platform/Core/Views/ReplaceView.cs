// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.FindReplace;

namespace PELTELOR.ElreVia.Core.Views
{
    public class ReplaceView
    {
        public string FindWhat { get; set; }

        public void UpdateSettings(string stFindWhat, ISearchFilter filter, Rectangle floatingRectangle)
        {
            throw new NotImplementedException();
        }
        public Control Control { get; set; }
    }
}
