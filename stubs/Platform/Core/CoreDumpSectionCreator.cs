// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CoreDumpSectionCreator
    {
        protected virtual bool CreateSection(System.IO.BinaryWriter binWriter) { throw new System.NotImplementedException(); }

        public PELTELOR.ElreVia.Core.ITimeStampFormat TimeStampFormat { get; set; }

        public PELTELOR.ElreVia.Core.ICompiledPOUFlags CompiledPOUFlags { get; set; }

        public bool AbortCreation { get; set; }

        public object Offset { get; set; }

        public PELTELOR.ElreVia.Core.ILanguageModelAreaFlags LanguageModelAreaFlags { get; set; }

        public void SetSectionFlag(object incomplete)
        {
            throw new System.NotImplementedException();
        }

        protected CoreDumpSectionCreator(object tag)
        {
        }
    }
}
