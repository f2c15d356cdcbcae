// Stand-in for the platform's online application info: what the device tells about an application
// that was downloaded to it.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationInfo
    {
        string ProjectName { get; }

        string Version { get; }

        string Author { get; }

        string Description { get; }

        string Profile { get; }

        DateTime LastModification { get; }
    }
}
