// Stand-in for the platform's language model: one token of the plain scanner.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class Token : IToken
    {
        public Token(TokenType type, Operator op, int nSourceOffset, int nLength, int nSourceLine)
        {
            Type = type;
            Operator = op;
            SourceOffset = nSourceOffset;
            Length = nLength;
            SourceLine = nSourceLine;
        }

        public TokenType Type { get; private set; }

        /// <summary>The operator or keyword of an Operator token, else Operator.None.</summary>
        public Operator Operator { get; private set; }

        public int SourceOffset { get; private set; }

        public int Length { get; private set; }

        public int SourceLine { get; private set; }

        /// <summary>The text of the token, as the scanner read it.</summary>
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
