// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class CommonAboutBox
    {
        public CommonAboutBox()
        {
        }
        public void ShowDialog()
        {
            throw new NotImplementedException();
        }

        public void BindData(CommonAboutBoxModel data)
        {
            throw new NotImplementedException();
        }
    }
}
