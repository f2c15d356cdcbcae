// Stand-in for the platform's compiler: the code of a compiled POU, where it is placed and its size
// (the stand-in compiler generates no instructions: the code is zeros).
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class CodeBlock : ICompiledCode
    {
        public CodeBlock(IDataLocation location, int nCodeSize)
        {
            Location = location;
            CodeSize = nCodeSize;
        }

        public int CodeSize { get; private set; }

        public IDataLocation Location { get; set; }

        public IRelocationList RelocationList
        {
            get { return null; }
        }

        public void GetCode(BinaryWriter binwriter)
        {
            binwriter.Write(new byte[CodeSize]);
        }
    }
}
