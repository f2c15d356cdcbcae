// Stand-in for the platform's language model: what a scanned line leaves open for the next one.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class LineScannerContext : ILineScannerContext
    {
        public LineScannerContext(TokenType incompleteTokenType, string stCloser)
        {
            IncompleteTokenType = incompleteTokenType;
            Closer = stCloser;
        }

        /// <summary>TokenType.Comment while a block comment is open, else TokenType.None.</summary>
        public TokenType IncompleteTokenType { get; private set; }

        /// <summary>The text that ends the open token ("*)" or "*/"), or null.</summary>
        public string Closer { get; private set; }
    }
}
