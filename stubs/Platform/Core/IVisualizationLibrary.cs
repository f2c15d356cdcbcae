// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualizationLibrary
    {
        Version Version { get; }

        string Title { get; }

        string Company { get; }
    }
}
