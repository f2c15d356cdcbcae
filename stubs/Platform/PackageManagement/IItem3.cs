// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IItem3 : IItem2
    {
        IEnumerable<string> LocalizedKindTexts { get; }
        string NativeKindText { get; }
    }
}
