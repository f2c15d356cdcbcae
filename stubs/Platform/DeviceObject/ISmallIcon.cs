// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ISmallIcon
    {
        IntPtr Handle { get; }
        Image ToBitmap();
    }
}
