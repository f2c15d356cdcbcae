// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IProvider
    {
        Stream GetFileStream(Guid deviceObject, Guid application, string name, object tag);
    }
}
