// Stand-in for the platform's compiler: a STRING or WSTRING type with its length (80 when the
// declaration gives none).
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class StringType : CompiledType, IStringType
    {
        readonly int? _nLength;

        public StringType(TypeClass tc, int? nLength)
            : base(tc, ((nLength ?? 80) + 1) * (tc == TypeClass.WString ? 2 : 1), null)
        {
            _nLength = nLength;
        }

        public IExpression LengthExpression
        {
            get { return _nLength == null ? null : new LiteralExpression(new LiteralValue((long)_nLength.Value), new CompiledType(TypeClass.DInt)); }
        }
    }
}
