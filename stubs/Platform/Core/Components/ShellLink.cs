// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class ShellLink
    {
        public static ILinkDisplayMode LinkDisplayMode { get; set; }

        public ShellLink()
        {
        }
        public int IconIndex { get; set; }

        public string IconPath { get; set; }

        public object DisplayMode { get; set; }

        public string WorkingDirectory { get; set; }

        public string Arguments { get; set; }

        public string Target { get; set; }

        public void Save(string stStartMenuFile)
        {
            throw new NotImplementedException();
        }
    }
}
