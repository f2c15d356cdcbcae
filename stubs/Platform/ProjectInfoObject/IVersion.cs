// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
    public interface IVersion
    {
        Version ToVersion();

        void FromString(string guess);
    }
}
