// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IProjectAttributes
    {
        Guid ReadOnly { get; }

        Guid ProvidesLanguageModel { get; }

        Guid Library { get; }
    }
}
