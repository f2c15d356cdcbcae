// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDirInfo
    {
        string Name { get; }

        DateTime LastModification { get; }

        uint Flag { get; set; }

        string GetFileSize();
    }
}
