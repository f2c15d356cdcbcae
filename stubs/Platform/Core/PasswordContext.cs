// Stand-in for the platform: the scope in which a project at the path is opened with the
// passwords known for it. The stand-in knows none, so the scope holds only the path.
using System;

namespace PELTELOR.ElreVia.Core
{
    public class PasswordContext : IDisposable
    {
        public PasswordContext(string stPath)
        {
            Path = stPath;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
