/*
 * Program entry point that enables assembly shadow copying, then passes the arguments to
 * Foo.InnerMain.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IPMCLI
{
    class IPMCLI
    {
        [STAThread]
        static int Main(string[] args)
        {
            AppDomain.CurrentDomain.SetShadowCopyFiles();
            // Its return value becomes the process exit code.
            return Foo.InnerMain(args);
        }
    }
}
