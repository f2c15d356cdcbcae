/*
 * Title, version and GUID identifying one plug-in build, set only by the constructor.
 */
using System;

namespace BriviDor.Elrevia
{
    class PluginName
    {
        public PluginName(string title, Version version, Guid guid)
        {
            this.Title = title;
            this.Guid = guid;
            this.Version = version;
        }

        public string Title { get; private set; }

        public Guid Guid { get; private set; }

        public Version Version { get; private set; }
    }
}
