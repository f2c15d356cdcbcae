using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Extensions
{
    public static class AccessRightExtension
    {
        /// <summary>
        /// Determine, if AccesRight.Write-Flag is set
        /// </summary>
        /// <param name="access"></param>
        public static bool IsWritable(this AccessRight access)
        {
            // True whenever the Write bit is set, regardless of other bits. Read plus write still
            // counts as writable.
            return ((access & AccessRight.Write) == AccessRight.Write);
        }
    }
}
