// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Composer
{
    public interface IIECUserDefType : IIECType
    {

        ISourcePos Pos { get; }
    }
}
