// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Controls
{
    public class PlaceholderModel
    {
        public void RaiseChanged(TreeTableModelEventArgs arg0)
        {
            throw new NotImplementedException();
        }
    }
}
