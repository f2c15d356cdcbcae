// Stand-in for the platform's compiler: a STRING or WSTRING type with its length.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class CompiledStringType : CompiledType, IStringType
    {
        readonly IExpression _length;

        public CompiledStringType(TypeClass tc, IExpression length, int nLength)
            : base(tc, (nLength + 1) * (tc == TypeClass.WString ? 2 : 1), null)
        {
            _length = length;
        }

        public IExpression LengthExpression
        {
            get { return _length; }
        }
    }
}
