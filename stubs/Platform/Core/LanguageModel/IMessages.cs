// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IMessages : IEnumerable<PELTELOR.ElreVia.Core.Messages.IMessage>
    {
    }
}
