// Stand-in for the platform's compiler: the type of a declaration, of the class the stand-in parser
// found for it (Userdef for a type it does not read), written as it was declared.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class DeclaredType : CompiledType
    {
        readonly string _stText;

        public DeclaredType(TypeClass tc, string stText)
            : base(tc)
        {
            _stText = stText;
        }

        public override string ToString()
        {
            return _stText;
        }
    }
}
