// Stand-in for the platform's language model: a token of one scanned line.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class LineScannerToken : ILineScannerToken
    {
        public LineScannerToken(TokenType type, int nLineOffset, int nLength)
        {
            Type = type;
            LineOffset = nLineOffset;
            Length = nLength;
        }

        public TokenType Type { get; private set; }

        public int LineOffset { get; private set; }

        public int Length { get; private set; }
    }
}
