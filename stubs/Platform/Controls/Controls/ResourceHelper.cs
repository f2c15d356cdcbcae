// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ResourceHelper
    {
        public static Image LoadBitmap(Type arg0, string arg1)
        {
            throw new NotImplementedException();
        }

        public static Image LoadBitmap(Type arg0, string arg1, Point empty)
        {
            throw new NotImplementedException();
        }
    }
}
