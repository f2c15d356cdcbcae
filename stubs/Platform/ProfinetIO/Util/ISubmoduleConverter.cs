// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Util
{
    public interface ISubmoduleConverter
    {
        PELTELOR.ElreVia.Core.Components.IIoData IoData { get; }

        void CleanUp();

        string GenerateDevice(string projectFile, string submodName, string submodID, out Dictionary<string, string> fileRefs);
    }
}
