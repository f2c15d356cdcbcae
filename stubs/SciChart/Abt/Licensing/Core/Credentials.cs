// Stand-in for SciChart's runtime licence registration (Abt.Licensing.Core.Credentials): the
// stand-in charts need no licence, so the key a program registers is kept and checked by nothing.
namespace Abt.Licensing.Core
{
    public static class Credentials
    {
        public static string RuntimeLicenseKey { get; private set; }

        public static void SetRuntimeLicenseKey(string key)
        {
            RuntimeLicenseKey = key;
        }
    }
}
