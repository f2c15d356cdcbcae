// The plug-in's pictures, embedded beside its code (Resources/*.ico).
namespace License
{
    using System.Drawing;

    internal static class Resources
    {
        /// <summary>
        /// Cached icon; null until Key is first read.
        /// </summary>
        private static Icon key;

        internal static Icon Key
        {
            get
            {
                if (key == null)
                {
                    // Later reads return the cached instance; the resource stream is disposed once
                    // the Icon constructor returns.
                    using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("License.Resources.Key.ico"))
                    {
                        key = new Icon(stream);
                    }
                }

                return key;
            }
        }
    }
}
