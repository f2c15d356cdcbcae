// Stand-in for the platform's plug-in key attribute: the key a plug-in assembly carries and its
// flags. The stand-in reads them and checks no key.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class PlugInKeyAttribute : System.Attribute
    {
        public PlugInKeyAttribute(string stKey)
        {
            Key = stKey;
        }

        public string Key { get; private set; }

        public string[] Flags { get; set; }
    }
}
