// Stand-in for the platform: the licence key a plug-in needs, with its flags.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class PlugInKeyAttribute : System.Attribute
    {
        public PlugInKeyAttribute(string key, params string[] flags)
        {
            Key = key;
            Flags = flags;
        }

        public string Key { get; private set; }

        public string[] Flags { get; private set; }
    }
}
