// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IOperatorAddressInfo
    {
        IAddressInfo[] Operands { get; }

        Operator Operator { get; }
    }
}
