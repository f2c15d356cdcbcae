// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Composer
{
    public interface IIECUserDefType : IIECType
    {
        string Name { get; }

        ISourcePos Pos { get; }
        string GetQualifiedName(int projectHandle, Guid empty);
    }
}
