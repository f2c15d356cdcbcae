// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core
{
    public class CoreDumpSectionCreator
    {
        protected virtual bool CreateSection(BinaryWriter binWriter) { throw new NotImplementedException(); }

        public ITimeStampFormat TimeStampFormat { get; set; }

        public ICompiledPOUFlags CompiledPOUFlags { get; set; }

        public bool AbortCreation { get; set; }

        public object Offset { get; set; }

        public ILanguageModelAreaFlags LanguageModelAreaFlags { get; set; }

        public void SetSectionFlag(object incomplete)
        {
            throw new NotImplementedException();
        }

        protected CoreDumpSectionCreator(object tag)
        {
        }
    }
}
