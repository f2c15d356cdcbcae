// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ResourceHelper
    {
        public static System.Drawing.Image LoadBitmap(System.Type arg0, string arg1)
        {
            throw new System.NotImplementedException();
        }

        public static System.Drawing.Image LoadBitmap(System.Type arg0, string arg1, System.Drawing.Point empty)
        {
            throw new System.NotImplementedException();
        }
    }
}
