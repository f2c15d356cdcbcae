using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Resources of a plug-in, looked up under a type of that plug-in.</summary>
    public interface IResourceManager
    {
        string GetString(Type type, string stName);

        Icon GetIcon(Type type, string stName);

        Bitmap GetBitmap(Type type, string stName);

        object GetObject(Type type, string stName);

        Cursor GetCursor(Type type, string stName);
    }
}
