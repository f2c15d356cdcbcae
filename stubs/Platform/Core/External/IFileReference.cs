// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.External
{
    public interface IFileReference
    {
        byte[] GetPhysicalData();
        string RelativePath { get; }

        DateTime LastModification { get; }

        int ProjectHandle { get; }

        void Update();

        string GetAbsolutePath(bool arg0);
    }
}
