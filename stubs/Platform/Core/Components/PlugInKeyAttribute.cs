// Stand-in for the platform's plug-in key attribute: the licence key a plug-in assembly needs and
// its flags. There is no licence store here: a plug-in with a key is reported as lacking it.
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
