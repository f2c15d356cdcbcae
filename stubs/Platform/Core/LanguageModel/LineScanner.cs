// Stand-in for the platform's language model: scans text line by line with the given scanner and
// carries a block comment that stays open at the end of a line into the next line.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    [TypeGuid("{8e3106be-2809-4180-9c92-a751d0ab7914}")]
    public class LineScanner : ILineScanner
    {
        public ILineScannerContext ScanLine(IScanner scanner, string stLine, ILineScannerContext context, bool arg3, out ILineScannerToken[] tokens)
        {
            var result = new List<ILineScannerToken>();
            int nStart = 0;
            LineScannerContext open = context as LineScannerContext;
            if (open != null && open.IncompleteTokenType == TokenType.Comment)
            {
                int nEnd = stLine.IndexOf(open.Closer, StringComparison.Ordinal);
                if (nEnd < 0)
                {
                    tokens = new ILineScannerToken[] { new LineScannerToken(TokenType.Comment, 0, stLine.Length) };
                    return open;
                }
                nStart = nEnd + open.Closer.Length;
                result.Add(new LineScannerToken(TokenType.Comment, 0, nStart));
            }
            scanner.Initialize(stLine.Substring(nStart));
            string stCloser = null;
            IToken token;
            while (scanner.GetNext(out token) != TokenType.Null)
            {
                result.Add(new LineScannerToken(token.Type, nStart + token.SourceOffset, token.Length));
                string stText = stLine.Substring(nStart + token.SourceOffset, token.Length);
                stCloser = null;
                if (token.Type == TokenType.Comment && (stText.StartsWith("(*") || stText.StartsWith("/*")))
                {
                    string stEnd = stText.StartsWith("(*") ? "*)" : "*/";
                    if (stText.Length < 4 || !stText.EndsWith(stEnd))
                        stCloser = stEnd;
                }
            }
            tokens = result.ToArray();
            return new LineScannerContext(stCloser == null ? TokenType.None : TokenType.Comment, stCloser);
        }
    }
}
