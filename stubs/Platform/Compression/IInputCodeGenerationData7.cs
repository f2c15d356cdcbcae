// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Compression
{
    public interface IInputCodeGenerationData7 : IInputCodeGenerationData6
    {
        Version VisuElemsVersion { get; }
    }
}
