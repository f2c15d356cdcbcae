// COM declarations: ole32's instance creation and
// the ids of the component categories manager and the control category, as CatInformation and CatRegister use them.
using System;
using System.Runtime.InteropServices;

namespace Com
{
    public static class Ole32
    {
        public static Guid CLSID_StdComponentCategoriesMgr = new Guid("0002E005-0000-0000-C000-000000000046");
        public static Guid IID_ICatInformation = new Guid("0002E013-0000-0000-C000-000000000046");
        public static Guid IID_ICatRegister = new Guid("0002E012-0000-0000-C000-000000000046");
        /// <summary>The component category of controls (CATID_Control).</summary>
        public static Guid IID_IControls = new Guid("40FC6ED4-2438-11CF-A3DB-080036F12502");

        [DllImport("ole32.dll")]
        public static extern uint CoCreateInstance(ref Guid rclsid, IntPtr pUnkOuter, CLSCTX dwClsContext, ref Guid riid, ref IntPtr ppv);

        [DllImport("ole32.dll", EntryPoint = "ProgIDFromCLSID")]
        private static extern int ProgIDFromCLSID(ref Guid clsid, [MarshalAs(UnmanagedType.LPWStr)] out string lplpszProgID);

        /// <returns>The class's ProgID, or null when it has none.</returns>
        public static string ProgIDFromCLSID(Guid clsid)
        {
            string stProgID;
            return ProgIDFromCLSID(ref clsid, out stProgID) == 0 ? stProgID : null;
        }
    }
}
