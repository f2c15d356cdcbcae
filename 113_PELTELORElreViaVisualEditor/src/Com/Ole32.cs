// Part 113's own COM declarations, missing from the first commit: ole32's instance creation and
// the ids of the component categories manager, as CatInformation and CatRegister use them.
using System;
using System.Runtime.InteropServices;

namespace Com
{
    public static class Ole32
    {
        public static Guid CLSID_StdComponentCategoriesMgr = new Guid("0002E005-0000-0000-C000-000000000046");
        public static Guid IID_ICatInformation = new Guid("0002E013-0000-0000-C000-000000000046");
        public static Guid IID_ICatRegister = new Guid("0002E012-0000-0000-C000-000000000046");

        [DllImport("ole32.dll")]
        public static extern uint CoCreateInstance(ref Guid rclsid, IntPtr pUnkOuter, CLSCTX dwClsContext, ref Guid riid, ref IntPtr ppv);
    }
}
