// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscCompiledCode2 : IRiscCompiledCode
    {
        uint CurrentOffset { get; }

        IEnumerable<IRiscCompiledCodeEntry> InstructionList { get; }

        void AppendEntry(IRiscCompiledCodeEntry cceNew);

        void Generate(ICompiledPOU cpou);
    }
}
