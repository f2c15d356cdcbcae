// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The code that a code generator made of a POU: its bytes, where they go and what to relocate.</summary>
    public interface ICompiledCode
    {
        int CodeSize { get; }

        IDataLocation Location { get; set; }

        IRelocationList RelocationList { get; }

        void GetCode(BinaryWriter binwriter);
    }
}
