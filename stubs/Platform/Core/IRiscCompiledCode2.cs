// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IRiscCompiledCode2 : IRiscCompiledCode, ICompiledCode
    {
        uint CurrentOffset { get; }

        IEnumerable<IRiscCompiledCodeEntry> InstructionList { get; }

        string DefineLabel(string stLabel);

        void UseLabel(string stLabel);

        void Generate(ICompiledPOU cpou);

        void AppendEntry(IRiscCompiledCodeEntry cceNew);
    }
}
